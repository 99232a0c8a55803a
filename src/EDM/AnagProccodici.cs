/*
 * Maps the Anag_ProcCodici table to a recordset and exposes, through Fields, the column names that
 * filters on it use.
 */
using System.Security.Cryptography;
using ValroVex.Data;

namespace ValroVex.EDM
{
	#region Recordset tabella Anag_ProcCodici

	internal sealed class AnagProccodici : EDMRecordset<AnagProccodici, AnagProccodiciRecord>
	{

        public const string _TABLE_ = "Anag_ProcCodici";

        /// <summary>
        /// Nomi delle colonne usati nei filtri
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// Taken from the record's constants, so a renamed column in AnagProccodiciRecord
            /// carries over here without a second edit.
            /// </summary>
            public const string Codice = AnagProccodiciRecord._Codice_;
            public const string GUID_Procedura = AnagProccodiciRecord._GUID_Procedura_;
        }

        public AnagProccodici(EDMConfig config = null)
            : base(config, "Anag_ProcCodici")
		{
			// DescColumn points at Descrizione, which AnagProccodiciRecord exposes as a read-write
			// string.
			this.IdColumn = "ID_Codice";
			this.GuidColumn = "GUID";
			this.DescColumn = "Descrizione";
		}
	}
	#endregion
}
