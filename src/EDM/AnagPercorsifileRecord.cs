/*
 * Gives typed access to one Anag_PercorsiFile row: a read-only ID and GUID, three link GUIDs, and
 * a path string.
 */
using System;
using System.Data;

namespace ValroVex.EDM
{
    #region Record tabella Anag_Percorsifile

	internal sealed class AnagPercorsifileRecord : EDMRecord<AnagPercorsifile, AnagPercorsifileRecord>
	{
		#region Constants for field names
		public const string _ID_PercorsoFile_ = "ID_PercorsoFile";
		public const string _GUID_ = "GUID";
		public const string _GUID_Anag_ = "GUID_Anag";
		public const string _GUID_Attivita_ = "GUID_Attivita";
		public const string _GUID_Procedura_ = "GUID_Procedura"; 	
		public const string _Percorso_ = "Percorso";									
		#endregion

		#region Property Get / Set
		/// <summary>
		/// Get-only, with a fallback of -1 when the row has no value. The ID cannot be assigned
		/// through this class.
		/// </summary>
		public Int32 ID_PercorsoFile
		{
			get { return this.GetValue<Int32>(AnagPercorsifileRecord._ID_PercorsoFile_, -1); }
		}
		/// <summary>
		/// Get-only, cast from the untyped GetValue result.
		/// </summary>
		public Guid GUID
		{
			get { return ((Guid)GetValue(AnagPercorsifileRecord._GUID_)); }
		}
		/// <summary>
		/// The three link GUIDs convert through Any, so a row whose link is empty reads Guid.Empty
		/// without throwing.
		/// </summary>
		public Guid GUID_Anag 
		{
			get { return ((Guid)GetValue(AnagPercorsifileRecord._GUID_Anag_)); }
			set { SetValue(AnagPercorsifileRecord._GUID_Anag_, value); }
		}
		public Guid GUID_Attivita 
		{
			get { return ((Guid)GetValue(AnagPercorsifileRecord._GUID_Attivita_)); }
			set { SetValue(AnagPercorsifileRecord._GUID_Attivita_, value); }
		}
		public Guid GUID_Procedura 
		{
			get { return ((Guid)GetValue(AnagPercorsifileRecord._GUID_Procedura_)); }
			set { SetValue(AnagPercorsifileRecord._GUID_Procedura_, value); }
		}
		/// <summary>
		/// Stored and returned as a plain string, with no checking of its format.
		/// </summary>
		public string Percorso 
		{
			get { return ((string)GetValue(AnagPercorsifileRecord._Percorso_)); }
			set { SetValue(AnagPercorsifileRecord._Percorso_, value); }
		}
		#endregion
	} 
	#endregion
}
