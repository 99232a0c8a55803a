using System;

using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Tableset dei tipi ruolo.
    /// </summary>
	internal sealed class AnagRuolitipi : EDMRecordset<AnagRuolitipi, AnagRuolitipiRecord>
	{
		#region TABLE
		/// <summary>
		/// Nome fisico della tabella.
		/// </summary>
		public const string _TABLE_ = "Anag_RuoliTipi";
		#endregion

		#region CtorDtor
		/// <summary>
		/// Crea una istanza del tableset AnagRuolitipi.
		/// </summary>
		public AnagRuolitipi( EDMConfig config = null ) : base( config, "Anag_RuoliTipi" )
		{
			// Key column names must match _IDRec_ and _GUID_ in AnagRuolitipiRecord.
			IdColumn	= "IDRec";
			GuidColumn	= "GUID";
		}
		#endregion

        #region Helpers
        /// <summary>
        /// Restituisce il tipo di ruolo per il GUID specificato.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static AnagRuolitipiRecord GetTipoRuolo( EDMConfig config, Guid guid )
        {
            // An empty GUID returns null without a query. LogChanges relies on this when a role
            // has no type.
            if ( guid.IsEmpty() )
                return null;

            using ( Fault.ActionDebug() )
            {
                using ( AnagRuolitipi tipi = new AnagRuolitipi( config ) )
                    if ( tipi.OpenRowByGuid( guid ) && tipi.Row != null )
                        return tipi.Row.Copy();
            }
            // Null when no type has this GUID.
            return null;
        }
        #endregion
    }

	/// <summary>
	/// Tabella contenente l'anagrafica dei tipi ruolo.
	/// </summary>
	internal sealed class AnagRuolitipiRecord : EDMRecord<AnagRuolitipi, AnagRuolitipiRecord>
	{
		/// <summary>
		/// IDRec<see cref="IDRec"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public const string _IDRec_ = "IDRec";
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public const string _GUID_ = "GUID";
		/// <summary>
		/// Descrizione<see cref="Descrizione"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' ) LABEL
		/// </summary>
		public const string _Descrizione_ = "Descrizione";
		/// <summary>
		/// Sistema<see cref="Sistema"/> DEFAULT( 0 )
		/// </summary>
		public const string _Sistema_ = "Sistema";

		#region Properties
		/// <summary>
		/// IDRec<see cref="IDRec"/> PRIMARY KEY IDENTITY (1,1)
		/// </summary>
		public int IDRec
		{
			// Returns -1 when the column gives no value. Read-only, as it is an identity key.
			get { return GetValue<int>( _IDRec_, -1 ); }
		}
		/// <summary>
		/// GUID<see cref="GUID"/> UNIQUE
		/// </summary>
		public Guid GUID
		{
			get { return (Guid)GetValue( _GUID_ ); }
		}
		/// <summary>
		/// Descrizione<see cref="Descrizione"/> COLLATE SQL_Latin1_General_CP1253_CI_AS DEFAULT( '' ) LABEL
		/// </summary>
		public string Descrizione
		{
			// Used as the type's label, for example in the role deletion log text.
			get { return (string)GetValue( _Descrizione_ ); }
			set { SetValue( _Descrizione_, value ); }
		}
		/// <summary>
		/// Sistema<see cref="Sistema"/> DEFAULT( 0 )
		/// </summary>
		public bool Sistema
		{
			get { return (bool)GetValue( _Sistema_ ); }
			set { SetValue( _Sistema_, value ); }
		}
		#endregion
	}
}
