/*
 * Holds the shared EDM plumbing. EDMCore resolves the current module from the application title,
 * builds settings paths and caches the license, which depends on the stored Stage flag. The
 * settings classes wrap sections of an XML config file, and on a client's first run they seed it
 * from two legacy registry keys. EDMConfig extensions add null and login guards. Record classes
 * map permission, security-level, history and user-permission columns. Utenti looks up and lists
 * users, seeds an empty database with an admin user and a full-rights permission linked together,
 * and stamps every user's edit time.
 */
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.OS;
using ValroVex.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ValroVex.EDM
{
	/// <summary>
	/// Raccolta di codici condivisi da tutte le applicazioni che operono su un database EDM Quamezo Plus
	/// </summary>
	internal static class EDMCore
	{
		public const string ProductTitle = "Quamezo Plus"; //also Program title
		internal const string AMTitle = "ArchiMedia";
		public const int Version = 8;
		public const string HelpVersion = "2018_1";

		internal const string TsAppCode = "EXTERNAL\\ARCHIVIAPLUS";

		/// <summary>
		/// Default marks the module as not yet resolved, and the Module getter replaces it on first
		/// read.
		/// </summary>
		private static EDMModule s_module = EDMModule.Default;
		/// <summary>
		/// Cached by License and cleared by the Stage setter, so the next read builds a new one.
		/// </summary>
		private static QuamezoLicense s_license;

		public static IEDMModuleParams ParamsOf(EDMModule module)
		{
			return EDMModuleAttribute.ParamsOf(module);
		}

		public static IEnumerable<IEDMModuleParams> EnumerateModules()
		{
			// Modules for which ParamsOf returns null are skipped, so only modules with parameters
			// are yielded.
			foreach (EDMModule module in EnumExtensions.EnumerateValues<EDMModule>(false))
			{
				var moduleParams = EDMCore.ParamsOf(module);
				if (moduleParams == null) continue;
				yield return moduleParams;
			}
		}

		/// <summary>
		/// Case-insensitive match on module titles; a null, empty or whitespace title, or one
		/// matching no module, yields Quamezo.
		/// </summary>
		public static EDMModule FindModule(string title)
		{
			title = title.ValidTrimmedString(null);
			if (title == null) return EDMModule.Quamezo;

			// Linear scan in enumeration order; the first module whose title matches wins.
			foreach (var moduleParams in EDMCore.EnumerateModules())
				if (title.EqualsNoCase(moduleParams.Title)) return moduleParams.Module;

			return EDMModule.Quamezo;
		}

		/// <summary>
		/// Resolved lazily from the application title on first read while still Default; an
		/// unmatched or empty title falls back to Quamezo, so the getter never returns Default.
		/// </summary>
		public static EDMModule Module
		{
			get
			{
				if (s_module == EDMModule.Default) Module = EDMCore.FindModule(AppCore.Title);

				return s_module;
			}
			set { s_module = value; }
		}

		public static EDMModule ValidModule(EDMModule module)
		{
			// Maps Default to the current module and returns any other value unchanged.
			return module != EDMModule.Default ? module : Module;
		}

		public static PathItem SharedDataPath { get { return PathItem.AssemblySharedData(EDMCore.ProductTitle); } }
		public static PathItem UserDataPath { get { return PathItem.AssemblyUserData(EDMCore.ProductTitle); } }

		private static PathItem s_settingsFile = PathItem.Empty;
		public static PathItem SettingsFile
		{
			// Falls back to a file named "Quamezo.config" under the user data path and keeps it,
			// so an unset value assigned later is replaced again on the next read.
			get { return s_settingsFile.IsSet ? s_settingsFile : (s_settingsFile = EDMCore.UserDataPath.Append("Quamezo.config")); }
			set { s_settingsFile = value; }
		}

		/// <summary>
		/// Each read builds a new EDMSettings, which loads the file in its constructor, so callers
		/// must dispose it, as LastSharedPath and Stage do.
		/// </summary>
		public static EDMSettings Settings { get { return new EDMSettings(); } }

		/// <summary>
		/// Decides whether EDMSettings seeds a missing settings file from the registry.
		/// </summary>
		public static bool IsClient { get; set; } = true; // presupposto true per le applicazioni client

		public static PathItem LastSharedPath
		{
			// Each get and set opens and disposes its own settings instance.
			get { using (EDMSettings settings = EDMCore.Settings) return settings.General.SharedPath; }
			set { using (EDMSettings settings = EDMCore.Settings) settings.General.SharedPath = value; }
		}

		public static string ProductId(string name)
		{
			name = name.ValidTrimmedString(null);
			// Blank or null names give null; otherwise the lowercased name is turned into an
			// identifier with the NumericStart flag.
			return name == null ? null : name.ToLower().ToIdentifier(IdentifierFlags.NumericStart);
		}

		public static EDMProduct Product(string name)
		{
			// Returns EDMProduct.Unknown when no enum string matches name.
			return EnumStringAttribute.FirstItemWithString(name, EDMProduct.Unknown, true);
		}

		public static bool Stage
		{
			get { using (EDMSettings settings = EDMCore.Settings) return settings.General.WebAdmin.Stage; }
			set
			{
				// The early return leaves the settings and the cached license untouched when the
				// value does not change.
				if (value == Stage) return;
				using (EDMSettings settings = EDMCore.Settings) settings.General.WebAdmin.Stage = value;
				// The license is built from Stage, so it is dropped here and rebuilt on the next
				// read of License.
				s_license = null;
			}
		}

		/// <summary>
		/// Built lazily from the Stage value current at first read and reused until Stage changes.
		/// </summary>
		public static QuamezoLicense License { get { return s_license ?? (s_license = new QuamezoLicense(EDMCore.Stage)); } }

		public static string NewId(Guid guid = default(Guid))
		{
			// A 20-character id from Rnd.NextId, uppercased.
			return Rnd.NextId(20, guid).ToUpper();
		}
	}
}

