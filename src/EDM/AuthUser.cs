/*
 * Base record for a user. It wraps an IAuthUser (m_user) and passes storage-specific work to
 * abstract On* hooks, most of them inside a Fault scope so that failures become false, null or
 * empty results. Culture, UI culture and theme are read lazily from the user's settings through
 * Init. Their setters write back to the settings and notify the config. Permissions are worked out
 * per permission enum: admins get every flag, and others get values cached in the user's
 * DataStore, keyed by FileId. ArchivioFilter builds and caches one WHERE fragment per archive by
 * ANDing secret-key, secret-user, intermediary and record/user-query filters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ValroVex.Interop;
using ValroVex.Threading;

namespace ValroVex.EDM
{
	public abstract class AuthUser<TRecordset, TRecord> : EDMRecord<TRecordset, TRecord>
		where TRecordset : EDMRecordset<TRecordset, TRecord>
		where TRecord : AuthUser<TRecordset, TRecord>, new()
	{
		protected IAuthUser m_user;
		private bool m_init;
		private CultureInfo m_culture;
		private CultureInfo m_uiCulture;
		private Theme m_theme;

		protected AuthUser()
		{
		}

		public abstract bool CheckPassword(string password);
		protected abstract void OnSetPassword(string password);
		protected abstract void OnUpdate(EDMConfig config);
		protected abstract IItemData OnObjects<TPerms>(AuthType type, TPerms perms) where TPerms : struct, IConvertible;
		protected abstract TPerms OnPermissions<TPerms>(AuthType type, Any value) where TPerms : struct, IConvertible;
		protected abstract IItemData OnCollectRules(string seriale);
		protected abstract IItemData OnCollectGruppi();
		protected abstract string OnIntermediariQuery(bool ditte);
		protected abstract void OnAddArchivioPermissions(string seriale, IEnumerable<Any> ids);
		protected abstract IItemData OnArchivioUsers(string seriale);

		public bool SetPassword(string password, bool verify = true)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// With verify, the password must pass IsValidPassword and must differ from the
					// user name, ignoring case. With verify false, the hook gets the password
					// unchecked.
					if (verify && (!StringExtensions.IsValidPassword(password) || StringExtensions.EqualsNoCase(m_user.Name, password)))
						throw new AuthException(AuthExceptionCode.InvalidPassword, new string[0]);

					OnSetPassword(password);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return false;
			}
		}

		public bool Update()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					EDMConfig config = Config;
					EDMConfigExtensions.NotExistsException(config);
					// EditTime is stamped before OnUpdate so the hook sees the new time when it
					// saves.
					m_user.EditTime = DateTime.Now;
					OnUpdate(config);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return false;
			}
		}

		public string FileId
		{
			get
			{
				// Without a user the id is 0. The id is formatted as eight lowercase hex digits,
				// so 255 gives "000000ff". This string names the user's cache store.
				int id = m_user?.Id ?? 0;
				return id.ToString("x8");
			}
		}

		public AuthUserSettings Settings
		{
			get
			{
				// Each access builds a new settings object, and callers dispose it with using.
				return new AuthUserSettings(Config, m_user);
			}
		}

		public DataStore Cache
		{
			get
			{
				return Config.Cache.Store(FileId);
			}
		}

		private TRecord Init()
		{
			// Returns early when there is no user, no config, or the values are already loaded.
			// Until a config is present the fields keep their defaults. m_init is set only after
			// all three reads.
			if (m_user == null || !HasConfig || m_init)
				return (TRecord)this;

			using (AuthUserSettings settings = Settings)
			{
				AuthUserSettingsGeneral general = settings.General;
				m_culture = AppCore.GetCulture(general.Culture, true);
				m_uiCulture = AppCore.GetCulture(general.UICulture, false);
				m_theme.Select(general.ThemeFullName);
				m_init = true;
				return (TRecord)this;
			}
		}

		public CultureInfo Culture
		{
			get
			{
				return Init().m_culture;
			}
			set
			{
				// Comparing with the getter runs Init first, so the stored value is loaded before
				// the comparison. An equal value writes nothing and sends no notification.
				if (!HasConfig || object.Equals(value, Culture))
					return;

				m_culture = value;
				using (AuthUserSettings settings = Settings)
				{
					settings.General.Culture = AppCore.GetCultureName(m_culture);
				}
				Config.UpdateUserPrefs(AuthUserPrefs.Culture);
			}
		}

		public CultureInfo UICulture
		{
			get
			{
				return Init().m_uiCulture;
			}
			set
			{
				if (!HasConfig || object.Equals(value, UICulture))
					return;

				m_uiCulture = value;
				using (AuthUserSettings settings = Settings)
				{
					settings.General.UICulture = AppCore.GetCultureName(m_uiCulture);
				}
				Config.UpdateUserPrefs(AuthUserPrefs.UICulture);
			}
		}

		public Theme Theme
		{
			get
			{
				return Init().m_theme;
			}
			set
			{
				// Same pattern as Culture: Init runs through the getter, and the settings are
				// written and the Theme preference is announced only on a change.
				if (!HasConfig || value == Theme)
					return;

				m_theme = value;
				using (AuthUserSettings settings = Settings)
				{
					settings.General.ThemeFullName = m_theme.Name;
				}
				Config.UpdateUserPrefs(AuthUserPrefs.Theme);
			}
		}

		public void IsNotAdminException()
		{
			if (!m_user.IsAdmin)
				throw new AuthException(AuthExceptionCode.UserNotAdmin, new string[0]);
		}

		private AuthType ObjectType<TPerms>() where TPerms : struct, IConvertible
		{
			// The AuthType is taken from the EnumType attribute on the permission enum, with Apps
			// as the fallback.
			return EnumTypeAttribute.FirstItemWithType<AuthType>(typeof(TPerms), AuthType.Apps);
		}

		public IItemData Objects<TPerms>(TPerms perms) where TPerms : struct, IConvertible
		{
			if (!HasConfig)
				return ItemData.NewBranch(null, null);

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// A null from the hook becomes an empty branch, while an exception gives null.
					// Without a config the result is an empty branch.
					return OnObjects(ObjectType<TPerms>(), perms) ?? ItemData.NewBranch(null, null);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return null;
			}
		}

		public TPerms Permissions<TPerms>(Any value) where TPerms : struct, IConvertible
		{
			// The admin check comes before the config check, so admins get all flags even without
			// a config. m_user must not be null.
			if (m_user.IsAdmin)
				return EnumExtensions.AllFlagsValue<TPerms>(null);

			if (!HasConfig)
				return default(TPerms);

			AuthType type = ObjectType<TPerms>();
			// Archive serials are trimmed through ValidTrimmedString, so padded forms share one
			// cache key and a blank serial reaches the IsNull check below.
			if (type == AuthType.Archivi)
				value = (Any)StringExtensions.ValidTrimmedString((string)value, null);

			if (value.IsNull)
				return default(TPerms);

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// For example, "Permissions_Archivi_ABC" is computed once by OnPermissions and
					// then read from the user's store. Failures are reported through CatchAndDebug
					// and give no permissions.
					return Cache.InitValue<TPerms>(string.Format("Permissions_{0}_{1}", type, value), () => OnPermissions<TPerms>(type, value));
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, new Any[0]);
				return default(TPerms);
			}
		}

		public bool HasPermissions<TPerms>(Any value, TPerms perms) where TPerms : struct, IConvertible
		{
			// True for admins, for an empty requested set, or when every requested flag is granted
			// (EnumFlag.All). For example, asking for Read|Write with only Read granted gives
			// false.
			return m_user.IsAdmin || EnumExtensions.IsZeroFlag(perms) || EnumExtensions.TestFlags(Permissions<TPerms>(value), perms, EnumFlag.All);
		}

		public void PermissionsException<TPerms>(Any value, TPerms perms) where TPerms : struct, IConvertible
		{
			// Without a config no check is made and nothing is thrown.
			if (HasConfig && !HasPermissions(value, perms))
				throw AuthException.Forbidden(perms, null);
		}

		protected bool ComPermissionsException<TPerms>(Any value, TPerms perms) where TPerms : struct, IConvertible
		{
			// COM entry point: the Forbidden exception is reported and turned into false inside
			// the FaultCheck scope.
			using (ComCore.FaultCheck(true))
			{
				try
				{
					PermissionsException(value, perms);
					return true;
				}
				catch (Exception ex)
				{
					Fault.Catch(ex, new Any[0]);
					return false;
				}
			}
		}

		public IItemData CollectRules(string seriale = null)
		{
			if (!HasConfig)
				return ItemData.NewBranch(null, null);

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// A null from the hook and a failure both give an empty branch here, unlike
					// Objects, which returns null on failure.
					return OnCollectRules(StringExtensions.ValidTrimmedString(seriale, null)) ?? ItemData.NewBranch(null, null);
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, new Any[0]);
				return ItemData.NewBranch(null, null);
			}
		}

		public IItemData CollectGruppi()
		{
			if (!HasConfig)
				return ItemData.NewBranch(null, null);

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					return OnCollectGruppi() ?? ItemData.NewBranch(null, null);
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, new Any[0]);
				return ItemData.NewBranch(null, null);
			}
		}

		public string LastSeriale
		{
			get
			{
				// Each get and each set opens and disposes its own settings object, so no value is
				// kept on the record.
				using (AuthUserSettings settings = Settings)
				{
					return settings.General.LastSeriale;
				}
			}
			set
			{
				using (AuthUserSettings settings = Settings)
				{
					settings.General.LastSeriale = value;
				}
			}
		}

		public string DbElencoFilter(AuthArchiviPerms perms = AuthArchiviPerms.Nessuno)
		{
			// Admins and records without a config get "". The cache key holds perms as eight hex
			// digits, so value 3 gives "DbElencoFilter_00000003". With no granted archive the
			// result is the ForNoRows condition, otherwise SYS_SERIALE IN the collected list.
			if (!HasConfig || m_user.IsAdmin)
				return "";

			return Cache.InitValue<string>(string.Format("DbElencoFilter_{0:X8}", ObjectExtensions.To<int>(perms, 0)), () =>
			{
				ParamCollection seriali = new ParamCollection(null);
				Data.QueryParam qp = new Data.QueryParam(null);
				CollectSeriali(Objects(perms), seriali, qp);
				return (string)(seriali.Count == 0
					? Data.QueryCondition.ForNoRows
					: new Data.QueryCondition(null).SetColumn("SYS_SERIALE", Data.QueryOperator.In, (Any)seriali.ToString(), default(Any), null));
			});
		}

		private static void CollectSeriali(IItemData archivi, ParamCollection seriali, Data.QueryParam qp)
		{
			// Recursion flattens nested branches. Only leaf values become list entries, each
			// formatted through qp.SetDataValue.
			foreach (IItemData item in archivi)
			{
				if (item.IsBranch)
					CollectSeriali(item, seriali, qp);
				else
					seriali.Add((Any)qp.SetDataValue(item.Value).ToString());
			}
		}

		protected string ComDbElencoFilter(AuthArchiviPerms perms)
		{
			using (ComCore.FaultCheck(true))
			{
				return DbElencoFilter(perms);
			}
		}

		private string SecretKeyFilter(DB.Database database, DbElencoRecord info)
		{
			// The column ANDed bitwise with the user's key must equal the key, so every bit of the
			// key must be set on the record. For example, key 6 matches secrets 6 and 7 but not 4.
			int secretKey = m_user.SecretKey;
			return "(" + Data.Query.FormatName("SYS_REC_SECRET", null) + string.Format(" {0} {1}) = {2}", database.BitwiseAnd, secretKey, secretKey);
		}

		private string SecretUserFilter(DbElencoRecord info)
		{
			Data.QueryExpression expression = new Data.QueryExpression(null);
			// A row passes when SYS_REC_SEC_USER is empty or contains the user's id in square
			// brackets.
			expression.And(new Data.QueryCondition(null).SetColumn("SYS_REC_SEC_USER", Data.QueryOperator.Equal, (Any)"", default(Any), null));
			expression.Or(new Data.QueryCondition(null).SetColumn("SYS_REC_SEC_USER", Data.QueryOperator.Contain, (Any)StringExtensions.AddSquareBrackets(m_user.Id.ToString()), default(Any), null));
			return (string)expression;
		}

		public string IntermediariQuery(bool ditte = false)
		{
			if (!EDMConfigExtensions.CheckExists(Config))
				return "";

			try
			{
				// Any exception from the hook gives "" without being reported.
				return OnIntermediariQuery(ditte);
			}
			catch
			{
				return "";
			}
		}

		public bool HasIntermediari
		{
			get
			{
				if (!EDMConfigExtensions.CheckExists(Config))
					return false;

				try
				{
					return CheckIntermediari();
				}
				catch
				{
					return false;
				}
			}
		}

		private bool CheckIntermediari()
		{
			using (Fault.ActionNone())
			{
				// ActionNone makes a fault here give no reporting. The result is true when the
				// intermediary query returns at least one row.
				return DB.Recordset.GetRecordCount(EDMConfigExtensions.GetDatabase(Config, true), OnIntermediariQuery(false), null) > 0;
			}
		}

		private string IntermediariFilter(DB.Database database, DbElencoRecord info)
		{
			string column;
			// TipoArch 8 and 100 use fixed columns. Other archives have their table schema
			// searched for a fiscal-code column, and a missing table or column restricts the
			// archive to no rows.
			switch (info.TipoArch)
			{
				case 8:
					column = "Trasmesso_Cod";
					break;
				case 100:
					column = "Titolare_CF";
					break;
				default:
					using (Fault.ActionDebug(SeverityLevel.Information))
					using (DB.DatabaseManager manager = database.NewDatabaseManager(DataAccess.Read))
					{
						DB.TableSchema schema = manager.GetTableSchema(info.SysSeriale, DB.SchemaElements.TableColumns);
						if (schema == null)
							return (string)Data.QueryCondition.ForNoRows;

						if (schema.Columns.Contains("Cod_fiscale"))
							column = "Cod_fiscale";
						else if (schema.Columns.Contains("Contr_Cod_fiscale"))
							column = "Contr_Cod_fiscale";
						else
							return (string)Data.QueryCondition.ForNoRows;
					}
					break;
			}
			// The chosen column must appear among the values returned by the intermediary query
			// built with ditte set to true.
			return (string)new Data.QueryCondition(null).SetColumn(column, Data.QueryOperator.In, (Any)OnIntermediariQuery(true), default(Any), null);
		}

		protected virtual Data.QueryExpression OnRecordFilter(string seriale, Data.Rowset rs)
		{
			return null;
		}

		private string UserQueriesFilter(string seriale)
		{
			Data.QueryExpression expression = new Data.QueryExpression(null);
			// Selects the ID_QUERY values in DB_QUERYUTENTI that belong to this user's active
			// UserFilter queries. A null serial matches rows whose SYS_SERIALE is null or empty.
			expression.And(new Data.QueryCondition(null).SetColumn("TIPO_QUERY", Data.QueryOperator.Equal, (Any)DbQueryTipo.UserFilter, default(Any), null));
			expression.And(new Data.QueryCondition(null).SetColumn("SYS_ATTIVO", Data.QueryOperator.Equal, (Any)true, default(Any), null));
			expression.And(new Data.QueryCondition(null).SetColumn("ID_UTENTE", Data.QueryOperator.Equal, (Any)m_user.Id, default(Any), null));
			if (seriale != null)
			{
				expression.And(new Data.QueryCondition(null).SetColumn("SYS_SERIALE", Data.QueryOperator.Equal, (Any)seriale, default(Any), null));
			}
			else
			{
				Data.QueryExpression noSeriale = new Data.QueryExpression(null);
				noSeriale.And(new Data.QueryCondition(null).SetColumn("SYS_SERIALE", Data.QueryOperator.IsNull, default(Any), default(Any), null));
				noSeriale.Or(new Data.QueryCondition(null).SetColumn("SYS_SERIALE", Data.QueryOperator.Equal, (Any)"", default(Any), null));
				expression.And(noSeriale);
			}
			return (string)new Data.QueryCondition(null).SetColumn("ID_QUERY", Data.QueryOperator.In,
				(Any)Data.QuerySelect.Simple(Data.Query.FormatName("ID_QUERY", null), Data.Query.FormatName("DB_QUERYUTENTI", null), (string)expression, null),
				default(Any), null);
		}

		private string RecordFilter(DB.Database database, DbElencoRecord info)
		{
			// Only the Sql engine gets record filters; other engines get "" from this step.
			if (database.Engine != DB.DatabaseEngine.Sql)
				return "";

			using (TaskControl task = new TaskControl("Verifica filtro documenti"))
			using (DB.Recordset rs = new DB.Recordset(database, null))
			{
				// The table is opened with SkipLoad and the open recordset is passed to
				// OnRecordFilter and FixByRecordset.
				rs.SkipLoad = true;
				if (!rs.Open(info.SysSeriale, false))
					return "";

				task.Begin(null);
				int count = 0;
				// The hook's filter is cached per archive serial, and a null from the hook becomes
				// an empty expression. Without SysQuery it is returned alone.
				Data.QueryExpression recordFilter = Cache.InitValue<Data.QueryExpression>("RecordFilter_" + info.SysSeriale,
					() => OnRecordFilter(info.SysSeriale, rs) ?? new Data.QueryExpression(null));
				if (!info.SysQuery)
					return (string)recordFilter;

				Data.QueryExpression userFilter = new Data.QueryExpression(null);
				using (DbQuery queries = new DbQuery(Config))
				{
					Data.QueryExpression generalFilter = new Data.QueryExpression(null);
					// Filters the user defined without a serial are ORed together into one group,
					// and any that fail to parse or fit the recordset are skipped silently.
					queries.Filter = UserQueriesFilter(null);
					queries.Sequential = true;
					if (!task.Canceled && queries.Open(null, false))
					{
						while (!task.Canceled && queries.MoveNext())
						{
							Data.QueryExpression expression = new Data.QueryExpression(null);
							DbQueryRecord row = queries.Row;
							using (Fault.ActionNone())
							{
								if (expression.Parse(row.SysQuery) && expression.FixByRecordset(rs))
								{
									generalFilter.Or(expression);
									task.Update(++count, null);
								}
							}
						}
					}
					userFilter.And(generalFilter);
				}

				using (DbQuery queries = new DbQuery(Config))
				{
					queries.Filter = UserQueriesFilter(info.SysSeriale);
					queries.Sequential = true;
					if (!task.Canceled && queries.Open(null, false))
					{
						while (!task.Canceled && queries.MoveNext())
						{
							Data.QueryExpression expression = new Data.QueryExpression(null);
							DbQueryRecord row = queries.Row;
							using (Fault.ActionNone())
							{
								// Filters for this archive must parse, or the whole build fails.
								// Each is joined with Or or And according to its SysOr flag.
								if (!expression.Parse(row.SysQuery) || !expression.FixByRecordset(rs))
									throw new InvalidOperationException("Il filtro '" + row.Query + "' non è scritto correttamente");
							}
							userFilter.Add(row.SysOr ? Data.QueryJunction.Or : Data.QueryJunction.And, expression);
							task.Update(++count, null);
						}
					}
				}

				// An empty record filter gives the user filter alone; otherwise the two are ANDed.
				return recordFilter.Count == 0
					? (string)userFilter
					: Data.QueryExpression.Concat((string)recordFilter, (string)userFilter, Data.QueryJunction.And);
			}
		}

		public string ArchivioFilter(DbElencoRecord info)
		{
			if (!HasConfig)
				return "";

			// The whole fragment is cached per archive serial in the user's store. Parts are ANDed
			// in this order: secret key, secret user, intermediaries (only when flagged and the
			// query returns rows), then the record filter.
			return Cache.InitValue<string>("ArchivioFilter_" + info.SysSeriale, () =>
			{
				DB.Database database = EDMConfigExtensions.GetDatabase(Config, true);
				database.IsNotSetException();
				string filter = "";
				if (info.SysDbSecret)
					filter = SecretKeyFilter(database, info);
				if (info.SysUserSecret)
					filter = Data.QueryExpression.Concat(filter, SecretUserFilter(info), Data.QueryJunction.And);
				if (info.SysFiltroInt && EDMConfigExtensions.CheckExists(Config) && CheckIntermediari())
					filter = Data.QueryExpression.Concat(filter, IntermediariFilter(database, info), Data.QueryJunction.And);
				return Data.QueryExpression.Concat(filter, RecordFilter(database, info), Data.QueryJunction.And);
			});
		}

		public string ArchivioFilter(string seriale)
		{
			if (!HasConfig)
				return "";

			// The serial is resolved to its archive record through DbElenco.GetItem before the
			// filter is built.
			return ArchivioFilter(DbElenco.GetItem(Config, seriale, DbElencoType.Archivi));
		}

		protected string ComArchivioFilter(string seriale)
		{
			using (ComCore.FaultCheck(true))
			{
				return ArchivioFilter(seriale);
			}
		}

		public bool AddArchivioPermissions(string seriale, IEnumerable<Any> ids = null)
		{
			// A null or blank serial gives false without calling the hook.
			seriale = StringExtensions.ValidTrimmedString(seriale, null);
			if (!HasConfig || seriale == null)
				return false;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					OnAddArchivioPermissions(seriale, ids);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return false;
			}
		}

		protected bool ComAddArchivioPermissions(string seriale, ComList ids)
		{
			using (ComCore.FaultCheck(true))
			{
				return AddArchivioPermissions(seriale, ids);
			}
		}

		public IItemData ArchivioUsers(string seriale)
		{
			seriale = StringExtensions.ValidTrimmedString(seriale, null);
			if (!HasConfig || seriale == null)
				return ItemData.NewBranch(null, null);

			try
			{
				// There is no ActionThrow scope here. An exception from the hook is reported and
				// gives null.
				return OnArchivioUsers(seriale) ?? ItemData.NewBranch(null, null);
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return null;
			}
		}

		protected IComItemData ComArchivioUsers(string seriale)
		{
			using (ComCore.FaultCheck(true))
			{
				// The as cast gives null when the result is not an IComItemData.
				return ArchivioUsers(seriale) as IComItemData;
			}
		}
	}
}
