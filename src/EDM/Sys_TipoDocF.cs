/*
 * Binds SYS_TIPO_DOC_F as a Dizionario keyed by ID_TIPODOC with DESCRIZIONE as its description
 * column. SysTipoDocFRecord exposes the four columns as typed properties.
 */
using ValroVex.Data;

namespace ValroVex.EDM {
  internal sealed class SysTipoDocF : Dizionario<SysTipoDocF, SysTipoDocFRecord> {
    public const string _TABLE_ = "SYS_TIPO_DOC_F";

    /// <summary>
    /// The config may be omitted; the null default is passed to the Dizionario constructor as it
    /// is.
    /// </summary>
    public SysTipoDocF(EDMConfig config = null) : base(_TABLE_, config) {
      IdColumn = SysTipoDocFRecord._ID_TIPODOC_;
      DescColumn = SysTipoDocFRecord._DESCRIZIONE_;
      // Only the id and description are listed, so the parameter string a filtered opening builds,
      // "ID_TIPODOC, DESCRIZIONE", leaves out RAGGRUPPAMENTO and ID_TDOC_TRIB.
      _FilteredColumns = new[] { SysTipoDocFRecord._ID_TIPODOC_, SysTipoDocFRecord._DESCRIZIONE_, };
    }
  }

  internal sealed class SysTipoDocFRecord : EDMRecord<SysTipoDocF, SysTipoDocFRecord>, IDizionarioEntry {
    public const string _ID_TIPODOC_ = "ID_TIPODOC";
    public const string _DESCRIZIONE_ = "DESCRIZIONE";
    public const string _RAGGRUPPAMENTO_ = "RAGGRUPPAMENTO";
    public const string _ID_TDOC_TRIB_ = "ID_TDOC_TRIB";

    public SysTipoDocFRecord() { }

    public int IdTipodoc {
      get { return (int)GetValue(_ID_TIPODOC_); }
      set { SetValue(_ID_TIPODOC_, value); }
    }

    public string Descrizione {
      get { return (string)GetValue(_DESCRIZIONE_); }
      set { SetValue(_DESCRIZIONE_, value); }
    }

    public string Raggruppamento {
      get { return (string)GetValue(_RAGGRUPPAMENTO_); }
      set { SetValue(_RAGGRUPPAMENTO_, value); }
    }

    public int IdTdocTrib {
      get { return (int)GetValue(_ID_TDOC_TRIB_); }
      set { SetValue(_ID_TDOC_TRIB_, value); }
    }

    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }
}