namespace ValroVex.EDM
{
	/// <summary>
	/// Serializable data carriers for remote configuration calls; they hold no logic.
	/// </summary>
	[Serializable]
	public sealed class RemoteInitConfigArgs
	{
		public int Version { get; set; }
		public PathItem SharedPath { get; set; }
	}

	[Serializable]
	public sealed class RemoteInitConfigResult
	{
		public Guid Guid { get; set; }
		public bool Stage { get; set; }
		public bool NeedsSqlExtension { get; set; }
	}
}

namespace ValroVex.EDM
{
	[Serializable]
	public sealed class RemoteHasLicenseFlagArgs
	{
		/// <summary>
		/// Serializable data carriers for remote license checks.
		/// </summary>
		public Guid Guid { get; set; }
		public EdmLicenseFlags Flag { get; set; }
	}

	[Serializable]
	public sealed class RemoteLicenseArgs
	{
		public Guid Guid { get; set; }
		public EDMModule Module { get; set; }
		public bool Expiry { get; set; }
		public bool NoFaultAction { get; set; }
	}
}

namespace ValroVex.EDM
{
	/// <summary>
	/// Funzioni legate ad <see cref="EDMConfig"/>
	/// </summary>
	internal static class EDMConfigExtensions
	{
		public static bool CheckExists(this EDMConfig config)
		{
			// False both for a null config and for one that does not exist.
			return config != null && config.Exists;
		}

		private static void NullConfigException(EDMConfig config)
		{
			// Shared guard, so the extension methods throw ArgumentException on null before
			// touching config.
			if (config == null) throw new ArgumentException("Configurazione applicazione non specificata");
		}

		/// <summary>
		/// Solleva l'eccezione relativa a database non accessibile
		/// </summary>
		public static void NotExistsException(this EDMConfig config)
		{
			NullConfigException(config);
			config.InternalNotExistsException();
		}

