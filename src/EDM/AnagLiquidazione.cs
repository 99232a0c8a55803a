/*
 * Maps the Anag_Liquidazione table to a recordset of AnagLiquidazioneRecord rows, setting its ID
 * and GUID column names.
 */
using ValroVex.Data;

namespace ValroVex.EDM
{
    internal sealed class AnagLiquidazione : EDMRecordset<AnagLiquidazione, AnagLiquidazioneRecord>
    {
        public const string _TABLE_ = "Anag_Liquidazione";

        public AnagLiquidazione(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Must match the record's _ID_Liq_ column name.
            base.IdColumn = "ID_Liq";
            base.GuidColumn = "GUID";
        }
    }
}
