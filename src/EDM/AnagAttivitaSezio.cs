using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_AttivitaSezio'
    /// </summary>
    sealed class AnagAttivitasezio : EDMRecordset<AnagAttivitasezio, AnagAttivitasezioRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagAttivitasezio(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names.
            IdColumn = AnagAttivitasezioRecord._ID_AttivitaSezio_;
            GuidColumn = AnagAttivitasezioRecord._GUID_;
            // The description column that the base class uses for this table.
            DescColumn = AnagAttivitasezioRecord._Sez_descr_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_AttivitaSezio";
        #endregion
    }
}
