/*
 * Gives typed properties over one Anag_Procedure row: a read-only ID and GUID, and a read-write
 * code and procedure name.
 */
using System;
using System.Data;

namespace ValroVex.EDM
{
    #region Record tabella Anag_Procedure

	internal sealed class AnagProcedureRecord : EDMRecord<AnagProcedure, AnagProcedureRecord>
	{
		#region Constants for field names
		public const string _ID_Proc_ = "ID_Proc";
		public const string _GUID_ = "GUID";
		public const string _Cod_Proc_ = "Cod_Proc";
		public const string _Procedura_ = "Procedura";
		#endregion

		#region Property Get / Set
		/// <summary>
		/// Get-only, with a fallback of -1 when the column holds nothing.
		/// </summary>
		public Int32 ID_Proc
		{
			get { return this.GetValue<Int32>(AnagProcedureRecord._ID_Proc_, -1); }
		}
		public Guid GUID
		{
			get { return ((Guid)GetValue(AnagProcedureRecord._GUID_)); }
		}
		/// <summary>
		/// Both string properties cast the untyped GetValue result and store whatever string is
		/// set, with no checking.
		/// </summary>
		public string Cod_Proc
		{
			get { return ((string)GetValue(AnagProcedureRecord._Cod_Proc_)); }
			set { SetValue(AnagProcedureRecord._Cod_Proc_, value); }
		}
		public string Procedura
		{
			get { return ((string)GetValue(AnagProcedureRecord._Procedura_)); }
			set { SetValue(AnagProcedureRecord._Procedura_, value); }
		}
		#endregion
	} 
	#endregion
}
