namespace ValroVex
{
  using System;
  using System.Data;
  using System.Globalization;
  using System.Security;
  using System.Security.Cryptography;
  using System.Security.Cryptography.X509Certificates;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;
  using ValroVex.Security;

  /// <summary>
  /// Fornisce diversi metodi di estensione alle stringhe.
  /// </summary>
  internal static class StringExtensions
  {
    /// <summary>
    ///   Compatibilità C#3: Indica se la stringa è Null oppure vuota;
    ///   se trim è true, la stringa viene troncata negli spazi prima dell’analisi.
    /// </summary>
    public static bool IsNullOrEmpty(this string str, bool trim = false)
    {
      // With trim true, a string of only whitespace counts as empty; null stays null through the
      // conditional access.
      return string.IsNullOrEmpty(trim ? str?.Trim() : str);
    }

    /// <summary>
    /// Ritorna la stringa stessa se non è vuota; altrimenti ritorna defValue.
    /// </summary>
    public static string ValidString(this string str, string defValue = "")
    {
      return !string.IsNullOrEmpty(str) ? str : defValue;
    }

    /// <summary>
    /// Ritorna str.Trim() se str non è null; altrimenti ritorna defValue.
    /// </summary>
    public static string ValidTrimmedString(this string str, string defValue = "")
    {
      // A null input stays null through the conditional access and so falls back to defValue, as
      // does a string that trims to empty.
      return (str?.Trim()).ValidString(defValue);
    }

    /// <summary>
    /// Formatta l’oggetto usando la stringa data come formato.
    /// </summary>
    [Obsolete("Usare l'interpolazione stringa introdotta da C#6.0 $...")]
    public static string With(this string str, params object[] pars)
    {
      // With no arguments, or an empty or null format, the string is returned unformatted, so
      // braces in it are never parsed.
      return !string.IsNullOrEmpty(str) && pars.Length > 0 ? string.Format(str, pars) : str;
    }
    

    /// <summary>
    /// Confronta due stringhe per ordinamento considerando il case; Null è il minimo.
    /// </summary>
    public static int CompareCaseTo(this string str, string other)
    {
      // Ordinal comparison: characters are compared by code value regardless of culture, and
      // string.Compare ranks null below any string, including the empty one.
      return string.Compare(str, other, StringComparison.Ordinal);
    }

