/*
 * Gives typed properties over one Anag_NaturaGiuridica row, each reading or writing a column by
 * the name held in a matching constant.
 */
using System;
using System.Data;

namespace ValroVex.EDM
{
    #region Record tabella Anag_Naturagiuridica

	internal sealed class AnagNaturagiuridicaRecord : EDMRecord<AnagNaturagiuridica, AnagNaturagiuridicaRecord>
	{
		#region Constants for field names
		public const string _ID_NatGiuridica_ = "ID_NatGiuridica";
		public const string _GUID_ = "GUID";
		public const string _NaturaGiuridica_ = "NaturaGiuridica";
		public const string _SoggettiResidenti_ = "SoggettiResidenti";
		public const string _Sistema_ = "Sistema";
		#endregion

		#region Property Get / Set
		/// <summary>
		/// Reads through the generic GetValue with -1 as the fallback, so a row without an ID
		/// yields -1. Unlike the GUID, the ID can also be set.
		/// </summary>
		public Int32 ID_NatGiuridica
		{
			get { return this.GetValue<Int32>(AnagNaturagiuridicaRecord._ID_NatGiuridica_, -1); }
			set { SetValue(AnagNaturagiuridicaRecord._ID_NatGiuridica_, value); }
		}
		/// <summary>
		/// Read only: the GUID is never set through this class. A null value makes the cast return
		/// an empty GUID instead of throwing.
		/// </summary>
		public Guid GUID
		{
			get { return ((Guid)GetValue(AnagNaturagiuridicaRecord._GUID_)); }
		}
		/// <summary>
		/// This and the two bool properties cast the untyped GetValue result, so their behaviour on
		/// a missing value depends on that call.
		/// </summary>
		public string NaturaGiuridica
		{
			get { return ((string)GetValue(AnagNaturagiuridicaRecord._NaturaGiuridica_)); }
			set { SetValue(AnagNaturagiuridicaRecord._NaturaGiuridica_, value); }
		}
		public bool SoggettiResidenti
		{
			get { return ((bool)GetValue(AnagNaturagiuridicaRecord._SoggettiResidenti_)); }
			set { SetValue(AnagNaturagiuridicaRecord._SoggettiResidenti_, value); }
		}
		public bool Sistema
		{
			get { return ((bool)GetValue(AnagNaturagiuridicaRecord._Sistema_)); }
			set { SetValue(AnagNaturagiuridicaRecord._Sistema_, value); }
		}
		#endregion
	} 
	#endregion
}
