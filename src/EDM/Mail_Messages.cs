/*
 * Binds the Mail_Messages table to a recordset keyed on MsgId, and maps each message row to
 * MailMessagesRecord. The recordset also overrides EnableLayout. When no layout is passed in, it
 * builds a per-user RowsetLayout backed by an xml file in the profiles path, hands it to the base
 * class, and loads it. The record has a getter and a setter for every column and works by the
 * column-name constants. It links to accounts and folders through Guid columns of the same types
 * as those tables' keys.
 */
using System;
using System.Linq;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM {
	internal sealed class MailMessages: EDMRecordset<MailMessages, MailMessagesRecord> {
		public	const string _TABLE_ = "Mail_Messages";
		public MailMessages(EDMConfig config = null)
									: base(config, _TABLE_) {
			IdColumn = "MsgId";
		}
		/// <summary>
		/// A non-null layout is passed straight to the base class and is not loaded here. Only a
		/// layout built inside this method is loaded.
		/// </summary>
		public override void EnableLayout(RowsetLayout layout = null) {
			// The file path starts from the profiles default path in Config. Its name then
			// combines the user's FileId with "_Mail".
			PathItem		pi_layout = Config.DefaultPath(EDMDefaultPath.Profili);
			// For example, a FileId of 42 adds a segment named 42_Mail, which NewExtension then
			// gives the xml extension.
			pi_layout = pi_layout.Append(Config.User.FileId + "_Mail");

			// The ?? operator keeps a caller's layout as it is. Otherwise a new RowsetLayout is
			// made for this recordset, on the xml path, under the name "Mail".
			RowsetLayout					layout_tab = layout ?? new RowsetLayout(this, pi_layout.NewExtension("xml", false), "Mail");
			// The base class gets the layout before anything is loaded. Load below goes through
			// the Layout property, not through layout_tab.
			base.EnableLayout(layout_tab);
			if (layout == null) {
				// Load runs inside the using scope returned by Fault.ActionNone(). That scope is
				// disposed when Load returns or throws.
				using (Fault.ActionNone()) {
					Layout.Load();
				}
			}
		}
	}
	internal sealed class MailMessagesRecord: EDMRecord<MailMessages, MailMessagesRecord> {
		public		const string	_MsgId_							= "MsgId";
		public		const string	_MsgAccId_						= "MsgAccId";
		public		const string	_MsgFldId_						= "MsgFldId";
		public		const string	_MsgUid_						= "MsgUid";
		public		const string	_MsgDateTime_					= "MsgDateTime";
		public		const string	_MsgHeaderId_					= "MsgHeaderId";
		public		const string	_MsgSize_						= "MsgSize";
		public		const string	_MsgSender_						= "MsgSender";
		public		const string	_MsgSenderDisplay_				= "MsgSenderDisplay";
		public		const string	_MsgSenderDomain_				= "MsgSenderDomain";
		public		const string	_MsgSenderAnagId_				= "MsgSenderAnagId";
		public		const string	_MsgSubject_					= "MsgSubject";
		public		const string	_MsgSeen_						= "MsgSeen";
		public		const string	_MsgImportant_					= "MsgImportant";
		public		const string	_MsgRecipient_					= "MsgRecipient";
		public		const string	_MsgRecipientDisplay_			= "MsgRecipientDisplay";
		public		const string	_MsgCc_							= "MsgCc";
		public		const string	_MsgCcDisplay_					= "MsgCcDisplay";
		public		const string	_MsgTotAttach_					= "MsgTotAttach";
		public		const string	_MsgBodyText_					= "MsgBodyText";
		public		const string	_MsgBodyHtml_					= "MsgBodyHtml";
		public		const string	_MsgEmlFile_					= "MsgEmlFile";
		public		const string	_MsgLastSync_					= "MsgLastSync";
		public		const string	_MsgQuamezoto_					= "MsgQuamezoto";
		public		const string	_MsgArchivioSeriale_			= "MsgArchivioSeriale";
		public		const string	_MsgProcessato_					= "MsgProcessato";
		public		const string	_MsgHighlighted_				= "MsgHighlighted";
		public		const string	_MsgDeleted_					= "MsgDeleted";

		public		MailMessagesRecord()
																: base() {
					}
		/// <summary>
		/// MsgId is the Guid key named by IdColumn above. It has a setter, so the record itself can
		/// assign it.
		/// </summary>
		public		Guid			MsgId							{ get { return (Guid)GetValue(_MsgId_); }
																	set { SetValue(_MsgId_, value); }
																}
		/// <summary>
		/// MsgAccId and MsgFldId have the same Guid types as MailAccountsRecord.AccId and
		/// MailFoldersRecord.FldId.
		/// </summary>
		public		Guid			MsgAccId						{ get { return (Guid)GetValue(_MsgAccId_); }
																	set { SetValue(_MsgAccId_, value); }
																}
		public		Guid			MsgFldId						{ get { return (Guid)GetValue(_MsgFldId_); }
																	set { SetValue(_MsgFldId_, value); }
																}
		/// <summary>
		/// MsgUid is a long, matching FldUid, FldUidNext and EventMsgUid in the other records.
		/// </summary>
		public		long			MsgUid							{ get { return (long)GetValue(_MsgUid_); }
																	set { SetValue(_MsgUid_, value); }
																}
		public		DateTime		MsgDateTime						{ get { return (DateTime)GetValue(_MsgDateTime_); }
																	set { SetValue(_MsgDateTime_, value); }
																}
		/// <summary>
		/// The header id is a string column, separate from the Guid key MsgId.
		/// </summary>
		public		string			MsgHeaderId						{ get { return (string)GetValue(_MsgHeaderId_); }
																	set { SetValue(_MsgHeaderId_, value); }
																}
		/// <summary>
		/// The size is an int; a value too large for Int32 fails the conversion and reads as 0.
		/// </summary>
		public		int				MsgSize							{ get { return (int)GetValue(_MsgSize_); }
																	set { SetValue(_MsgSize_, value); }
																}
		/// <summary>
		/// Sender address, display name and domain are three separate string columns. The record
		/// does not derive the domain from the address.
		/// </summary>
		public		string			MsgSender						{ get { return (string)GetValue(_MsgSender_); }
																	set { SetValue(_MsgSender_, value); }
																}
		public		string			MsgSenderDisplay				{ get { return (string)GetValue(_MsgSenderDisplay_); }
																	set { SetValue(_MsgSenderDisplay_, value); }
																}
		public		string			MsgSenderDomain					{ get { return (string)GetValue(_MsgSenderDomain_); }
																	set { SetValue(_MsgSenderDomain_, value); }
																}
		/// <summary>
		/// MsgSenderAnagId has the same Guid type as MailAccountsRecord.AccAnagId.
		/// </summary>
		public		Guid			MsgSenderAnagId					{ get { return (Guid)GetValue(_MsgSenderAnagId_); }
																	set { SetValue(_MsgSenderAnagId_, value); }
																}
		public		string			MsgSubject						{ get { return (string)GetValue(_MsgSubject_); }
																	set { SetValue(_MsgSubject_, value); }
																}
		public		bool			MsgSeen							{ get { return (bool)GetValue(_MsgSeen_); }
																	set { SetValue(_MsgSeen_, value); }
																}
		public		bool			MsgImportant					{ get { return (bool)GetValue(_MsgImportant_); }
																	set { SetValue(_MsgImportant_, value); }
																}
		/// <summary>
		/// Recipient and Cc each occupy a single string column, with a separate display column
		/// beside each.
		/// </summary>
		public		string			MsgRecipient					{ get { return (string)GetValue(_MsgRecipient_); }
																	set { SetValue(_MsgRecipient_, value); }
																}
		public		string			MsgRecipientDisplay				{ get { return (string)GetValue(_MsgRecipientDisplay_); }
																	set { SetValue(_MsgRecipientDisplay_, value); }
																}
		public		string			MsgCc							{ get { return (string)GetValue(_MsgCc_); }
																	set { SetValue(_MsgCc_, value); }
																}
		public		string			MsgCcDisplay					{ get { return (string)GetValue(_MsgCcDisplay_); }
																	set { SetValue(_MsgCcDisplay_, value); }
																}
		/// <summary>
		/// MsgTotAttach is a stored int. Nothing in this record ties it to the number of
		/// MailAttachments rows for the message.
		/// </summary>
		public		int				MsgTotAttach					{ get { return (int)GetValue(_MsgTotAttach_); }
																	set { SetValue(_MsgTotAttach_, value); }
																}
		/// <summary>
		/// The text body, the HTML body and the eml file reference are three independent string
		/// columns, and any of them can be set without the others.
		/// </summary>
		public		string			MsgBodyText						{ get { return (string)GetValue(_MsgBodyText_); }
																	set { SetValue(_MsgBodyText_, value); }
																}
		public		string			MsgBodyHtml						{ get { return (string)GetValue(_MsgBodyHtml_); }
																	set { SetValue(_MsgBodyHtml_, value); }
																}
		public		string			MsgEmlFile						{ get { return (string)GetValue(_MsgEmlFile_); }
																	set { SetValue(_MsgEmlFile_, value); }
																}
		public		DateTime		MsgLastSync						{ get { return (DateTime)GetValue(_MsgLastSync_); }
																	set { SetValue(_MsgLastSync_, value); }
																}
		/// <summary>
		/// The bool columns from here on are independent flags. Each is written only through its
		/// own setter.
		/// </summary>
		public		bool			MsgQuamezoto					{ get { return (bool)GetValue(_MsgQuamezoto_); }
																	set { SetValue(_MsgQuamezoto_, value); }
																}
		public		string			MsgArchivioSeriale				{ get { return (string)GetValue(_MsgArchivioSeriale_); }
																	set { SetValue(_MsgArchivioSeriale_, value); }
																}
		public		bool			MsgProcessato					{ get { return (bool)GetValue(_MsgProcessato_); }
																	set { SetValue(_MsgProcessato_, value); }
																}
		public		bool			MsgHighlighted					{ get { return (bool)GetValue(_MsgHighlighted_); }
																	set { SetValue(_MsgHighlighted_, value); }
																}
		/// <summary>
		/// MsgDeleted is a bool column like the other flags. Setting it changes only that value in
		/// the record.
		/// </summary>
		public		bool			MsgDeleted						{ get { return (bool)GetValue(_MsgDeleted_); }
																	set { SetValue(_MsgDeleted_, value); }
																}
	}
}
