/*
 * Row type for DbElencoUtentiCNIPA that links an archive serial to a user. The user is held both
 * by a numeric id and by a Guid. Each property casts the value read by GetValue to its type and
 * writes through SetValue on the column named by the matching constant.
 */
using System;
using System.Data;
using System.Windows;

using ValroVex;
using ValroVex.Data;
using ValroVex.Security;

namespace ValroVex.EDM
{
	/// <summary>
	/// EDM <see cref="DbElencoUtentiCNIPA"/> <see cref="DataRow"/>.
	/// </summary>
	internal sealed class DbElencoUtentiCNIPARecord : EDMRecord<DbElencoUtentiCNIPA, DbElencoUtentiCNIPARecord>
	{
		public const String _SYS_SERIALE_ = "SYS_SERIALE";
		public const String _ID_UTENTE_ = "ID_UTENTE";
		public const String _GUID_User_ = "GUID_User";


		public String SysSeriale
		{
			get { return (String)GetValue(_SYS_SERIALE_); }
			set { SetValue(_SYS_SERIALE_, value); }
		}
		public Int32 IdUtente
		{
			get { return (Int32)GetValue(_ID_UTENTE_); }
			set { SetValue(_ID_UTENTE_, value); }
		}
		public Guid GUID_User
		{
			get { return (Guid)GetValue(_GUID_User_); }
			set { SetValue(_GUID_User_, value); }
		}
	}
}
