using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_Cert'
    /// </summary>
    public sealed class AnagCert : EDMRecordset<AnagCert, AnagCertRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagCert(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names.
            IdColumn = AnagCertRecord._ID_Cert_;
            GuidColumn = AnagCertRecord._GUID_;
            // Certificate rows are grouped under a user, so OpenByParentId works by GUID_User.
            ParentIdColumn = AnagCertRecord._GUID_User_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_Cert";
        #endregion
    }
}
