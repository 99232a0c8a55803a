using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	/// <summary>
	/// Binds the Mail_BlockedExt table to a recordset with BlockedId as its id column and
	/// BlockedDescr as its description column. MailBlockedextRecord gives read and write access to
	/// the Guid key, the extension string and the description.
	/// </summary>
	internal sealed class MailBlockedext: EDMRecordset<MailBlockedext, MailBlockedextRecord> {
		public	const string _TABLE_ = "Mail_BlockedExt";
		public MailBlockedext(EDMConfig config = null)
							: base(config, _TABLE_) {
			IdColumn = "BlockedId";
			// DescColumn points at BlockedDescr, the same column the record's BlockedDescr
			// property reads and writes.
			DescColumn = "BlockedDescr";
		}
	}
	internal sealed class MailBlockedextRecord: EDMRecord<MailBlockedext, MailBlockedextRecord> {
		public		const string	_BlockedId_						= "BlockedId";
		public		const string	_BlockedExt_					= "BlockedExt";
		public		const string	_BlockedDescr_					= "BlockedDescr";

		public		MailBlockedextRecord()
																: base() {
					}
		/// <summary>
		/// Unlike the int ids in other tables, this Guid key has a setter, so the record itself can
		/// assign it.
		/// </summary>
		public		Guid			BlockedId						{ get { return (Guid)GetValue(_BlockedId_); }
																	set { SetValue(_BlockedId_, value); }
																}
		/// <summary>
		/// The extension is stored as given. The record does not normalize case or a leading dot.
		/// </summary>
		public		string			BlockedExt						{ get { return (string)GetValue(_BlockedExt_); }
																	set { SetValue(_BlockedExt_, value); }
																}
		public		string			BlockedDescr					{ get { return (string)GetValue(_BlockedDescr_); }
																	set { SetValue(_BlockedDescr_, value); }
																}
	}
}
