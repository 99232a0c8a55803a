/*
 * Gives typed properties over one Anag_RegimeFiscale row: a read-only ID and GUID, a read-write
 * description string and a Sistema flag.
 */
using System;
using System.Data;

namespace ValroVex.EDM
{
    #region Record tabella Anag_Regimefiscale

	internal sealed class AnagRegimefiscaleRecord : EDMRecord<AnagRegimefiscale, AnagRegimefiscaleRecord>
	{
		#region Constants for field names
		public const string _ID_RegimeFiscale_ = "ID_RegimeFiscale";
		public const string _GUID_ = "GUID";
		public const string _RegimeFiscale_ = "RegimeFiscale";
		public const string _Sistema_ = "Sistema";
		#endregion

		#region Property Get / Set
		/// <summary>
		/// Get-only, returning -1 when the row has no ID value.
		/// </summary>
		public Int32 ID_RegimeFiscale
		{
			get { return this.GetValue<Int32>(AnagRegimefiscaleRecord._ID_RegimeFiscale_, -1); }
		}
		/// <summary>
		/// Get-only, with no setter, and cast from the untyped GetValue result.
		/// </summary>
		public Guid GUID
		{
			get { return ((Guid)GetValue(AnagRegimefiscaleRecord._GUID_)); }
		}
		/// <summary>
		/// Read and written under the column name in _RegimeFiscale_, with no checking of the
		/// string.
		/// </summary>
		public string RegimeFiscale
		{
			get { return ((string)GetValue(AnagRegimefiscaleRecord._RegimeFiscale_)); }
			set { SetValue(AnagRegimefiscaleRecord._RegimeFiscale_, value); }
		}
		/// <summary>
		/// The cast gives false if the column holds no value.
		/// </summary>
		public bool Sistema
		{
			get { return ((bool)GetValue(AnagRegimefiscaleRecord._Sistema_)); }
			set { SetValue(AnagRegimefiscaleRecord._Sistema_, value); }
		}
		#endregion
	} 
	#endregion
}
