/*
 * Recordset over DB_QUERY that uses ID_QUERY as its id column and QUERY as its description column.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;


namespace ValroVex.EDM
{
    sealed class DbQuery : EDMRecordset<DbQuery, DbQueryRecord>
    {
        public const string _TABLE_ = "DB_QUERY";

        public DbQuery(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = "ID_QUERY";
            DescColumn = "QUERY";
        }
    }
}
