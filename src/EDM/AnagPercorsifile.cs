/*
 * Maps the Anag_PercorsiFile table to a recordset. Only ID and GUID columns are named here; no
 * description column is assigned.
 */
using System.Security.Cryptography;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Recordset tabella Anag_PercorsiFile

	internal sealed class AnagPercorsifile : EDMRecordset<AnagPercorsifile, AnagPercorsifileRecord>
	{

		public const string _TABLE_ = "Anag_PercorsiFile";

		/// <summary>
		/// The optional config goes straight to the base constructor together with the table name.
		/// </summary>
		public AnagPercorsifile(EDMConfig config = null)
            : base(config, "Anag_PercorsiFile")
		{
			this.IdColumn = "ID_PercorsoFile";
			this.GuidColumn = "GUID";
		}
	}
	#endregion
}
