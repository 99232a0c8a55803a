/*
 * A COM-visible facade that lets a host initialise the EDM core, read and write settings, manage
 * the current configuration and open the administration dialogs. Init comes first. InitConfig or
 * ShowConnectForm then installs the static EDMConfig.Current, which the database, update, license
 * and form calls read. Init, InternalInitConfig and DisposeConfig each dispose the previous config
 * before clearing or replacing that static. Most failures are passed to Fault.Catch and reach the
 * host as false, null or an empty string.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

using ValroVex.OS;
using ValroVex.EDM;
using ValroVex.Forms;
using ValroVex.Remote;
using ValroVex.Threading;
using System.Diagnostics.Contracts;

namespace ValroVex.Interop {
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces(typeof(_IEDMComEvents))]
  [ComDefaultInterface(typeof(_IEDMCom))]
  [ComVisible(true)]
  sealed class EDMCom: _IEDMCom {

    /// <summary>
    /// Raised from the handler that InternalInitConfig attaches to each new config, after the
    /// exclusive-access notification has been shown.
    /// </summary>
    public event Action ExclusiveAccessRequested;

    readonly ComCore m_core = new ComCore();
    readonly AnagManager m_anagMgr = new AnagManager();

    //ComCore
    public IComCore Core { get { return m_core; } }
    public bool IsInit { get { return m_core.IsInit; } }

    //EDMCore Statici
    public EDMModule FindModule(string title) { return EDMCore.FindModule(title); }
    /// <summary>
    /// The old config is disposed and cleared before the core is initialised, so a repeated Init
    /// starts with no current config. On failure m_core.Uninit undoes the partial start and false
    /// is returned.
    /// </summary>
    public bool Init(string code, string path = null, EDMModule module = EDMModule.Default) {

      using(ComCore.FaultCheck(false)) {
        try {
          using(Fault.ActionThrow()) {

            EDMConfig.Current.DisposeIfValid();
            EDMConfig.Current = null;

            m_core.Init(code, path);
            EDMCore.Module = module;
            EDMServer.RegisterClients();
            return true;        
          }

        } catch(Exception ex) {

          m_core.Uninit();
          Fault.Catch(ex);
          return false;
        }
      }
    }
    public string ProductTitle { get { return "Quamezo Plus"; } }
    public EDMModule Module { get { return EDMCore.Module; } }
    public string SharedDataPath { get { return EDMCore.SharedDataPath; } }
    public string UserDataPath { get { return EDMCore.UserDataPath; } }

    /// <summary>
    /// Walks a backslash-separated path from the root, e.g. "A\B" gives Root, then A, then B; an
    /// empty path gives Root itself. A missing segment yields null through the null-conditional
    /// chain instead of an exception.
    /// </summary>
    IConfigSection SettingsSection(EDMSettings settings, string path) {

      var section = settings.Root;

      if(section == null)
        return null;

      // RemoveEmptyEntries drops blanks from doubled, leading or trailing backslashes, so "\A\\B\"
      // walks A then B just like "A\B".
      string [] a = path.ValidTrimmedString("").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

      foreach(string x in a)
        section = section?.Section(x);

      return section;
    }

    /// <summary>
    /// Returns defValue when the section path does not resolve or the stored value is null; the
    /// settings object is disposed after the single read.
    /// </summary>
    public object GetSetting(string section, string key, object defValue = null) {

      using( Fault.ActionNone() ) {

        using(var settings = EDMCore.Settings) {
          var value = SettingsSection(settings, section)?.GetValue(key).Value;
          if(value == null)
            value = defValue;
          return value;
        }
      }
    }
    public bool SetSetting(string section, string key, object value, DataEncrypt encryption = DataEncrypt.None) {

      using( ComCore.FaultCheck(true) ) {

        using(var settings = EDMCore.Settings) {
          // A section that does not resolve leaves result null, which becomes false. Otherwise the
          // value is converted with ToAny and written with the requested encryption.
          var result = SettingsSection(settings, section)?.SetValue(key, value.ToAny(), encryption);
          return result ?? false;
        }
      }
    }

    public string LastSharedPath {
      get { return EDMCore.LastSharedPath; }
      set { EDMCore.LastSharedPath = value; }
    }

    /// <summary>
    /// Returns an empty string when the serial has no recent entry or that entry has no shared
    /// path.
    /// </summary>
    public string FindDbPath(string dbSeriale) {

      var recent = EDMRecent.GetRecentBySeriale(dbSeriale);
      return recent?.SharedPath ?? "";
    }
    public string NewId(object guid = null) { return EDMCore.NewId((Guid)guid.ToAny()); }

    //EDMConfig
    bool InternalInitConfig(string sharedPath, EDMConfigMode mode = EDMConfigMode.Default) {

      // Declared outside the try so the catch can dispose a config that was constructed but then
      // failed during Init.
      EDMConfig config = null;

      try {

        using(Fault.ActionThrow(SeverityLevel.Warning)) {

          // The previous config is disposed and Current cleared first, so after a failure below no
          // config is current at all.
          DisposeConfig();

          config = new EDMConfig();
          config.Init(sharedPath, mode);
          // Shows the exclusive-access notification for the config that raised it, then forwards
          // the request to COM clients through ExclusiveAccessRequested.
          config.ExclusiveAccessRequested += (_sender, _e) => {
            EDMConfigForm.ExclusiveAccessNotification(_sender as EDMConfig);
            ExclusiveAccessRequested.Try();
          };

          // Published only after Init has succeeded, so a half-initialised config never becomes
          // Current.
          EDMConfig.Current = config;

          return true;
        }
      } catch(Exception ex) {

        config.DisposeIfValid();
        Fault.Catch(ex);
        return false;
      }
    }
    public bool InitConfig(string sharedPath = null, EDMConfigMode mode = EDMConfigMode.Default) {

      using( ComCore.FaultCheck(true) ) {
        return InternalInitConfig(sharedPath, mode);
      }
    }
    public void ShowServerForm() {

      using(var f = new EDMServerForm()) {
        f.ShowDialog();
      }
    }

    public void ShowRecentsForm(bool allowCreate = false) {

      using(var f = new EDMRecentForm()) {
        f.AllowCreate = allowCreate;
        f.ShowDialog();
      }
    }

    public string ShowCreateForm() {

      using(var f = new EDMConfigForm()) {
        return f.ShowCreateDialog() == DialogResult.OK ? f.SharedPath : "";
      }
    }
    public string ShowConnectForm() {

      using( Fault.ActionMessage() ) {

        using(var f = new EDMRecentForm()) {
          // The && short-circuits: the config is initialised only when the dialog returns OK. The
          // selected shared path is returned only if that initialisation also succeeds; otherwise
          // the result is an empty string.
          return f.ShowConnectDialog() == DialogResult.OK && InternalInitConfig(f.Selected.SharedPath) ? f.Selected.SharedPath : "";
        }
      }
    }

    public IComEDMConfig Config { get { return EDMConfig.Current; } }
    public bool ConfigExists { get { return (EDMConfig.Current?.Exists).TrueValue(); } }

    public bool ExecuteUpdateCheck(bool manual = true) {

      using(ComCore.FaultCheck(true)) {
        // With no current config the check is skipped and false is returned.
        return EDMConfig.Current?.ExecuteUpdateCheck(manual) ?? false;
      }
    }

    public bool CreateDatabase() {

      try {
        using(Fault.ActionThrow()) {

          // Captured in a local so the job's lambda works on this instance even if Current is
          // replaced while the job runs.
          var config = EDMConfig.Current;
          config.NotExistsException();

          using(var job = new Job(nameof(CreateDatabase))) {

            using(var jm = new JobForm(JobFormCanceling.DoNotSuspend)) {

              job.Title = "Creazione database di sistema";
              job.Manager = jm;

              return job.Start(() => { config.CreateDatabase(); });
            }
          }
        }

      } catch(Exception ex) {

        // Here the FaultCheck scope wraps only the Fault.Catch call and not the database work.
        using(ComCore.FaultCheck(true)) {
          Fault.Catch(ex);
        }

        return false;
      }
    }
    public bool UpdateDatabase() {

      using(ComCore.FaultCheck(true)) {
        return EDMConfigForm.UpdateDatabase(EDMConfig.Current);
      }
    }

    public bool CheckLicense(EDMModule module = EDMModule.Default, bool expiry = false) {

      return EDMConfigForm.CheckLicense(EDMConfig.Current, module, expiry);
    }

    public bool CheckSqlExtensionNeeds() {

      return EDMConfigForm.CheckSqlExtensionNeeds(EDMConfig.Current);
    }
    public void ShowUsersForm() {

      using(ComCore.FaultCheck(true)) {

        using(var f = new AuthUsersForm()) {
          f.ShowDialog();
        }
      }
    }
    public void ShowAuthRulesForm(AuthType type) {

      using(ComCore.FaultCheck(true)) {

        using(var f = new AuthRulesForm(type)) {
          f.ShowDialog();
        }
      }
    }
    public bool ShowLoginForm(LoginFormType type = LoginFormType.Login) {

      using( ComCore.FaultCheck(true) ) {

        using(var f = new LoginForm()) {
          return f.ShowProperDialog(type) == DialogResult.OK;
        }
      }
    }
    public bool ShowNewPasswordForm() {

      using(ComCore.FaultCheck(true)) {

        using(var f = new NewPasswordForm()) {
          return f.ShowDialog() == DialogResult.OK;
        }
      }
    }
    public void ShowLogForm() {

      using(ComCore.FaultCheck(true)) {

        using(var f = new AuthLogForm()) {
          f.ShowDialog();
        }
      }
    }

    public void DisposeConfig() {

      EDMConfig.Current.DisposeIfValid();
      EDMConfig.Current = null;
    }

    public void ShowAboutForm() { EDMConfigForm.ShowAbout(); }
    public void ShowLicenseForm() {

      using(Fault.ActionDebug()) {

        // With no current config a null license is passed to the form.
        using(var f = new LicenseForm(EDMConfig.Current?.GetLicense())) {
          f.ShowDialog();
        }
      }
    }

    static ValroVex.IMG.ImageManager s_image;
    /// <summary>
    /// Static, so it is created on first access and then shared by every EDMCom instance.
    /// </summary>
    public ValroVex.IMG.IComImageManager Image { get { return (s_image != null) ? s_image : (s_image = new ValroVex.IMG.ImageManager()); } }

    public IComAnagManager AnagMgr { get { return m_anagMgr; } }

    public DateTime SchemaTime { get { return AMSystemSchema.Time; } }
  }
}
