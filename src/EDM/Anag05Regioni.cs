using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_05_Regioni'
    /// </summary>
    sealed class Anag05Regioni : EDMRecordset<Anag05Regioni, Anag05RegioniRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public Anag05Regioni(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // The base recordset uses these column names for lookups by ID and by GUID, so they
            // must match the record constants exactly.
            IdColumn = Anag05RegioniRecord._ID_Regione_;
            // The GUID column is the key that other tables such as provinces use to refer to a
            // region.
            GuidColumn = Anag05RegioniRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_05_Regioni";
        #endregion
    }
}
