using System;
using System.Linq;

using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Tableset dei ruoli.
    /// </summary>
	internal sealed class AnagRuoli : EDMRecordset<AnagRuoli, AnagRuoliRecord>
	{
		#region TABLE
		/// <summary>
		/// Nome fisico della tabella.
		/// </summary>
		public const string _TABLE_ = "Anag_Ruoli";
		#endregion

		#region CtorDtor
		/// <summary>
		/// Crea una istanza del tableset AnagRuoli.
		/// </summary>
		public AnagRuoli( EDMConfig config = null ) : base( config, _TABLE_ )
		{
			// These must match _ID_Ruolo_ and _GUID_ in AnagRuoliRecord.
			IdColumn	= "ID_Ruolo";
			GuidColumn	= "GUID";
		}
		#endregion

		#region Log
		public static void LogChanges( EDMConfig config, AnagRuoliRecord record, System.Data.DataRowState state )
		{
            // Only deletions are logged, and only when the database exists and privacy logging is
            // active. Inserts and updates return here without querying.
            if ( !config.CheckExists() || !config.IsGdprActivated || state != System.Data.DataRowState.Deleted )
                return;

            using ( Fault.ActionDebug() )
            {
                // Users are read through a join with Anag_AnagRuoli on GUID_Anag. A user linked to
                // this role by more than one row gets one log entry per row.
                using ( AnagUsers users = new AnagUsers( config ) )
                {
                    users.Sequential	= true;
                    // Only the user name is selected, as it is the only column read in the loop
                    // below.
                    users.SourceParams	= "u." + Query.FormatName("Name");
                    users.Source		= Query.FormatName("Anag_Users") + 
                                          " AS u INNER JOIN " +
                                          Query.FormatName("Anag_AnagRuoli") + " AS ar " +
                                          "ON u." + Query.FormatName("GUID_Anag") + " = ar." + Query.FormatName("GUID_Anag");

                    // GUID_Ruolo is not qualified. In this join it filters the assignment rows of
                    // the role being deleted.
                    users.Filter = new
                    QueryCondition().
                        SetColumn("GUID_Ruolo", QueryOperator.Equal, record.GUID);
                    users.Open();

                    // The type is looked up once, outside the loop. A missing or empty type gives
                    // an empty type text.
                    AnagRuolitipiRecord tipo	= AnagRuolitipi.GetTipoRuolo( config, record.GUID_TipoRuolo );
                    // For example, role 'Op' with no type and user 'u1' logs "Eliminato ruolo 'Op'
                    // di tipo '' dall'utente 'u1'".
                    string              desc	= "Eliminato ruolo '" + record.Ruolo + "' di tipo '" + ( tipo != null ? tipo.Descrizione : "" ) + "' dall'utente";
                    // Each joined row gives one entry. A role with no users logs nothing.
                    while ( users.MoveNext() )
                        config.Log( AlbenixLogAction.ChangeMode, AlbenixLogOperation.Delete, desc + " '" + users.Row.Name + "'" );
                }
            }
		}
		/// <summary>
		/// Quando viene aggiunto, modificato o eliminato un record.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="state"></param>
		protected override void OnLog( AnagRuoliRecord record, System.Data.DataRowState state )
		{
            // Uses this recordset's Config, so the checks in LogChanges apply to the same
            // database.
            LogChanges( Config, record, state );
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Restituisce il ruolo per il GUID specificato.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static AnagRuoliRecord GetRuolo( EDMConfig config, Guid guid )
        {
            // An empty GUID returns null without opening the table.
            if ( guid.IsEmpty() )
                return null;

            using ( Fault.ActionDebug() )
            {
                using ( AnagRuoli ruoli = new AnagRuoli( config ) )
                    if ( ruoli.OpenRowByGuid( guid ) && ruoli.Row != null )
                        return ruoli.Row.Copy();
            }
            // Null when no role has this GUID.
            return null;
        }
        /// <summary>
        /// Restituisce l'elenco dei gruppi disponibili.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static AnagRuoliRecord[] GetGruppi( EDMConfig config )
        {
            using ( Fault.ActionDebug() )
            {
                using ( AnagRuoli ruoli = new AnagRuoli( config ) )
                {
                    ruoli.Sequential	= true;
                    // Sorted by role name.
                    ruoli.Sort			= "Ruolo";
                    // Groups are the roles whose type GUID is the one AnagManager gives for
                    // AnagTipoRuolo.Gruppi.
                    ruoli.Filter		= new
                                             QueryCondition().
                                                SetColumn( "GUID_TipoRuolo", QueryOperator.Equal, AnagManager.TipoRuoloGuid( AnagTipoRuolo.Gruppi ) );
                    // A failed open gives an empty array, so callers never receive null.
                    return ruoli.Open() ? ruoli.ToArray() : new AnagRuoliRecord[0];
                }
            }
        }
        #endregion
	}

	/// <summary>
	/// Tabella che contiene l'elenco dei ruoli disponibili.
	/// </summary>
	internal sealed class AnagRuoliRecord : EDMRecord<AnagRuoli, AnagRuoliRecord>
	{
        #region Record
        /// <summary>
		/// ID_<see cref="ID_Ruolo"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public const string _ID_Ruolo_ = "ID_Ruolo";
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public const string _GUID_ = "GUID";
		/// <summary>
		/// F<see cref="F"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public const string _F_ = "F";
		/// <summary>
		/// GUID_TipoRuolo<see cref="GUID_TipoRuolo"/> LINK
		/// </summary>
		public const string _GUID_TipoRuolo_ = "GUID_TipoRuolo";
		/// <summary>
		/// Ruolo<see cref="Ruolo"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public const string _Ruolo_ = "Ruolo";
		/// <summary>
		/// GUID_RuoloPadre<see cref="GUID_RuoloPadre"/> LINK
		/// </summary>
		public const string _GUID_RuoloPadre_ = "GUID_RuoloPadre";
        /// <summary>
		/// Cod_output<see cref="Cod_output"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' ) ID_ORIGIN
		/// </summary>
		public const string _Cod_output_ = "Cod_output";
		/// <summary>
		/// Priorita<see cref="Priorita"/> DEFAULT( 0 )
		/// </summary>
		public const string _Priorita_ = "Priorita";
		/// <summary>
		/// Sistema<see cref="Sistema"/> DEFAULT( 0 )
		/// </summary>
		public const string _Sistema_ = "Sistema";
		/// <summary>
		/// Aziende<see cref="Aziende"/> DEFAULT( 0 )
		/// </summary>
		public const string _Aziende_ = "Aziende";
		/// <summary>
		/// CentriServ<see cref="CentriServ"/> DEFAULT( 0 )
		/// </summary>
		public const string _CentriServ_ = "CentriServ";
		/// <summary>
		/// Enti<see cref="Enti"/> DEFAULT( 0 )
		/// </summary>
		public const string _Enti_ = "Enti";
		/// <summary>
		/// PF<see cref="PF"/> DEFAULT( 0 )
		/// </summary>
		public const string _PF_ = "PF";
		/// <summary>
		/// Permessi<see cref="Permessi"/> DEFAULT( 0 )
		/// </summary>
		public const string _Permessi_ = "Permessi";
		/// <summary>
		/// NoteInterne<see cref="NoteInterne"/>
		/// </summary>
		public const string _NoteInterne_ = "NoteInterne";
		/// <summary>
		/// NoteUtente<see cref="NoteUtente"/>
		/// </summary>
		public const string _NoteUtente_ = "NoteUtente";
		/// <summary>
		/// ID_Icona<see cref="ID_Icona"/> DEFAULT( 0 )
		/// </summary>
		public const string _ID_Icona_ = "ID_Icona";
		#endregion

		#region Properties
		/// <summary>
		/// ID_<see cref="ID_Ruolo"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public int ID_Ruolo
		{
			// Returns -1 when the column gives no value. Read-only, since the key is an identity
			// column.
			get { return GetValue<int>( _ID_Ruolo_, -1 ); }
		}
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public Guid GUID
		{
			// Read-only. Unlike ID_Ruolo there is no -1 default, so the cast gives Guid.Empty if GetValue
			// returns no Guid.
			get { return (Guid)GetValue( _GUID_ ); }
		}
		/// <summary>
		/// F<see cref="F"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public string F
		{
			get { return (string)GetValue( _F_ ); }
			set { SetValue( _F_, value ); }
		}
		/// <summary>
		/// GUID_TipoRuolo<see cref="GUID_TipoRuolo"/> LINK
		/// </summary>
		public Guid GUID_TipoRuolo
		{
			// A link to AnagRuolitipi. LogChanges and GetGruppi both depend on it.
			get { return (Guid)GetValue( _GUID_TipoRuolo_ ); }
			set { SetValue( _GUID_TipoRuolo_, value ); }
		}
		/// <summary>
		/// Ruolo<see cref="Ruolo"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' )
		/// </summary>
		public string Ruolo
		{
			get { return (string)GetValue( _Ruolo_ ); }
			set { SetValue( _Ruolo_, value ); }
		}
		/// <summary>
		/// GUID_RuoloPadre<see cref="GUID_RuoloPadre"/> LINK
		/// </summary>
		public Guid GUID_RuoloPadre
		{
			// A link to another role, stored as a Guid with no check here.
			get { return (Guid)GetValue( _GUID_RuoloPadre_ ); }
			set { SetValue( _GUID_RuoloPadre_, value ); }
		}
		/// <summary>
		/// Cod_output<see cref="Cod_output"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' ) ID_ORIGIN
		/// </summary>
		public string Cod_output
		{
            get { return (string)GetValue( _Cod_output_ ); }
            set { SetValue( _Cod_output_, value ); }
        }
        /// <summary>
        /// Priorita<see cref="Priorita"/> DEFAULT( 0 )
        /// </summary>
        public int Priorita
		{
            // Non-nullable cast: the column is expected to hold a value, with a database default
            // of 0.
            get { return (int)GetValue( _Priorita_ ); }
            set { SetValue( _Priorita_, value ); }
        }
        /// <summary>
        /// Sistema<see cref="Sistema"/> DEFAULT( 0 )
        /// </summary>
        public bool Sistema
		{
			// The bool flags convert through Any, so a null or unconvertible column reads as false.
			get { return (bool)GetValue( _Sistema_ ); }
			set { SetValue( _Sistema_, value ); }
		}
		/// <summary>
		/// Aziende<see cref="Aziende"/> DEFAULT( 0 )
		/// </summary>
		public bool Aziende
		{
			get { return (bool)GetValue( _Aziende_ ); }
			set { SetValue( _Aziende_, value ); }
		}
		/// <summary>
		/// CentriServ<see cref="CentriServ"/> DEFAULT( 0 )
		/// </summary>
		public bool CentriServ
		{
			get { return (bool)GetValue( _CentriServ_ ); }
			set { SetValue( _CentriServ_, value ); }
		}
		/// <summary>
		/// Enti<see cref="Enti"/> DEFAULT( 0 )
		/// </summary>
		public bool Enti
		{
			get { return (bool)GetValue( _Enti_ ); }
			set { SetValue( _Enti_, value ); }
		}
		/// <summary>
		/// PF<see cref="PF"/> DEFAULT( 0 )
		/// </summary>
		public bool PF
		{
			get { return (bool)GetValue( _PF_ ); }
			set { SetValue( _PF_, value ); }
		}
		/// <summary>
		/// Permessi<see cref="Permessi"/> DEFAULT( 0 )
		/// </summary>
		public bool Permessi
		{
			get { return (bool)GetValue( _Permessi_ ); }
			set { SetValue( _Permessi_, value ); }
		}
		/// <summary>
		/// NoteInterne<see cref="NoteInterne"/>
		/// </summary>
		public string NoteInterne
		{
			get { return (string)GetValue( _NoteInterne_ ); }
			set { SetValue( _NoteInterne_, value ); }
		}
		/// <summary>
		/// NoteUtente<see cref="NoteUtente"/>
		/// </summary>
		public string NoteUtente
		{
			get { return (string)GetValue( _NoteUtente_ ); }
			set { SetValue( _NoteUtente_, value ); }
		}
		/// <summary>
		/// ID_Icona<see cref="ID_Icona"/> DEFAULT( 0 )
		/// </summary>
		public int ID_Icona
		{
            get { return (int)GetValue( _ID_Icona_ ); }
            set { SetValue( _ID_Icona_, value ); }
        }
        #endregion
    }
}
