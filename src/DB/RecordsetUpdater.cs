using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ValroVex.Data;

namespace ValroVex.DB
{
	/// <summary>
	/// Writes the changes of a recordset back to its single source table through a data adapter.
	/// Open reads the schema of the select command and builds the INSERT, UPDATE and DELETE
	/// commands; UPDATE and DELETE find the row by the key chosen with SetKey. Each engine sets the
	/// parameter types, maps its errors and completes inserts (identity read-back).
	/// </summary>
	public abstract class RecordsetUpdater : IDisposable
	{
		#region Fields

		private readonly Database m_database;
		private readonly string m_select;
		private DbConnection m_connection;
		private int m_connectionOpen;
		private RecordsetUpdaterKey m_key = RecordsetUpdaterKey.Auto;
		private string[] m_keyColumns = new string[0];
		private RecordsetColumn[] m_columns = new RecordsetColumn[0];
		private RecordsetColumn[] m_keys = new RecordsetColumn[0];
		private bool m_versionKey;

		/// <summary>
		/// Schema of the select command, read by Open.
		/// </summary>
		protected RecordsetSchema m_schema;

		/// <summary>
		/// The source table, as a bracketed name.
		/// </summary>
		protected string m_table;

		#endregion

		#region Constructor

		protected RecordsetUpdater(Database database, string selectCommand = null)
		{
			m_database = database?.Clone() ?? throw new ArgumentNullException(nameof(database));
			m_select = selectCommand.ValidTrimmedString("");
			State = RecordsetUpdaterState.Closed;
		}

		~RecordsetUpdater()
		{
			Dispose(false);
		}

		#endregion

		#region Properties and events

		public RecordsetUpdaterState State { get; private set; }

		public bool IsDisposed { get; private set; }

		public RecordsetUpdaterKey Key => m_key;

		protected DbDataAdapter Adapter { get; private set; }

		public event EventHandler<RowUpdatingEventArgs> RowUpdating;

		public event EventHandler<RowUpdatedEventArgs> RowUpdated;

		#endregion

		#region Engine members

		protected abstract void SetParameterType(DbParameter param, RecordsetColumn rsc);

		protected abstract RecordsetException ToRecordsetException(DbException ex);

		/// <summary>
		/// Connects OnRowUpdating and OnRowUpdated to the events of Adapter.
		/// </summary>
		protected abstract void AttachAdapter();

		protected abstract void DetachAdapter();

		/// <summary>
		/// Completes the insert command of e before it runs; identityset tells that the row brings
		/// its own identity value.
		/// </summary>
		protected virtual void PreInsert(RowUpdatingEventArgs e, bool identityset = false)
		{
		}

		/// <summary>
		/// Completes the inserted row after the insert has run.
		/// </summary>
		protected virtual void PostInsert(RowUpdatedEventArgs e)
		{
		}

		#endregion

		#region Open and key

		/// <summary>
		/// Reads the schema of the select command and prepares the commands; true when the updater
		/// can write (State SelfUpdatable).
		/// </summary>
		public bool Open()
		{
			if (IsDisposed) return false;
			try
			{
				using (Fault.ActionThrow())
				{
					Close();
					m_schema = RecordsetSchema.Read(m_database, m_select);
					if (m_schema == null || m_schema.Columns.Length == 0)
						State = RecordsetUpdaterState.IncompleteSchema;
					else if (m_schema.Tables.Length > 1)
						State = RecordsetUpdaterState.JoinNotSupported;
					else if (m_schema.Tables.Length == 0)
						State = RecordsetUpdaterState.MissingTableName;
					else
					{
						m_table = Query.FormatName(m_schema.Tables[0]);
						m_connection = m_database.NewDbConnection(DataAccess.Updatable);
						Adapter = m_database.NewDbDataAdapter(m_select, m_connection);
						Adapter.SelectCommand.CommandTimeout = Database.CommandTimeout();
						AttachAdapter();
						BuildCommands();
					}
					return State == RecordsetUpdaterState.SelfUpdatable;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, m_select);
				return false;
			}
		}

		/// <summary>
		/// Chooses how UPDATE and DELETE find the row: the row version, the identity, the primary
		/// key, the columns given (Custom), or the first of identity, primary key, the columns
		/// given and row version that the source has (Auto).
		/// </summary>
		public void SetKey(RecordsetUpdaterKey key, params string[] columns)
		{
			m_key = key;
			m_keyColumns = columns ?? new string[0];
			if (Adapter != null) BuildCommands();
		}

		private RecordsetColumn FindColumn(string name)
		{
			foreach (RecordsetColumn column in m_schema.Columns)
				if (column.ColumnName.EqualsNoCase(name) && !column.IsHidden)
					return column;
			return null;
		}

		private RecordsetColumn[] CustomKey()
		{
			var keys = new List<RecordsetColumn>();
			foreach (string name in m_keyColumns)
			{
				RecordsetColumn column = FindColumn(name);
				if (column == null) return new RecordsetColumn[0];
				keys.Add(column);
			}
			return keys.ToArray();
		}

