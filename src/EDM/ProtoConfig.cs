/*
 * Binds the PROTO_CONFIG table to a recordset keyed on the IDRec column, with ProtoConfigRecord as
 * its row type.
 */
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class ProtoConfig: EDMRecordset<ProtoConfig, ProtoConfigRecord> {
		public	const string _TABLE_ = "PROTO_CONFIG";
		public ProtoConfig(EDMConfig config = null)
								: base(config, _TABLE_) {
			IdColumn = "IDRec";
		}
	}
}
