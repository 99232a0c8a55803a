namespace ValroVex
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Rappresenta un parser capace di identificare tutte le parole all’interno di una stringa.
  /// </summary>
  public sealed class StringParser
  {
    /// <summary>
    /// Characters treated as whitespace between tokens.
    /// </summary>
    private const string s_spaces = " \t\n\r";
    private int m_length;
    /// <summary>
    /// Tokens found so far, in order; the last one is Current, and Next resumes from its end.
    /// </summary>
    private readonly List<ParserToken> m_hist = new List<ParserToken>();

    /// <summary>
    /// Inizializza una nuova istanza della classe StringParser.
    /// </summary>
    public StringParser(string str = null)
    {
      SpacesUsage = ParserSpacesUsage.DiscardedDelimiters;
      Delimiters = new ParserDelimiterCollection();
      Parse(str);
    }

    /// <summary>
    /// Indica come vengono trattati gli spazi tra i token durante l’analisi.
    /// </summary>
    public ParserSpacesUsage SpacesUsage { get; set; }

    /// <summary>
    /// Restituisce la collezione dei delimitatori impostata (di tipo dizionario).
    /// </summary>
    public ParserDelimiterCollection Delimiters { get; }

    /// <summary>
    /// Stringa attualmente analizzata dal parser.
    /// Equivale a una stringa vuota se il parser non è attivo.
    /// </summary>
    public string Str { get; private set; }

    /// <summary>
    /// Riprende l’analisi della stringa corrente dall’inizio.
    /// </summary>
    public void Restart()
    {
      m_hist.Clear();
    }

    /// <summary>
    /// Pone il parser in attesa di analizzare la stringa specificata.
    /// </summary>
    public void Parse(string str)
    {
      Str = str ?? "";
      m_length = Str.Length;
      Restart();
    }

    /// <summary>
    /// Restituisce l’indice relativo all’ultimo token correntemente analizzato.
    /// Il valore restituito è -1 se non ci sono risultati.
    /// </summary>
    public int CurrentIndex
    {
      get { return m_hist.Count - 1; }
    }

    /// <summary>
    /// Restituisce l’ultimo token correntemente analizzato.
    /// Se il parser non è attivo o non ci sono risultati, viene restituito
    /// un token vuoto.
    /// </summary>
    public ParserToken Current
    {
      get
      {
        int i = CurrentIndex;
        // Before the first token, an empty token at position 0 is returned, so Next starts from
        // the beginning of the string.
        return i < 0 ? new ParserToken() : m_hist[i];
      }
    }

    /// <summary>
    /// Ripristina il precedente token analizzato all’indice specificato.
    /// </summary>
    /// <remarks>
    /// Il punto di ripristino deve essere compreso tra la posizione iniziale e la posizione all’epoca
    /// della chiamata; se tali condizioni non vengono rispettate, il metodo restituisce false.
    /// Se index è uguale al valore di uscita di CurrentIndex, non accade niente, ma il metodo è visto come successo.
    /// Se index è negativo, l’analisi riprende dall’inizio.
    /// </remarks>
    public bool ReturnTo(int index)
    {
      int i = CurrentIndex;
      if (index > i) return false;

      if (index == i) return true;
      // Keeps tokens 0 to index and drops everything after them.
      if (index >= 0)
        m_hist.RemoveRange(index + 1, i - index);
      else
        Restart();
      return true;
    }

    /// <summary>
    /// Concatena tutti i token correnti a partire dall’indice specificato in uno unico.
    /// </summary>
    /// <remarks>
    /// Il punto di concatenazione deve essere compreso tra la posizione iniziale e la posizione all’epoca
    /// della chiamata; se tali condizioni non vengono rispettate, il metodo restituisce false.
    /// Se index è uguale al valore di uscita di CurrentIndex, non accade niente, ma il metodo è visto come successo.
    /// Dopo un esito di successo, tutti i token a partire da index vengono sostituiti con un unico token di testo,
    /// di cui il parser si assume l’esatta appartenenza alle delimitazioni della stringa originale.
    /// </remarks>
    public bool JoinTo(int index)
    {
      int i = CurrentIndex;
      if (index < 0 || index > i) return false;

      if (index == i) return true;

      var tf = m_hist[index];
      var tl = Current;
      var p0 = tf.Position;
      // The joined text is cut from the original string, so it also includes any spaces that were
      // discarded between the tokens.
      var p1 = tl.Position + tl.Text.Length;
      var str = Str.Substring(p0, (p1 - p0));
      m_hist[index] = new ParserToken(p0, ParserTokenType.Text, str);
      // Drops the tokens after index, which are now part of the joined token.
      ReturnTo(index);
      return true;
    }

    /// <summary>
    /// Analizza il testo contenuto tra previous e il punto successivo in cui è
    /// identificato un nuovo delimitatore attivo.
    /// </summary>
    private bool NextTo(ParserToken previous)
    {
      int io = previous.Position + previous.Text.Length;
      if (io >= m_length) return false;
      try
      {
        using (Fault.ActionThrow(SeverityLevel.Warning))
        {
          int eo = m_length;
          var tt = ParserTokenType.Text;
          ParserDelimiter ds = null;

          // The earliest match among the valid delimiters wins; on equal positions the first one
          // in the collection is kept.
          foreach (var item in Delimiters)
          {
            if (!item.IsValid) continue;
            var i = Str.IndexOf(item.Text, io, StringComparison.Ordinal);
            if (i >= 0 && i < eo)
            {
              eo = i;
              tt = item.Block ? ParserTokenType.Block : ParserTokenType.Delimiter;
              ds = item;
            }
          }

          // Whitespace wins over a delimiter that starts later; at the same position the delimiter is kept.
          if (SpacesUsage != ParserSpacesUsage.Preserved)
          {
            var i = Str.IndexOfAny((s_spaces).ToCharArray(), io);
            if (i >= 0 && i < eo)
            {
              eo = i;
              tt = ParserTokenType.Space;
              ds = null;
            }
          }
          // When the nearest delimiter or space is not at the current position, the text before it
          // is returned first as a Text token, and the delimiter becomes the next token.
          if (tt != ParserTokenType.Text && eo > io) tt = ParserTokenType.Text;// se impliciti

          switch (tt)
          {
            case ParserTokenType.Space:
              while (++eo < m_length && s_spaces.IndexOf(Str[eo]) >= 0) ;
              break;

            case ParserTokenType.Delimiter:
              eo += ds.Text.Length;
              break;

            case ParserTokenType.Block:
              var openText = ds.Text;
              var closeText = ds.EndText;
              var mt = ds.MonoTag;
              var n = openText.Length;
              var x = closeText.Length;
              eo += n;

              // level counts nested openings of the same block, so "((a))" is read as one block;
              // an unclosed block runs to the end of the string.
              var level = 0;
              do
              {
                var left = (!mt) ? Str.IndexOf(openText, eo, StringComparison.Ordinal) : -1;
                var right = Str.IndexOf(closeText, eo, StringComparison.Ordinal);
                var l = left >= 0;
                var r = right >= 0;
                if (r && (!l || right < left))
                {
                  eo = right + x;
                  // With MonoTag the closing tag is the same as the opening one, and a doubled
                  // closing tag is read as an escaped character inside the block rather than its
                  // end.
                  if (mt && eo < m_length && Str.IndexOf(closeText, eo, StringComparison.Ordinal) == eo)
                  {
                    eo += x;
                    continue;
                  }

                  if (level <= 0) break;
                  level--;
                  continue;
                }
                if (l && (!r || left < right))
                {
                  eo = left + n;
                  level++;
                }
                else
                  eo = m_length;
              }
              while (eo < m_length);
              break;
          }

          var str = Str.Substring(io, eo - io);
          var tok = new ParserToken(io, tt, str, ds);
          // With DiscardedDelimiters, spaces are skipped and never stored, so the next token is
          // returned in their place.
          if (tt == ParserTokenType.Space && SpacesUsage == ParserSpacesUsage.DiscardedDelimiters)
            return NextTo(tok);
          m_hist.Add(tok);
          return true;
        }
      }
      catch (Exception err)
      {
        Fault.Catch(err); return false;
      }
    }

    /// <summary>
    /// Analizza la parte di stringa che segue il token attualmente corrente.
    /// </summary>
    public bool Next()
    {
      return NextTo(Current);
    }

    /// <summary>
    /// Restituisce true se l’analisi della stringa è già terminata.
    /// </summary>
    public bool Completed
    {
      get
      {
        var tok = Current;
        return tok.Position + tok.Text.Length >= m_length;
      }
    }
  }
}