		public static Database GetDatabase(this EDMConfig config, bool existing = true)
		{
			try
			{
				// Inside this scope faults throw; the catch hands them to Fault.Catch, so callers
				// get null instead of an exception.
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					NullConfigException(config);
					return config.InternalGetDatabase(existing);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return null;
			}
		}

		public static bool CheckLogin(this EDMConfig config)
		{
			// CheckExists runs first, so a null config returns false instead of failing on
			// IsLogin.
			return config.CheckExists() && config.IsLogin;
		}

		public static void IsNotLoginException(this EDMConfig config)
		{
			// The checks chain: IsNotAdminException checks existence, then login, then the user's
			// admin rights.
			NotExistsException(config);
			config.InternalIsNotLoginException();
		}

		public static void IsNotAdminException(this EDMConfig config)
		{
			IsNotLoginException(config);
			config.User.IsNotAdminException();
		}
	}
}

namespace ValroVex.EDM
{
	internal sealed class EDMSettingsGeneralWebAdmin : SettingsSection
	{
		internal EDMSettingsGeneralWebAdmin(IConfigSection section) : base(section) { }

		/// <summary>
		/// Unlike User, the WebAdmin values other than User are stored with DataEncrypt.None.
		/// </summary>
		public bool Stage { get { return (bool)_GetValue("Stage"); } set { _SetValue("Stage", value, DataEncrypt.None); } }
		public string User { get { return this._GetValue("User", "administrator"); } set { _SetValue("User", value, DataEncrypt.Default); } }
		public string Password { get { return this._GetValue("Password", "<default-password-hash>"); } set { _SetValue("Password", value, DataEncrypt.None); } }
		/// <summary>
		/// Defaults to an https URL on this machine's name.
		/// </summary>
		public string ClientRemoteUrl { get { return this._GetValue("ClientRemoteUrl", "https://" + AppCore.MachineInfo.Name); } set { _SetValue("ClientRemoteUrl", value, DataEncrypt.None); } }
		public PathItem BackupDirectory { get { return (PathItem)_GetValue("BackupDirectory"); } set { _SetValue("BackupDirectory", value, DataEncrypt.None); } }
		public TimeSpan BackupTime { get { return (TimeSpan)_GetValue("BackupTime"); } set { _SetValue("BackupTime", value, DataEncrypt.None); } }
	}

	internal sealed class EDMSettingsAutoLogin : SettingsSection
	{
		internal EDMSettingsAutoLogin(IConfigSection section) : base(section) { }

		public string RemoteId { get { return (string)_GetValue("RemoteId"); } set { _SetValue("RemoteId", value, DataEncrypt.None); } }
		public string DbSeriale { get { return (string)_GetValue("DbSeriale"); } set { _SetValue("DbSeriale", value, DataEncrypt.None); } }
		public bool Tsid { get { return (bool)_GetValue("Tsid"); } set { _SetValue("Tsid", value, DataEncrypt.None); } }
		public string Name { get { return (string)_GetValue("Name"); } set { _SetValue("Name", value, DataEncrypt.Default); } }
		public string Password { get { return (string)_GetValue("Password"); } set { _SetValue("Password", value, DataEncrypt.Default); } }
	}

	internal sealed class EDMSettingsGeneral : SettingsSection
	{
		internal EDMSettingsGeneral(IConfigSection section) : base(section) { }

		/// <summary>
		/// Each read wraps the section in a new object; nothing is cached.
		/// </summary>
		public EDMSettingsGeneralWebAdmin WebAdmin { get { return new EDMSettingsGeneralWebAdmin(_Section("WebAdmin")); } }
		internal IConfigSection Recent { get { return _Section("Recent"); } }
		internal IConfigSection Server { get { return _Section("Server"); } }

		private IConfigSection _AutoLogin { get { return _Section("AutoLogin"); } }
		/// <summary>
		/// Auto-login data is keyed by the application title, so each application has its own
		/// subsection under AutoLogin.
		/// </summary>
		private string _Module { get { return AppCore.Title; } }

