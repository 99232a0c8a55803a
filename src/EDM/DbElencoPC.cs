/*
 * Looks up the documents path recorded in DB_ELENCO_PC for one seriale on the current computer.
 */
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;



namespace ValroVex.EDM
{
    sealed class DbElencoPC : EDMRecordset<DbElencoPC, DbElencoPCRecord>
    {
        public const string _TABLE_ = "DB_ELENCO_PC";

        public DbElencoPC(EDMConfig config = null) : base(config, _TABLE_) { }

        /// <summary>
        /// Matches rows where COMPUTER equals this machine's name and SYS_SERIALE equals the
        /// trimmed seriale. A blank seriale, no matching row, a failed open or any exception all
        /// give PathItem.Empty rather than an exception.
        /// </summary>
        public static PathItem GetPath(EDMConfig config, string seriale)
        {
            if ((seriale = seriale.ValidTrimmedString(null)) == null) return PathItem.Empty;

            try
            {
                using (Fault.ActionNone())
                using (var rs = new DbElencoPC(config))
                {
                    var filter = new QueryExpression();
                    filter.Add(new QueryCondition().SetColumn("COMPUTER", QueryOperator.Equal, AppCore.MachineInfo.Name));
                    filter.And(new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.Equal, seriale));
                    rs.Filter = filter;

                    return rs.OpenRow() && !rs.IsEmpty ? rs.Row.SysPathDocs : PathItem.Empty;
                }
            }
            catch
            {
                return PathItem.Empty;
            }
        }
    }
}
