using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_Attivita'
    /// </summary>
    public sealed class AnagAttivita : EDMRecordset<AnagAttivita, AnagAttivitaRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagAttivita(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names.
            IdColumn = AnagAttivitaRecord._ID_Attivita_;
            // The GUID that address rows store as GUID_Attivita.
            GuidColumn = AnagAttivitaRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_Attivita";
        #endregion
    }
}
