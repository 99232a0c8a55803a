/*
 * Shows a Windows Forms dialog that adds, edits or creates a connection to a system database,
 * backed by one EDMConfig that the form either receives or creates and disposes itself. The public
 * Show*Dialog methods set the mode flags m_edit or m_create before ShowDialog and reset them
 * afterwards. OnLoad then calls Init, which fills the server list and copies the config into the
 * controls. Event handlers write user changes back into the config, and m_updating keeps
 * programmatic control updates from being written back. OK runs Save, which branches on mode to
 * save the config, create the database under a job, or register a recent entry. Static helpers
 * wrap database updates, license checks and the About box with fault handling and user messages.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Threading;

namespace ValroVex.Forms
{
    internal class EDMConfigForm : Form
    {

        /// <summary>
        /// The single model shared by every handler; the controls are only a view of it, rewritten
        /// by UpdateControls after each change.
        /// </summary>
        private readonly EDMConfig m_config;
        /// <summary>
        /// Recent entry captured in Init while editing, before any change, and handed to
        /// EDMRecent.Update alongside the edited config in Save.
        /// </summary>
        private EDMRecent m_previous;
        /// <summary>
        /// True only when the constructor created the config itself, so OnDisposing disposes just
        /// that instance and leaves caller-owned configs alone.
        /// </summary>
        private readonly bool m_mustDispose;
        /// <summary>
        /// m_edit and m_create are set only while ShowDialog runs and are reset in finally blocks;
        /// both false means add mode, which keeps the designer's "Aggiungi" texts.
        /// </summary>
        private bool m_edit;
        /// <summary>
        /// Whether the edited config existed when the edit dialog opened; when true the engine
        /// radios stay disabled.
        /// </summary>
        private bool m_valid;
        private bool m_create;
        /// <summary>
        /// Set while code fills controls; handlers test it and return, so programmatic Checked,
        /// Text or selection changes are not copied back into m_config.
        /// </summary>
        private readonly ControlFlag m_updating = new ControlFlag();

        private IContainer components;
        private Label line1;
        private Button btnOK;
        private Button btnCancel;
        private DatabaseSqlControl ctlSql;
        private RadioButton radEngineJet;
        private RadioButton radEngineSql;
        private Label lblEngineL;
        private Button btnSharedPath;
        private Label lblSharedPathL;
        private TextBox txtDescrizione;
        private Label lblDescriptionL;
        private Button btnCheck;
        private CheckBox chkRemote;
        private ComboBox cmbServer;
        private Button btnServer;
        private TextBox txtSharedPath;
        private TextBox txtExternalSqlUrl;
        private Label lblExternalUrlL;
        private Label line2;
        private Label line3;
        private Button btnDocPath;
        private TextBox txtDocPath;
        private Label lblDocPath;
        private Button btnMasterPath;
        private TextBox txtMasterPath;
        private Label lblMasterPath;
        private Label lblServerL;
        private ToolTip toolTips;

        public EDMConfigForm(EDMConfig config = null)
        {
            // Ownership is decided here: a null argument means the form owns the config it
            // creates.
            m_mustDispose = config == null;
            m_config = config ?? new EDMConfig();
            InitializeComponent();
        }

        private void OnDisposing()
        {
            if (m_mustDispose)
                m_config.Dispose();
        }

        /// <summary>
        /// Selected item data of the server combo, or "" when nothing or the local entry is
        /// selected.
        /// </summary>
        private string ServerId => cmbServer.GetValue("");

        /// <summary>
        /// Rebuilds the server combo from EDMServer.GetServers while keeping the selection; skipped
        /// in create mode, where the combo is disabled.
        /// </summary>
        private void RefreshServers()
        {
            if (m_create) return;
            // ValidString chooses between the config's RemoteId and the current selection before
            // the list is cleared.
            var currentId = StringExtensions.ValidString(m_config.RemoteId, ServerId);
            using (m_updating.Set())
            {
                var servers = EDMServer.GetServers();
                cmbServer.Items.Clear();
                // The local entry, with id "", is offered except when editing a remote config.
                if (!m_edit || !m_config.IsRemote)
                    cmbServer.AddData("", "< locale >");
                foreach (var item in servers)
                    cmbServer.AddData(item.Id, StringExtensions.ValidTrimmedString(item.Name, "-") + ": " + item.Url);
            }
            // Runs after m_updating is released, so a selection change here reaches
            // cmbServer_SelectedIndexChanged like a user choice.
            cmbServer.SelectData(currentId);
        }

        /// <summary>
        /// Derives only enabled and read-only states from the mode flags and current control
        /// values; it changes no data.
        /// </summary>
        private void CheckControls()
        {
            // True in add mode, when neither edit nor create is active.
            var notEdit = !m_edit && !m_create;
            var checkedRemote = chkRemote.Checked;
            // editable is true only in edit or create mode with a local path. Those are the only
            // cases where description, SQL settings and default folders are editable.
            var editable = !notEdit && !checkedRemote;
            cmbServer.Enabled = !m_create;
            // Switching between local and remote is allowed only in add mode.
            chkRemote.Enabled = notEdit;
            // Browsing is possible in create or add mode; with remote checked a server must be
            // selected, since the remote picker lists recents for ServerId. Example: add mode,
            // remote checked, local entry selected gives ServerId "" and the button is disabled.
            btnSharedPath.Enabled = (m_create || notEdit) && (!checkedRemote || ServerId.Length > 0);
            txtDescrizione.ReadOnly = !editable;
            // The engine can be changed only while editing a local config that did not exist when
            // the dialog opened.
            var engine = m_edit && !m_valid && !checkedRemote;
            radEngineSql.Enabled = engine;
            radEngineJet.Enabled = engine;
            // SQL settings unlock only when the form is editable and the SQL engine is chosen.
            var sql = editable && radEngineSql.Checked;
            ctlSql.LockServer = !sql;
            ctlSql.LockSecurity = !sql;
            ctlSql.LockName = !sql;
            txtExternalSqlUrl.Enabled = sql;
            btnDocPath.Enabled = editable;
            btnMasterPath.Enabled = editable;
        }

        private void UpdateControls()
        {
            // Layout is suspended so the many control writes below cause one relayout.
            SuspendLayout();
            using (m_updating.Set(CheckControls))
            {
                var sharedPath = m_config.SharedPath;
                // Server and remote checkbox follow the config only when it has a shared path;
                // otherwise the user's current choices remain.
                if (sharedPath.IsSet)
                {
                    cmbServer.SelectData(m_config.RemoteId);
                    chkRemote.Checked = sharedPath.IsRemote;
                }
                txtDescrizione.Text = m_config.Descrizione;
                txtSharedPath.Text = m_config.SharedPath.ToLocal();
                // Engines other than Sql and Jet leave both radios as they are.
                switch (m_config.Engine)
                {
                    case DatabaseEngine.Sql:
                        radEngineSql.Checked = true;
                        break;
                    case DatabaseEngine.Jet:
                        radEngineJet.Checked = true;
                        break;
                }
                ctlSql.Database = m_config.Sql;
                txtExternalSqlUrl.Text = m_config.ExternalSqlUrl;
                txtDocPath.Text = m_config.DefaultDocPath.ToLocal();
                txtMasterPath.Text = m_config.DefaultMasterPath.ToLocal();
            }
            ResumeLayout(true);
        }

        private void Init()
        {
            // The connection test button is shown only in edit mode.
            btnCheck.Visible = m_edit;
            if (m_edit)
            {
                m_previous = m_config.GetRecent();
                Text = "Modifica connessione database di sistema";
                btnOK.Text = "Salva";
            }
            if (m_create)
            {
                Text = "Creazione database di sistema";
                btnOK.Text = "Crea";
            }
            // RefreshServers must run first so the combo has items when UpdateControls selects the
            // config's RemoteId.
            RefreshServers();
            UpdateControls();
        }

        /// <summary>
        /// Preloads a config when exactly one recent entry exists for the selected server; with
        /// zero or several entries, or when loading fails, the config is cleared instead. Example:
        /// two recents for the server leave an empty config and the user must browse.
        /// </summary>
        private void TryPeekFirstConfig()
        {
            using (Fault.ActionNone())
                using (new WaitCursor(this))
                {
                    var all = EDMRecent.GetRecents(ServerId);
                    if (all.Length != 1 || !m_config.Init(all[0].SharedPath, EDMConfigMode.SkipDb))
                        m_config.Clear(false);
                }
        }

        /// <summary>
        /// Lets the user pick a shared path: remote mode lists recents for ServerId, local mode
        /// shows a folder dialog. The chosen path is first probed in a throwaway config, and only
        /// if that loads is m_config reinitialised, so a failed choice leaves the current config
        /// untouched.
        /// </summary>
        private void SelectSharedPath()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    var sharedPath = m_config.SharedPath;
                    if (chkRemote.Checked)
                    {
                        using (new WaitCursor(this))
                        using (var dlg = new EDMRecentForm(sharedPath, ServerId))
                        {
                            // Cancelling either dialog returns with no change.
                            if (dlg.ShowConnectDialog(this) != DialogResult.OK) return;
                            sharedPath = dlg.Selected.SharedPath;
                        }
                    }
                    else
                    {
                        var dlg = new PathDirectoryDialog(sharedPath);
                        dlg.Title = "Selezione percorso condiviso";
                        // Outside create mode the folder must already hold a config, so
                        // EDMConfig.FileExists validates the choice; in create mode any folder is
                        // accepted.
                        if (!m_create)
                            dlg.Validate = EDMConfig.FileExists;
                        if (dlg.ShowDialog() != DialogResult.OK) return;
                        sharedPath = dlg.Path;
                    }

                    using (new WaitCursor(this))
                        using (var cfg = new EDMConfig())
                            if (cfg.Init(sharedPath, EDMConfigMode.SkipDb))
                            {
                                // In create mode a path already holding a config is rejected; the
                                // exception reaches CatchAndMessage below.
                                if (m_create && cfg.Exists)
                                    throw new InvalidOperationException("Percorso già usato dal database '" + cfg.Descrizione + "'");
                                m_config.Init(sharedPath, EDMConfigMode.SkipDb);
                                UpdateControls();
                            }
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        public PathItem SharedPath => m_config.SharedPath;

        /// <summary>
        /// Checks the path given, with the config's own path as the alternative passed to
        /// ValidPath, so the default argument checks m_config.SharedPath.
        /// </summary>
        private void IsSharedPathNotSetException(PathItem sharedPath = default)
        {
            if (!sharedPath.ValidPath(m_config.SharedPath).IsSet)
                throw new ArgumentException("Percorso condiviso non specificato");
        }

        /// <summary>
        /// Loads the config at the given path before showing it; load faults are tolerated under
        /// ActionNone, and m_valid records whether the config exists.
        /// </summary>
        public DialogResult ShowEditDialog(PathItem sharedPath, IWin32Window owner = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    IsSharedPathNotSetException(sharedPath);
                    using (Fault.ActionNone())
                        m_config.Init(sharedPath, EDMConfigMode.SkipDb);
                    m_edit = true;
                    m_valid = m_config.Exists;
                    return ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return DialogResult.Cancel;
            }
            finally
            {
                // Resetting the flag lets a reused form fall back to add mode.
                m_edit = false;
            }
        }

        /// <summary>
        /// Edits the config as already loaded, after checking it has a shared path.
        /// </summary>
        public DialogResult ShowEditDialog(IWin32Window owner = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    IsSharedPathNotSetException();
                    m_edit = true;
                    m_valid = m_config.Exists;
                    return ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return DialogResult.Cancel;
            }
            finally
            {
                m_edit = false;
            }
        }

        public DialogResult ShowCreateDialog(IWin32Window owner = null)
        {
            try
            {
                // The engine defaults to SQL so the radio starts on SQL when UpdateControls runs.
                m_config.Engine = DB.DatabaseEngine.Sql;
                m_create = true;
                return ShowDialog(owner);
            }
            finally
            {
                m_create = false;
            }
        }

        /// <summary>
        /// Attempts a read connection; exceptions go to Fault.Catch and yield false instead of a
        /// dialog from this method.
        /// </summary>
        private bool Check()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                    using (new WaitCursor(this))
                        return m_config.GetDatabase().TryConnection(DataAccess.Read);
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Asks up to two questions. Example: an empty description answered No returns false
        /// without asking the second.
        /// </summary>
        private bool Confirm(string operation)
        {
            if (m_config.Descrizione.IsNullOrEmpty(false) && Msg.Question("Continuare senza una descrizione?") != DialogResult.Yes)
                return false;
            return Msg.Question("Procedere con la " + operation + "?") == DialogResult.Yes;
        }

        /// <summary>
        /// Branch order matters: edit mode returns before the shared-path check, create mode
        /// returns before the duplicate check, and the tail handles add mode. Any exception is
        /// shown and turns into false, keeping the form open.
        /// </summary>
        private bool Save()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    // Outside create mode, a client config without a remote server needs explicit
                    // consent.
                    if (!m_create && EDMCore.IsClient && m_config.RemoteId.Length == 0
                            && Msg.Question("Continuare senza un server remoto? Le funzionalità saranno limitate.") != DialogResult.Yes)
                        return false;
                    if (m_edit)
                    {
                        if (!Confirm("modifica")) return false;
                        // Only local configs are saved here; remote ones go straight to the recent
                        // list update.
                        if (!chkRemote.Checked && !m_config.Save()) return false;
                        return EDMRecent.Update(m_config, m_previous);
                    }
                    // Create and add both require a shared path.
                    IsSharedPathNotSetException();
                    if (m_create)
                    {
                        if (!Confirm("creazione")) return false;
                        using (var job = new Job("Schema"))
                        using (var jobForm = new JobForm(JobFormCanceling.DoNotSuspend))
                        {
                            job.Title = "Creazione database di sistema";
                            job.Manager = jobForm;
                            // An existing database can be reused after consent, saving only the
                            // config; otherwise CreateDatabase runs as a job with a progress form.
                            if (m_config.GetDatabase().Exists())
                            {
                                if (Msg.Question("Il database specificato esiste già\n\nUsare il database esistente?") != DialogResult.Yes) return false;
                                if (!m_config.Save()) return false;
                            }
                            else if (!job.Start(() => m_config.CreateDatabase()))
                                return false;
                            EDMRecent.Update(m_config);
                            Msg.Info("Database '" + m_config.Descrizione + "' creato regolarmente");
                            return true;
                        }
                    }
                    // Add mode rejects a config already present among the recents before
                    // registering it.
                    if (m_config.GetRecent() != null)
                        throw new InvalidOperationException("Il database selezionato è già presente");
                    EDMRecent.Update(m_config);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the tray warning only when the config exists.
        /// </summary>
        public static void ExclusiveAccessNotification(EDMConfig config)
        {
            if (config.CheckExists())
                Msg.Tray(config.ExclusiveAccessMessage, ToolTipIcon.Warning);
        }

        /// <summary>
        /// Requires an existing database, asks for confirmation and runs the update as a job with a
        /// progress form, returning the job's result.
        /// </summary>
        public static bool UpdateDatabase(EDMConfig config, TimeSpan timeout = default)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    config.NotExistsException();
                    if (Msg.Question("Confermi l'aggiornamento del database '" + config.Descrizione + "'?") != DialogResult.Yes) return false;
                    using (var job = new Job(nameof(UpdateDatabase)))
                    using (var jobForm = new JobForm(JobFormCanceling.DoNotSuspend))
                    {
                        job.Title = "Aggiornamento database di sistema";
                        job.Manager = jobForm;
                        return job.Start(() => config.UpdateDatabase(timeout));
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return false;
            }
        }

        public static bool UpdateDatabase(PathItem sharedPath, TimeSpan timeout = default)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (!sharedPath.IsSet)
                        throw new InvalidOperationException("Percorso condiviso non specificato");
                    var current = EDMConfig.Current;
                    // The current config is reused when it has the same shared path, so the live
                    // instance is updated rather than a second one.
                    if (current != null && current.SharedPath == sharedPath)
                        return UpdateDatabase(current, timeout);
                    using (var cfg = new EDMConfig())
                    {
                        // Unlike the form's loads, this is a full Init without SkipDb; the
                        // temporary config is disposed after the update.
                        cfg.Init(sharedPath);
                        return UpdateDatabase(cfg, timeout);
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return false;
            }
        }

        public static bool CheckLicense(EDMConfig config, EDMModule module = EDMModule.Default, bool expiry = false)
        {
            // A missing config returns false without a message from here.
            if (!config.CheckExists()) return false;
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                    return config.CheckLicense(module, expiry);
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return false;
            }
        }

        public static bool CheckLicense(EDMConfig config, bool expiry) => CheckLicense(config, EDMModule.Default, expiry);

        /// <summary>
        /// Returns true only when it showed the SQL extension alert.
        /// </summary>
        public static bool CheckSqlExtensionNeeds(EDMConfig config)
        {
            if (!config.CheckExists() || !config.NeedsSqlExtension) return false;
            Msg.Alert(QuamezoLicense.NeedsSqlExtensionMessage);
            return true;
        }

        public static void ShowAbout(EDMConfig config = null, IWin32Window owner = null)
        {
            using (Fault.ActionNone())
            {
                if (config == null)
                    config = EDMConfig.Current;
                // The license is passed only to logged-in administrators; everyone else gets an
                // About box without it.
                using (var dialog = new AboutForm(config.CheckLogin() && config.User.IsAdmin ? config.GetLicense() : null))
                    dialog.ShowDialog(owner);
            }
        }

        public static void ShowAbout(IWin32Window owner) => ShowAbout(null, owner);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Init();
        }

        /// <summary>
        /// In local mode the selection only becomes the RemoteId. In remote mode, editing reloads
        /// the same path moved to the new server, while add mode preloads a config only when the
        /// server differs from the one in the current path.
        /// </summary>
        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_updating || m_create) return;
            var remoteId = ServerId;
            if (!chkRemote.Checked)
                m_config.RemoteId = remoteId;
            else
            {
                if (m_edit)
                {
                    using (new WaitCursor(this))
                        using (Fault.ActionNone())
                            m_config.Init(m_config.SharedPath.ToRemote(remoteId), EDMConfigMode.SkipDb);
                }
                else if (!remoteId.EqualsNoCase(m_config.SharedPath.RemoteId))
                    TryPeekFirstConfig();
            }
            UpdateControls();
        }

        private void btnServer_Click(object sender, EventArgs e)
        {
            using (var frm = new EDMServerForm())
            {
                frm.ShowDialog(this);
                // Reloads the list afterwards so it reflects the servers as they are after the
                // server dialog.
                RefreshServers();
            }
        }

        /// <summary>
        /// Unchecking clears the config but keeps the selected server as RemoteId; checking tries
        /// to preload the single recent entry.
        /// </summary>
        private void chkRemote_CheckedChanged(object sender, EventArgs e)
        {
            if (m_updating) return;
            if (!chkRemote.Checked)
            {
                m_config.Clear(false);
                m_config.RemoteId = ServerId;
            }
            else
                TryPeekFirstConfig();
            UpdateControls();
        }

        private void txtSharedPath_Enter(object sender, EventArgs e) => txtSharedPath.SelectAll();

        private void txtDescrizione_Enter(object sender, EventArgs e) => txtDescrizione.SelectAll();

        private void txtDescrizione_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_config.Descrizione = txtDescrizione.Text;
        }

        private void btnSharedPath_Click(object sender, EventArgs e) => SelectSharedPath();

        /// <summary>
        /// Both radios share this handler and it fires for the one unchecked too; since the engine
        /// is read from radEngineSql each time, both events set the same value.
        /// </summary>
        private void OnEngineChanged(object sender, EventArgs e)
        {
            if (m_updating) return;
            m_config.Engine = radEngineSql.Checked ? DB.DatabaseEngine.Sql : DB.DatabaseEngine.Jet;
            CheckControls();
        }

        private void txtExternalSqlUrl_Enter(object sender, EventArgs e) => txtExternalSqlUrl.SelectAll();

        private void txtExternalSqlUrl_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_config.ExternalSqlUrl = txtExternalSqlUrl.Text;
        }

        private void txtDocPath_Enter(object sender, EventArgs e) => txtDocPath.SelectAll();

        private void btnDocPath_Click(object sender, EventArgs e)
        {
            var path = m_config.DefaultDocPath;
            // The dialog starts at the current default folder, with the shared path as the
            // alternative passed to ValidPath.
            var dlg = new PathDirectoryDialog(path.ValidPath(m_config.SharedPath));
            dlg.Title = "Selezione percorso prefinito documenti";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            m_config.DefaultDocPath = dlg.Path;
            UpdateControls();
        }

        private void txtMasterPath_Enter(object sender, EventArgs e) => txtMasterPath.SelectAll();

        private void btnMasterPath_Click(object sender, EventArgs e)
        {
            var path = m_config.DefaultMasterPath;
            // Same pattern as the documents folder, for the masterizzazioni default.
            var dlg = new PathDirectoryDialog(path.ValidPath(m_config.SharedPath));
            dlg.Title = "Selezione percorso prefinito masterizzazioni";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            m_config.DefaultMasterPath = dlg.Path;
            UpdateControls();
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            using (Fault.ActionMessage(SeverityLevel.Warning))
                if (Check())
                    Msg.Info("Connessione al database avvenuta con successo");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set only on success, so a failed or declined save keeps the dialog
            // open.
            if (Save())
                DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // Checked before base.Dispose sets IsDisposed, so a repeated Dispose does not dispose
            // the owned config twice.
            if (!IsDisposed)
                OnDisposing();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout, also wiring every event handler; btnCancel carries DialogResult.Cancel
        /// and is the CancelButton, so it closes without Save.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(EDMConfigForm));
            line1 = new Label();
            radEngineJet = new RadioButton();
            radEngineSql = new RadioButton();
            lblEngineL = new Label();
            lblSharedPathL = new Label();
            txtDescrizione = new TextBox();
            lblDescriptionL = new Label();
            chkRemote = new CheckBox();
            cmbServer = new ComboBox();
            txtSharedPath = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            btnCheck = new Button();
            btnSharedPath = new Button();
            btnServer = new Button();
            txtExternalSqlUrl = new TextBox();
            lblExternalUrlL = new Label();
            line2 = new Label();
            line3 = new Label();
            btnDocPath = new Button();
            txtDocPath = new TextBox();
            lblDocPath = new Label();
            btnMasterPath = new Button();
            txtMasterPath = new TextBox();
            lblMasterPath = new Label();
            lblServerL = new Label();
            toolTips = new ToolTip(components);
            ctlSql = new DatabaseSqlControl();
            SuspendLayout();
            // 
            // line1
            // 
            line1.BackColor = SystemColors.ControlDarkDark;
            line1.Enabled = false;
            line1.Location = new Point(0, 156);
            line1.Name = "line1";
            line1.Size = new Size(426, 1);
            line1.TabIndex = 9;
            // 
            // radEngineJet
            // 
            radEngineJet.Location = new Point(108, 186);
            radEngineJet.Name = "radEngineJet";
            radEngineJet.Size = new Size(96, 18);
            radEngineJet.TabIndex = 12;
            radEngineJet.TabStop = true;
            radEngineJet.Text = "Jet Access";
            radEngineJet.UseVisualStyleBackColor = true;
            radEngineJet.CheckedChanged += OnEngineChanged;
            // 
            // radEngineSql
            // 
            radEngineSql.Location = new Point(6, 186);
            radEngineSql.Name = "radEngineSql";
            radEngineSql.Size = new Size(96, 18);
            radEngineSql.TabIndex = 11;
            radEngineSql.TabStop = true;
            radEngineSql.Text = "SQL Server";
            radEngineSql.UseVisualStyleBackColor = true;
            radEngineSql.CheckedChanged += OnEngineChanged;
            // 
            // lblEngineL
            // 
            lblEngineL.AutoSize = true;
            lblEngineL.BackColor = Color.Transparent;
            lblEngineL.Location = new Point(6, 168);
            lblEngineL.Name = "lblEngineL";
            lblEngineL.Size = new Size(53, 13);
            lblEngineL.TabIndex = 10;
            lblEngineL.Text = "Database";
            // 
            // lblSharedPathL
            // 
            lblSharedPathL.AutoSize = true;
            lblSharedPathL.BackColor = Color.Transparent;
            lblSharedPathL.Location = new Point(6, 60);
            lblSharedPathL.Name = "lblSharedPathL";
            lblSharedPathL.Size = new Size(97, 13);
            lblSharedPathL.TabIndex = 3;
            lblSharedPathL.Text = "Percorso condiviso";
            // 
            // txtDescrizione
            // 
            txtDescrizione.Location = new Point(6, 126);
            txtDescrizione.Name = "txtDescrizione";
            txtDescrizione.Size = new Size(414, 20);
            txtDescrizione.TabIndex = 8;
            txtDescrizione.TextChanged += txtDescrizione_TextChanged;
            txtDescrizione.Enter += txtDescrizione_Enter;
            // 
            // lblDescriptionL
            // 
            lblDescriptionL.AutoSize = true;
            lblDescriptionL.BackColor = Color.Transparent;
            lblDescriptionL.Location = new Point(6, 108);
            lblDescriptionL.Name = "lblDescriptionL";
            lblDescriptionL.Size = new Size(62, 13);
            lblDescriptionL.TabIndex = 7;
            lblDescriptionL.Text = "Descrizione";
            // 
            // chkRemote
            // 
            chkRemote.CheckAlign = ContentAlignment.MiddleRight;
            chkRemote.Location = new Point(186, 60);
            chkRemote.Name = "chkRemote";
            chkRemote.Size = new Size(198, 18);
            chkRemote.TabIndex = 4;
            chkRemote.Text = "Remoto (in cloud)";
            chkRemote.TextAlign = ContentAlignment.MiddleRight;
            chkRemote.UseVisualStyleBackColor = true;
            chkRemote.CheckedChanged += chkRemote_CheckedChanged;
            // 
            // cmbServer
            // 
            cmbServer.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbServer.FormattingEnabled = true;
            cmbServer.Location = new Point(6, 30);
            cmbServer.Name = "cmbServer";
            cmbServer.Size = new Size(378, 21);
            cmbServer.Sorted = true;
            cmbServer.TabIndex = 1;
            cmbServer.SelectedIndexChanged += cmbServer_SelectedIndexChanged;
            // 
            // txtSharedPath
            // 
            txtSharedPath.Location = new Point(6, 78);
            txtSharedPath.Name = "txtSharedPath";
            txtSharedPath.ReadOnly = true;
            txtSharedPath.Size = new Size(378, 20);
            txtSharedPath.TabIndex = 5;
            txtSharedPath.Enter += txtSharedPath_Enter;
            // 
            // btnOK
            // 
            btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            btnOK.Location = new Point(222, 606);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(96, 36);
            btnOK.TabIndex = 24;
            btnOK.Text = "Aggiungi";
            btnOK.TextAlign = ContentAlignment.MiddleRight;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = Quamezo.PNGx24.navigate_cross_red;
            btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancel.Location = new Point(324, 606);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(96, 36);
            btnCancel.TabIndex = 25;
            btnCancel.Text = "Annulla";
            btnCancel.TextAlign = ContentAlignment.MiddleRight;
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnCheck
            // 
            btnCheck.Image = Quamezo.PNGx24.tools_lightbulb_on;
            btnCheck.ImageAlign = ContentAlignment.MiddleLeft;
            btnCheck.Location = new Point(6, 606);
            btnCheck.Name = "btnCheck";
            btnCheck.Size = new Size(96, 36);
            btnCheck.TabIndex = 26;
            btnCheck.Text = "Verifica";
            btnCheck.TextAlign = ContentAlignment.MiddleRight;
            toolTips.SetToolTip(btnCheck, "Verifica il funzionamento della configurazione");
            btnCheck.UseVisualStyleBackColor = true;
            btnCheck.Click += btnCheck_Click;
            // 
            // btnSharedPath
            // 
            btnSharedPath.FlatAppearance.BorderSize = 0;
            btnSharedPath.FlatStyle = FlatStyle.Flat;
            btnSharedPath.Image = Quamezo.PNGx24.folder;
            btnSharedPath.Location = new Point(390, 72);
            btnSharedPath.Name = "btnSharedPath";
            btnSharedPath.Size = new Size(27, 27);
            btnSharedPath.TabIndex = 6;
            btnSharedPath.UseVisualStyleBackColor = true;
            btnSharedPath.Click += btnSharedPath_Click;
            // 
            // btnServer
            // 
            btnServer.FlatAppearance.BorderSize = 0;
            btnServer.FlatStyle = FlatStyle.Flat;
            btnServer.Image = Quamezo.PNGx24.environment_network;
            btnServer.Location = new Point(390, 24);
            btnServer.Name = "btnServer";
            btnServer.Size = new Size(27, 27);
            btnServer.TabIndex = 2;
            btnServer.UseVisualStyleBackColor = true;
            btnServer.Click += btnServer_Click;
            // 
            // txtExternalSqlUrl
            // 
            txtExternalSqlUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtExternalSqlUrl.Location = new Point(6, 462);
            txtExternalSqlUrl.Name = "txtExternalSqlUrl";
            txtExternalSqlUrl.Size = new Size(276, 20);
            txtExternalSqlUrl.TabIndex = 15;
            toolTips.SetToolTip(txtExternalSqlUrl, "Es: mioserver.miodominio.com, oppure indirizzo IP");
            txtExternalSqlUrl.TextChanged += txtExternalSqlUrl_TextChanged;
            txtExternalSqlUrl.Enter += txtExternalSqlUrl_Enter;
            // 
            // lblExternalUrlL
            // 
            lblExternalUrlL.AutoSize = true;
            lblExternalUrlL.BackColor = Color.Transparent;
            lblExternalUrlL.Location = new Point(6, 444);
            lblExternalUrlL.Name = "lblExternalUrlL";
            lblExternalUrlL.Size = new Size(192, 13);
            lblExternalUrlL.TabIndex = 14;
            lblExternalUrlL.Text = "Nome o indirizzo remoto del server SQL";
            // 
            // line2
            // 
            line2.BackColor = SystemColors.ControlDarkDark;
            line2.Enabled = false;
            line2.Location = new Point(0, 492);
            line2.Name = "line2";
            line2.Size = new Size(426, 1);
            line2.TabIndex = 16;
            // 
            // line3
            // 
            line3.BackColor = SystemColors.ControlDarkDark;
            line3.Enabled = false;
            line3.Location = new Point(0, 600);
            line3.Name = "line3";
            line3.Size = new Size(426, 1);
            line3.TabIndex = 23;
            // 
            // btnDocPath
            // 
            btnDocPath.FlatAppearance.BorderSize = 0;
            btnDocPath.FlatStyle = FlatStyle.Flat;
            btnDocPath.Image = Quamezo.PNGx24.folder;
            btnDocPath.Location = new Point(390, 516);
            btnDocPath.Name = "btnDocPath";
            btnDocPath.Size = new Size(27, 27);
            btnDocPath.TabIndex = 19;
            btnDocPath.UseVisualStyleBackColor = true;
            btnDocPath.Click += btnDocPath_Click;
            // 
            // txtDocPath
            // 
            txtDocPath.Location = new Point(6, 522);
            txtDocPath.Name = "txtDocPath";
            txtDocPath.ReadOnly = true;
            txtDocPath.Size = new Size(378, 20);
            txtDocPath.TabIndex = 18;
            toolTips.SetToolTip(txtDocPath, "Percorso predefinito per la posizione dei documenti degli archivi");
            txtDocPath.Enter += txtDocPath_Enter;
            // 
            // lblDocPath
            // 
            lblDocPath.AutoSize = true;
            lblDocPath.BackColor = Color.Transparent;
            lblDocPath.Location = new Point(6, 504);
            lblDocPath.Name = "lblDocPath";
            lblDocPath.Size = new Size(170, 13);
            lblDocPath.TabIndex = 17;
            lblDocPath.Text = "Percorso predefinito dei documenti";
            // 
            // btnMasterPath
            // 
            btnMasterPath.FlatAppearance.BorderSize = 0;
            btnMasterPath.FlatStyle = FlatStyle.Flat;
            btnMasterPath.Image = Quamezo.PNGx24.folder;
            btnMasterPath.Location = new Point(390, 564);
            btnMasterPath.Name = "btnMasterPath";
            btnMasterPath.Size = new Size(27, 27);
            btnMasterPath.TabIndex = 22;
            btnMasterPath.UseVisualStyleBackColor = true;
            btnMasterPath.Click += btnMasterPath_Click;
            // 
            // txtMasterPath
            // 
            txtMasterPath.Location = new Point(6, 570);
            txtMasterPath.Name = "txtMasterPath";
            txtMasterPath.ReadOnly = true;
            txtMasterPath.Size = new Size(378, 20);
            txtMasterPath.TabIndex = 21;
            toolTips.SetToolTip(txtMasterPath, "Percorso predefinito per le masterizzazioni");
            txtMasterPath.Enter += txtMasterPath_Enter;
            // 
            // lblMasterPath
            // 
            lblMasterPath.AutoSize = true;
            lblMasterPath.BackColor = Color.Transparent;
            lblMasterPath.Location = new Point(6, 552);
            lblMasterPath.Name = "lblMasterPath";
            lblMasterPath.Size = new Size(174, 13);
            lblMasterPath.TabIndex = 20;
            lblMasterPath.Text = "Percorso predefinito masterizzazioni";
            // 
            // lblServerL
            // 
            lblServerL.AutoSize = true;
            lblServerL.BackColor = Color.Transparent;
            lblServerL.Location = new Point(6, 12);
            lblServerL.Name = "lblServerL";
            lblServerL.Size = new Size(73, 13);
            lblServerL.TabIndex = 0;
            lblServerL.Text = "Server remoto";
            // 
            // ctlSql
            // 
            ctlSql.BackColor = Color.Transparent;
            ctlSql.Location = new Point(6, 210);
            ctlSql.Name = "ctlSql";
            ctlSql.Size = new Size(414, 228);
            ctlSql.TabIndex = 13;
            // 
            // EDMConfigForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(426, 648);
            Controls.Add(btnCheck);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(line3);
            Controls.Add(btnMasterPath);
            Controls.Add(txtMasterPath);
            Controls.Add(lblMasterPath);
            Controls.Add(btnDocPath);
            Controls.Add(txtDocPath);
            Controls.Add(lblDocPath);
            Controls.Add(line2);
            Controls.Add(txtExternalSqlUrl);
            Controls.Add(lblExternalUrlL);
            Controls.Add(ctlSql);
            Controls.Add(radEngineJet);
            Controls.Add(radEngineSql);
            Controls.Add(lblEngineL);
            Controls.Add(line1);
            Controls.Add(txtDescrizione);
            Controls.Add(lblDescriptionL);
            Controls.Add(btnSharedPath);
            Controls.Add(txtSharedPath);
            Controls.Add(chkRemote);
            Controls.Add(lblSharedPathL);
            Controls.Add(btnServer);
            Controls.Add(cmbServer);
            Controls.Add(lblServerL);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EDMConfigForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Aggiungi connessione database di sistema";
            ResumeLayout(false);
            PerformLayout();
        }

    }

}