		public bool HasAutoLogin { get { return _AutoLogin.SectionExists(_Module); } }
		public void ClearAutoLogin() { _AutoLogin.RemoveSection(_Module); }
		public EDMSettingsAutoLogin AutoLogin { get { return new EDMSettingsAutoLogin(_AutoLogin.Section(_Module)); } }
		public PathItem SharedPath { get { return (PathItem)_GetValue("SharedPath"); } set { _SetValue("SharedPath", value, DataEncrypt.None); } }
		public string LastTsid { get { return (string)_GetValue("LastTsid"); } set { _SetValue("LastTsid", value, DataEncrypt.None); } }
		public string LastSupportTsid { get { return (string)_GetValue("LastSupportTsid"); } set { _SetValue("LastSupportTsid", value, DataEncrypt.None); } }
		/// <summary>
		/// Both paths default to PathItem.Current when unset.
		/// </summary>
		public PathItem ImportPath { get { return this._GetValue("ImportPath", PathItem.Current); } set { _SetValue("ImportPath", value, DataEncrypt.None); } }
		public PathItem ExportPath { get { return this._GetValue("ExportPath", PathItem.Current); } set { _SetValue("ExportPath", value, DataEncrypt.None); } }
	}

	internal sealed class EDMSettings : SettingsConfig
	{
		internal EDMSettings()
		{
			using(Fault.ActionNone())
			{
				var xmlFile = EDMCore.SettingsFile;

				// The file is loaded before the existence check, so a missing file still yields a
				// usable, empty configuration.
				_Load(new ConfigXml(xmlFile));

				// The registry import runs only for clients and only while the settings file does
				// not yet exist.
				if (!EDMCore.IsClient || xmlFile.FileExists()) return;
				// ArchiMedia is imported first, so values also present under Quamezo Plus
				// overwrite it.
				ImportOldReg(@"ArchiMedia");
				ImportOldReg(@"Quamezo Plus");
			}
		}

		void CopySection(ConfigRegistrySection source, IConfigSection destination)
		{
			// Recurses into subsections first, then copies each value together with the encryption
			// flag it was read with.
			foreach (var subSection in source.GetSectionNames()) CopySection(source.Section(subSection), destination.Section(subSection));
			foreach (var valueName in source.GetKeys()) { DataEncrypt encrypt; destination.SetValue(valueName, source.GetValue(valueName, out encrypt), encrypt); }
		}

		private void ImportOldReg(string title)
		{
			// Reads from the current user's hive under title, below a fixed parent key, into the
			// root section.
			CopySection(ConfigRegistry.Default(ConfigRegistryHive.CurrentUser, title, "MultiMedia IT"), _Current);
		}

		internal IConfigSection Root { get { return _Current; } }
		public EDMSettingsGeneral General { get { return new EDMSettingsGeneral(_Section("General")); } }
	}
}

namespace ValroVex.EDM
{
	internal sealed class PermessiRecord : EDMRecord<Permessi, PermessiRecord>
	{
		public const string _ID_PERMESSO_ = "ID_PERMESSO";
		public const string _PERMESSO_ = "PERMESSO";
		public const string _APRI_DB_ = "APRI_DB";
		public const string _CREA_DB_ = "CREA_DB";
		public const string _VARIA_DB_ = "VARIA_DB";
		public const string _CANCELLA_DB_ = "CANCELLA_DB";
		public const string _SBLOCCA_DB_ = "SBLOCCA_DB";
		public const string _IMPORT_DB_ = "IMPORT_DB";
		public const string _EXPORT_DB_ = "EXPORT_DB";
		public const string _STAMPA_FILE_ = "STAMPA_FILE";
		public const string _CREA_REC_ = "CREA_REC";
		public const string _VARIA_REC_ = "VARIA_REC";
		public const string _CANCELLA_REC_ = "CANCELLA_REC";
		public const string _STAMPA_REC_ = "STAMPA_REC";

