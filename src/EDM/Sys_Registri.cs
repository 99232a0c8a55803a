/*
 * Binds SYS_REGISTRI as a Dizionario keyed by COD_REG, with SysRegistriRecord exposing the code
 * and description columns as typed properties.
 */
using ValroVex.Data;

namespace ValroVex.EDM {
  internal sealed class SysRegistri : Dizionario<SysRegistri, SysRegistriRecord> {
    public const string _TABLE_ = "SYS_REGISTRI";

    public SysRegistri(EDMConfig config) : base(_TABLE_, config) {
      IdColumn = SysRegistriRecord._COD_REG_;
      // A filtered opening without SourceParams joins these into "COD_REG, DESCRIZIONE".
      _FilteredColumns = new[] { SysRegistriRecord._COD_REG_, SysRegistriRecord._DESCRIZIONE_, };
    }
  }

  internal sealed class SysRegistriRecord : EDMRecord<SysRegistri, SysRegistriRecord>, IDizionarioEntry {
    public const string _COD_REG_ = "COD_REG";
    public const string _DESCRIZIONE_ = "DESCRIZIONE";

    public SysRegistriRecord() { }

    public int CodReg {
      get { return (int)GetValue(_COD_REG_); }
      set { SetValue(_COD_REG_, value); }
    }

    public string Descrizione {
      get { return (string)GetValue(_DESCRIZIONE_); }
      set { SetValue(_DESCRIZIONE_, value); }
    }

    /// <summary>
    /// Forwards to the inherited GetColumnsNames for IDizionarioEntry callers.
    /// </summary>
    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
