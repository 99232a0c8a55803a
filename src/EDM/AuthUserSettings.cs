using System;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
    /// <summary>
    /// Gestione sezione generale opzioni utente
    /// </summary>
    public sealed class AuthUserSettingsGeneral : SettingsSection
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="section">Sezione di appartenenza</param>
        internal AuthUserSettingsGeneral(IConfigSection section) : base(section) { }

        /// <summary>
        /// Cultura predefinita
        /// </summary>
        public string Culture { get { return _GetValue("Culture"); } set { _SetValue("Culture", value); } }

        /// <summary>
        /// Cultura interfaccia predefinita
        /// </summary>
        public string UICulture { get { return _GetValue("UICulture"); } set { _SetValue("UICulture", value); } }

        /// <summary>
        /// Tema applicativo
        /// </summary>
        public string ThemeFullName { get { return _GetValue("ThemeFullName"); } set { _SetValue("ThemeFullName", value); } }

        /// <summary>
        /// Ultima data di riscontro del contratto
        /// </summary>
        public DateTime LastContractCheck { get { return _GetValue("LastContractCheck"); } set { _SetValue("LastContractCheck", value); } }

        /// <summary>
        /// Ultima applicazione quamezozione cliccata
        /// </summary>
        public string LastSeriale
        {
            get { return _GetValue("LastDB"); }
            // The value is stored encrypted, except when the settings are in XML form.
            set { _SetValue("LastDB", value, _IsXml ? DataEncrypt.None : DataEncrypt.DESBase64); }
        }

        /// <summary>
        /// Quantità massima di record visualizzati
        /// </summary>
        public int DisplayedRecords { get { return _GetValue("DisplayedRecords", 10); } set { _SetValue("DisplayedRecords", value); } }

        /// <summary>
        /// Dimensione font finestre
        /// </summary>
        public int FontSize { get { return _GetValue("FontSize", 17); } set { _SetValue("FontSize", value); } }

        /// <summary>
        /// Layout orizzontale
        /// </summary>
        public UserHorizontalLayout HorizontalLayout { get { return _GetValue("HorizontalLayout", UserHorizontalLayout.ThreePanels); } set { _SetValue("HorizontalLayout", value); } }

        /// <summary>
        /// Layout verticale
        /// </summary>
        public UserVerticalLayout VerticalLayout { get { return _GetValue("VerticalLayout", UserVerticalLayout.Default); } set { _SetValue("VerticalLayout", value); } }

        /// <summary>
        /// Caricamento immediato del documento fascicolo o modello alla selezione
        /// </summary>
        public bool LoadDocumentoOnClick { get { return _GetValue("LoadDocumentoOnClick"); } set { _SetValue("LoadDocumentoOnClick", value); } }

        /// <summary>
        /// Attivazione cartelle di pubblicazione
        /// </summary>
        public bool ViewAree { get { return _GetValue("ViewAree", true); } set { _SetValue("ViewAree", value); } }
    }

    /// <summary>
    /// Gestione sezione archivio di opzioni utente
    /// </summary>
    public sealed class AuthUserSettingsArchivio : SettingsSection
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="section">Sezione di appartenenza</param>
        internal AuthUserSettingsArchivio(IConfigSection section) : base(section) { }

        /// <summary>
        /// Identificatore indice filtro iniziale
        /// </summary>
        public string StartIndex { get { return _GetValue("StartIndex"); } set { _SetValue("StartIndex", value); } }

        /// <summary>
        /// Quantità di elementi visualizzati nel filtro iniziale
        /// </summary>
        public int ViewTop { get { return _GetValue("ViewTop", -1); } set { _SetValue("ViewTop", value); } }

        /// <summary>
        /// Visualizza fascicoli collegati
        /// </summary>
        public bool Links { get { return _GetValue("Links"); } set { _SetValue("Links", value); } }

        /// <summary>
        /// Attivazione visione a cascata
        /// </summary>
        public bool ShowCascade { get { return _GetValue("ShowCascade"); } set { _SetValue("ShowCascade", value); } }

        /// <summary>
        /// Livello di cascata
        /// </summary>
        public int CascadeLevel { get { return _GetValue("CascadeLevel"); } set { _SetValue("CascadeLevel", value); } }

        /// <summary>
        /// Elenco dei documenti di sistema nascosti
        /// </summary>
        public string[] SysHidden
        {
            get
            {
                // A missing key gives null. Empty entries are dropped, so a value like "a,,b"
                // gives two items.
                var value = _GetValue("SysHidden");
                if (value.IsNull) return null;
                return value.ToString().Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            }
            set { _SetValue("SysHidden", value != null ? String.Join(",", value) : null); }
        }

        /// <summary>
        /// Configurazione Layout obsoleta
        /// </summary>
        [Obsolete("Dalla versione 11745 viene utilizzata la nuova configurazione")]
        public IConfigSection ObsoleteLayout { get { return _Current.SectionExists("Layout") ? _Section("Layout") : null; } }

        /// <summary>
        /// Rimuove sezione di configurazione obsoleta
        /// </summary>
        [Obsolete("Dalla versione 11745 viene utilizzata la nuova configurazione")]
        public void RemoveObsoleteLayout() { _Current.RemoveSection("Layout"); }
    }

    /// <summary>
    /// Gestione configurazione opzioni utente
    /// </summary>
    public sealed class AuthUserSettings : SettingsConfig
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Configurazione modulo EDM</param>
        /// <param name="user">Utente</param>
        internal AuthUserSettings(EDMConfig config, IAuthUser user)
        {
            // Without a configuration or a user, nothing is loaded.
            if (!config.CheckExists() || (user == null))
            {
                return;
            }

            // The file sits in the profiles folder, named after the user's FileId with the .ini
            // extension.
            PathItem path = config.DefaultPath(EDMDefaultPath.Profili);
            path = path.Append(user.FileId);
            var fpath = path.NewExtension("ini");
            if (fpath.IsSet)
            {
                // Load errors are silenced and leave the settings empty.
                using (Fault.ActionNone())
                {
                    _Load(new ConfigIni(fpath));
                }
            }
        }
        /// <summary>
        /// Restituisce la sezione di configurazione generale
        /// </summary>
        /// <returns>Sezione di configurazione</returns>
        public AuthUserSettingsGeneral General { get { return new AuthUserSettingsGeneral(_Section("General")); } }

        /// <summary>
        /// Restituisce la sezione di configurazione archivio
        /// </summary>
        /// <param name="seriale">Seriale archivio</param>
        /// <returns>Sezione di configurazione</returns>
        public AuthUserSettingsArchivio Archivio(string seriale)
        {
            // A blank or whitespace serial gives a section with no backing configuration.
            seriale = seriale.ValidTrimmedString(null);
            return new AuthUserSettingsArchivio(seriale != null ? _Section(seriale) : null);
        }
    }
}