		/// <summary>
		/// Returns -1 when the column has no value.
		/// </summary>
		public int Id { get { return this.GetValue<int>(_ID_PERMESSO_, -1); } }
		public string Permesso { get { return (string)GetValue(_PERMESSO_); } set { SetValue(_PERMESSO_, value); } }
		public bool ApriDb { get { return (bool)GetValue(_APRI_DB_); } set { SetValue(_APRI_DB_, value); } }
		public bool CreaDb { get { return (bool)GetValue(_CREA_DB_); } set { SetValue(_CREA_DB_, value); } }
		public bool VariaDb { get { return (bool)GetValue(_VARIA_DB_); } set { SetValue(_VARIA_DB_, value); } }
		public bool CancellaDb { get { return (bool)GetValue(_CANCELLA_DB_); } set { SetValue(_CANCELLA_DB_, value); } }
		public bool SbloccaDb { get { return (bool)GetValue(_SBLOCCA_DB_); } set { SetValue(_SBLOCCA_DB_, value); } }
		public bool ImportDb { get { return (bool)GetValue(_IMPORT_DB_); } set { SetValue(_IMPORT_DB_, value); } }
		public bool ExportDb { get { return (bool)GetValue(_EXPORT_DB_); } set { SetValue(_EXPORT_DB_, value); } }
		public bool StampaFile { get { return (bool)GetValue(_STAMPA_FILE_); } set { SetValue(_STAMPA_FILE_, value); } }
		public bool CreaRec { get { return (bool)GetValue(_CREA_REC_); } set { SetValue(_CREA_REC_, value); } }
		public bool VariaRec { get { return (bool)GetValue(_VARIA_REC_); } set { SetValue(_VARIA_REC_, value); } }
		public bool CancellaRec { get { return (bool)GetValue(_CANCELLA_REC_); } set { SetValue(_CANCELLA_REC_, value); } }
		public bool StampaRec { get { return (bool)GetValue(_STAMPA_REC_); } set { SetValue(_STAMPA_REC_, value); } }

		/// <summary>
		/// Only columns whose flag is set in permessi change. For example, ApriDb | StampaRec with
		/// false clears just those two columns and leaves the rest as they are.
		/// </summary>
		public void Set(PermessiUtente permessi, bool value)
		{
			if (permessi.HasFlag(PermessiUtente.ApriDb)) ApriDb = value;
			if (permessi.HasFlag(PermessiUtente.CreaDb)) CreaDb = value;
			if (permessi.HasFlag(PermessiUtente.VariaDb)) VariaDb = value;
			if (permessi.HasFlag(PermessiUtente.CancellaDb)) CancellaDb = value;
			if (permessi.HasFlag(PermessiUtente.SbloccaDb)) SbloccaDb = value;
			if (permessi.HasFlag(PermessiUtente.ImportDb)) ImportDb = value;
			if (permessi.HasFlag(PermessiUtente.ExportDb)) ExportDb = value;
			if (permessi.HasFlag(PermessiUtente.StampaFile)) StampaFile = value;
			if (permessi.HasFlag(PermessiUtente.CreaRec)) CreaRec = value;
			if (permessi.HasFlag(PermessiUtente.VariaRec)) VariaRec = value;
			if (permessi.HasFlag(PermessiUtente.CancellaRec)) CancellaRec = value;
			if (permessi.HasFlag(PermessiUtente.StampaRec)) StampaRec = value;
		}

		public AuthArchiviPerms ToNewPermissions()
		{
			var result = AuthArchiviPerms.Nessuno;

			foreach (PermessiUtente permit in EnumExtensions.EnumerateValues<PermessiUtente>(true))
			{
				// Each PermessiUtente flag maps through its EnumValueAttribute to an
				// AuthArchiviPerms value. Flags that map to Nessuno are skipped, and the rest are
				// OR-ed in when their column is true.
				var np = EnumValueAttribute.FirstValueOf(permit).To(AuthArchiviPerms.Nessuno);
				if (np != AuthArchiviPerms.Nessuno && (bool)GetValue(Permessi.ColumnName(permit)))
				{
					result |= np;
				}
			}

			return result;
		}
	}

