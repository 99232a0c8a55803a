/*
 * Maps the Anag_Procedure table to a recordset with its ID and GUID columns; no description column
 * is assigned.
 */
using System.Security.Cryptography;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Recordset tabella Anag_Procedure

	internal sealed class AnagProcedure : EDMRecordset<AnagProcedure, AnagProcedureRecord>
	{

        public const string _TABLE_ = "Anag_Procedure";

        public AnagProcedure(EDMConfig config = null)
            : base(config, "Anag_Procedure")
		{
			this.IdColumn = "ID_Proc";
			this.GuidColumn = "GUID";
		}
	}
	#endregion
}
