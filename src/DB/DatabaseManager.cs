using System;
using System.Collections.Generic;
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.DB
{
	/// <summary>
	/// Reads the physical schema of a database and alters it to match a <see cref="DatabaseSchema"/>.
	/// This class drives the work; each engine implements the single steps (On* members). The
	/// engine connects on the first operation (OnConnect) and disconnects on Dispose.
	/// </summary>
	public abstract class DatabaseManager : IDisposable
	{
		#region Fields

		private bool m_connected;

		#endregion

		#region Constructor

		protected DatabaseManager(Database database, DataAccess access)
		{
			Database = database ?? throw new ArgumentNullException(nameof(database));
			Access = access;
		}

		~DatabaseManager()
		{
			Dispose(false);
		}

		#endregion

		#region Properties

		public Database Database { get; }

		public DataAccess Access { get; }

		public bool IsDisposed { get; private set; }

		/// <summary>
		/// The table being applied by InternalAlterSchema, already fixed and prepared by
		/// OnPrepareTable.
		/// </summary>
		protected TableSchema Table { get; private set; }

		/// <summary>
		/// The stored state of Table, read from the database; null while the table is created.
		/// </summary>
		protected TableSchema CurrentTable { get; private set; }

		#endregion

		#region Engine steps

		protected abstract void OnConnect();
		protected abstract void OnDisconnect();
		protected abstract int OnExecute(string commandText, int commandTimeout = -1);

		/// <summary>
		/// Every text form that the engine stores for the default function.
		/// </summary>
		protected abstract string[] QueryFunctionCommands(QueryFunction fn);

		/// <summary>
		/// The stored default text reduced to a literal or function text.
		/// </summary>
		protected abstract string CleanDefault(string value, TableColumn column);

		protected abstract void OnBeginReadSchema(SchemaElements elements);
		protected abstract void OnEndReadSchema();
		/// <summary>
		/// The names of the tables, or of the named one only (empty when missing); a null or empty
		/// name gives all.
		/// </summary>
		protected abstract string[] OnGetTablesNames(string name);
		protected abstract void OnReadColumns(TableSchema table);
		protected abstract void OnReadKeys(TableSchema table);
		protected abstract void OnReadTriggers(TableSchema table);
		protected abstract void OnReadRelations(TableSchema table);
		protected abstract void OnReadTableComment(TableSchema table);
		protected abstract string[] OnGetViewsNames(string name);
		protected abstract void OnReadViewSchema(ViewSchema view);
		protected abstract string[] OnGetProceduresNames(string name);

		protected abstract void OnPrepareTable();
		protected abstract void OnAddColumn(string table, TableColumn column);
		protected abstract void OnAlterColumn(string table, TableColumnChanges changes);
		protected abstract void OnDropColumn(string table, TableColumn column);
		protected abstract void OnAddKey(string table, TableKey key);
		protected abstract void OnDropKey(string table, TableKey key);
		protected abstract void OnAddTrigger(string table, TableTrigger trigger);
		protected abstract void OnDropTrigger(string table, TableTrigger trigger);
		protected abstract void OnAddRelation(string table, TableRelation relation);
		protected abstract void OnDropRelation(string table, TableRelation relation);
		protected abstract void OnAlterTableComment();
		protected abstract void OnCreateTable(string name);
		protected abstract void OnRenameTable(string name, string newName);
		protected abstract void OnDropTable(string name);
		protected abstract void OnCreateView(ViewSchema view);
		protected abstract void OnDropView(string name);

		#endregion

		#region Defaults

		private static string DefaultText(string text) => text.RemoveSpaces();

		/// <summary>
		/// Sets Default or DefaultFunction of the column from the default text stored in the
		/// database: a known function text (whatever its spacing or case) sets the function, any
		/// other text is parsed as a literal of the column type. No text leaves no default.
		/// </summary>
		protected void ParseDefault(string table, TableColumn column, Any value)
		{
			if (value.IsEmpty) return;
			string text = CleanDefault(((string)value).Trim(), column);
			string key = DefaultText(text);
			foreach (QueryFunction fn in Enum.GetValues(typeof(QueryFunction)))
			{
				foreach (string command in QueryFunctionCommands(fn))
				{
					if (key.EqualsNoCase(DefaultText(command)))
					{
						column.DefaultFunction = fn;
						return;
					}
				}
			}
			Any def = column.Parse(text);
			if (def.IsNull)
				Job.Log($"Valore di default '{text}' non riconosciuto per la colonna '{column.Name}' della tabella '{table}'", SeverityLevel.Warning);
			else
				column.Default = def;
		}

		/// <summary>
		/// The SQL text of the default of the column: its function text, or its value as a literal.
		/// </summary>
		protected string FormatDefault(TableColumn column)
		{
			QueryFunction fn = column.DefaultFunction;
			if (fn != QueryFunction.Undefined)
			{
				string[] commands = QueryFunctionCommands(fn);
				if (commands.Length > 0) return commands[0];
			}
			return column.Format(column.Default);
		}

		#endregion

		#region Connection

		private void Connect()
		{
			if (IsDisposed) throw new ObjectDisposedException(GetType().Name);
			if (m_connected) return;
			OnConnect();
			m_connected = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed) return;
			IsDisposed = true;
			if (m_connected && disposing)
			{
				m_connected = false;
				Fault.Try(OnDisconnect);
			}
		}

		#endregion

		#region Reading

		/// <summary>
		/// Reads the elements asked of one table.
		/// </summary>
		private TableSchema ReadTable(string name, SchemaElements elements)
		{
			var table = new TableSchema(name);
			if (elements.HasFlag(SchemaElements.TableColumns))
			{
				OnReadColumns(table);
				foreach (TableColumn column in table.Columns) column.IsStored = true;
			}
			if (elements.HasFlag(SchemaElements.TableKeys)) OnReadKeys(table);
			if (elements.HasFlag(SchemaElements.TableTriggers)) OnReadTriggers(table);
			if (elements.HasFlag(SchemaElements.TableRelations)) OnReadRelations(table);
			if (elements.HasFlag(SchemaElements.Comments)) OnReadTableComment(table);
			return table;
		}

		private ViewSchema ReadView(string name)
		{
			var view = new ViewSchema(name);
			OnReadViewSchema(view);
			return view;
		}

		/// <summary>
		/// The schema of the tables and views asked, named after the database; null on failure.
		/// </summary>
		public DatabaseSchema GetSchema(SchemaElements elements = SchemaElements.Full)
		{
			try
			{
				using (Fault.ActionThrow())
				using (var tc = new TaskControl())
				{
					Connect();
					var schema = new DatabaseSchema(Database.Name);
					OnBeginReadSchema(elements);
					try
					{
						if ((elements & SchemaElements.FullTables) != 0)
						{
							string[] names = OnGetTablesNames(null);
							tc.Begin(names.Length, "Lettura schema tabelle");
							int i = 0;
							foreach (string name in names)
							{
								schema.Tables.Add(ReadTable(name, elements));
								tc.Update(++i);
								tc.CanceledException();
							}
						}
						if (elements.HasFlag(SchemaElements.FullViews))
						{
							string[] names = OnGetViewsNames(null);
							tc.Begin(names.Length, "Lettura schema viste");
							int i = 0;
							foreach (string name in names)
							{
								schema.Views.Add(ReadView(name));
								tc.Update(++i);
								tc.CanceledException();
							}
						}
					}
					finally
					{
						OnEndReadSchema();
					}
					return schema;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, Database.Description);
				return null;
			}
		}

		/// <summary>
		/// The schema of one table; null when it does not exist or on failure.
		/// </summary>
		public TableSchema GetTableSchema(string name, SchemaElements elements = SchemaElements.FullTables)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					Connect();
					OnBeginReadSchema(elements);
					try
					{
						string[] names = OnGetTablesNames(name.ValidTrimmedString(""));
						return names.Length == 1 ? ReadTable(names[0], elements) : null;
					}
					finally
					{
						OnEndReadSchema();
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, name);
				return null;
			}
		}

		/// <summary>
		/// False also when the check fails: the failure is only traced.
		/// </summary>
		public bool TableExists(string name)
		{
			name = name.ValidTrimmedString("");
			if (name.Length == 0) return false;
			try
			{
				using (Fault.ActionThrow())
				{
					Connect();
					return OnGetTablesNames(name).Length > 0;
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, name);
				return false;
			}
		}

		public bool RenameTable(string name, string newName)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					Connect();
					OnRenameTable(name, newName);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, name, newName);
				return false;
			}
		}

		#endregion

		#region Altering

		/// <summary>
		/// One table of the schema being applied: its fixed and prepared target, its stored state
		/// (null when it is created) and the differences between them.
		/// </summary>
		private sealed class TablePlan
		{
			public TableSchema Target;
			public TableSchema Current;
			public TableSchemaChanges Changes;
		}

		private static void ClearComments(TableSchema table)
		{
			table.Comment = "";
			foreach (TableColumn column in table.Columns) column.Comment = "";
			foreach (TableKey key in table.Keys) key.Comment = "";
			foreach (TableTrigger trigger in table.Triggers) trigger.Comment = "";
			foreach (TableRelation relation in table.Relations) relation.Comment = "";
		}

		/// <summary>
		/// The stored names by name, whatever the case.
		/// </summary>
		private static Dictionary<string, string> ExistingNames(string[] names)
		{
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string name in names)
				result[name] = name;
			return result;
		}

		private void SetTable(TablePlan plan)
		{
			Table = plan.Target;
			CurrentTable = plan.Current;
		}

		/// <summary>
		/// Creates the tables of the schema (alter false), or brings the existing ones in line with
		/// it (alter true): new tables are created, existing ones get their columns, keys, triggers
		/// and comment changed; columns missing from the schema are dropped only with
		/// DropRemovedColumns. Relations are dropped before and added after all the tables, and in
		/// an alteration they are left alone with SkipRelationsCheck. Comments are written only
		/// with IncludeComments. Views are created or replaced unless SkipViews. Tables and views
		/// missing from the schema are kept.
		/// </summary>
		internal void InternalAlterSchema(DatabaseSchema schema, bool alter, SchemaOptions options)
		{
			if (schema == null) return;
			bool includeComments = options.HasFlag(SchemaOptions.IncludeComments);
			bool relations = !alter || !options.HasFlag(SchemaOptions.SkipRelationsCheck);
			SchemaElements read = SchemaElements.FullTables | (includeComments ? SchemaElements.Comments : 0);

			using (var tc = new TaskControl())
			{
				Connect();
				try
				{
					Table = null;
					CurrentTable = null;

					// stato attuale e differenze
					var plans = new List<TablePlan>();
					tc.Begin(schema.Tables.Count, "Verifica tabelle");
					OnBeginReadSchema(read);
					try
					{
						Dictionary<string, string> existing = alter ? ExistingNames(OnGetTablesNames(null)) : null;
						foreach (TableSchema table in schema.Tables)
						{
							var plan = new TablePlan { Target = table.Clone(true) };
							Table = plan.Target;
							OnPrepareTable();
							if (!includeComments) ClearComments(plan.Target);
							if (existing != null && existing.TryGetValue(plan.Target.Name, out string stored))
							{
								plan.Current = ReadTable(stored, read);
								plan.Changes = TableSchemaChanges.Compare(plan.Target, plan.Current);
							}
							plans.Add(plan);
							tc.Update(plans.Count);
							tc.CanceledException();
						}
					}
					finally
					{
						OnEndReadSchema();
					}

					// relazioni modificate o rimosse
					if (relations)
						foreach (TablePlan plan in plans)
						{
							if (plan.Changes == null) continue;
							SetTable(plan);
							foreach (TableRelationChanges ch in plan.Changes.Relations)
								if (ch.Y != null) OnDropRelation(plan.Current.Name, ch.Y);
						}

					// tabelle
					tc.Begin(plans.Count, "Aggiornamento tabelle");
					int n = 0;
					foreach (TablePlan plan in plans)
					{
						SetTable(plan);
						string name = plan.Target.Name;
						if (plan.Current == null)
						{
							tc.Update(n, $"Creazione tabella '{name}'");
							OnCreateTable(name);
							foreach (TableKey key in plan.Target.Keys) OnAddKey(name, key);
							foreach (TableTrigger trigger in plan.Target.Triggers) OnAddTrigger(name, trigger);
						}
						else if (plan.Changes != null)
						{
							tc.Update(n, $"Modifica tabella '{name}'");
							TableSchemaChanges changes = plan.Changes;
							foreach (TableTriggerChanges ch in changes.Triggers)
								if (ch.Y != null) OnDropTrigger(name, ch.Y);
							foreach (TableKeyChanges ch in changes.Keys)
								if (ch.Y != null) OnDropKey(name, ch.Y);
							foreach (TableColumnChanges ch in changes.Columns)
							{
								if (ch.Y == null) OnAddColumn(name, ch.X);
								else if (ch.X != null) OnAlterColumn(name, ch);
								else if (options.HasFlag(SchemaOptions.DropRemovedColumns)) OnDropColumn(name, ch.Y);
							}
							foreach (TableKeyChanges ch in changes.Keys)
								if (ch.X != null) OnAddKey(name, ch.X);
							foreach (TableTriggerChanges ch in changes.Triggers)
								if (ch.X != null) OnAddTrigger(name, ch.X);
							if (includeComments && changes.Comment) OnAlterTableComment();
						}
						tc.Update(++n);
						tc.CanceledException();
					}

					// relazioni nuove o modificate
					if (relations)
						foreach (TablePlan plan in plans)
						{
							SetTable(plan);
							string name = plan.Target.Name;
							if (plan.Current == null)
							{
								foreach (TableRelation relation in plan.Target.Relations) OnAddRelation(name, relation);
							}
							else if (plan.Changes != null)
							{
								foreach (TableRelationChanges ch in plan.Changes.Relations)
									if (ch.X != null) OnAddRelation(name, ch.X);
							}
						}

					// viste
					if (!options.HasFlag(SchemaOptions.SkipViews) && schema.Views.Count > 0)
					{
						Table = null;
						CurrentTable = null;
						tc.Begin(schema.Views.Count, "Aggiornamento viste");
						SchemaElements readViews = SchemaElements.FullViews | (includeComments ? SchemaElements.Comments : 0);
						var views = new List<KeyValuePair<ViewSchema, ViewSchema>>();
						OnBeginReadSchema(readViews);
						try
						{
							Dictionary<string, string> existing = alter ? ExistingNames(OnGetViewsNames(null)) : null;
							foreach (ViewSchema view in schema.Views)
							{
								ViewSchema target = view.Clone();
								if (!includeComments) target.Comment = "";
								ViewSchema current = existing != null && existing.TryGetValue(target.Name, out string stored) ? ReadView(stored) : null;
								views.Add(new KeyValuePair<ViewSchema, ViewSchema>(target, current));
							}
						}
						finally
						{
							OnEndReadSchema();
						}
						n = 0;
						foreach (var pair in views)
						{
							if (pair.Value == null || ViewSchemaChanges.Compare(pair.Key, pair.Value) != null)
							{
								if (pair.Value != null) OnDropView(pair.Value.Name);
								OnCreateView(pair.Key);
							}
							tc.Update(++n);
							tc.CanceledException();
						}
					}
				}
				finally
				{
					Table = null;
					CurrentTable = null;
				}
			}
		}

		#endregion
	}
}