	internal sealed class SecretLevRecord : EDMRecord<SecretLev, SecretLevRecord>
	{
		public const string _ID_SECRET_LEV_ = "ID_SECRET_LEV";
		public const string _SECRET_LEV_ = "SECRET_LEV";

		public int Id { get { return (int)GetValue(_ID_SECRET_LEV_); } set { SetValue(_ID_SECRET_LEV_, value); } }
		public string Descrizione { get { return (string)GetValue(_SECRET_LEV_); } set { SetValue(_SECRET_LEV_, value); } }

		/// <summary>
		/// Builds a new, unsaved record on each read.
		/// </summary>
		public static SecretLevRecord ChiaveUniversale { get { return new SecretLevRecord { Id = 1, Descrizione = "< CHIAVE UNIVERSALE >" }; } }
	}
}

namespace ValroVex.EDM
{
	public sealed class Utenti : EDMRecordset<Utenti, UtentiRecord>
	{
		public const string _TABLE_ = "UTENTI";

		public Utenti(EDMConfig config = null)
			: base(config, "UTENTI")
		{
			IdColumn = "ID_UTENTE";
			NameColumn = "UTENTE";
			DescColumn = "UTENTE_COMPLETO";
		}

		public static UtentiRecord GetUtente(EDMConfig config, object value)
		{
			if (value == null) return null;

			using (Fault.ActionNone())
			using (var rs = new Utenti(config))
			{
				// Copies the row so the result outlives the disposed recordset; returns null when
				// the open failed.
				UtentiRecord _Row(bool _result)
				{
					return !_result ? null : rs.Row?.Copy();
				}

				string name;
				// Dispatches on the runtime type: an int is an id, a string is a name, and a
				// UtentiRecord is looked up by its Name; anything else gives null.
				if (value is int) return _Row(rs.OpenRowById((int)value));
				if ((name = value as string) != null) return _Row(rs.OpenRowByName(name));
				UtentiRecord user;
				if ((user = value as UtentiRecord) != null) return _Row(rs.OpenRowByName(user.Name));
				return null;
			}
		}

		public static UtentiRecord[] GetUsers(EDMConfig config, AuthUsersType type = AuthUsersType.All)
		{
			using (Fault.ActionDebug())
			using (var rs = new Utenti(config))
			{
				rs.Sequential = true;
				rs.Sort = "UTENTE";
				// Admins keeps rows with ADMIN equal to true; any other non-All type keeps rows
				// with ADMIN not equal to true.
				if (type != AuthUsersType.All) rs.Filter = new QueryCondition().SetColumn("ADMIN", type == AuthUsersType.Admins ? QueryOperator.Equal : QueryOperator.NotEqual, true);

				// An empty array, not null, when the open fails.
				return rs.Open() ? rs.ToArray() : new UtentiRecord[0];
			}
		}

		/// <summary>
		/// Seeds each of the three tables only when it is empty, in this order: the admin user, the
		/// full-rights permission, then the link between them. The link needs the ids from the
		/// first two steps.
		/// </summary>
		internal static bool Init(EDMConfig config)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					int idUtenteAdmin = -1;
					using (var rs = new Utenti(config))
					{
						rs.Access = DataAccess.Updatable;
						rs.SkipLoad = true;
						rs.Open();
						// A source count of zero means the table is empty, so an existing database
						// is left as it is.
						if (rs.GetSourceCount() == 0)
						{
							var record = rs.AddNewRow(new UtentiRecord { Name = "ADMIN", FullName = "Amministratore Generale", IsAdmin = true, SecurityLevel = 1 });
							record.SetPassword("ADMIN", false);
							rs.Update();
							// -1 stays in the id variables when the row already existed, so the
							// link step looks it up by name.
							idUtenteAdmin = record.Id;
						}
					}