		private static RecordsetColumn[] Visible(params RecordsetColumn[] columns)
		{
			var list = new List<RecordsetColumn>();
			foreach (RecordsetColumn column in columns)
			{
				// A key column missing from the rows cannot give its value.
				if (column == null || column.IsHidden) return new RecordsetColumn[0];
				list.Add(column);
			}
			return list.ToArray();
		}

		private RecordsetColumn[] ChooseKey()
		{
			RecordsetColumn[] version = Visible(m_schema.Version);
			RecordsetColumn[] identity = Visible(m_schema.Identity);
			RecordsetColumn[] primary = Visible(m_schema.PrimaryKey);
			m_versionKey = false;
			switch (m_key)
			{
				case RecordsetUpdaterKey.Version:
					m_versionKey = true;
					return version;
				case RecordsetUpdaterKey.Identity:
					return identity;
				case RecordsetUpdaterKey.PrimaryKey:
					return primary;
				case RecordsetUpdaterKey.Custom:
					return CustomKey();
			}
			if (identity.Length > 0) return identity;
			if (primary.Length > 0) return primary;
			RecordsetColumn[] custom = CustomKey();
			if (custom.Length > 0) return custom;
			m_versionKey = true;
			return version;
		}

		/// <summary>
		/// The columns that an INSERT or UPDATE writes: those of the source table that are neither
		/// computed, read-only, identity nor row version.
		/// </summary>
		private RecordsetColumn[] WritableColumns()
		{
			var list = new List<RecordsetColumn>();
			foreach (RecordsetColumn column in m_schema.Columns)
			{
				if (column.IsHidden || column.IsExpression || column.IsReadOnly ||
					column.IsAutoIncrement || column.IsRowVersion ||
					column.BaseColumnName.IsNullOrEmpty() ||
					!column.BaseTableName.EqualsNoCase(m_schema.Tables[0]))
					continue;
				list.Add(column);
			}
			return list.ToArray();
		}

		private void BuildCommands()
		{
			m_columns = WritableColumns();
			m_keys = ChooseKey();
			if (m_columns.Length == 0)
				State = RecordsetUpdaterState.MissingColumns;
			else if (m_keys.Length == 0)
				State = RecordsetUpdaterState.MissingKey;
			else
				State = RecordsetUpdaterState.SelfUpdatable;

			Adapter.InsertCommand?.Dispose();
			Adapter.UpdateCommand?.Dispose();
			Adapter.DeleteCommand?.Dispose();
			Adapter.InsertCommand = Adapter.UpdateCommand = Adapter.DeleteCommand = null;
			if (State != RecordsetUpdaterState.SelfUpdatable) return;

			Adapter.InsertCommand = BuildInsert(null, false);
			Adapter.UpdateCommand = BuildUpdate();
			Adapter.DeleteCommand = BuildDelete();
		}

		#endregion

		#region Commands

		/// <summary>
		/// A command on the connection of the updater.
		/// </summary>
		protected DbCommand CreateCommand(string text)
		{
			DbCommand cmd = m_database.NewDbCommand(text, m_connection);
			cmd.CommandTimeout = Database.CommandTimeout();
			return cmd;
		}

		/// <summary>
		/// Adds a parameter for the column and returns the text that stands for it in the command:
		/// its name, or "?" for OLE DB, which binds parameters by position. With a row version
		/// given, the adapter fills the parameter from that version of the row when value is null.
		/// With sourceColumnNullMapping the parameter tells whether the original value is null.
		/// </summary>
		protected string AddParameter(DbCommand cmd, RecordsetColumn column, Any value, DataRowVersion version, bool sourceColumnNullMapping)
		{
			DbParameter param = cmd.CreateParameter();
			param.ParameterName = "@p" + (cmd.Parameters.Count + 1);
			param.SourceColumn = column.ColumnName;
			param.SourceVersion = version;
			param.SourceColumnNullMapping = sourceColumnNullMapping;
			SetParameterType(param, column);
			param.Value = value.DBValue;
			cmd.Parameters.Add(param);
			return cmd is System.Data.OleDb.OleDbCommand ? "?" : param.ParameterName;
		}

		/// <summary>
		/// The WHERE text that finds the row by the original values of the key, filled by the
		/// adapter.
		/// </summary>
		private string KeyCondition(DbCommand cmd)
		{
			var conditions = new ParamCollection(" AND ");
			foreach (RecordsetColumn key in m_keys)
			{
				string name = Query.FormatName(key.BaseColumnName);
				if (key.AllowDBNull)
				{
					// A nullable key matches a null original value too.
					string pnull = AddParameter(cmd, key, Any.Null, DataRowVersion.Original, true);
					string pvalue = AddParameter(cmd, key, Any.Null, DataRowVersion.Original, false);
					conditions.Add($"(({pnull} = 1 AND {name} IS NULL) OR ({name} = {pvalue}))");
				}
				else
				{
					conditions.Add($"({name} = {AddParameter(cmd, key, Any.Null, DataRowVersion.Original, false)})");
				}
			}
			return conditions;
		}

