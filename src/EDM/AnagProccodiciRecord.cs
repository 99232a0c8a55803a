/*
 * Gives typed properties over one Anag_ProcCodici row: a read-only ID and GUID, three link GUIDs,
 * a code, a description and a deactivation flag.
 */
using System;
using System.Data;

namespace ValroVex.EDM
{
	#region Record tabella Anag_Proccodici

	internal sealed class AnagProccodiciRecord : EDMRecord<AnagProccodici, AnagProccodiciRecord>
	{
		#region Constants for field names
		public const string _ID_Codice_ = "ID_Codice";
		public const string _GUID_ = "GUID";
		public const string _GUID_Anag_ = "GUID_Anag";
		public const string _GUID_Attivita_ = "GUID_Attivita";
		public const string _GUID_Procedura_ = "GUID_Procedura";
		public const string _Codice_ = "Codice";
		public const string _Descrizione_ = "Descrizione";
		public const string _Disattivato_ = "Disattivato";
		#endregion

		#region Property Get / Set
		/// <summary>
		/// Get-only, with -1 as the fallback, so a row not yet given an ID reads -1.
		/// </summary>
		public Int32 ID_Codice
		{
			get { return this.GetValue<Int32>(AnagProccodiciRecord._ID_Codice_, -1); }
		}
		/// <summary>
		/// Get-only. The other Guid properties in this class can also be set.
		/// </summary>
		public Guid GUID
		{
			get { return ((Guid)GetValue(AnagProccodiciRecord._GUID_)); }
		}
		/// <summary>
		/// These three link GUIDs use the untyped GetValue with a cast, so their behaviour on an
		/// empty column depends on that call.
		/// </summary>
		public Guid GUID_Anag
		{
			get { return ((Guid)GetValue(AnagProccodiciRecord._GUID_Anag_)); }
			set { SetValue(AnagProccodiciRecord._GUID_Anag_, value); }
		}
		public Guid GUID_Attivita
		{
			get { return ((Guid)GetValue(AnagProccodiciRecord._GUID_Attivita_)); }
			set { SetValue(AnagProccodiciRecord._GUID_Attivita_, value); }
		}
		public Guid GUID_Procedura
		{
			get { return ((Guid)GetValue(AnagProccodiciRecord._GUID_Procedura_)); }
			set { SetValue(AnagProccodiciRecord._GUID_Procedura_, value); }
		}
		/// <summary>
		/// AnagProccodici.Fields.Codice refers to this column name, so filters on the code use the
		/// same constant.
		/// </summary>
		public string Codice
		{
			get { return ((string)GetValue(AnagProccodiciRecord._Codice_)); }
			set { SetValue(AnagProccodiciRecord._Codice_, value); }
		}
		public string Descrizione
		{
			get { return ((string)GetValue(AnagProccodiciRecord._Descrizione_)); }
			set { SetValue(AnagProccodiciRecord._Descrizione_, value); }
		}
		/// <summary>
		/// The cast gives false if the column holds no value, so a new row without this flag set
		/// reads as active.
		/// </summary>
		public bool Disattivato
		{
			get { return ((bool)GetValue(AnagProccodiciRecord._Disattivato_)); }
			set { SetValue(AnagProccodiciRecord._Disattivato_, value); }
		}
		#endregion
	} 
	#endregion
}