    /// <summary>
    /// Confronta due stringhe per ordinamento ignorando case; Null è il minimo.
    /// </summary>
    public static int CompareNoCaseTo(this string str, string other)
    {
      // Case is folded without culture rules, so the result does not depend on the current thread
      // culture.
      return string.Compare(str, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Restituisce il valore che indica se le due stringhe sono uguali consierando il case.
    /// </summary>
    public static bool EqualsCase(this string str, string other)
    {
      return str.CompareCaseTo(other) == 0;
    }

    /// <summary>
    /// Restituisce il valore che indica se le due stringhe sono uguali senza considerare il case.
    /// </summary>
    public static bool EqualsNoCase(this string str, string other)
    {
      return str.CompareNoCaseTo(other) == 0;
    }

    /// <summary>
    /// Indica se la stringa data è presente nella stringa corrente, consiederando il case.
    /// </summary>
    public static bool ContainsCase(this string str, string other)
    {
      // A null on either side gives false instead of throwing.
      return str != null && other != null && (str.IndexOf(other, StringComparison.Ordinal) >= 0);
    }

    /// <summary>
    /// Indica se la stringa data è presente nella stringa corrente, senza considerare il case.
    /// </summary>
    public static bool ContainsNoCase(this string str, string other)
    {
      return str != null && other != null && (str.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    /// <summary>
    /// Title-cases with the invariant culture so the result is the same on every machine; with
    /// lowerOthers the whole string is lowered first, so "ABC DEF" becomes "Abc Def".
    /// </summary>
    public static string ToTitleCase(this string str, bool lowerOthers = false)
    {
      if (str == null) return null;
      var ti = CultureInfo.InvariantCulture.TextInfo;
      // Without this step, words already in capitals are left unchanged by ToTitleCase.
      if (lowerOthers) str = str.ToLower();
      return ti.ToTitleCase(str);
    }

    /// <summary>
    /// Restituisce una nuova stringa con il carattere in corrispondenza di index modificato in newChar.
    /// </summary>
    public static string ChangeCharAt(this string str, int index, char newChar)
    {
      // An index outside the string leaves it unchanged instead of throwing.
      if (str == null || index < 0 || index >= str.Length) return str;
      var chr = str.ToCharArray();
      chr[index] = newChar;
      return new string(chr);
    }

    /// <summary>
    /// Shared body of RemoveChars and KeepChars: keep selects whether characters found in chars are
    /// kept (true) or dropped (false); dropped characters are replaced only when replaceWith has a
    /// value. Null or empty str or chars returns str unchanged.
    /// </summary>
    private static string ChangeChars(bool keep, string str, string chars, char? replaceWith)
    {
      if (str.IsNullOrEmpty() || chars.IsNullOrEmpty()) return str;
      try
      {
        var value = "";
        for (int i = 0, j = str.Length; i < j; i++)
        {
          char c = str[i];
          // Example: keep false, chars "ab", replaceWith '-', "abc" gives "--c"; with no
          // replaceWith it gives "c".
          if ((chars.IndexOf(c) >= 0) == keep)
            value += c;
          else
            if (replaceWith.HasValue) value += replaceWith;
        }
        return value;
      }
      catch { return null; }
    }

    /// <summary>
    /// Restituisce una nuova stringa ottenuta escludendo i caratteri appartenenti
    /// a chars; eventualmente sostituiti da replaceWith.
    /// </summary>
    public static string RemoveChars(this string str, string chars, char? replaceWith = null)
    {
      return ChangeChars(false, str, chars, replaceWith);
    }

    /// <summary>
    /// Restituisce una nuova stringa ottenuta includendo i caratteri appartenenti
    /// a chars; eventualmente sostituiti da replaceWith.
    /// </summary>
    public static string KeepChars(this string str, string chars, char? replaceWith = null)
    {
      return ChangeChars(true, str, chars, replaceWith);
    }

    /// <summary>
    /// Restituisce una nuova stringa ottenuta escludendo i caratteri spazio.
    /// </summary>
    public static string RemoveSpaces(this string str)
    {
      return str.RemoveChars(" \t\n\r", null);
    }

    /// <summary>
    /// Restituisce una nuova stringa dove ogni occorrenza di c è raddoppiata.
    /// </summary>
    public static string DoubleChars(this string str, char c)
    {
      if (str.IsNullOrEmpty()) return str;
      // Every occurrence is doubled, so "a'b" with c '\'' becomes "a''b"; RemoveDoubleChars
      // reverses it.
      return str.Replace(c.ToString(), new string(c, 2));
    }

    /// <summary>
    /// Restituisce una nuova stringa dove ogni occorrenza di una coppia c è semplificata.
    /// </summary>
    public static string RemoveDoubleChars(this string str, char c)
    {
      if (str.IsNullOrEmpty()) return str;
      // Pairs are collapsed left to right, so three in a row become two, not one.
      return str.Replace(new string(c, 2), c.ToString());
    }

    /// <summary>
    /// Converte la stringa in un identificativo valido, 
    /// escludendo i caratteri non ammessi ed eventualmente impostando un prefisso.
    /// </summary>
    public static string ToIdentifier(this string str, IdentifierFlags flags = IdentifierFlags.Default)
    {
      // Empty input is treated like null and returns null.
      str = str.ValidString(null);
      if (str == null) return null;
      try
      {
        var value = "";
        // Unless NumericStart is set, a leading digit gets a "_" prefix, so "9a" becomes "_9a".
        if (flags.TestFlags(IdentifierFlags.NumericStart) == false)
        {
          if ("0123456789".IndexOf(str[0]) >= 0) value += "_";
        }

        var allowedChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"
                      + "abcdefghijklmnopqrstuvwxyz"
                      + "_";
        var allowDots = flags.TestFlags(IdentifierFlags.AllowDots);
        if (allowDots)
        {
          allowedChars += ".";
          // With AllowDots a leading dot also gets a prefix, so ".x" becomes "_.x".
          if (str[0] == '.') value += "_";
        }

        for (int i = 0, j = str.Length; i < j; i++)
        {
          var c = str[i];
          // Any character outside the allowed set is replaced by "_" rather than dropped, so the
          // length is kept: "a-b c" becomes "a_b_c".
          if (allowedChars.IndexOf(c) < 0) c = '_';
          value += c;
        }
        return value;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Esegue l’escape di una stringa pattern per l’uso con Regex,
    /// poi vi sostituisce il carattere ‘*’ con ‘.*’ e ‘?’ con ‘.’.
    /// Il Match deve coprire l’intera stringa.
    /// Se la stringa è Null, restituisce Null.
    /// </summary>
    public static System.Text.RegularExpressions.Regex ToPatternRegex(this string str, bool ignoreCase = false)
    {
      if (str == null) return null;
      // Escape turns '*' and '?' into "\*" and "\?", which are then turned into wildcards; the
      // anchors force a whole-string match, so "*1?" matches "A12" but not "A123".
      return new System.Text.RegularExpressions.Regex(
          "^" + Regex.Escape(str).Replace("\\*", ".*").Replace("\\?", ".") + "$",
          ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
    }

    /// <summary>
    /// Indica se la stringa corrisponde interamente a pattern, dove '?' indica un
    /// carattere singolo e '*' una stringa di testo di lunghezza qualsiasi.
    /// Se la stringa o pattern sono Null, restituisce false. Si noti che questo metodo è case-sensitive.
    /// Esempio: ("A12","*1?") da True.
    /// </summary>
    public static bool MatchPattern(this string str, string pattern, bool ignoreCase = false)
    {
      if (str == null || pattern == null) return false;
      return pattern.ToPatternRegex(ignoreCase).IsMatch(str);
    }

    /// <summary>
    /// Stabilisce se str identifica un database object di sistema.
    /// </summary>
    public static bool IsSysObjectName(this string str)
    {
      // A null string becomes empty here, so it returns false instead of throwing.
      return str.ValidTrimmedString().StartsWith("SYS_", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Lookaheads require at least 8 characters, at least one digit, one lowercase and one
    /// uppercase letter; "Abcdefg1" passes, "abcdefg1" fails.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex PasswordRegex = new System.Text.RegularExpressions.Regex(
               "^(?=.{8,})(?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z\\!£$%&#@/()=?]).*$");

    /// <summary>
    /// Indica se la stringa data può costituire una password valida.
    /// </summary>
    public static bool IsValidPassword(this string str)
    {
      return str != null && PasswordRegex.IsMatch(str);
    }

    /// <summary>
    /// Requires a local part of letters, digits, "_", "-" or ".", then one or more domain labels
    /// each ending with a dot, then a letters-only final label, ignoring case.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex EMailRegex = new System.Text.RegularExpressions.Regex(
      @"^([a-z0-9_\-\.]+)@(([a-z0-9\-]+\.)+)([a-z]+)$", RegexOptions.IgnoreCase);
      
    /// <summary>
    /// Checks that the whole text has the shape of a tax code: six word characters, then groups of
    /// digits or the letters L to V, a month letter from a fixed set, a letter, and a final word
    /// character.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex CodFiscRegex = new System.Text.RegularExpressions.Regex(
      @"^\w{6}[0-9LMNPQRSTUV]{2}[ABCDEHLMPRST][0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{3}\w$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Indica se la stringa data è un valido indirizzo di posta elettronica.
    /// </summary>
    public static bool IsValidEMail(this string str)
    {
      return str != null && EMailRegex.IsMatch(str);
    }

    public static bool IsValidCodFisc(this string str)
    {
      return str != null && CodFiscRegex.IsMatch(str);
    }

    /// <summary>
    /// Scompone la stringa in base alle linee di cui è composta.
    /// </summary>
    public static string[] SplitAndFormat(this string str, string prefix = null, bool removeEmptyLines = false)
    {
      // Null gives an empty array, never null.
      if (str == null) return new string[] { };
      // "\r\n" yields an empty entry between the two characters unless removeEmptyLines is set.
      var v = str.Split(new[] { '\n', '\r' },
        removeEmptyLines ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);

      prefix = prefix.ValidString();
      var p = "";
      var n = v.Length;
      for (int i = 0; i < n; i++)
      {
        v[i] = prefix + p + v[i];
        // Only the first line gets the bare prefix; every later line also gets two spaces, so
        // "a\nb" with prefix "> " gives "> a" and ">   b".
        if (p.Length == 0) p = "  ";
      }
      return v;
    }

    /// <summary>
    /// Scompone la stringa in base alle linee di cui è composta.
    /// Equivale a chiamare SplitAndFormat(null, removeEmptyLines).
    /// </summary>
    public static string[] SplitAndFormat(this string str, bool removeEmptyLines)
    {
      return SplitAndFormat(str, null, removeEmptyLines);
    }

    /// <summary>
    /// A missing delimiter ('\0') takes the value of the other one, so a single character serves as
    /// both; returns false only when both are '\0'.
    /// </summary>
    private static bool CheckDelimiters(ref char left, ref char right)
    {
      if (left == '\0')
      {
        left = right;
      }
      else if (right == '\0')
      {
        right = left;
      }
      return left > '\0';
    }

    /// <summary>
    /// Indica se la stringa data comincia con left e termina con right. 
    /// </summary>
    public static bool HasDelimiters(this string str, char left, char right = '\0')
    {
      if (str.IsNullOrEmpty() || !CheckDelimiters(ref left, ref right)) return false;
      int length = str.Length;
      // At least two characters are required, so a lone "(" or a lone quote is not treated as
      // delimited.
      return length >= 2 && str[0] == left && str[length - 1] == right;
    }

    /// <summary>
    /// Restituisce str.Substring(1, str.Length - 2), se str "ha" left e right.
    /// </summary>
    public static string TrimDelimiters(this string str, char left, char right = '\0')
    {
      return !HasDelimiters(str, left, right) ? str : str.Substring(1, str.Length - 2);
    }

    /// <summary>
    /// Aggiunge i delimitatori specificati alla stringa.
    /// </summary>
    public static string AddDelimiters(this string str, char left, char right = '\0')
    {
      // Added unconditionally, even when str already has the delimiters.
      return !CheckDelimiters(ref left, ref right) ? str : left + str + right;
    }

    /// <summary>
    /// Indica se la stringa è delimitata tra parentesi tonde.
    /// Equivale a chiamare HasDelimiters('(', ')').
    /// </summary>
    public static bool HasRoundBrackets(this string str)
    {
      return str.HasDelimiters('(', ')');
    }

    /// <summary>
    /// Dopo aver verificato che la stringa è delimitata tra parentesi tonde,
    /// restituisce la stringa priva di questi delimitatori.
    /// Equivale a chiamare TrimDelimiters('(', ')').
    /// </summary>
    public static string TrimRoundBrackets(this string str)
    {
      return str.TrimDelimiters('(', ')');
    }

    /// <summary>
    /// Restituisce la stringa contenuta tra parentesi tonde.
    /// Equivale a chiamare AddDelimiters('(', ')').
    /// </summary>
    public static string AddRoundBrackets(this string str)
    {
      return str.AddDelimiters('(', ')');
    }

    /// <summary>
    /// Indica se la stringa è delimitata tra parentesi quadre.
    /// Equivale a chiamare HasDelimiters('[', ']').
    /// </summary>
    public static bool HasSquareBrackets(this string str)
    {
      return str.HasDelimiters('[', ']');
    }

    /// <summary>
    /// Dopo aver verificato che la stringa è delimitata tra parentesi quadre,
    /// restituisce la stringa priva di questi delimitatori.
    /// Equivale a chiamare TrimDelimiters('[', ']').
    /// </summary>
    public static string TrimSquareBrackets(this string str)
    {
      return str.TrimDelimiters('[', ']');
    }

    /// <summary>
    /// Restituisce la stringa contenuta tra parentesi quadre.
    /// Equivale a chiamare AddDelimiters('[', ']').
    /// </summary>
    public static string AddSquareBrackets(this string str)
    {
      return str.AddDelimiters('[', ']');
    }

    /// <summary>
    /// Indica se la stringa è delimitata tra parentesi graffe.
    /// Equivale a chiamare HasDelimiters('{', '}').
    /// </summary>
    public static bool HasCurlyBrackets(this string str)
    {
      return str.HasDelimiters('{', '}');
    }

    /// <summary>
    /// Dopo aver verificato che la stringa è delimitata tra parentesi graffe,
    /// restituisce la stringa priva di questi delimitatori.
    /// Equivale a chiamare TrimDelimiters('{', '}').
    /// </summary>
    public static string TrimCurlyBrackets(this string str)
    {
      return str.TrimDelimiters('{', '}');
    }

    /// <summary>
    /// Restituisce la stringa contenuta tra parentesi graffe.
    /// Equivale a chiamare AddDelimiters('{', '}').
    /// </summary>
    public static string AddCurlyBrackets(this string str)
    {
      return str.AddDelimiters('{', '}');
    }

    /// <summary>
    /// Indica se la stringa è delimitata tra parentesi angolari.
    /// Equivale a chiamare HasDelimiters('&lt;', '&gt;').
    /// </summary>
    public static bool HasAngleBrackets(this string str)
    {
      return str.HasDelimiters('<', '>');
    }

    /// <summary>
    /// Dopo aver verificato che la stringa è delimitata tra parentesi angolari,
    /// restituisce la stringa priva di questi delimitatori.
    /// Equivale a chiamare TrimDelimiters('&lt;', '&gt;').
    /// </summary>
    public static string TrimAngleBrackets(this string str)
    {
      return str.TrimDelimiters('<', '>');
    }

    /// <summary>
    /// Restituisce la stringa contenuta tra parentesi angolari.
    /// Equivale a chiamare AddDelimiters('&lt;', '&gt;').
    /// </summary>
    public static string AddAngleBrackets(this string str)
    {
      return str.AddDelimiters('<', '>');
    }

    /// <summary>
    /// Restituisce i primi length caratteri della stringa, se disponibili;
    /// altrimenti restituisce la stringa intera.
    /// </summary>
    public static string Left(this string str, int length)
    {
      // A negative length or one at least as long as the string returns the whole string.
      return (str != null && length >= 0 && str.Length > length) ? str.Substring(0, length) : str;
    }

    /// <summary>
    /// Restituisce gli ultimi length caratteri della stringa, se disponibili;
    /// altrimenti restituisce la stringa intera.
    /// </summary>
    public static string Right(this string str, int length)
    {
      return (str != null && length >= 0 && str.Length > length) ?
        str.Substring(str.Length - length) : str;
    }

    /// <summary>
    /// Restituisce il valore hash della stringa utilizzando il
    /// byte-encoding specificato; se data è Null, equivale a byte-encoding Default.
    /// </summary>
    public static string ComputeHash(this string str, HashAlgorithmType type, Encoding encoding = null)
    {
      // Undefined type yields an empty string without hashing.
      if (type == HashAlgorithmType.Undefined) return "";
      using (var hash = Any.NewHashAlgorithm(type))
        return hash.ComputeHash(str, encoding).Format("x02", 0);
    }

    /// <summary>
    /// Calcola l'hash della stringa; se encoding è Null, equivale a byte-encoding Default.
    /// </summary>
    public static BinaryData ComputeHash(this HashAlgorithm hash, string str, Encoding encoding = null)
    {
      return new BinaryData(hash.ComputeHash((encoding ?? Encoding.Default).GetBytesSafe(str)));
    }

    /// <summary>
    /// Lunghezza in byte dell'hash prodotto dall'algoritmo.
    /// </summary>
    public static int GetHashLength(this HashAlgorithm hash)
    {
      return hash.HashSize / 8;
    }

    /// <summary>
    /// Vero se la stringa non è nulla né vuota.
    /// </summary>
    public static bool Is(this string str)
    {
      return !string.IsNullOrEmpty(str);
    }

    /// <summary>
    /// Restituisce il valore Guid della stringa.
    /// </summary>
    public static Guid RelativeGuid(this string str)
    {
      // Derives the same Guid for the same string every time; on any failure it returns Guid.Empty
      // instead of throwing.
      try
      {
        using (Fault.ActionThrow(SeverityLevel.Warning))
        using (var sha1 = new SHA1Managed())
        {
          var b = (byte[])sha1.ComputeHash(str);
          // The SHA-1 digest is used as both password and salt; the iteration count is 64 to 127,
          // taken from the first digest byte, so it is also fixed per string.
          using (var rfc2898 = new Rfc2898DeriveBytes(b, b, (b[0] >> 1) | 64))
            return new Guid(rfc2898.GetBytes(16));
        }
      }
      catch (Exception err)
      {
        Fault.CatchAndDebug(err);
        return Guid.Empty;
      }
    }

    /// <summary>
    /// Crea un oggetto dati binari a base 64.
    /// </summary>
    public static BinaryData Base64Data(this string str)
    {
      return new BinaryData(str);
    }

    /// <summary>
    /// Restituisce una versione codificate della stringa.
    /// </summary>
    public static string Encrypt(this string str, DataEncrypt encryption = DataEncrypt.Default)
    {
      return new EncryptedData(default(Passcode)).EncryptString(str, encryption);
    }

    /// <summary>
    /// Restituisce la stringa descodificata.
    /// </summary>
    public static string Decrypt(this string str, out DataEncrypt encryption)
    {
      return new EncryptedData(default(Passcode)).DecryptString(str, out encryption);
    }

    /// <summary>
    /// Restituisce la stringa descodificata.
    /// </summary>
    public static string Decrypt(this string str)
    {
      return new EncryptedData(default(Passcode)).DecryptString(str);
    }
    
    #region SCRAMBLE DATA

    /// <summary>
    /// Scompone i caratteri della stringa con algoritmo pseudo-casuale.
    /// L’operazione è reversibile usando lo stesso metodo.
    /// Se mask è true, i caratteri sono anche complementati (XOR);
    /// in questo caso il riflesso si mantiene solo con gli stessi parametri.
    /// </summary>
    public static string Scramble(this string str, bool mask = false)
    {
      // Null and empty both return an empty string.
      var l = str?.Length ?? 0;
      if (l == 0) return "";
      
      var r = "";
      // c is 2 for even lengths and 1 for odd ones, so even positions are read from the mirrored
      // end and odd positions stay put.
      var c = 2 - (l % 2);
      int i;
      // Example: "abcd" gives "cbad" and "abc" gives "cba"; applying the same mapping again
      // restores the input.
      for (i = 0; i < l; i++) r += str[(i % 2 == 1) ? i : (l - i - c)];
      if (!mask) return r;

      var b = Encoding.Default.GetBytesSafe(r);
      if (b == null) return "";

      // XOR with 0xff is its own inverse, so a second call with mask true undoes it as well.
      for (int n = 0; n < l; n++) b[n] = (byte)(b[n] ^ 0xff);
      return Encoding.Default.GetStringSafe(b);      
    }

    #endregion
  }
}
