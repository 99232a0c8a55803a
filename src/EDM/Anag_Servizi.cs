using System;

using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Tableset dei servizi.
    /// </summary>
	internal sealed class AnagServizi : EDMRecordset<AnagServizi, AnagServiziRecord>
    {
		#region TABLE
		/// <summary>
		/// Nome fisico della tabella.
		/// </summary>
		public const string _TABLE_ = "Anag_Servizi";
		#endregion

		#region CtorDtor
		/// <summary>
		/// Crea una istanza del tableset AnagServizi.
		/// </summary>
		public AnagServizi( EDMConfig config = null ) : base( config, "Anag_Servizi" )
		{
			// Key column names must match _IDRec_ and _GUID_ in AnagServiziRecord.
			IdColumn	= "IDRec";
			GuidColumn	= "GUID";
		}
		#endregion
	}

	/// <summary>
	/// Tabella contenente l'elenco dei servizi disponibili e le loro credenziali.
	/// </summary>
	internal sealed class AnagServiziRecord : EDMRecord<AnagServizi, AnagServiziRecord>
	{
        #region Record
        /// <summary>
		/// IDRec<see cref="ID_Rec"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public const string _IDRec_ = "IDRec";
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public const string _GUID_ = "GUID";
		/// <summary>
		/// GUID_Anag<see cref="GUID_Anag"/> LINK
		/// </summary>
		public const string _GUID_Anag_ = "GUID_Anag";
		/// <summary>
		/// GUID_Procedura<see cref="GUID_Procedura"/> LINK
		/// </summary>
		public const string _GUID_Procedura_ = "GUID_Procedura";
		/// <summary>
		/// UserName<see cref="Username"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( SYSTEM_USER )
		/// </summary>
		public const string _UserName_ = "UserName";
		/// <summary>
		/// Password<see cref="Password"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public const string _Password_ = "Password";
		/// <summary>
		/// Url<see cref="Url"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public const string _Url_ = "Url";
		/// <summary>
		/// Note<see cref="Note"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public const string _Note_ = "Note";
		#endregion

		#region Properties
		/// <summary>
		/// ID_Rec<see cref="ID_Rec"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public int ID_Rec
		{
			// The property is named ID_Rec but reads column IDRec. Rename the constant and the
			// column name together, not the property alone.
			get { return GetValue<int>( _IDRec_, -1 ); }
		}
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public Guid GUID
		{
			// Read-only. The cast gives Guid.Empty if GetValue returns no Guid.
			get { return (Guid)GetValue( _GUID_ ); }
		}
		/// <summary>
		/// GUID_Anag<see cref="GUID_Anag"/> LINK
		/// </summary>
		public Guid GUID_Anag
		{
			// A link to an anagrafica by GUID. Nothing here checks that the target exists.
			get { return (Guid)GetValue( _GUID_Anag_ ); }
			set { SetValue( _GUID_Anag_, value ); }
		}
		/// <summary>
		/// GUID_Procedura<see cref="GUID_Procedura"/> LINK
		/// </summary>
		public Guid GUID_Procedura
		{
			// A link to a procedure. Together with GUID_Anag it identifies whose credentials for
			// which service.
			get { return (Guid)GetValue( _GUID_Procedura_ ); }
			set { SetValue( _GUID_Procedura_, value ); }
		}
		/// <summary>
		/// UserName<see cref="Username"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( SYSTEM_USER )
		/// </summary>
		public string Username
		{
			// The property is Username but the column is UserName. The database default fills it
			// with the SQL login when no value is set on insert.
			get { return (string)GetValue( _UserName_ ); }
			set { SetValue( _UserName_, value ); }
		}
		/// <summary>
		/// Password<see cref="Password"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public string Password
		{
			// Read and written as the stored string. This class applies no transformation, so any
			// encoding must happen before SetValue.
			get { return (string)GetValue( _Password_ ); }
			set { SetValue( _Password_, value ); }
		}
		/// <summary>
		/// Url<see cref="Url"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public string Url
		{
			get { return (string)GetValue( _Url_ ); }
			set { SetValue( _Url_, value ); }
		}
		/// <summary>
		/// Note<see cref="Note"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public string Note
		{
			get { return (string)GetValue( _Note_ ); }
			set { SetValue( _Note_, value ); }
		}        
        #endregion
    }
}
