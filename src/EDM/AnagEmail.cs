using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_Email'
    /// </summary>
    sealed class AnagEmail : EDMRecordset<AnagEmail, AnagEmailRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagEmail(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // The ID column has no underscore (IDEmail). Use the constant.
            IdColumn = AnagEmailRecord._IDEmail_;
            // The GUID key used for lookups by GUID.
            GuidColumn = AnagEmailRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_Email";
        #endregion
    }
}
