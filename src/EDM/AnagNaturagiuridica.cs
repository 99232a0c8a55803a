/*
 * Maps the Anag_NaturaGiuridica table to a recordset and names its ID, GUID and description
 * columns.
 */
using System.Security.Cryptography;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Recordset tabella Anag_NaturaGiuridica

	/// <summary>
	/// The generic arguments name this recordset and AnagNaturagiuridicaRecord, the same pair that
	/// record class declares.
	/// </summary>
	internal sealed class AnagNaturagiuridica : EDMRecordset<AnagNaturagiuridica, AnagNaturagiuridicaRecord>
	{

		/// <summary>
		/// The same literal is passed to the base constructor, so the two must stay identical.
		/// </summary>
		public const string _TABLE_ = "Anag_NaturaGiuridica";

		public AnagNaturagiuridica(EDMConfig config = null)
            : base(config, "Anag_NaturaGiuridica")
		{
			// These column names match the constants in AnagNaturagiuridicaRecord.
			this.IdColumn = "ID_NatGiuridica";
			this.GuidColumn = "GUID";
			this.DescColumn = "NaturaGiuridica";
		}
	}
	#endregion
}
