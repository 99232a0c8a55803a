/*
 * Binds the Mail_EventLog table to a recordset keyed on EventId, with EventDescription as its
 * description column. MailEventlogRecord maps each log row: a Guid key, a timestamp, an int type,
 * source and description text, and Guid references to an account, folder and message plus a
 * message uid. The reference columns use the same types as the matching keys in the accounts,
 * folders and messages records, so values can be copied across as they are.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailEventlog: EDMRecordset<MailEventlog, MailEventlogRecord> {
		public	const string _TABLE_ = "Mail_EventLog";
		public MailEventlog(EDMConfig config = null)
									: base(config, _TABLE_) {
			IdColumn = "EventId";
			// DescColumn names the same column that the EventDescription property reads and
			// writes.
			DescColumn = "EventDescription";
		}
	}
	internal sealed class MailEventlogRecord: EDMRecord<MailEventlog, MailEventlogRecord> {
		public		const string	_EventId_						= "EventId";
		public		const string	_EventDateTime_					= "EventDateTime";
		public		const string	_EventType_						= "EventType";
		public		const string	_EventSource_					= "EventSource";
		public		const string	_EventDescription_				= "EventDescription";
		public		const string	_EventAccId_					= "EventAccId";
		public		const string	_EventFldId_					= "EventFldId";
		public		const string	_EventMsgId_					= "EventMsgId";
		public		const string	_EventMsgUid_					= "EventMsgUid";

		public		MailEventlogRecord()
																: base() {
					}
		public		Guid			EventId							{ get { return (Guid)GetValue(_EventId_); }
																	set { SetValue(_EventId_, value); }
																}
		/// <summary>
		/// Non-nullable DateTime: a row without a timestamp reads as DateTime.MinValue.
		/// </summary>
		public		DateTime		EventDateTime					{ get { return (DateTime)GetValue(_EventDateTime_); }
																	set { SetValue(_EventDateTime_, value); }
																}
		/// <summary>
		/// EventType is a bare int. This record attaches no meaning to particular values.
		/// </summary>
		public		int				EventType						{ get { return (int)GetValue(_EventType_); }
																	set { SetValue(_EventType_, value); }
																}
		/// <summary>
		/// Source and description are free text, with no length or format check in this record.
		/// </summary>
		public		string			EventSource						{ get { return (string)GetValue(_EventSource_); }
																	set { SetValue(_EventSource_, value); }
																}
		public		string			EventDescription				{ get { return (string)GetValue(_EventDescription_); }
																	set { SetValue(_EventDescription_, value); }
																}
		/// <summary>
		/// The account, folder and message references are all non-nullable Guid. A row that lacks
		/// one reads Guid.Empty there, because a DBNull column converts to the default.
		/// </summary>
		public		Guid			EventAccId						{ get { return (Guid)GetValue(_EventAccId_); }
																	set { SetValue(_EventAccId_, value); }
																}
		public		Guid			EventFldId						{ get { return (Guid)GetValue(_EventFldId_); }
																	set { SetValue(_EventFldId_, value); }
																}
		public		Guid			EventMsgId						{ get { return (Guid)GetValue(_EventMsgId_); }
																	set { SetValue(_EventMsgId_, value); }
																}
		/// <summary>
		/// EventMsgUid is a long, the same type as MailMessagesRecord.MsgUid and
		/// MailFoldersRecord.FldUid.
		/// </summary>
		public		long			EventMsgUid						{ get { return (long)GetValue(_EventMsgUid_); }
																	set { SetValue(_EventMsgUid_, value); }
																}
	}
}
