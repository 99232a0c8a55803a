/*
 * Binds the Mail_Folders table to a recordset keyed on FldId, with FldName as its name column.
 * MailFoldersRecord maps a folder row: its Guid key and owning account, its name, display, path
 * and parent strings, its level, and sync counters and timestamps. Every property has a getter and
 * a setter that work by the column-name constants. The record holds values only and does not
 * compute counts or keep them consistent with each other.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailFolders: EDMRecordset<MailFolders, MailFoldersRecord> {
		public	const string _TABLE_ = "Mail_Folders";
		public MailFolders(EDMConfig config = null)
								: base(config, _TABLE_) {
			IdColumn = "FldId";
			// NameColumn points at FldName, which the FldName property below also uses.
			NameColumn = "FldName";
		}
	}
	internal sealed class MailFoldersRecord: EDMRecord<MailFolders, MailFoldersRecord> {
		public		const string	_FldId_							= "FldId";
		public		const string	_FldAccId_						= "FldAccId";
		public		const string	_FldUid_						= "FldUid";
		public		const string	_FldName_						= "FldName";
		public		const string	_FldDisplay_					= "FldDisplay";
		public		const string	_FldPath_						= "FldPath";
		public		const string	_FldParent_						= "FldParent";
		public		const string	_FldLevel_						= "FldLevel";
		public		const string	_FldClass_						= "FldClass";
		public		const string	_FldTotMsg_						= "FldTotMsg";
		public		const string	_FldTotMsgSync_					= "FldTotMsgSync";
		public		const string	_FldLastSync_					= "FldLastSync";
		public		const string	_FldLastMsgSync_				= "FldLastMsgSync";
		public		const string	_FldVisible_					= "FldVisible";
		public		const string	_FldFavorite_					= "FldFavorite";
		public		const string	_FldUidNext_					= "FldUidNext";
		public		const string	_FldUnseen_						= "FldUnseen";
		public		const string	_FldFirstUnseen_				= "FldFirstUnseen";
		public		const string	_FldRecent_						= "FldRecent";

		public		MailFoldersRecord()
																: base() {
					}
		public		Guid			FldId							{ get { return (Guid)GetValue(_FldId_); }
																	set { SetValue(_FldId_, value); }
																}
		/// <summary>
		/// FldAccId has the same Guid type as MailAccountsRecord.AccId.
		/// </summary>
		public		Guid			FldAccId						{ get { return (Guid)GetValue(_FldAccId_); }
																	set { SetValue(_FldAccId_, value); }
																}
		/// <summary>
		/// The uid and the counters are long, not int. The cast converts through Any, so a null or
		/// unconvertible column reads as 0.
		/// </summary>
		public		long			FldUid							{ get { return (long)GetValue(_FldUid_); }
																	set { SetValue(_FldUid_, value); }
																}
		public		string			FldName							{ get { return (string)GetValue(_FldName_); }
																	set { SetValue(_FldName_, value); }
																}
		public		string			FldDisplay						{ get { return (string)GetValue(_FldDisplay_); }
																	set { SetValue(_FldDisplay_, value); }
																}
		public		string			FldPath							{ get { return (string)GetValue(_FldPath_); }
																	set { SetValue(_FldPath_, value); }
																}
		/// <summary>
		/// FldParent is a string, not a Guid, so it does not hold a FldId value without conversion.
		/// </summary>
		public		string			FldParent						{ get { return (string)GetValue(_FldParent_); }
																	set { SetValue(_FldParent_, value); }
																}
		/// <summary>
		/// FldLevel is an int. It is stored as given, and the record does not derive it from
		/// FldPath or FldParent.
		/// </summary>
		public		int				FldLevel						{ get { return (int)GetValue(_FldLevel_); }
																	set { SetValue(_FldLevel_, value); }
																}
		public		string			FldClass						{ get { return (string)GetValue(_FldClass_); }
																	set { SetValue(_FldClass_, value); }
																}
		/// <summary>
		/// FldTotMsg and FldTotMsgSync are two separate long columns. Nothing here checks one
		/// against the other.
		/// </summary>
		public		long			FldTotMsg						{ get { return (long)GetValue(_FldTotMsg_); }
																	set { SetValue(_FldTotMsg_, value); }
																}
		public		long			FldTotMsgSync					{ get { return (long)GetValue(_FldTotMsgSync_); }
																	set { SetValue(_FldTotMsgSync_, value); }
																}
		/// <summary>
		/// The sync timestamps are non-nullable. A row without a value reads DateTime.MinValue through
		/// these properties.
		/// </summary>
		public		DateTime		FldLastSync						{ get { return (DateTime)GetValue(_FldLastSync_); }
																	set { SetValue(_FldLastSync_, value); }
																}
		public		DateTime		FldLastMsgSync					{ get { return (DateTime)GetValue(_FldLastMsgSync_); }
																	set { SetValue(_FldLastMsgSync_, value); }
																}
		/// <summary>
		/// Visible and favorite are independent bool columns.
		/// </summary>
		public		bool			FldVisible						{ get { return (bool)GetValue(_FldVisible_); }
																	set { SetValue(_FldVisible_, value); }
																}
		public		bool			FldFavorite						{ get { return (bool)GetValue(_FldFavorite_); }
																	set { SetValue(_FldFavorite_, value); }
																}
		/// <summary>
		/// FldUidNext, FldUnseen, FldFirstUnseen and FldRecent are all long columns. Each is set
		/// only through its own setter, and none is computed by this record.
		/// </summary>
		public		long			FldUidNext						{ get { return (long)GetValue(_FldUidNext_); }
																	set { SetValue(_FldUidNext_, value); }
																}
		public		long			FldUnseen						{ get { return (long)GetValue(_FldUnseen_); }
																	set { SetValue(_FldUnseen_, value); }
																}
		public		long			FldFirstUnseen					{ get { return (long)GetValue(_FldFirstUnseen_); }
																	set { SetValue(_FldFirstUnseen_, value); }
																}
		public		long			FldRecent						{ get { return (long)GetValue(_FldRecent_); }
																	set { SetValue(_FldRecent_, value); }
																}
	}
}
