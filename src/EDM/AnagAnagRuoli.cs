using System.Data;
using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_AnagRuoli'
    /// </summary>
    sealed class AnagAnagruoli : EDMRecordset<AnagAnagruoli, AnagAnagruoliRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagAnagruoli(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names.
            IdColumn = AnagAnagruoliRecord._ID_AnagRuolo_;
            GuidColumn = AnagAnagruoliRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_AnagRuoli";

        /// <summary>
        /// Nomi delle colonne usati nei filtri
        /// </summary>
        public static class Fields
        {
            public const string GUID_Anag = AnagAnagruoliRecord._GUID_Anag_;
            public const string GUID_AnagPadre = AnagAnagruoliRecord._GUID_AnagPadre_;
            public const string GUID_Ruolo = AnagAnagruoliRecord._GUID_Ruolo_;
        }
        #endregion
        /// <summary>
        /// Logga le modifiche all'anagrafica
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        /// <param name="record">Record modificato</param>
        /// <param name="state">Stato della modifica</param>
        public static void LogChanges(EDMConfig config, AnagAnagruoliRecord record, DataRowState state)
        {
            // Logging only runs when the config check passes and GDPR logging is on; otherwise
            // role changes are not logged at all.
            if (!config.CheckExists()) return;
            if (!config.IsGdprActivated) return;

            // The local function captures config and record, and writes one log line for each user
            // of the registry entry.
            void _Log(AlbenixLogOperation _operation, string _action, string _preposition)
            {
                // estrae il ruolo
                AnagRuoliRecord role = AnagRuoli.GetRuolo(config, record.GUID_Ruolo);
                // A role GUID that is not found skips the log without an error.
                if (role == null) return;
                // A role type that is not found gives null, and the type description is left empty.
                AnagRuolitipiRecord roletyp = AnagRuolitipi.GetTipoRuolo(config, role.GUID_TipoRuolo);
                // _preposition is joined straight onto "'utente". For example, "all" becomes "all'utente"
                // and "per l'" becomes "per l''utente".
                _action = $"{_action} ruolo '{role.Ruolo}' di tipo '{roletyp?.Descrizione}' {_preposition}'utente";
                // Errors inside this block are caught at information level, so a logging failure
                // does not break the save.
                using (Fault.ActionDebug(SeverityLevel.Information))
                {
                    // Opens the users whose parent is this role's registry entry.
                    using (AnagUsers users = new AnagUsers(config))
                    {
                        // Sequential reading, so the users are streamed one at a time.
                        users.Sequential = true;
                        // No users means no log lines at all.
                        users.OpenByParentId(record.GUID_Anag);
                        while (users.MoveNext()) config.Log(AlbenixLogAction.ChangeMode, _operation, $"{_action} '{users.Row.Name}'");
                    }
                }
            }

            // Only Added, Modified and Deleted are logged; any other state is ignored.
            switch (state)
            {
                case DataRowState.Added: _Log(AlbenixLogOperation.Create, "Aggiunto", "all"); break;
                case DataRowState.Modified: _Log(AlbenixLogOperation.Update, "Modificato", "per l'"); break;
                case DataRowState.Deleted: _Log(AlbenixLogOperation.Delete, "Eliminato", "dall"); break;
                default: break;
            }
        }
        /// <summary>
        /// Log
        /// </summary>
        /// <param name="record">Record modificato</param>
        /// <param name="state">Stato della modifica</param>
        protected override void OnLog(AnagAnagruoliRecord record, DataRowState state)
        {
            // Hook that the base recordset calls, passing the config of this instance.
            LogChanges(Config, record, state);
        }
    }
}
