/*
 * Binds the Mail_Users table to a recordset keyed on IdFldUser. Each row links an int user id to a
 * Guid folder key through MailUsersRecord.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailUsers: EDMRecordset<MailUsers, MailUsersRecord> {
		public	const string _TABLE_ = "Mail_Users";
		public MailUsers(EDMConfig config = null)
								: base(config, _TABLE_) {
			IdColumn = "IdFldUser";
		}
	}
	internal sealed class MailUsersRecord: EDMRecord<MailUsers, MailUsersRecord> {
		public		const string	_IdFldUser_						= "IdFldUser";
		public		const string	_IdUtente_						= "IdUtente";
		public		const string	_IdFolder_						= "IdFolder";

		public		MailUsersRecord()
																: base() {
					}
		/// <summary>
		/// Reads the int id with -1 as the fallback and has no setter. The id is read but never
		/// written by this record.
		/// </summary>
		public		int				IdFldUser						{ get { return GetValue<int>(_IdFldUser_, -1); } }
		public		int				IdUtente						{ get { return (int)GetValue(_IdUtente_); }
																	set { SetValue(_IdUtente_, value); }
																}
		/// <summary>
		/// IdFolder has the same Guid type as MailFoldersRecord.FldId.
		/// </summary>
		public		Guid			IdFolder						{ get { return (Guid)GetValue(_IdFolder_); }
																	set { SetValue(_IdFolder_, value); }
																}
	}
}
