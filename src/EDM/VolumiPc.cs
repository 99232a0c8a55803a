/*
 * Looks up the VOLUMI_PC row for the local computer and a given volume's disk category, and
 * returns a detached copy or null.
 */
using System;

using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
    sealed class VolumiPc : EDMRecordset<VolumiPc, VolumiPcRecord>
    {
        public const string _TABLE_ = "VOLUMI_PC";

        public VolumiPc(EDMConfig config = null) : base(config, _TABLE_)
        {
        }

        public static VolumiPcRecord GetVolumePc(EDMConfig config, VolumiRecord volume)
        {
            VolumiPcRecord res = null;
            using (VolumiPc volumiPc = new VolumiPc(config))
            {
                var qe = new QueryExpression();
                // Both conditions are joined with AND. A row matches only when its COMPUTER equals
                // Environment.MachineName and its SYS_CAT_DISCO equals the volume's value.
                qe.And(new QueryCondition().SetColumn("COMPUTER", QueryOperator.Equal, Environment.MachineName));
                qe.And(new QueryCondition().SetColumn("SYS_CAT_DISCO", QueryOperator.Equal, volume.SysCatDisco));
                volumiPc.Filter = qe;
                // The row is copied inside the using block, before the recordset is disposed. When
                // opening fails or nothing matches, res stays null.
                if (volumiPc.OpenRow() && !volumiPc.IsEmpty)
                    res = volumiPc.Row.Copy();
            }
            return res;
        }

    }
}
