/*
 * Recordset over Anag_04_Province, with ID_Prov as id column and GUID as GUID column, both given
 * as literals.
 */
namespace ValroVex.EDM
{
    public sealed class Anag04Province : EDMRecordset<Anag04Province, Anag04ProvinceRecord>
    {
        public const string _TABLE_ = "Anag_04_Province";

        public Anag04Province(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = "ID_Prov";
            GuidColumn = "GUID";
        }
    }
}