		/// <summary>
		/// The INSERT of the writable columns, plus the identity when identityset. With a row the
		/// parameters take its values, since a command given during RowUpdating is not filled by
		/// the adapter, and the columns it leaves unset are left out, so that the database fills
		/// their defaults.
		/// </summary>
		private DbCommand BuildInsert(DataRow row, bool identityset)
		{
			DbCommand cmd = CreateCommand(null);
			var names = new ParamCollection(", ");
			var values = new ParamCollection(", ");
			var columns = new List<RecordsetColumn>(m_columns);
			if (identityset) columns.Insert(0, m_schema.Identity);
			foreach (RecordsetColumn column in columns)
			{
				Any value = row != null ? row.GetValue(column.ColumnName) : Any.Null;
				if (row != null && value.IsDBNull) continue;
				names.Add(Query.FormatName(column.BaseColumnName));
				values.Add(AddParameter(cmd, column, value, DataRowVersion.Current, false));
			}
			cmd.CommandText = $"INSERT INTO {m_table} ({names}) VALUES ({values})";
			return cmd;
		}

		private DbCommand BuildUpdate()
		{
			DbCommand cmd = CreateCommand(null);
			var sets = new ParamCollection(", ");
			foreach (RecordsetColumn column in m_columns)
				sets.Add(Query.FormatName(column.BaseColumnName) + " = " + AddParameter(cmd, column, Any.Null, DataRowVersion.Current, false));
			cmd.CommandText = $"UPDATE {m_table} SET {sets} WHERE {KeyCondition(cmd)}";
			cmd.UpdatedRowSource = UpdateRowSource.None;
			return cmd;
		}

		private DbCommand BuildDelete()
		{
			DbCommand cmd = CreateCommand(null);
			cmd.CommandText = $"DELETE FROM {m_table} WHERE {KeyCondition(cmd)}";
			cmd.UpdatedRowSource = UpdateRowSource.None;
			return cmd;
		}

		#endregion

		#region Update

		/// <summary>
		/// Keeps the connection open until the matching ConnectionClose, across several updates.
		/// </summary>
		public void ConnectionOpen()
		{
			if (m_connection == null) throw new RecordsetException(RecordsetExceptionCode.UpdaterNotOpen);
			if (m_connectionOpen++ == 0 && m_connection.State == ConnectionState.Closed)
				m_connection.Open();
		}

		public void ConnectionClose()
		{
			if (m_connection == null || m_connectionOpen == 0) return;
			if (--m_connectionOpen == 0) m_connection.Close();
		}

		/// <summary>
		/// Writes the changed rows of the table; provider errors become RecordsetException.
		/// </summary>
		public void Update(DataTable table)
		{
			if (IsDisposed) throw new ObjectDisposedException(GetType().Name);
			if (State == RecordsetUpdaterState.Closed) throw new RecordsetException(RecordsetExceptionCode.UpdaterNotOpen);
			if (State != RecordsetUpdaterState.SelfUpdatable) throw new RecordsetException(RecordsetExceptionCode.NotSelfUpdatable, (int)State);
			ConnectionOpen();
			try
			{
				Adapter.Update(table);
			}
			catch (DBConcurrencyException ex)
			{
				// No row matched the key: with the row version as key it was changed by someone
				// else, otherwise it is gone.
				throw new RecordsetException(m_versionKey ? RecordsetExceptionCode.Concurrency : RecordsetExceptionCode.MissingUpdatedRecord, 0, null, ex);
			}
			catch (DbException ex)
			{
				throw ToRecordsetException(ex);
			}
			finally
			{
				ConnectionClose();
			}
		}

		/// <summary>
		/// Inserts get a command of their own, with the identity when the row brings one, completed
		/// by PreInsert; then the RowUpdating handlers run.
		/// </summary>
		protected void OnRowUpdating(object sender, RowUpdatingEventArgs e)
		{
			if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue)
			{
				DataColumnCollection columns = e.Row.Table.Columns;
				DataColumn identity = m_schema.Identity != null && columns.Contains(m_schema.Identity.ColumnName) ?
					columns[m_schema.Identity.ColumnName] : null;
				bool identityset = identity != null && !e.Row.GetValue(identity).IsDBNull;
				e.Command = BuildInsert(e.Row, identityset);
				PreInsert(e, identityset);
			}
			RowUpdating?.Invoke(this, e);
		}

		protected void OnRowUpdated(object sender, RowUpdatedEventArgs e)
		{
			if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue && e.Errors == null)
				PostInsert(e);
			RowUpdated?.Invoke(this, e);
		}

		#endregion

		#region Close and dispose

		private void Close()
		{
			if (Adapter != null)
			{
				DetachAdapter();
				Adapter.InsertCommand?.Dispose();
				Adapter.UpdateCommand?.Dispose();
				Adapter.DeleteCommand?.Dispose();
				Adapter.Dispose();
				Adapter = null;
			}
			Any.DisposeAndNull(ref m_connection);
			m_connectionOpen = 0;
			m_schema = null;
			m_table = null;
			State = RecordsetUpdaterState.Closed;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed) return;
			if (disposing) Close();
			IsDisposed = true;
		}

		#endregion
	}
}
