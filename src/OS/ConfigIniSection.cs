/*
 * Presents one section of an INI file whose lines live in a shared IniParams object, with nested
 * sections named by a separator-joined path from the root. Each operation rescans the line list
 * from the top through ParseLine, which leaves its results in scratch fields that Parse,
 * GetSections and RemoveSection read before the next line is parsed. Parse records whether the
 * section and key were found and the index of the last parsed line, and SetValue relies on the
 * GetValue call it makes to refresh that state before editing. Sections returned by Section share
 * the same IniParams, so edits through any of them change one line list and set its IsChanged
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using ValroVex.Interop;


namespace ValroVex.OS
{
  internal class ConfigIniSection : IConfigSection, IValuesStore, IComConfigSection
  {
    /// <summary>
    /// Null means the section is unset: reads return empty results and writes fail in CheckSet.
    /// </summary>
    protected internal IniParams m_params;
    /// <summary>
    /// Full section name from the root, empty for the root itself; Parse compares it
    /// case-insensitively with header text.
    /// </summary>
    private string m_path;

    protected internal ConfigIniSection()
    {
      m_params = null;
      m_path = "";
    }
    #region Proprietà

    public ConfigKind Kind
    {
      get { return ConfigKind.Ini; }
    }

    private bool IsSet
    {
      get { return m_params != null; }
    }
    private void CheckSet()
    {
      if (!IsSet)
        throw new InvalidOperationException("Sezione non impostata");
    }
    /// <summary>
    /// The cast holds because the IniParams constructor creates a List; it reads m_params without a
    /// null check, so callers test IsSet first.
    /// </summary>
    private List<string> Lines
    {
      get { return (List<string>)m_params.Lines; }
    }

    #endregion
    #region Helper

    #region Path
    public string Name
    {
      get { return new PathItem(m_path).Name(true); }
    }
    private string SubPath(string name = null)
    {
      return new PathItem(m_path).Append(name);
    }
    #endregion
    #region ParseLine
    // Parse (file INI valido se: ;, [xxx], xxx, xxx=xxx)
    private bool m_isSection;
    private string m_section;
    private string m_key;
    private string m_value;
    /// <summary>
    /// Returns false for blank and ';' lines, otherwise fills the scratch fields: "[Main]" gives
    /// section "Main", "Port = 80" gives key "Port" and value "80", and "Flag" gives key "Flag"
    /// with a null value.
    /// </summary>
    private bool ParseLine(string line)
    {
      m_isSection = false;
      m_section = m_key = m_value = null;

      line = line.ValidTrimmedString(null);
      if (line == null || line[0] == ';') return false;

      StringParser parser = new StringParser(line);
      parser.Delimiters.AddBlock("[", "]");
      using (Fault.ActionNone())
        m_isSection = parser.Next() && (parser.Current.Type == ParserTokenType.Block);

      if (m_isSection)
        m_section = parser.Current.BlockInnerText;
      else
      {
        // Splits at the first '=', so "a=b=c" yields key "a" and value "b=c".
        int i = line.IndexOf('=');
        if (i >= 0)
        {
          m_key = line.Substring(0, i).Trim();
          m_value = line.Substring(i + 1).Trim();
        }
        else
          m_key = line;
      }

      return true;
    }
    private bool IsChildSection
    {
      get
      {
        // La sezione è figlia se:
        // . la sezione corrente è impostata, ed è relativa ad essa
        return m_path.IsNullOrEmpty() || m_section.StartsWith(new PathItem(m_path).WithSeparator());
      }
    }
    private string ChildFirstSectionName
    {
      get
      {
        // Estrae il nome della sezione senza il nome di quella attuale e senza le sottosezioni
        string name = m_section.ValidString("");
        // Skips this path and its separator, then cuts at the next separator: with path "A" and
        // header A, separator, B, separator, C, the result is "B".
        int i = m_path.Length;
        if (i > 0)
          name = name.Substring(i + 1);
        int j = name.IndexOf(PathItem.DirectorySeparator);
        if (j >= 0)
          name = name.Substring(0, j);
        return name;
      }
    }
    #endregion
    #region Parse
    private bool m_sectionFound;
    private bool m_keyFound;
    private readonly List<string> m_keys = new List<string>();
    private int m_lastLine;
    /// <summary>
    /// Walks the lines from the top. m_lastLine ends on the matching header or the last non-comment
    /// line of its block, or on the key line when found. With no key it collects every key name in
    /// file order, duplicates included.
    /// </summary>
    private  void Parse(string key = null)
    {
      // Cerca sezione/chiave

      // Inizializza
      m_sectionFound = m_path.IsNullOrEmpty();
      m_keyFound = false;
      m_keys.Clear();
      m_lastLine = -1;

      // Verifica se valida
      if (!IsSet) return;

      // Parse delle righe (dove: i = indice riga corrente, m_lastLine = indice ultima riga inserita, ma non dei figli)
      key = key.ValidTrimmedString(null);
      bool emptyKey = key.IsNullOrEmpty();
      for (int i = 0; i < Lines.Count; i++)
      {
        if (!ParseLine(Lines[i])) continue;
        if (m_isSection)
        {
          // Stops at the next header, so keys in a later repeated block of the same section are
          // never seen.
          if (m_sectionFound) break;
          if (m_section.EqualsNoCase(m_path))
          {
            m_sectionFound = true;
            m_lastLine = i;
          }
        }
        else if (m_sectionFound)
        {
          m_lastLine = i;
          if (emptyKey)
            m_keys.Add(m_key);
          else if (m_key.EqualsNoCase(key))
          {
            m_keyFound = true;
            return;
          }
        }
      }
    }
    /// <summary>
    /// Returns the distinct first-level child names; duplicate detection is case-sensitive.
    /// </summary>
    private List<string> GetSections()
    {
      List<string> names = new List<string>();

      // Verifica se valida
      if (!IsSet) return names;

      // Parse delle righe (in modo da evitare di verificare la duplicazione delle chiavi)
      foreach (string line in Lines)
        if (ParseLine(line) && m_isSection && IsChildSection)
        {
          string name = ChildFirstSectionName;
          if (!names.Contains(name))
            names.Add(name);
        }

      return names;
    }
    #endregion
    #endregion
    #region IConfigSection
    #region Sezioni
    public string[] GetSectionNames()
    {
      List<string> names = GetSections();
      names.Sort();
      return names.ToArray();
    }
    public bool SectionExists(string name)
    {
      // Exact, case-sensitive match against first-level child names.
      return GetSections().Contains(name.ValidTrimmedString(""));
    }

    public ConfigIniSection Section(string name)
    {
      // If validation fails, the returned section keeps m_params null and is therefore unset.
      ConfigIniSection section = new ConfigIniSection();
      try
      {
        CheckSet();
        name = name.ValidTrimmedString("");
        if (name.IsNullOrEmpty())
          throw new ArgumentException("Nome sezione non specificato");
        section.m_params = m_params;
        section.m_path = SubPath(name);
      }
      catch (Exception exc)
      {
        exc.Catch(name);
      }

      return section;
    }
    IConfigSection IConfigSection.Section(string name)
    {
      return Section(name);
    }
    IComConfigSection IComConfigSection.Section(string name)
    {
      using (ComCore.FaultCheck(true))
        return Section(name);
    }

    /// <summary>
    /// Returns false when unset and true, with no change, for a blank name. Each matching child
    /// block is removed from its header up to the next header. Example on the root:
    /// ["[A]","x=1","[B]","y=2"] with "A" erases rows 0-1 at header B, leaving ["[B]","y=2"].
    /// </summary>
    public bool RemoveSection(string name)
    {
      // Verifica se nulla da fare
      if (!IsSet) return false;
      name = name.ValidTrimmedString(null);
      if (name == null) return true;

      try
      {
        CheckSet();

        // Ricerca e cancella: dalla riga di intestazione a quella prima della sezione seguente
        int erase = -1;
        for (int i = 0; i < Lines.Count; i++)
        {
          bool last = i == Lines.Count - 1;
          if (!last && (!ParseLine(Lines[i]) || !m_isSection)) continue;
          if (erase >= 0)
          {
            if (last) i++;
            Lines.RemoveRange(erase, i - erase);
            // Restarting at the erase point rechecks the header that slid into that row.
            i = erase;
            erase = -1;
            m_params.IsChanged = true;
          }
          if (last || !IsChildSection || !ChildFirstSectionName.Equals(name)) continue;
          erase = i;
        }
        return true;
      }
      catch (Exception exc)
      {
        exc.Catch();
        return false;
      }
    }
    bool IComConfigSection.RemoveSection(string name)
    {
      using (ComCore.FaultCheck(true))
        return RemoveSection(name);
    }
    #endregion
    #region Valori
    /// <summary>
    /// Parse with no key fills m_keys; the sorted result keeps duplicates.
    /// </summary>
    public string[] GetKeys()
    {
      Parse();
      m_keys.Sort();
      return m_keys.ToArray();
    }
    public bool ValueExists(string key)
    {
      Parse();
      // Case-sensitive, unlike the key lookup in Parse.
      return m_keys.Contains(key.ValidTrimmedString(""));
    }
    /// <summary>
    /// A missing key or an empty value yields Any.Null; otherwise the stored text is decrypted,
    /// reporting its encryption, and converted to its invariant form.
    /// </summary>
    public Any GetValue(string key, out DataEncrypt encryption)
    {
      Any value = Any.Null;
      encryption = DataEncrypt.None;
      if (IsSet && !key.IsNullOrEmpty(true))
      {
        Parse(key);
        if (m_keyFound && !m_value.IsNullOrEmpty())
        {
          Any bValue = new Any(m_value);
          bValue = bValue.Decrypt(out encryption);
          value = bValue.ToInvariant();
        }
      }
      return value;
    }
    public Any GetValue(string key)
    {
      DataEncrypt encryption;
      return GetValue(key, out encryption);
    }
    public T GetValue<T>(string key, T defValue)
    {
      return GetValue(key).To(defValue);
    }
    object IComConfigSection.GetValue(string key, object defValue)
    {
      return GetValue<object>(key, defValue);
    }

    /// <summary>
    /// A null value removes the first matching key line, an equal value changes nothing, a found
    /// key has its line replaced, and a new key goes right after m_lastLine. Example: in
    /// ["[A]","x=1","","[B]"], adding y to A inserts at row 2, before the blank line. A missing
    /// section gets a blank separator, when the last line is not blank, plus a header at the end.
    /// The root never gets a header, and with no keys its new key goes to row 0.
    /// </summary>
    public bool SetValue(string key, object value, DataEncrypt encryption)
    {
      try
      {
        using (Fault.ActionThrow(SeverityLevel.Warning))
        {
          CheckSet();
          if (key.IsNullOrEmpty(true)) throw new ArgumentException("Nome chiave non specificato");

          // Legge valore attuale per verificare modifica
          Any nValue = value.ToAny();
          // Besides reading the old value, this runs Parse and sets the found flags and m_lastLine
          // used below.
          Any oValue = GetValue(key);

          if (nValue.IsNull)
          {
            // Rimuove
            if (m_keyFound)
            {
              Lines.RemoveAt(m_lastLine);
              m_params.IsChanged = true;
            }
          }
          else if (!oValue.EqualsCase(nValue))
          {
            // Modifica
            Any iValue = nValue.ToInvariant();
            string lValue = iValue.Encrypt(encryption);
            // The key is trimmed and the value is stored in encrypted form when an encryption is
            // given.
            string tValue = key.Trim() + "=" + lValue;
            if (m_keyFound)
              Lines[m_lastLine] = tValue;
            else
            {
              if (!m_sectionFound)
              {
                // Verifica se occorre inserire una riga vuota separatrice da altra sezione
                int count = Lines.Count;
                if (count > 0 && !Lines[count - 1].IsNullOrEmpty(true))
                  Lines.Add("");
                // Aggiunge nome sezione ([xxx])
                Lines.Add("[" + m_path + "]");
                m_lastLine = Lines.Count - 1;
              }
              Lines.Insert(m_lastLine + 1, tValue);
            }
            m_params.IsChanged = true;
          }
          return true;
        }
      }
      catch (Exception exc)
      {
        exc.Catch();
        return false;
      }
    }
    bool IComConfigSection.SetValue(string key, object value, DataEncrypt encryption)
    {
      using (ComCore.FaultCheck(true))
        return SetValue(key, value.ToAny(), encryption);
    }
    /// <summary>
    /// With the default null value this removes the key.
    /// </summary>
    public bool SetValue(string key, object value = null)
    {
      return SetValue(key, value, DataEncrypt.None);
    }
    #endregion
    #endregion
    #region IniParams
    // Helper per ridurre parsing inutili
    protected internal class IniParams
    {
      public IniParams()
      {
        Lines = new List<string>();
      }
      public IList<string> Lines { get; private set; }
      /// <summary>
      /// Set by every edit; nothing in this class clears it.
      /// </summary>
      public bool IsChanged { get; set; }
    }
    #endregion
  }
}
