using System;
using System.Data;
using System.Data.Common;

namespace ValroVex.DB
{
	/// <summary>
	/// A provider connection to a database, built from the connection string of the requested
	/// access. Execute, ExecuteScalar and GetSchema open it themselves when it is closed and close
	/// it again afterwards.
	/// </summary>
	public class DatabaseConnection : IDisposable
	{
		private readonly Database m_database;
		private DbConnection m_connection;

		public DatabaseConnection(Database database, DataAccess access = DataAccess.Read)
		{
			m_database = database;
			Access = access;
		}

		public Database Database => m_database;

		public DataAccess Access { get; }

		public bool IsDisposed { get; private set; }

		/// <summary>
		/// The provider connection, created on first use and still closed.
		/// </summary>
		public DbConnection Connection
		{
			get
			{
				if (IsDisposed) throw new ObjectDisposedException(nameof(DatabaseConnection));
				if (m_connection == null)
				{
					m_database.IsNotSetException();
					m_connection = m_database.NewDbConnection(Access);
				}
				return m_connection;
			}
		}

		public bool IsOpen => m_connection != null && m_connection.State != ConnectionState.Closed;

		/// <summary>
		/// Opens the connection; an open connection is left as it is. A failure is reported through
		/// the current fault policy and gives false.
		/// </summary>
		public bool Open()
		{
			try
			{
				using (Fault.ActionThrow())
				{
					if (!IsOpen) Connection.Open();
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, m_database?.Description);
				return false;
			}
		}

		public void Close()
		{
			if (m_connection != null && m_connection.State != ConnectionState.Closed)
				m_connection.Close();
		}

		/// <summary>
		/// Opens the connection if it is closed and returns the object that closes it again on
		/// dispose; when it was already open, the connection stays open.
		/// </summary>
		public IDisposable AutoOpen()
		{
			if (IsOpen) return Fault.TryOnDispose(() => { });
			Connection.Open();
			return Fault.TryOnDispose(Close);
		}

		public DbCommand NewDbCommand(string commandText)
		{
			DbCommand cmd = m_database.NewDbCommand(commandText, Connection);
			cmd.CommandTimeout = Database.CommandTimeout();
			return cmd;
		}

		public DbDataAdapter NewDbDataAdapter(string commandText)
		{
			DbDataAdapter adapter = m_database.NewDbDataAdapter(commandText, Connection);
			if (adapter.SelectCommand != null) adapter.SelectCommand.CommandTimeout = Database.CommandTimeout();
			return adapter;
		}

		public int Execute(string commandText, int commandTimeout = -1)
		{
			using (AutoOpen())
			using (DbCommand cmd = NewDbCommand(commandText))
			{
				cmd.CommandTimeout = Database.CommandTimeout(commandTimeout);
				if (Database.DebugLog) Fault.DebugWrite(Database.FormatCommand(cmd));
				return cmd.ExecuteNonQuery();
			}
		}

		public Any ExecuteScalar(string commandText, int commandTimeout = -1)
		{
			using (AutoOpen())
			using (DbCommand cmd = NewDbCommand(commandText))
			{
				cmd.CommandTimeout = Database.CommandTimeout(commandTimeout);
				if (Database.DebugLog) Fault.DebugWrite(Database.FormatCommand(cmd));
				return new Any(cmd.ExecuteScalar());
			}
		}

		/// <summary>
		/// Schema collection of the provider (for example "Databases"), with optional restrictions.
		/// </summary>
		public DataTable GetSchema(string collection, params string[] restrictions)
		{
			using (AutoOpen())
			{
				return restrictions != null && restrictions.Length > 0
					? Connection.GetSchema(collection, restrictions)
					: Connection.GetSchema(collection);
			}
		}

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			Any.DisposeAndNull(ref m_connection);
		}
	}
}
