using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.Forms;
using ValroVex.OS;
using ValroVex.Remote;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
	/// <summary>
	/// Configurazione di un database di sistema Quamezo Plus: percorso condiviso, connessione al
	/// database, licenza, utente collegato e log.
	/// </summary>
	/// <remarks>
	/// La configurazione è memorizzata nel percorso condiviso nel file <see cref="FileName"/>
	/// (formato <see cref="ConfigXml"/>): valori DbSeriale, Descrizione, RemoteId, ExternalSqlUrl,
	/// DefaultDocPath, DefaultMasterPath e la sezione Database con la connessione
	/// (<see cref="Database.SaveToConfig"/>).
	/// </remarks>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IComEDMConfig))]
	public sealed class EDMConfig : IDisposable, IComEDMConfig
	{
		#region Fields
		/// <summary>
		/// Nome del file di configurazione nel percorso condiviso.
		/// </summary>
		public const string FileName = "Quamezo.shared.config";
		/// <summary>
		/// Nome del database Jet nel percorso condiviso.
		/// </summary>
		public const string JetFileName = "Quamezo.mdb";

		private const string _DbSeriale = "DbSeriale";
		private const string _Descrizione = "Descrizione";
		private const string _RemoteId = "RemoteId";
		private const string _ExternalSqlUrl = "ExternalSqlUrl";
		private const string _DefaultDocPath = "DefaultDocPath";
		private const string _DefaultMasterPath = "DefaultMasterPath";
		private const string _Database = "Database";

		private const string _Current = "EDMConfig_Current";
		private const float SqlExtensionSize = 2048f; // MB
		private static readonly TimeSpan MonitorInterval = TimeSpan.FromSeconds(30);
		private static readonly TimeSpan AutoLoginTimeout = TimeSpan.FromMinutes(1);
		private const string DefaultExclusiveAccessMessage = "E' richiesto l'accesso esclusivo al database: chiudere l'applicazione";

		private static readonly Dictionary<Guid, EDMConfig> s_remotes = new Dictionary<Guid, EDMConfig>();

		private readonly Guid m_guid = Guid.NewGuid(); // proprietario delle licenze in uso e chiave remota
		private PathItem m_sharedPath;
		private EDMConfigMode m_mode;
		private bool m_loaded;
		private bool? m_exists;
		private string m_dbSeriale;
		private string m_desc;
		private string m_remoteId;
		private string m_externalSqlUrl;
		private PathItem m_docPath;
		private PathItem m_masterPath;
		private DatabaseEngine m_engine;
		private DatabaseSql m_sql;
		private DatabaseJet m_jet;
		private Guid m_remoteGuid;
		private bool? m_needsSqlExtension;
		private bool? m_isNewUsers;
		private bool m_exclusive;
		private EDMConfigSettings m_settings;
		private Job m_monitor;

		private IAuthUser m_user;
		private ITsid m_supportTsid;
		private string m_function;
		private RemoteConfigLoginArgs m_login; // credenziali per ServeAutoLogin
		#endregion

		#region Construction
		public EDMConfig()
		{
			Reset();
		}

		public void Dispose()
		{
			if (IsDisposed) return;
			using (Fault.ActionNone())
				Clear(true);
			lock (s_remotes) s_remotes.Remove(m_guid);
			IsDisposed = true;
		}

		public bool IsDisposed { get; private set; }

		public static EDMConfig Current
		{
			get { return AppSession.Data[_Current].To<EDMConfig>(); }
			set { AppSession.Data[_Current] = value; }
		}

		/// <summary>
		/// Indica se il percorso contiene una configurazione (usato come validatore del percorso condiviso).
		/// </summary>
		public static bool FileExists(PathItem sharedPath)
		{
			using (Fault.ActionNone())
				return sharedPath.IsSet && sharedPath.Append(FileName).FileExists();
		}

		public event EventHandler Clearing;
		public event EventHandler ExclusiveAccessRequested;

		private void Reset()
		{
			m_sharedPath = PathItem.Empty;
			m_mode = EDMConfigMode.Default;
			m_loaded = false;
			m_exists = null;
			m_dbSeriale = null;
			m_desc = null;
			m_remoteId = null;
			m_externalSqlUrl = null;
			m_docPath = PathItem.Empty;
			m_masterPath = PathItem.Empty;
			m_engine = DatabaseEngine.Sql;
			m_sql = new DatabaseSql();
			m_jet = new DatabaseJet();
			m_remoteGuid = Guid.Empty;
			m_needsSqlExtension = null;
			m_isNewUsers = null;
			m_exclusive = false;
			m_settings = null;
			m_user = null;
			m_supportTsid = null;
			m_function = null;
			m_login = null;
		}

		/// <summary>
		/// Chiude i recordset aperti (evento <see cref="Clearing"/>), esce dall'utente e azzera la
		/// configurazione; con <paramref name="disposing"/> rilascia anche le licenze in uso.
		/// </summary>
		public void Clear(bool disposing = false)
		{
			Clearing.Try(this);
			StopMonitor();
			using (Fault.ActionNone())
			{
				if (IsLogin) Logout();
				if (m_exclusive) ReleaseExclusiveAccess();
				if (disposing && !IsRemote) EDMCore.License.ReleaseOwner(m_guid);
			}
			Cache.Clear(true);
			Reset();
		}

		/// <summary>
		/// Inizializza la configurazione dal percorso condiviso (se non specificato, l'ultimo usato).
		/// </summary>
		public bool Init(PathItem sharedPath, EDMConfigMode mode = EDMConfigMode.Default)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					Clear(false);
					if (!sharedPath.IsSet) sharedPath = EDMCore.LastSharedPath;
					if (!sharedPath.IsSet)
						throw new ArgumentException("Percorso condiviso non specificato");
					m_sharedPath = sharedPath;
					m_mode = mode;
					Load();
					if (mode == EDMConfigMode.SkipDb) return true;

					if (!m_loaded)
						throw new InvalidOperationException("Configurazione non trovata in '" + sharedPath.ToLocal() + "'");
					if (IsRemote) RemoteInit();
					this.NotExistsException();
					if (mode == EDMConfigMode.Default)
					{
						if (NeedsExclusiveAccess)
							throw new InvalidOperationException(ExclusiveAccessMessage);
						if (!IsRemote)
							using (Fault.ActionNone())
								EDMCore.License.Load(SharedPath);
						if (!NeedsUpdate)
							Clients.Update(this);
						if (EDMCore.IsClient)
							EDMCore.LastSharedPath = sharedPath;
						StartMonitor();
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				using (Fault.ActionNone()) Clear(false);
				Fault.Catch(ex);
				return false;
			}
		}

		private PathItem ConfigFile { get { return m_sharedPath.Append(FileName); } }

		private void Load()
		{
			var file = ConfigFile;
			if (!file.FileExists()) return;
			var cfg = new ConfigXml(file);
			if (!cfg.Load())
				throw new InvalidOperationException("Lettura configurazione fallita: '" + file.ToLocal() + "'");
			m_dbSeriale = ((string)cfg.GetValue(_DbSeriale)).ValidTrimmedString(null);
			m_desc = ((string)cfg.GetValue(_Descrizione)).ValidTrimmedString(null);
			m_remoteId = ((string)cfg.GetValue(_RemoteId)).ValidTrimmedString(null);
			m_externalSqlUrl = ((string)cfg.GetValue(_ExternalSqlUrl)).ValidTrimmedString(null);
			m_docPath = (PathItem)cfg.GetValue(_DefaultDocPath);
			m_masterPath = (PathItem)cfg.GetValue(_DefaultMasterPath);
			var database = Database.CreateFromConfig(cfg.Section(_Database));
			if (database != null)
			{
				m_engine = database.Engine;
				if (database is DatabaseSql sql) m_sql = sql;
				if (database is DatabaseJet jet) m_jet = jet;
			}
			m_loaded = true;
		}

		/// <summary>
		/// Salva la configurazione nel percorso condiviso.
		/// </summary>
		public bool Save()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					if (!m_sharedPath.IsSet)
						throw new InvalidOperationException("Percorso condiviso non specificato");
					if (m_dbSeriale == null) m_dbSeriale = EDMCore.NewId();
					var cfg = new ConfigXml(ConfigFile);
					cfg.SetValue(_DbSeriale, m_dbSeriale, DataEncrypt.None);
					cfg.SetValue(_Descrizione, m_desc, DataEncrypt.None);
					cfg.SetValue(_RemoteId, m_remoteId, DataEncrypt.None);
					cfg.SetValue(_ExternalSqlUrl, m_externalSqlUrl, DataEncrypt.None);
					cfg.SetValue(_DefaultDocPath, m_docPath.IsSet ? (string)m_docPath : null, DataEncrypt.None);
					cfg.SetValue(_DefaultMasterPath, m_masterPath.IsSet ? (string)m_masterPath : null, DataEncrypt.None);
					if (!InternalGetDatabase(false).SaveToConfig(cfg.Section(_Database)) || !cfg.Save())
						throw new InvalidOperationException("Scrittura configurazione fallita: '" + ConfigFile.ToLocal() + "'");
					m_loaded = true;
					m_exists = null;
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}
		#endregion

		#region Connection settings
		/// <summary>
		/// La configurazione è stata letta e il suo database esiste.
		/// </summary>
		public bool Exists
		{
			get
			{
				if (m_exists == null)
					using (Fault.ActionNone())
						m_exists = m_loaded && InternalGetDatabase(false).Exists();
				return m_exists.Value;
			}
		}

		public PathItem SharedPath { get { return m_sharedPath; } }
		string IComEDMConfig.SharedPath { get { return SharedPath; } }

		public bool IsRemote { get { return m_sharedPath.IsRemote; } }

		/// <summary>
		/// Identificativo del server: quello del percorso remoto, o il server associato al database locale.
		/// </summary>
		public string RemoteId
		{
			get { return IsRemote ? m_sharedPath.RemoteId : m_remoteId ?? ""; }
			set { m_remoteId = value.ValidTrimmedString(null); }
		}

		public string Descrizione
		{
			get { return m_desc ?? ""; }
			set { m_desc = value.ValidTrimmedString(null); }
		}

		public string DbSeriale { get { return m_dbSeriale ?? ""; } }

		public DatabaseEngine Engine
		{
			get { return m_engine; }
			set { m_engine = value; m_exists = null; }
		}

		public DatabaseSql Sql { get { return m_sql; } }

		public string ExternalSqlUrl
		{
			get { return m_externalSqlUrl ?? ""; }
			set { m_externalSqlUrl = value.ValidTrimmedString(null); }
		}

		public PathItem DefaultDocPath { get { return m_docPath; } set { m_docPath = value; } }
		string IComEDMConfig.DefaultDocPath { get { return DefaultDocPath; } }

		public PathItem DefaultMasterPath { get { return m_masterPath; } set { m_masterPath = value; } }
		string IComEDMConfig.DefaultMasterPath { get { return DefaultMasterPath; } }

		/// <summary>
		/// Cartella predefinita nel percorso condiviso (il nome è l'EnumString del valore).
		/// </summary>
		public PathItem DefaultPath(EDMDefaultPath path)
		{
			NotConfiguredException();
			return m_sharedPath.Append(EnumStringAttribute.FirstStringOf(path));
		}
		string IComEDMConfig.DefaultPath(EDMDefaultPath path) { return DefaultPath(path); }

		public EDMRecent GetRecent()
		{
			return EDMRecent.GetRecent(m_sharedPath);
		}

		/// <summary>
		/// Percorsi sorgenti gestiti dal server, dall'elenco dei database recenti.
		/// </summary>
		public string[] AllowedPaths()
		{
			var paths = GetRecent()?.AllowedPaths;
			return paths == null ? new string[0] : paths.Select(_path => (string)_path).ToArray();
		}

		public bool GetInstaller(string product, string destination, PathOverwrite overwrite = PathOverwrite.Allow)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					var item = EDMCore.Product(product);
					if (item == EDMProduct.Unknown)
						throw new ArgumentException("Prodotto non riconosciuto: '" + product + "'");
					PathItem target = destination;
					if (!target.IsSet)
						throw new ArgumentException("Destinazione non specificata");
					var source = DefaultPath(EDMDefaultPath.Run).Append(EDMCore.ProductId(EnumStringAttribute.FirstStringOf(item))).AppendExtension("exe");
					if (!source.FileExists())
						throw new FileNotFoundException("Installazione non trovata", source.ToLocal());
					return source.CopyFileTo(target, overwrite);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}

		public bool GetArchiReader(string destination, PathOverwrite overwrite = PathOverwrite.Allow)
		{
			return GetInstaller(EnumStringAttribute.FirstStringOf(EDMProduct.ArchiReader), destination, overwrite);
		}
		#endregion

		#region Database
		/// <summary>
		/// Database della configurazione; con <paramref name="existing"/> la configurazione deve
		/// essere inizializzata su un percorso condiviso.
		/// </summary>
		internal Database InternalGetDatabase(bool existing = true)
		{
			if (existing) NotConfiguredException();
			if (m_engine != DatabaseEngine.Jet) return m_sql;
			if (!m_jet.Path.IsSet && m_sharedPath.IsSet) m_jet.Path = m_sharedPath.Append(JetFileName);
			return m_jet;
		}

		private void NotConfiguredException()
		{
			if (!m_sharedPath.IsSet) throw new InvalidOperationException("Database di sistema non configurato");
		}

		internal void InternalNotExistsException()
		{
			NotConfiguredException();
			if (!Exists) throw new InvalidOperationException("Database di sistema '" + Descrizione + "' non accessibile");
		}

		internal void InternalIsNotLoginException()
		{
			if (!IsLogin) throw new AuthException(AuthExceptionCode.IsNotLogin);
		}

		IComDatabase IComEDMConfig.GetDatabase()
		{
			return this.GetDatabase(true);
		}

		/// <summary>
		/// Dimensione del database in MB.
		/// </summary>
		public float GetDatabaseSize()
		{
			return this.GetDatabase(true)?.GetSize() ?? 0f;
		}

		public bool TableExists(string name)
		{
			return this.GetDatabase(true)?.TableExists(name) ?? false;
		}

		public EDMConfigSettings Settings { get { return m_settings ?? (m_settings = new EDMConfigSettings(this)); } }

		public DataStore Cache { get; } = new DataStore();

		public void InvalidateCache()
		{
			Cache.Clear(true);
		}

		/// <summary>
		/// Il database supera le dimensioni ammesse senza il modulo Estensione Sql.
		/// </summary>
		public bool NeedsSqlExtension
		{
			get
			{
				if (m_needsSqlExtension == null)
					using (Fault.ActionNone())
						m_needsSqlExtension = Exists && m_engine == DatabaseEngine.Sql
							&& GetDatabaseSize() > SqlExtensionSize && !HasLicenseFlag(EdmLicenseFlags.SqlExtension);
				return m_needsSqlExtension.Value;
			}
		}

		/// <summary>
		/// Lo schema del database è precedente a quello dell'applicazione.
		/// </summary>
		public bool NeedsUpdate
		{
			get
			{
				using (Fault.ActionNone())
					return Exists && Settings.SchemaTime < AMSystemSchema.Time;
			}
		}

		/// <summary>
		/// Un'altra sessione ha richiesto l'accesso esclusivo al database.
		/// </summary>
		public bool NeedsExclusiveAccess
		{
			get
			{
				using (Fault.ActionNone())
					return !m_exclusive && Exists && Settings.Locked;
			}
		}

		public string ExclusiveAccessMessage
		{
			get
			{
				using (Fault.ActionNone())
					return Settings.LockedNote.ValidTrimmedString(DefaultExclusiveAccessMessage);
			}
		}

		private void RequestExclusiveAccess(string message)
		{
			m_exclusive = true;
			Settings.LockedNote = message;
			Settings.Locked = true;
		}

		private void ReleaseExclusiveAccess()
		{
			Settings.Locked = false;
			Settings.LockedNote = null;
			m_exclusive = false;
		}

		private void StartMonitor()
		{
			m_monitor = new Job("EDMConfig.Monitor") { IsBackground = true };
			m_monitor.Start(Monitor);
		}

		private void StopMonitor()
		{
			if (m_monitor == null) return;
			m_monitor.Cancel();
			m_monitor.WaitFor();
			Any.DisposeAndNull(ref m_monitor);
		}

		/// <summary>
		/// Segnala una volta ogni richiesta di accesso esclusivo fatta da un'altra sessione.
		/// </summary>
		private void Monitor()
		{
			using (var tc = new TaskControl())
			{
				var notified = false;
				while (true)
				{
					tc.Sleep(MonitorInterval);
					if (tc.Canceled) return;
					var requested = NeedsExclusiveAccess;
					if (requested && !notified) ExclusiveAccessRequested.Try(this);
					notified = requested;
				}
			}
		}

		/// <summary>
		/// Crea il database di sistema con lo schema corrente e le tabelle predefinite, e salva la configurazione.
		/// </summary>
		public void CreateDatabase()
		{
			using (Fault.ActionThrow(SeverityLevel.Warning))
			using (var tc = new TaskControl())
			{
				if (IsRemote)
					throw new InvalidOperationException("Creazione di un database remoto non consentita");
				var db = InternalGetDatabase(true);
				tc.Begin("Creazione schema database");
				if (!db.Alter(AMSystemSchema.Schema(), SchemaOptions.IncludeComments))
					throw new InvalidOperationException("Creazione database fallita");
				m_exists = null;
				if (!Save())
					throw new InvalidOperationException("Salvataggio configurazione fallito");
				Settings.SchemaTime = AMSystemSchema.Time;
				Settings.Descrizione = Descrizione;
				Settings.Parametri = DbSeriale;
				tc.Begin("Inizializzazione tabelle predefinite");
				AnagManager.InitDefaultTables(false, db);
				if (!AnagUsers.Init(this) || !SecretLev.InitDefaults(this))
					throw new InvalidOperationException("Inizializzazione dati predefiniti fallita");
				m_isNewUsers = null;
			}
		}

		/// <summary>
		/// Aggiorna lo schema del database con accesso esclusivo, attendendo <paramref name="timeout"/>
		/// perché le altre sessioni lo rilascino.
		/// </summary>
		public void UpdateDatabase(TimeSpan timeout = default(TimeSpan))
		{
			using (Fault.ActionThrow(SeverityLevel.Warning))
			using (var tc = new TaskControl())
			{
				this.NotExistsException();
				var db = InternalGetDatabase(true);
				RequestExclusiveAccess("Aggiornamento del database '" + Descrizione + "' in corso: chiudere l'applicazione");
				try
				{
					if (timeout > TimeSpan.Zero)
					{
						tc.Begin("Attesa accesso esclusivo");
						tc.Sleep(timeout);
						tc.CanceledException();
					}
					tc.Begin("Aggiornamento schema database");
					if (!db.Alter(AMSystemSchema.Schema(), SchemaOptions.IncludeComments))
						throw new InvalidOperationException("Aggiornamento database fallito");
					Settings.SchemaTime = AMSystemSchema.Time;
					m_isNewUsers = null;
					tc.Begin("Aggiornamento dati predefiniti");
					if (!Aree.FixGuids(this) || !SecretLev.InitDefaults(this) || !(IsNewUsers ? AnagUsers.Init(this) : Utenti.Init(this)))
						throw new InvalidOperationException("Aggiornamento dati predefiniti fallito");
				}
				finally
				{
					ReleaseExclusiveAccess();
				}
			}
		}

		/// <summary>
		/// Verifica se il database va aggiornato e, confermato, lo aggiorna. Con <paramref name="manual"/>
		/// segnala anche quando è già aggiornato.
		/// </summary>
		public bool ExecuteUpdateCheck(bool manual = true)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					this.NotExistsException();
					if (!NeedsUpdate)
					{
						if (manual) Msg.Info("Il database '" + Descrizione + "' è aggiornato");
						return true;
					}
					if (Msg.Question("Il database '" + Descrizione + "' deve essere aggiornato.\n\nProcedere con l'aggiornamento?") != DialogResult.Yes)
						return false;
					using (var job = new Job(nameof(UpdateDatabase)))
					using (var jobForm = new JobForm(JobFormCanceling.DoNotSuspend))
					{
						job.Title = "Aggiornamento database di sistema";
						job.Manager = jobForm;
						return job.Start(() => UpdateDatabase());
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}
		#endregion

		#region License
		public ILicense GetLicense()
		{
			return EDMCore.License.Current;
		}

		public ILicenseRegistry GetLicenseCustomer()
		{
			return GetLicense()?.Customer;
		}

		private bool RemoteLicense(ServiceMethodHandler handler, EDMModule module, bool expiry = false)
		{
			return RemoteClient.Invoke<RemoteLicenseArgs, bool>(RemoteId, handler, new RemoteLicenseArgs
			{
				Guid = m_remoteGuid,
				Module = EDMCore.ValidModule(module),
				Expiry = expiry,
				NoFaultAction = Fault.IsNoAction
			});
		}

		public bool CheckLicense(EDMModule module = EDMModule.Default, bool expiry = false)
		{
			return IsRemote ? RemoteLicense(_CheckLicense, module, expiry) : EDMCore.License.Check(module, expiry);
		}

		public bool UseLicense(EDMModule module = EDMModule.Default)
		{
			return IsRemote ? RemoteLicense(_UseLicense, module) : EDMCore.License.Use(module, m_guid);
		}

		public void ReleaseLicense(EDMModule module = EDMModule.Default)
		{
			if (IsRemote) RemoteLicense(_ReleaseLicense, module);
			else EDMCore.License.Release(module, m_guid);
		}

		public bool HasLicenseFlag(EdmLicenseFlags flag)
		{
			if (IsRemote)
				return RemoteClient.Invoke<RemoteHasLicenseFlagArgs, bool>(RemoteId, _HasLicenseFlag, new RemoteHasLicenseFlagArgs { Guid = m_remoteGuid, Flag = flag });
			var license = EDMCore.License;
			using (Fault.ActionNone())
				license.Load();
			return license.HasFlag(flag);
		}
		#endregion

		#region Users
		/// <summary>
		/// Il database usa gli utenti nuovi (Anag_Users) e non più la tabella UTENTI.
		/// </summary>
		public bool IsNewUsers
		{
			get
			{
				if (m_isNewUsers == null)
					using (Fault.ActionNone())
						m_isNewUsers = TableExists(AnagUsers._TABLE_) && !TableExists(Utenti._TABLE_);
				return m_isNewUsers.Value;
			}
		}

		public bool IsGdprActivated
		{
			get
			{
				using (Fault.ActionNone())
					return Exists && Settings.IsGdprActivated && HasLicenseFlag(EdmLicenseFlags.Gdpr);
			}
		}

		private IAuthUser FindUser(object value)
		{
			return IsNewUsers ? AnagUsers.GetUser(this, value) : Utenti.GetUtente(this, value);
		}

		IComAuthUser IComEDMConfig.GetUser(object value)
		{
			return FindUser(value) as IComAuthUser;
		}

		IComAuthUser[] IComEDMConfig.CollectUsers(AuthUsersType type)
		{
			return IsNewUsers
				? AnagUsers.GetUsers(this, type).Cast<IComAuthUser>().ToArray()
				: Utenti.GetUsers(this, type).Cast<IComAuthUser>().ToArray();
		}

		public IComItemData CollectGruppi()
		{
			var items = ItemData.NewBranch();
			if (IsNewUsers)
				foreach (var ruolo in AnagRuoli.GetGruppi(this)) items.Add(ruolo.GUID, ruolo.Ruolo);
			else
				foreach (var gruppo in Gruppi.GetGruppi(this)) items.Add(gruppo.IdGruppo, gruppo.Gruppo);
			return items;
		}

		/// <summary>
		/// Tocca tutti gli utenti e svuota le cache, perché i dati che dipendono da aree, archivi e regole siano ricalcolati.
		/// </summary>
		public void InvalidateUsers()
		{
			using (Fault.ActionDebug())
			{
				if (IsNewUsers) AnagUsers.Invalidate(this);
				else Utenti.Invalidate(this);
			}
			InvalidateCache();
		}

		public bool IsLogin { get { return m_user != null; } }

		public IAuthUser User { get { return m_user; } }
		IComAuthUser IComEDMConfig.User { get { return m_user as IComAuthUser; } }

		internal AnagUsersRecord UserRecord { get { return m_user as AnagUsersRecord; } }

		public bool IsSupportLogin { get { return m_supportTsid != null; } }

		internal void UpdateUserPrefs(AuthUserPrefs prefs)
		{
			var user = m_user;
			if (user == null) return;
			using (Fault.ActionDebug())
			{
				if (prefs.HasFlag(AuthUserPrefs.Culture)) AppCore.Culture = user.Culture;
				if (prefs.HasFlag(AuthUserPrefs.UICulture)) AppCore.UICulture = user.UICulture;
				if (prefs.HasFlag(AuthUserPrefs.Theme)) ThemeManager.Theme = user.Theme;
			}
		}
		#endregion

		#region Login
		private ITsid TsidLogin(string email, string password)
		{
			if (HasLicenseFlag(EdmLicenseFlags.DisableTsid))
				throw new AuthException(AuthExceptionCode.Forbidden);
			return new QuamezoTsid(EDMCore.Stage).Login(email, password) ?? throw new AuthException(AuthExceptionCode.TsidFailed);
		}

		/// <summary>
		/// Accesso con utente locale (nome e password) o con TSID (flag <see cref="AuthLoginFlags.Tsid"/>);
		/// con <see cref="AuthLoginFlags.Support"/> registra il TSID del supporto tecnico sull'utente collegato.
		/// </summary>
		public bool Login(string name, string password, AuthLoginFlags flags = AuthLoginFlags.Default, string function = null)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					ITsid tsid = null;
					if (flags.HasFlag(AuthLoginFlags.Tsid))
						tsid = TsidLogin(name, password);
					return InternalLogin(tsid, name, password, flags, function);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}

		private bool InternalLogin(ITsid tsid, string name, string password, AuthLoginFlags flags, string function)
		{
			this.NotExistsException();
			if (IsRemote)
			{
				var args = new RemoteConfigLoginArgs { Guid = m_remoteGuid, Tsid = tsid as Tsid, Flags = flags, Function = function };
				if (tsid == null)
				{
					args.Name = name;
					args.Password = password;
				}
				if (!RemoteClient.Invoke<RemoteConfigLoginArgs, bool>(RemoteId, _Login, args))
					throw new AuthException(AuthExceptionCode.RemoteFault);
				if (flags.HasFlag(AuthLoginFlags.Support))
					m_supportTsid = tsid;
				else
				{
					m_user = (tsid != null ? FindUser(tsid) : FindUser(name)) ?? throw new AuthException(AuthExceptionCode.UserNotFound);
					m_function = function;
				}
			}
			else
				LoginCore(tsid, name, password, flags, function);

			using (Fault.ActionDebug())
				AfterLogin(tsid, name, password, flags, function);
			return true;
		}

		/// <summary>
		/// Verifica le credenziali e imposta l'utente (anche per le configurazioni remote lato server).
		/// </summary>
		private void LoginCore(ITsid tsid, string name, string password, AuthLoginFlags flags, string function)
		{
			try
			{
				if (flags.HasFlag(AuthLoginFlags.Support))
				{
					InternalIsNotLoginException();
					if (tsid == null)
						throw new AuthException(AuthExceptionCode.TsidRequired);
					var current = m_user.Tsid;
					if (current != null && current.UserCode == tsid.UserCode)
						throw new AuthException(AuthExceptionCode.SameSupportUser);
					m_supportTsid = tsid;
					Log(AlbenixLogAction.Login, AlbenixLogOperation.Read, "Accesso supporto tecnico " + tsid.FullName(true));
					return;
				}

				IAuthUser user;
				if (tsid != null)
				{
					user = IsNewUsers ? AnagUsers.GetUser(this, tsid) : null;
					if (user == null) throw new AuthException(tsid);
				}
				else
				{
					name = name.ValidTrimmedString(null);
					if (name == null)
						throw new AuthException(AuthExceptionCode.UserNotSpecified);
					if (IsGdprActivated && !HasLicenseFlag(EdmLicenseFlags.DisableTsid))
						throw new AuthException(AuthExceptionCode.TsidRequired);
					user = FindUser(name) ?? throw new AuthException(AuthExceptionCode.UserNotFound);
					if (!user.CheckPassword(password))
					{
						using (Fault.ActionDebug())
						{
							user.LoginRetries++;
							user.Update();
						}
						throw new AuthException(AuthExceptionCode.LoginFailed);
					}
				}
				if (!user.Enabled || user.IsExpired)
					throw new AuthException(AuthExceptionCode.UserNotEnabled);
				if (user.IsSupended)
					throw new AuthException(AuthExceptionCode.SuspendedUser);
				if (flags.HasFlag(AuthLoginFlags.Web) && !user.WebEnabled)
					throw new AuthException(AuthExceptionCode.UserNotWebEnabled);

				user.LoginRetries = 0;
				user.LoginTime = DateTime.Now;
				user.Update();
				if (IsLogin) Logout();
				m_user = user;
				m_function = function;
				Log(AlbenixLogAction.Login, AlbenixLogOperation.Read, "Accesso utente '" + user.Name + "'");
			}
			catch (AuthException ex)
			{
				Log(AlbenixLogAction.LoginFailed, AlbenixLogOperation.Read, "Accesso fallito '" + (tsid?.FullName(true) ?? name) + "': " + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// Impostazioni del client dopo l'accesso: ultimo TSID, accesso automatico, database recente, preferenze utente.
		/// </summary>
		private void AfterLogin(ITsid tsid, string name, string password, AuthLoginFlags flags, string function)
		{
			using (var settings = EDMCore.Settings)
			{
				var general = settings.General;
				if (flags.HasFlag(AuthLoginFlags.Support))
				{
					general.LastSupportTsid = tsid?.Email;
					return;
				}
				if (tsid != null) general.LastTsid = tsid.Email;
				if (flags.HasFlag(AuthLoginFlags.SetAuto))
				{
					var auto = general.AutoLogin;
					auto.RemoteId = RemoteId;
					auto.DbSeriale = DbSeriale;
					auto.Tsid = flags.HasFlag(AuthLoginFlags.Tsid);
					auto.Name = name;
					auto.Password = password;
				}
			}
			m_login = tsid != null
				? new RemoteConfigLoginArgs { Tsid = tsid as Tsid, Flags = AuthLoginFlags.Tsid, Function = function }
				: new RemoteConfigLoginArgs { Name = name, Password = password, Function = function };
			if (flags.HasFlag(AuthLoginFlags.SetRecent))
			{
				var recent = GetRecent();
				if (recent != null)
				{
					recent.Utente = tsid?.Email ?? m_user.Name;
					recent.Update();
				}
			}
			UpdateUserPrefs(AuthUserPrefs.All);
		}

		public void Logout(bool support = false)
		{
			if (!IsLogin) return;
			using (Fault.ActionDebug())
			{
				if (IsRemote && m_remoteGuid != Guid.Empty)
					RemoteClient.Invoke(RemoteId, _Logout, new RemoteConfigLogoutArgs { Guid = m_remoteGuid, Support = support });
				if (support)
				{
					if (m_supportTsid == null) return;
					if (!IsRemote) Log(AlbenixLogAction.Logout, AlbenixLogOperation.Read, "Uscita supporto tecnico " + m_supportTsid.FullName(true));
					m_supportTsid = null;
					return;
				}
				if (!IsRemote)
				{
					Log(AlbenixLogAction.Logout, AlbenixLogOperation.Read, "Uscita utente '" + m_user.Name + "'");
					SendLog();
				}
				Cache.Store(m_user.FileId).Clear(true);
			}
			m_user = null;
			m_supportTsid = null;
			m_function = null;
			m_login = null;
		}

		public bool HasAutoLogin
		{
			get
			{
				using (Fault.ActionNone())
				using (var settings = EDMCore.Settings)
				{
					var general = settings.General;
					return general.HasAutoLogin && general.AutoLogin.DbSeriale.EqualsNoCase(DbSeriale);
				}
			}
		}

		public string AutoLoginName
		{
			get
			{
				if (!HasAutoLogin) return "";
				using (var settings = EDMCore.Settings)
					return settings.General.AutoLogin.Name ?? "";
			}
		}

		public void ClearAutoLogin()
		{
			using (Fault.ActionDebug())
			using (var settings = EDMCore.Settings)
				settings.General.ClearAutoLogin();
		}

		/// <summary>
		/// Accesso automatico con le credenziali memorizzate o, con <paramref name="pipeName"/>, con
		/// quelle servite da <see cref="ServeAutoLogin"/> in un altro processo.
		/// </summary>
		public bool AutoLogin(string pipeName = null)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					pipeName = pipeName.ValidTrimmedString(null);
					if (pipeName != null)
					{
						RemoteConfigLoginArgs login;
						using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.In))
						{
							client.Connect((int)AutoLoginTimeout.TotalMilliseconds);
							using (var reader = new StreamReader(client))
								login = Encoding.UTF8.Deserialize<RemoteConfigLoginArgs>(reader.ReadToEnd().Decrypt());
						}
						if (login == null)
							throw new AuthException(AuthExceptionCode.UserNotSpecified);
						return InternalLogin(login.Tsid, login.Name, login.Password, login.Flags | AuthLoginFlags.Auto, login.Function);
					}
					if (!HasAutoLogin)
						throw new AuthException(AuthExceptionCode.UserNotSpecified);
					string name, password;
					bool tsid;
					using (var settings = EDMCore.Settings)
					{
						var auto = settings.General.AutoLogin;
						name = auto.Name;
						password = auto.Password;
						tsid = auto.Tsid;
					}
					return Login(name, password, AuthLoginFlags.Auto | (tsid ? AuthLoginFlags.Tsid : AuthLoginFlags.Default));
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}

		/// <summary>
		/// Serve una volta, su una named pipe, le credenziali dell'utente collegato a un altro processo
		/// (<see cref="AutoLogin"/>) e ne restituisce il nome.
		/// </summary>
		public string ServeAutoLogin()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					this.IsNotLoginException();
					var login = m_login ?? throw new InvalidOperationException("Credenziali di accesso non disponibili");
					var data = Encoding.UTF8.Serialize(login).Encrypt();
					var pipeName = EDMCore.ProductId(EDMCore.ProductTitle) + "_" + EDMCore.NewId();
					var server = new NamedPipeServerStream(pipeName, PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
					new Thread(() =>
					{
						try
						{
							using (server)
							{
								var wait = server.BeginWaitForConnection(null, null);
								if (!wait.AsyncWaitHandle.WaitOne(AutoLoginTimeout)) return;
								server.EndWaitForConnection(wait);
								using (var writer = new StreamWriter(server))
									writer.Write(data);
							}
						}
						catch (Exception ex)
						{
							Fault.CatchAndDebug(ex);
						}
					}) { IsBackground = true }.Start();
					return pipeName;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return null;
			}
		}
		#endregion

		#region Trees
		public IComItemData GetAreeTree(object area = null)
		{
			return Aree.GetTree(this, (Guid)area.ToAny()) as IComItemData;
		}

		public IComItemData GetTree(object area = null)
		{
			return DbElenco.GetTree(this, null, (Guid)area.ToAny()) as IComItemData;
		}
		#endregion

		#region Log
		/// <summary>
		/// Registra un'operazione nel log degli accessi (Auth_Log), solo con il GDPR attivato.
		/// </summary>
		public bool Log(AlbenixLogAction action, AlbenixLogOperation operation, string message = null)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					if (!IsGdprActivated) return false;
					var data = new AlbenixLogData
					{
						Host = AppCore.MachineInfo.Name,
						Tsid = (m_supportTsid ?? m_user?.Tsid)?.Email,
						User = m_user?.Name,
						Function = m_function ?? AppCore.Title,
						Message = message,
						Mode = AlbenixLogMode.Foreground,
						Action = action,
						Operation = operation
					};
					using (var log = new AuthLog(this))
					{
						log.Access = DataAccess.Updatable;
						log.SkipLoad = true;
						log.Open();
						log.AddNewRow(new AuthLogRecord()).SerializeData(data);
						log.Update();
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex);
				return false;
			}
		}

		public bool Log(AlbenixLogOperation operation, string message)
		{
			return Log(AlbenixLogAction.ChangeMode, operation, message);
		}

		/// <summary>
		/// Invia al servizio di log i record di Auth_Log successivi all'ultimo invio e registra l'invio in Auth_Sent_Log.
		/// </summary>
		private void SendLog()
		{
			if (!IsGdprActivated || HasLicenseFlag(EdmLicenseFlags.DisableAlbenixLog)) return;
			using (Fault.ActionDebug())
			{
				var lastId = AuthSentLog.GetLastId(this);
				var data = new List<AlbenixLogData>();
				int last = lastId, unreadable = 0;
				using (var log = new AuthLog(this))
				{
					log.Sequential = true;
					log.Filter = new QueryCondition().SetColumn(AuthLogRecord._ID_Rec_, QueryOperator.Greater, lastId).ToString();
					log.Sort = Query.FormatName(AuthLogRecord._ID_Rec_);
					log.Open();
					while (log.MoveNext())
					{
						var item = log.Row.DeserializeData();
						if (item == null) unreadable++;
						else data.Add(item);
						last = log.Row.Id;
					}
				}
				if (data.Count == 0) return;
				var compromised = unreadable == 0 ? null : $"Rilevati {unreadable} record di log non leggibili";
				var uuid = new QuamezoLog(GetLicense(), EDMCore.Stage).Log(data, compromised);
				if (uuid.IsEmpty()) return;
				using (var sent = new AuthSentLog(this))
				{
					sent.Access = DataAccess.Updatable;
					sent.SkipLoad = true;
					sent.Open();
					sent.AddNewRow(new AuthSentLogRecord
					{
						Timestamp = DateTime.Now,
						Uuid = uuid,
						First = data.Min(_data => _data.Timestamp),
						Last = data.Max(_data => _data.Timestamp),
						LastId = last,
						Count = data.Count,
						Compromised = unreadable != 0,
						Notes = compromised
					});
					sent.Update();
				}
			}
		}
		#endregion

		#region NavigateTo
		private const string _NavigateTo = "EDMConfig_NavigateTo";

		/// <summary>
		/// Apre una pagina del servizio web del server remoto con l'utente collegato: la richiesta è
		/// registrata nella sessione del server, i cui cookie passano ai controlli web.
		/// </summary>
		public bool NavigateTo(NavigateToParams pars)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					this.IsNotLoginException();
					var remoteId = RemoteId;
					var server = remoteId.Length == 0 ? null : EDMServer.GetServer(remoteId);
					if (server == null || server.Url.Length == 0)
						throw new InvalidOperationException("Server remoto non impostato");
					pars = pars ?? new NavigateToParams();
					var args = new NavigateToArgs
					{
						DateAccessUtc = DateTime.UtcNow,
						DbSeriale = DbSeriale,
						Tsid = m_user.Tsid as Tsid,
						User = m_user.Name,
						Params = pars
					};
					if (!RemoteClient.Invoke(remoteId, _RemoteNavigateTo, args) || !RemoteClient.UseCookiesInWebControls(remoteId))
						return false;
					var url = server.Url.TrimEnd('/') + "/" + EnumStringAttribute.FirstStringOf(pars.Page).TrimStart('~', '/');
					var query = RemoteClient.BuildQueryString(pars.QueryParams);
					if (!query.IsNullOrEmpty()) url += "?" + query;
					using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })) { }
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}
		#endregion

		#region Remote
		/// <summary>
		/// Inizializza la configurazione corrispondente sul server remoto.
		/// </summary>
		private void RemoteInit()
		{
			var result = RemoteClient.Invoke<RemoteInitConfigArgs, RemoteInitConfigResult>(RemoteId, _InitConfig,
				new RemoteInitConfigArgs { Version = EDMCore.Version, SharedPath = m_sharedPath.ToLocal() });
			if (result == null || result.Guid == Guid.Empty)
				throw new InvalidOperationException("Inizializzazione della configurazione remota fallita");
			m_remoteGuid = result.Guid;
			EDMCore.Stage = result.Stage;
			m_needsSqlExtension = result.NeedsSqlExtension;
		}

		/// <summary>
		/// Registra nel servizio remoto i metodi delle configurazioni remote.
		/// </summary>
		public static void AttachToService(IRemoteService service)
		{
			if (service == null) return;
			service.AttachMethod(_InitConfig);
			service.AttachMethod(_Login);
			service.AttachMethod(_Logout);
			service.AttachMethod(_HasLicenseFlag);
			service.AttachMethod(_CheckLicense);
			service.AttachMethod(_UseLicense);
			service.AttachMethod(_ReleaseLicense);
			service.AttachMethod(_RemoteNavigateTo);
		}

		private static EDMConfig RemoteConfig(Guid guid)
		{
			lock (s_remotes)
				return s_remotes.TryGetValue(guid, out var config) ? config : throw new InvalidOperationException("Configurazione remota non inizializzata");
		}

		[ServiceMethod("EDMInitConfig")]
		private static void _InitConfig(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteInitConfigArgs>();
			if (args.Version != EDMCore.Version)
				throw new InvalidOperationException("Versione del client non compatibile con il server");
			method.ValidatePath(args.SharedPath);
			var config = new EDMConfig();
			if (!config.Init(args.SharedPath))
			{
				config.Dispose();
				throw new InvalidOperationException("Configurazione non accessibile");
			}
			lock (s_remotes) s_remotes.Add(config.m_guid, config);
			method.SerializeResult(new RemoteInitConfigResult { Guid = config.m_guid, Stage = EDMCore.Stage, NeedsSqlExtension = config.NeedsSqlExtension });
		}

		[ServiceMethod("EDMConfigLogin")]
		private static void _Login(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteConfigLoginArgs>();
			var config = RemoteConfig(args.Guid);
			config.NotExistsException();
			config.LoginCore(args.Tsid, args.Name, args.Password, args.Flags, args.Function);
			method.SerializeResult(true);
		}

		[ServiceMethod("EDMConfigLogout")]
		private static void _Logout(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteConfigLogoutArgs>();
			RemoteConfig(args.Guid).Logout(args.Support);
			method.SerializeResult(true);
		}

		[ServiceMethod("EDMHasLicenseFlag")]
		private static void _HasLicenseFlag(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteHasLicenseFlagArgs>();
			method.SerializeResult(RemoteConfig(args.Guid).HasLicenseFlag(args.Flag));
		}

		private static void _License(IServiceMethod method, Func<EDMConfig, RemoteLicenseArgs, bool> action)
		{
			var args = method.DeserializeArgs<RemoteLicenseArgs>();
			var config = RemoteConfig(args.Guid);
			bool result;
			using (args.NoFaultAction ? Fault.ActionNone() : Fault.ActionThrow(SeverityLevel.Warning))
				result = action(config, args);
			method.SerializeResult(result);
		}

		[ServiceMethod("EDMCheckLicense")]
		private static void _CheckLicense(IServiceMethod method)
		{
			_License(method, (_config, _args) => _config.CheckLicense(_args.Module, _args.Expiry));
		}

		[ServiceMethod("EDMUseLicense")]
		private static void _UseLicense(IServiceMethod method)
		{
			_License(method, (_config, _args) => _config.UseLicense(_args.Module));
		}

		[ServiceMethod("EDMReleaseLicense")]
		private static void _ReleaseLicense(IServiceMethod method)
		{
			_License(method, (_config, _args) => { _config.ReleaseLicense(_args.Module); return true; });
		}

		/// <summary>
		/// Registra nella sessione del server la navigazione richiesta, letta poi dalle pagine del servizio web.
		/// </summary>
		[ServiceMethod("EDMNavigateTo")]
		private static void _RemoteNavigateTo(IServiceMethod method)
		{
			var args = method.DeserializeArgs<NavigateToArgs>();
			if (EDMRecent.GetRecentBySeriale(args.DbSeriale) == null)
				throw new InvalidOperationException("Database '" + args.DbSeriale + "' non gestito dal server");
			AppSession.Data[_NavigateTo] = args;
			method.SerializeResult(true);
		}
		#endregion
	}
}
