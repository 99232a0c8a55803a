/*
 * Abstract base for one database engine. Subclasses supply the engine's connection string,
 * configuration values, command and connection factories, and create, drop and size work through
 * the protected On* hooks. The public wrappers here check IsSet, send exceptions to Fault.Catch,
 * and return false, 0 or an empty string on failure. A configuration section stores the engine
 * under the Engine key: CreateFromConfig reads it to pick the subclass, then LoadFromConfig fills
 * that instance. Create and Alter share InternalCreate, which creates the database when needed and
 * applies a schema through a DatabaseManager, while CopyTo builds that schema on a target and
 * feeds each table through a RowsetMerger.
 */
using System;
using System.Data;
using System.Data.Common;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.DB
{
	public abstract class Database : IComDatabase
	{
		/// <summary>
		/// SaveToConfig writes this key, and both LoadFromConfig and CreateFromConfig read it to
		/// identify the engine.
		/// </summary>
		private const string XmlEngineKey = "Engine";
		/// <summary>
		/// Process-wide default that CommandTimeout returns when a caller passes a negative value.
		/// </summary>
		private static int s_commandsTimeout = 30;

		/// <summary>
		/// ThreadStatic, so a DebugLogNext scope affects only the calling thread; every other
		/// thread sees its own flag, which starts false.
		/// </summary>
		[ThreadStatic]
		private static bool s_debugNext = false;

		/// <summary>
		/// Global switch shared by all threads, changed only through the DebugLog setter.
		/// </summary>
		private static bool s_debugLog = false;

		/// <summary>
		/// Turns on debug logging for the current thread until the returned object is disposed. A
		/// nested call made while the flag is already on returns null, so only the outermost scope
		/// clears it; a using statement accepts the null.
		/// </summary>
		[Obsolete("Abilitato log di debug")]
		public static IDisposable DebugLogNext()
		{
			if (s_debugNext) { return null; }
			s_debugNext = true;
			return Fault.TryOnDispose(() => { s_debugNext = false; });
		}

		/// <summary>
		/// Reads true when either the global switch or this thread's scoped flag is on. The setter
		/// changes only the global switch, so it cannot end a DebugLogNext scope.
		/// </summary>
		public static bool DebugLog
		{
			get { return (s_debugLog || s_debugNext); }
			set { s_debugLog = value; }
		}

		////////////////////////////////////////////////////////////

		public static int CommandsTimeout
		{
			get { return s_commandsTimeout; }
			// Negative values are not stored but reset the default to 30, so setting -5 leaves 30.
			set { s_commandsTimeout = (value >= 0 ? value : 30); }
		}

		/// <summary>
		/// Resolves a per-call timeout: 0 or more is used as given, 0 included, while any negative
		/// value, such as the default -1, falls back to CommandsTimeout.
		/// </summary>
		public static int CommandTimeout(int commandTimeout = -1)
		{
			return (commandTimeout >= 0 ? commandTimeout : CommandsTimeout);
		}

		////////////////////////////////////////////////////////////

		public static string FormatCommand(DbCommand cmd)
		{
			// Builds readable command text by replacing each parameter name in the text with its
			// formatted value. A null command gives an empty string.
			if (cmd == null) { return ""; }
			string cmdText = cmd.CommandText;
			// Walks the parameters from last to first. With parameters named @p1 and then @p10,
			// @p10 is replaced before @p1 can match its prefix.
			for (int i = cmd.Parameters.Count - 1; i >= 0; i--) {
				DbParameter param = cmd.Parameters[i];
				cmdText = cmdText.Replace(param.ParameterName, Query.FormatValue(new Any(param.Value)));
			}
			return cmdText;
		}

		////////////////////////////////////////////////////////////

		private static Database CreateDatabase(DatabaseEngine engine)
		{
			// Maps the engine enum to its concrete subclass; any other value yields null.
			switch (engine) {
				case DatabaseEngine.Sql: return new DatabaseSql();
				case DatabaseEngine.Jet: return new DatabaseJet();
			}
			return null;
		}

		////////////////////////////////////////////////////////////

		public abstract DatabaseEngine Engine { get; }

		public abstract string BitwiseAnd { get; }

		public abstract string BitwiseOr { get; }

		public abstract string BitwiseNot { get; }

		public abstract string BitwiseXor { get; }

		////////////////////////////////////////////////////////////

		public abstract string Name { get; set; }

		////////////////////////////////////////////////////////////

		public abstract void Clear();

		protected abstract void OnFromString(string connectionString);

		public void FromString(string connectionString)
		{
			// Clears first so nothing from a previous connection string survives. If parsing
			// throws, it clears again and swallows the exception, leaving the instance unset
			// instead of half filled.
			try {
				Clear();
				OnFromString(connectionString);
			} catch {
				Clear();
			}
		}

		////////////////////////////////////////////////////////////

		public abstract Database Clone();

		////////////////////////////////////////////////////////////

		public abstract bool IsSet { get; }

		/// <summary>
		/// Throws InvalidOperationException through DatabaseExtensions when this instance is not
		/// set.
		/// </summary>
		public void IsNotSetException()
		{
			DatabaseExtensions.IsNotSetException(this);
		}

		////////////////////////////////////////////////////////////

		protected abstract string OnToString(DataAccess access);

		public string ToString(DataAccess access)
		{
			// Both an unset instance and an exception in OnToString give an empty string, never
			// null.
			try {
				return (this.IsSet ? OnToString(access) : "");
			} catch {
				return "";
			}
		}

		public override string ToString()
		{
			return ToString(DataAccess.Read);
		}

		/// <summary>
		/// Lets a Database be used where a connection string is expected. A null database, or a
		/// null from ToString, becomes "".
		/// </summary>
		public static implicit operator string(Database database)
		{
			return (database != null ? database.ToString() : null) ?? "";
		}

		////////////////////////////////////////////////////////////

		public abstract string Description { get; }

		////////////////////////////////////////////////////////////

		protected abstract void OnLoadFromConfig(IConfigSection section);

		public bool LoadFromConfig(IConfigSection section)
		{
			if (section == null) { return false; }
			try {
				using (Fault.ActionThrow()) {
					Any engine = section.GetValue(XmlEngineKey);
					// The subclass reads the section only when the stored engine converts to this
					// instance's Engine. A missing or different engine clears the instance and
					// still returns true, so true means no exception, not that anything was
					// loaded.
					if (!engine.IsNull && engine.To(DatabaseEngine.Sql) == this.Engine) {
						OnLoadFromConfig(section);
					} else {
						Clear();
					}
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		public static Database CreateFromConfig(IConfigSection section)
		{
			if (section == null) { return null; }
			try {
				using (Fault.ActionThrow()) {
					Any engine = section.GetValue(XmlEngineKey);
					// A section with no Engine value creates nothing.
					if (engine.IsNull) { return null; }
					// A value that does not convert defaults to Sql; an unknown engine gives a null
					// database, caught here as a fault.
					Database database = CreateDatabase(engine.To(DatabaseEngine.Sql));
					// The engine check inside LoadFromConfig passes here, because the instance was
					// created from the same converted value.
					database.LoadFromConfig(section);
					return database;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return null;
			}
		}

		////////////////////////////////////////////////////////////

		protected abstract void OnSaveToConfig(IConfigSection section);

		public bool SaveToConfig(IConfigSection section)
		{
			if (section == null) { return false; }
			try {
				using (Fault.ActionThrow()) {
					// The engine is written before the subclass values, so the key
					// CreateFromConfig looks for is always present in a saved section.
					section.SetValue(XmlEngineKey, this.Engine);
					OnSaveToConfig(section);
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		public abstract DbConnection NewDbConnection(string connectionString = null);

		/// <summary>
		/// Builds the connection string for the requested access, then lets the subclass create the
		/// connection. An unset or failing database passes "" on.
		/// </summary>
		public DbConnection NewDbConnection(DataAccess access)
		{
			return NewDbConnection(ToString(access));
		}

		public DatabaseConnection NewDatabaseConnection(DataAccess access = DataAccess.Read)
		{
			return new DatabaseConnection(this, access);
		}

		/// <summary>
		/// Opens a throwaway connection only to report whether Open succeeded; the using disposes
		/// it either way.
		/// </summary>
		public bool TryConnection(DataAccess access = DataAccess.Read)
		{
			using (var conn = new DatabaseConnection(this, access)) {
				return conn.Open();
			}
		}

		////////////////////////////////////////////////////////////

		public abstract DbCommand NewDbCommand(string commandText = null, DbConnection conn = null);

		////////////////////////////////////////////////////////////

		public abstract DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null);

		////////////////////////////////////////////////////////////

		public abstract RecordsetUpdater NewRecordsetUpdater(string selectCommand = null);

		////////////////////////////////////////////////////////////

		public abstract DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read);

		public abstract void ReleasePool();

		protected abstract bool OnCheckExists();

		public bool Exists()
		{
			// An unset database is reported as missing instead of throwing.
			if (!this.IsSet) { return false;}
			try {
				using (Fault.ActionThrow()) {
					return OnCheckExists();
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		/// <summary>
		/// COM entry point: ComCore.FaultCheck throws if COM was not initialised, and it keeps the
		/// exception caught during the call for HasException.
		/// </summary>
		bool IComDatabase.Exists()
		{
			using (Interop.ComCore.FaultCheck()) {
				return Exists();
			}
		}

		////////////////////////////////////////////////////////////

		protected abstract void OnCreate();

		public DatabaseSchema GetSchema(SchemaElements elements = SchemaElements.Full)
		{
			// Reads the schema through a read-access manager, which is disposed before the schema
			// is returned.
			using (DatabaseManager m = NewDatabaseManager(DataAccess.Read)) {
				return m.GetSchema(elements);
			}
		}

		private bool InternalCreate(DatabaseSchema schema, SchemaOptions options, bool alter = false)
		{
			try {
				using (Fault.ActionThrow()) {
					this.IsNotSetException();
					// A plain create always runs OnCreate. Alter runs it only when the database
					// does not yet exist.
					if (!alter || !this.Exists()) {
						using (var task = new Threading.TaskControl()) {
							task.Begin("Creazione database");
							OnCreate();
							// After a fresh create the schema is applied as new. For example,
							// Alter on a missing database calls OnCreate and then
							// InternalAlterSchema with alter false.
							alter = false;
						}
					}
					// With no schema only the database itself is created. A schema is applied
					// through an updatable manager.
					if (schema != null) {
						using (DatabaseManager m = NewDatabaseManager(DataAccess.Updatable)) {
							m.InternalAlterSchema(schema, alter, options);
						}
					}
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		/// <summary>
		/// Creates the database unconditionally, then applies the optional schema.
		/// </summary>
		public bool Create(DatabaseSchema schema = null, SchemaOptions options = SchemaOptions.None)
		{
			return InternalCreate(schema, options);
		}

		/// <summary>
		/// Creates the database only if missing, then alters it to match the schema.
		/// </summary>
		public bool Alter(DatabaseSchema schema, SchemaOptions options = SchemaOptions.None)
		{
			return InternalCreate(schema, options, true);
		}

		////////////////////////////////////////////////////////////

		public bool CopyTo(Database target, RowsetMerger rsm, SchemaElements elements = SchemaElements.Full)
		{
			try {
				using (Fault.ActionThrow()) {
					using (var task = new Threading.TaskControl()) {
						// The target must be set; otherwise the throw ends in the catch and the
						// method returns false.
						DatabaseExtensions.IsNotSetException(target);
						DatabaseSchema schema;
						using (task.Override(null)) { // disable
							schema = GetSchema(elements);
							// The target goes through InternalCreate in plain create mode, so
							// OnCreate runs on it even if it already exists.
							target.InternalCreate(schema, SchemaOptions.IncludeComments);
						}
						int c = schema.Tables.Count;
						// With no merger, or a schema with no tables, only the structure is
						// copied.
						if (rsm == null || c == 0) { return true; }
						using (Recordset rs1 = new Recordset(this)) {
							using (Recordset rs2 = new Recordset(target)) {
								// The source is read sequentially with its count loaded up front,
								// so empty tables can be skipped. The target is opened updatable
								// for appending rows.
								rs1.PreloadCount = true;
								rs1.Sequential = true;
								rs2.Access = DataAccess.Updatable;
								rs2.ForAppend = true;
								rsm.Source = rs1;
								rsm.Target = rs2;
								task.Begin(c);
								int i = 0;
								// Tables are visited in ToRelationalHierarchyArray order. Progress
								// counts tables, and cancellation is checked after each step.
								foreach (TableSchema t in schema.Tables.ToRelationalHierarchyArray()) {
									string table = t.Name;
									rs1.Open(table, false);
									task.Update(++i);
									task.CanceledException();
									int n = rs1.Count;
									// Empty source tables are skipped without opening the target
									// table.
									if (n == 0) { continue; }
									rs2.Open(table, false);
									task.Update(string.Format("Copia tabella '{0}' - {1:n0} record", table, n));
									// Runs the merger over the two recordsets just opened for this
									// table.
									rsm.Start();
								}
							}
						}
						return true;
					}
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		public bool CopyTo(Database target, SchemaElements elements = SchemaElements.Full)
		{
			// The default copy keeps identity values and skips duplicate checks.
			var rsm = new RowsetMerger();
			rsm.PreserveIdentity = true;
			rsm.DuplicateCheck = RowsetCheck.None;
			return CopyTo(target, rsm, elements);
		}

		////////////////////////////////////////////////////////////

		protected virtual void OnRepair()
		{ }

		public bool Repair()
		{
			try {
				using (Fault.ActionThrow()) {
					this.IsNotSetException();
					// The base OnRepair does nothing, so for engines that do not override it this
					// only checks IsSet.
					OnRepair();
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		protected abstract void OnDrop();

		public bool Drop()
		{
			try {
				using (Fault.ActionThrow()) {
					this.IsNotSetException();
					// Dropping a database that does not exist counts as success.
					if (!this.Exists()) { return true; }
					// The connection pool is released before the subclass drops the database.
					this.ReleasePool();
					OnDrop();
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		protected abstract float OnGetSize();

		public float GetSize()
		{
			try {
				using (Fault.ActionThrow()) {
					this.IsNotSetException();
					// A missing database has size 0. A failure also returns 0, so the two cannot
					// be told apart by the result.
					if (!this.Exists()) { return 0f; }
					return OnGetSize();
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return 0f;
			}
		}

		////////////////////////////////////////////////////////////

		public bool TableExists(string name)
		{
			// An unset or missing database gives false before any manager is opened.
			if (!this.IsSet || !this.Exists()) { return false; }
			using (Fault.ActionNone()) {
				using (DatabaseManager m = NewDatabaseManager(DataAccess.Read)) {
					return m.TableExists(name);
				}
			}
		}

		////////////////////////////////////////////////////////////

		public int Execute(string commandText, DataAccess access = DataAccess.Read, int commandTimeout = -1)
		{
			// Each call opens its own connection for the single command and disposes it
			// afterwards.
			using (DatabaseConnection conn = NewDatabaseConnection(access)) {
				return conn.Execute(commandText, commandTimeout);
			}
		}

		int IComDatabase.Execute(string commandText, DataAccess access, int commandTimeout)
		{
			// Same COM fault scope as IComDatabase.Exists.
			using (Interop.ComCore.FaultCheck()) {
				return Execute(commandText, access, commandTimeout);
			}
		}

		public Any ExecuteScalar(string commandText, DataAccess access = DataAccess.Read, int commandTimeout = -1)
		{
			using (DatabaseConnection conn = NewDatabaseConnection(access)) {
				return conn.ExecuteScalar(commandText, commandTimeout);
			}
		}

		object IComDatabase.ExecuteScalar(string commandText, DataAccess access, int commandTimeout)
		{
			// The Any result is returned boxed as object for COM callers.
			using (Interop.ComCore.FaultCheck()) {
				return ExecuteScalar(commandText, access, commandTimeout);
			}
		}
	}
}
