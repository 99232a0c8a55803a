/*
 * Holds the six text fields of a disk identification file and keeps them as six lines in a fixed
 * order: Nome, Id, Descrizione, Data, Ora, Utente. LoadFrom and SaveTo must read and write that
 * same order. Each getter returns the trimmed value through ValidTrimmedString with "" as the
 * fallback. A file loads only when its Data line converts to a DateTime. CheckFile loads a file
 * into a separate instance and compares it with this one.
 */
using System;
using System.IO;
using ValroVex.OS;

namespace ValroVex.EDM
{
  internal sealed class DiskID
  {
    /// <summary>
    /// The raw fields keep whatever was assigned, including null. The getters normalize them.
    /// </summary>
    string m_nome;
    string m_id;
    string m_descrizione;
    string m_data;
    string m_ora;
    string m_utente;

    public string Nome
    {
      get { return m_nome.ValidTrimmedString(""); }
      set { m_nome = value; }
    }

    public string Id
    {
      get { return m_id.ValidTrimmedString(""); }
      set { m_id = value; }
    }

    public string Descrizione
    {
      get { return m_descrizione.ValidTrimmedString(""); }
      set { m_descrizione = value; }
    }

    public string Data
    {
      get { return m_data.ValidTrimmedString(""); }
      set { m_data = value; }
    }

    public string Ora
    {
      get { return m_ora.ValidTrimmedString(""); }
      set { m_ora = value; }
    }

    public string Utente
    {
      get { return m_utente.ValidTrimmedString(""); }
      set { m_utente = value; }
    }

    public bool LoadFrom(PathItem path)
    {
      bool result = true;
      try
      {
        using (Fault.ActionThrow())
        {
          // A missing file is turned into an exception, so it ends in the catch and LoadFrom
          // returns false.
          if (!path.FileExists()) throw new FileNotFoundException();
          using (var sr = new StreamReader((string)path))
          {
            Nome = sr.ReadLine();
            Id = sr.ReadLine();
            Descrizione = sr.ReadLine();
            Data = sr.ReadLine();
            Ora = sr.ReadLine();
            Utente = sr.ReadLine();
          }
          // Validation happens after all six fields are assigned, so on a bad Data line the fields
          // still hold the file's values while false is returned.
          Any date = Data;
          date = date.TryConvertTo(typeof(DateTime));
          if (date.IsNull)
            throw new FileLoadException("Formato file non valido");
        }
      }
      catch (Exception ex)
      {
        result = false;
        ex.Catch(path);
      }
      return result;
    }

    public bool SaveTo(PathItem path)
    {
      bool result = true;
      try
      {
        using (Fault.ActionThrow())
        {
          // The old file is deleted first, because the previous SaveTo left it read-only.
          path.DeleteFile(true);
          using (var sw = new StreamWriter((string)path))
          {
            sw.WriteLine(Nome);
            sw.WriteLine(Id);
            sw.WriteLine(Descrizione);
            sw.WriteLine(Data);
            sw.WriteLine(Ora);
            sw.WriteLine(Utente);
          }
          // The new file is marked read-only once all six lines are written.
          path.SetFileAttributes(FileAttributes.ReadOnly);
        }
      }
      catch (Exception ex)
      {
        result = false;
        ex.Catch(path);
      }
      return result;
    }

    public bool CheckFile(PathItem path)
    {
      var test = new DiskID();
      using (Fault.ActionNone())
      {
        // A file matches when it loads and its Nome equals this Nome, ignoring case. If this Id is
        // empty, any Id in the file is accepted. Otherwise the Ids must also match, ignoring case.
        return (test.LoadFrom(path) &&
                Nome.EqualsNoCase(test.Nome) &&
                (Id.IsNullOrEmpty() || Id.EqualsNoCase(test.Id))
               );
      }
    }
  }
}
