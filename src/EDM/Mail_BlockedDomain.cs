/*
 * Binds the Mail_BlockedDomain table to a recordset that names both an int id column, IdRec, and a
 * Guid column, GUID. MailBlockeddomainRecord exposes those two columns read-only and makes only
 * Domain writable.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailBlockeddomain: EDMRecordset<MailBlockeddomain, MailBlockeddomainRecord> {
		public	const string _TABLE_ = "Mail_BlockedDomain";
		public MailBlockeddomain(EDMConfig config = null)
									: base(config, _TABLE_) {
			IdColumn = "IdRec";
			// GuidColumn is named apart from IdColumn, so the int IdRec and the Guid GUID are two
			// separate columns of the same row.
			GuidColumn = "GUID";
		}
	}
	internal sealed class MailBlockeddomainRecord: EDMRecord<MailBlockeddomain, MailBlockeddomainRecord> {
		public		const string	_IdRec_							= "IdRec";
		public		const string	_GUID_							= "GUID";
		public		const string	_Domain_						= "Domain";

		public		MailBlockeddomainRecord()
																: base() {
					}
		/// <summary>
		/// Reads IdRec through GetValue&lt;int&gt; with -1 as the fallback. There is no setter, so
		/// this record never writes the id.
		/// </summary>
		public		int				IdRec							{ get { return GetValue<int>(_IdRec_, -1); } }
		/// <summary>
		/// The property is called Guid while its column is GUID. The getter has no setter.
		/// </summary>
		public		Guid			Guid							{ get { return (Guid)GetValue(_GUID_); } }
		public		string			Domain							{ get { return (string)GetValue(_Domain_); }
																	set { SetValue(_Domain_, value); }
																}
	}
}
