/*
 * Pairs a recordset bound to the SYS_TIPO_ARC table with its typed record. The constructor names
 * ID_TIPOARC as the id column and DESCRIZIONE as the description column. The record exposes
 * exactly those two columns as properties.
 */
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
    sealed class SysTipoArc : EDMRecordset<SysTipoArc, SysTipoArcRecord>
    {
        public const string _TABLE_ = "SYS_TIPO_ARC";

        public SysTipoArc(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            IdColumn = "ID_TIPOARC";
            DescColumn = "DESCRIZIONE";
        }
    }

    sealed class SysTipoArcRecord : EDMRecord<SysTipoArc, SysTipoArcRecord>
    {
        public const string _ID_TIPOARC_ = "ID_TIPOARC";
        public const string _DESCRIZIONE_ = "DESCRIZIONE";

        public int IdTipoarc          { get { return (int)GetValue(_ID_TIPOARC_);          } set { SetValue(_ID_TIPOARC_, value);          } }
        public string Descrizione       { get { return (string)GetValue(_DESCRIZIONE_);      } set { SetValue(_DESCRIZIONE_, value); } }
    }
}
