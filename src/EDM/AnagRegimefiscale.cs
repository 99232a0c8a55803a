/*
 * Maps the Anag_RegimeFiscale table to a recordset with its ID and GUID columns; no description
 * column is set here.
 */
using System.Security.Cryptography;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Recordset tabella Anag_RegimeFiscale

	internal sealed class AnagRegimefiscale : EDMRecordset<AnagRegimefiscale, AnagRegimefiscaleRecord>
	{

        public const string _TABLE_ = "Anag_RegimeFiscale";

        public AnagRegimefiscale(EDMConfig config = null)
            : base(config, "Anag_RegimeFiscale")
		{
			this.IdColumn = "ID_RegimeFiscale";
			this.GuidColumn = "GUID";
		}
	}
	#endregion
}
