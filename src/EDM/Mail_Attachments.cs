/*
 * Binds the Mail_Attachments table to a recordset keyed on AttId, and gives each row typed access
 * through MailAttachmentsRecord. The recordset only passes the table name to its base and then
 * names the id column. The record reads and writes the columns by their constant names.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailAttachments: EDMRecordset<MailAttachments, MailAttachmentsRecord> {
		public	const string _TABLE_ = "Mail_Attachments";
		public MailAttachments(EDMConfig config = null)
								: base(config, _TABLE_) {
			// Set after the base constructor has received the table name. The string must match
			// _AttId_ below, or the recordset and the record would disagree on the key column.
			IdColumn = "AttId";
		}
	}
	internal sealed class MailAttachmentsRecord: EDMRecord<MailAttachments, MailAttachmentsRecord> {
		public		const string	_AttId_							= "AttId";
		public		const string	_AttMsgId_						= "AttMsgId";
		public		const string	_AttFileName_					= "AttFileName";
		public		const string	_AttFileSize_					= "AttFileSize";
		public		const string	_AttMimeType_					= "AttMimeType";

		public		MailAttachmentsRecord()
																: base() {
					}
		public		Guid			AttId							{ get { return (Guid)GetValue(_AttId_); }
																	set { SetValue(_AttId_, value); }
																}
		/// <summary>
		/// AttMsgId has the same Guid type as MailMessagesRecord.MsgId, so an attachment row can
		/// carry a message key.
		/// </summary>
		public		Guid			AttMsgId						{ get { return (Guid)GetValue(_AttMsgId_); }
																	set { SetValue(_AttMsgId_, value); }
																}
		public		string			AttFileName						{ get { return (string)GetValue(_AttFileName_); }
																	set { SetValue(_AttFileName_, value); }
																}
		/// <summary>
		/// The size is an int, so the column has to fit in Int32. A bigint value too large for int
		/// fails the conversion and reads as 0.
		/// </summary>
		public		int				AttFileSize						{ get { return (int)GetValue(_AttFileSize_); }
																	set { SetValue(_AttFileSize_, value); }
																}
		public		string			AttMimeType						{ get { return (string)GetValue(_AttMimeType_); }
																	set { SetValue(_AttMimeType_, value); }
																}
	}
}
