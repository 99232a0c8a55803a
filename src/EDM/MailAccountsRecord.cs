/*
 * Maps one row of the mail accounts table onto typed properties. Each property reads its column
 * with GetValue and writes it with SetValue, using the name held in the matching constant. A cast
 * then turns the read value into the declared type. The generic arguments of EDMRecord tie this
 * record to the MailAccounts recordset, so rows reached through that recordset use these
 * properties. Every property here has both a getter and a setter, including the Guid key AccId.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailAccountsRecord: EDMRecord<MailAccounts, MailAccountsRecord> {
		/// <summary>
		/// Each constant is the exact column name its property passes to GetValue and SetValue.
		/// Renaming a column means changing the string here, and the property name can stay as it
		/// is.
		/// </summary>
		public		const string	_AccId_						= "AccId";
		public		const string	_AccName_					= "AccName";
		public		const string	_AccEmail_					= "AccEmail";
		public		const string	_AccEnabled_				= "AccEnabled";
		public		const string	_AccUser_					= "AccUser";
		/// <summary>
		/// The password is held as a plain string column, read and written like any other text
		/// property in this record.
		/// </summary>
		public		const string	_AccPwd_					= "AccPwd";
		/// <summary>
		/// The IMAP and SMTP settings form two parallel sets of host, port and protocol. Host is a
		/// string, while port and protocol are int.
		/// </summary>
		public		const string	_AccImapHost_				= "AccImapHost";
		public		const string	_AccImapPort_				= "AccImapPort";
		/// <summary>
		/// The protocol is kept as a bare int. This record attaches no meaning to its values and
		/// checks no range on them.
		/// </summary>
		public		const string	_AccImapProtocol_			= "AccImapProtocol";
		public		const string	_AccSmtpHost_				= "AccSmtpHost";
		public		const string	_AccSmtpPort_				= "AccSmtpPort";
		public		const string	_AccSmtpProtocol_			= "AccSmtpProtocol";
		/// <summary>
		/// A bool column. Like the other bool properties, it reads back as false when the column
		/// has no value, per the getter rule above.
		/// </summary>
		public		const string	_AccValidateSslCertificate_	= "AccValidateSslCertificate";
		public		const string	_AccLastSync_				= "AccLastSync";
		public		const string	_AccLastFolderSync_			= "AccLastFolderSync";
		public		const string	_AccLastMessageSync_		= "AccLastMessageSync";
		public		const string	_AccOrder_					= "AccOrder";
		/// <summary>
		/// AccAnagId has the same Guid type as MailMessagesRecord.MsgSenderAnagId, so the two can
		/// be compared directly.
		/// </summary>
		public		const string	_AccAnagId_					= "AccAnagId";
		public		const string	_AccPathDownload_			= "AccPathDownload";
		public		const string	_AccIdGruppoProto_			= "AccIdGruppoProto";

		/// <summary>
		/// Takes no arguments and only forwards to the base constructor. Any tie to a row comes
		/// from EDMRecord, not from here.
		/// </summary>
		public		MailAccountsRecord()
																: base() {
					}
		/// <summary>
		/// Every getter converts through Any, not by unboxing. A DBNull or unconvertible value in the
		/// column returns the type default (null, 0, false, Guid.Empty) instead of throwing.
		/// </summary>
		public		Guid			AccId							{ get { return (Guid)GetValue(_AccId_); }
																	// The setter writes under the same constant the
																	// getter reads, so a value set here comes back from
																	// the getter under that column name.
																	set { SetValue(_AccId_, value); }
																}
		public		string			AccName							{ get { return (string)GetValue(_AccName_); }
																	set { SetValue(_AccName_, value); }
																}
		public		string			AccEmail						{ get { return (string)GetValue(_AccEmail_); }
																	set { SetValue(_AccEmail_, value); }
																}
		public		bool			AccEnabled						{ get { return (bool)GetValue(_AccEnabled_); }
																	set { SetValue(_AccEnabled_, value); }
																}
		public		string			AccUser							{ get { return (string)GetValue(_AccUser_); }
																	set { SetValue(_AccUser_, value); }
																}
		public		string			AccPwd							{ get { return (string)GetValue(_AccPwd_); }
																	set { SetValue(_AccPwd_, value); }
																}
		public		string			AccImapHost						{ get { return (string)GetValue(_AccImapHost_); }
																	set { SetValue(_AccImapHost_, value); }
																}
		/// <summary>
		/// The port is an int with no range check in this record. A value outside 0 to 65535 is
		/// stored as given.
		/// </summary>
		public		int				AccImapPort						{ get { return (int)GetValue(_AccImapPort_); }
																	set { SetValue(_AccImapPort_, value); }
																}
		public		int				AccImapProtocol					{ get { return (int)GetValue(_AccImapProtocol_); }
																	set { SetValue(_AccImapProtocol_, value); }
																}
		public		string			AccSmtpHost						{ get { return (string)GetValue(_AccSmtpHost_); }
																	set { SetValue(_AccSmtpHost_, value); }
																}
		public		int				AccSmtpPort						{ get { return (int)GetValue(_AccSmtpPort_); }
																	set { SetValue(_AccSmtpPort_, value); }
																}
		public		int				AccSmtpProtocol					{ get { return (int)GetValue(_AccSmtpProtocol_); }
																	set { SetValue(_AccSmtpProtocol_, value); }
																}
		public		bool			AccValidateSslCertificate		{ get { return (bool)GetValue(_AccValidateSslCertificate_); }
																	set { SetValue(_AccValidateSslCertificate_, value); }
																}
		/// <summary>
		/// The three sync timestamps are non-nullable DateTime. An account that has never synced
		/// reads DateTime.MinValue from a null column in these properties; nothing throws.
		/// </summary>
		public		DateTime		AccLastSync						{ get { return (DateTime)GetValue(_AccLastSync_); }
																	set { SetValue(_AccLastSync_, value); }
																}
		public		DateTime		AccLastFolderSync				{ get { return (DateTime)GetValue(_AccLastFolderSync_); }
																	set { SetValue(_AccLastFolderSync_, value); }
																}
		public		DateTime		AccLastMessageSync				{ get { return (DateTime)GetValue(_AccLastMessageSync_); }
																	set { SetValue(_AccLastMessageSync_, value); }
																}
		/// <summary>
		/// AccOrder is a plain int column. The record neither sorts by it nor checks that it is
		/// unique.
		/// </summary>
		public		int				AccOrder						{ get { return (int)GetValue(_AccOrder_); }
																	set { SetValue(_AccOrder_, value); }
																}
		public		Guid			AccAnagId						{ get { return (Guid)GetValue(_AccAnagId_); }
																	set { SetValue(_AccAnagId_, value); }
																}
		public		string			AccPathDownload					{ get { return (string)GetValue(_AccPathDownload_); }
																	set { SetValue(_AccPathDownload_, value); }
																}
		/// <summary>
		/// AccIdGruppoProto is an int, unlike the Guid keys used for accounts, folders and
		/// messages.
		/// </summary>
		public		int				AccIdGruppoProto				{ get { return (int)GetValue(_AccIdGruppoProto_); }
																	set { SetValue(_AccIdGruppoProto_, value); }
																}
	}
}
