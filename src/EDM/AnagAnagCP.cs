using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_AnagCP'
    /// </summary>
    sealed class AnagAnagcp : EDMRecordset<AnagAnagcp, AnagAnagcpRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagAnagcp(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // These names must match the record constants for lookups by ID and by GUID.
            IdColumn = AnagAnagcpRecord._ID_AnagCP_;
            // The GUID key used for lookups by GUID.
            GuidColumn = AnagAnagcpRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_AnagCP";
        #endregion
    }
}
