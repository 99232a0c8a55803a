/*
 * Binds the Mail_Ruoli table to a recordset that uses MessageMsgID as its id column and
 * RuoliID_Ruolo as its parent id column. MailRuoliRecord pairs a Guid message key with an int role
 * id.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailRuoli: EDMRecordset<MailRuoli, MailRuoliRecord> {
		public	const string _TABLE_ = "Mail_Ruoli";
		public MailRuoli(EDMConfig config = null)
								: base(config, _TABLE_) {
			IdColumn = "MessageMsgID";
			// ParentIdColumn is an int column, while IdColumn is a Guid, so the two keys of a row
			// have different types.
			ParentIdColumn = "RuoliID_Ruolo";
		}
	}
	internal sealed class MailRuoliRecord: EDMRecord<MailRuoli, MailRuoliRecord> {
		public		const string	_MessageMsgID_					= "MessageMsgID";
		public		const string	_RuoliID_Ruolo_					= "RuoliID_Ruolo";

		public		MailRuoliRecord()
																: base() {
					}
		/// <summary>
		/// MessageMsgID has the same Guid type as MailMessagesRecord.MsgId.
		/// </summary>
		public		Guid			MessageMsgID					{ get { return (Guid)GetValue(_MessageMsgID_); }
																	set { SetValue(_MessageMsgID_, value); }
																}
		public		int				RuoliID_Ruolo					{ get { return (int)GetValue(_RuoliID_Ruolo_); }
																	set { SetValue(_RuoliID_Ruolo_, value); }
																}
	}
}