					int idPermessi = -1;
					using (var rs = new Permessi(config))
					{
						rs.Access = DataAccess.Updatable;
						rs.SkipLoad = true;
						rs.Open();
						if (rs.GetSourceCount() == 0)
						{
							var record = rs.AddNewRow(new PermessiRecord { Permesso = "Tutti i diritti", ApriDb = true, CreaDb = true, VariaDb = true, CancellaDb = true, SbloccaDb = true, ImportDb = true, ExportDb = true, StampaFile = true, CreaRec = true, VariaRec = true, CancellaRec = true, StampaRec = true });
							rs.Update();
							idPermessi = record.Id;
						}
					}

					using (var rs = new UtentePermessi(config))
					{
						rs.Access = DataAccess.Updatable;
						rs.SkipLoad = true;
						rs.Open();
						if (rs.GetSourceCount() == 0)
						{
							// For example, if users existed but the link table was empty,
							// idUtenteAdmin is -1 and "ADMIN" is looked up by name. A missing user
							// or permission gives 0.
							rs.AddNewRow(new UtentePermessiRecord { IdUtente = idUtenteAdmin < 0 ? Utenti.GetUtente(config, "ADMIN")?.Id ?? 0 : idUtenteAdmin, IdPermesso = idPermessi < 0 ? Permessi.GetPermesso(config, "Tutti i diritti")?.Id ?? 0 : idPermessi });
							rs.Update();
						}
					}
				}
				// Any exception raised in the throwing scope is passed to Fault.Catch and turns
				// into false.
				return true;
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}

		/// <summary>
		/// Sets EditTime to the local current time on every user row, writing each row as the loop
		/// reaches it.
		/// </summary>
		internal static bool Invalidate(EDMConfig config)
		{
			try
			{
				using (Fault.ActionThrow())
				using (var rs = new Utenti(config))
				{
					rs.Access = DataAccess.Updatable;
					rs.Sequential = true;
					rs.Open();
					while (rs.MoveNext())
					{
						rs.Row.EditTime = DateTime.Now;
						rs.Update();
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Fault.Catch(ex);
				return false;
			}
		}
	}
}

namespace ValroVex.EDM
{
	/// <summary>
	/// Dati di <see cref="UtenteStoricoRecord"/>
	/// </summary>
	internal sealed class UtenteStoricoRecord : EDMRecord<UtenteStorico, UtenteStoricoRecord>
	{
		public UtenteStoricoRecord() { }

		public const string _ID_UTENTE_ = "ID_UTENTE";
		public const string _SYS_SERIALE_ = "SYS_SERIALE";
		public const string _REVISORE_ = "REVISORE";
		public const string _CERTIFICATORE_ = "CERTIFICATORE";
		public const string _CONTROLLORE_ = "CONTROLLORE";

		public int IdUtente { get { return (int)GetValue(_ID_UTENTE_); } set { SetValue(_ID_UTENTE_, value); } }
		public string SysSeriale { get { return (string)GetValue(_SYS_SERIALE_); } set { SetValue(_SYS_SERIALE_, value); } }
		public bool Revisore { get { return (bool)GetValue(_REVISORE_); } set { SetValue(_REVISORE_, value); } }
		public bool Certificatore { get { return (bool)GetValue(_CERTIFICATORE_); } set { SetValue(_CERTIFICATORE_, value); } }
		public bool Controllore { get { return (bool)GetValue(_CONTROLLORE_); } set { SetValue(_CONTROLLORE_, value); } }
	}
}

namespace ValroVex.EDM
{
	internal sealed class UtentePermessiRecord : EDMRecord<UtentePermessi, UtentePermessiRecord>
	{
		public UtentePermessiRecord() { }

		public const string _ID_UTENTE_ = "ID_UTENTE";
		public const string _ID_PERMESSO_ = "ID_PERMESSO";

		/// <summary>
		/// Links a user id to a permission id; Init creates the first such row for the admin user.
		/// </summary>
		public int IdUtente { get { return (int)GetValue(_ID_UTENTE_); } set { SetValue(_ID_UTENTE_, value); } }
		public int IdPermesso { get { return (int)GetValue(_ID_PERMESSO_); } set { SetValue(_ID_PERMESSO_, value); } }
	}
}
