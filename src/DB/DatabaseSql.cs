/*
 * Describes a SQL Server database by server, credentials, timeout and catalog name, and maps them
 * to SqlClient connection strings, config entries and SqlClient factories for the shared Database
 * base. SqlServerVersion turns the server's version text into a release and service pack level.
 * ServerVersion fetches it lazily over a read connection and keeps it until Server changes.
 * Creating, dropping, checking existence and listing databases go through a clone pointed at
 * master, and creating or dropping master itself is refused. Server names found on the network are
 * cached in a static array shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Sql;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.DB
{
    public sealed class SqlServerVersion
    {
        /// <summary>
        /// Parses dotted text such as 10.50.1600: major 10 with minor 50 gives SQL2008R2 and pack
        /// 0. Empty input keeps TooOld with pack 0, majors above 11 become Untested, and majors
        /// below 8 stay TooOld.
        /// </summary>
        public SqlServerVersion(string version = null)
        {
            Version     = SqlVersion.TooOld;
            ServicePack = 0;

            if(version.IsNullOrEmpty(true))
                return;

            // The Version constructor throws on text that is not a dotted number, and that
            // exception leaves this constructor.
            var v = new Version(version);

            if(v.Major > 11)
                Version = SqlVersion.Untested;
            else switch(v.Major)
            {
                case 8:
                    Version = SqlVersion.SQL2000;
                    // Builds are tested from the highest threshold down, so the first match wins:
                    // build 800 passes 760 but not 2039, giving pack 3.
                    if     (v.Build >= 2039) ServicePack = 4;
                    else if(v.Build >= 760 ) ServicePack = 3;
                    else if(v.Build >= 534 ) ServicePack = 2;
                    else if(v.Build >= 384 ) ServicePack = 1;
                    break;
                case 9:
                    Version = SqlVersion.SQL2005;
                    if     (v.Build >= 4035) ServicePack = 3;
                    else if(v.Build >= 3042) ServicePack = 2;
                    else if(v.Build >= 2047) ServicePack = 1;
                    break;
                case 10:
                    // Minor 50 separates R2 from the base release, and service pack detection is
                    // applied only to the base release.
                    Version = (v.Minor == 50) ? SqlVersion.SQL2008R2 : SqlVersion.SQL2008;
                    if(Version == SqlVersion.SQL2008 && v.Build >= 2531)
                        ServicePack = 1;
                    break;
                case 11:
                    Version = SqlVersion.SQL2012;
                    break;
            }
        }

        public SqlVersion Version     { get; }
        public int        ServicePack { get; }
    }

    public sealed class DatabaseSql: Database
    {
        #region Implementazione per provider Sql Server
        /// <summary>
        /// Result of the last successful enumeration, shared process-wide. It stays null until the
        /// first scan succeeds.
        /// </summary>
        static string[] s_instances;

        /// <summary>
        /// Returns the cached names unless refresh is true. A scan lists each server as ServerName
        /// or ServerName\InstanceName. Errors go to Fault.Catch and give null, and a failed scan
        /// leaves the cache as it was.
        /// </summary>
        public static string[] EnumInstances(bool refresh = false)
        {
            try
            {
                using(Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if(!refresh && s_instances != null)
                        return s_instances;

                    var ist = SqlDataSourceEnumerator.Instance.GetDataSources();

                    var list = new List<string>();
                    foreach(DataRow row in ist.Rows)
                    {
                        var server   = (string)row.GetValue("ServerName");
                        var instance = (string)row.GetValue("InstanceName");

                        // Named instances are joined with a backslash, for example SRV plus
                        // SQLEXPRESS gives SRV\SQLEXPRESS. A default instance keeps the bare
                        // server name.
                        if(!instance.IsNullOrEmpty())
                            server += @"\" + instance;

                        list.Add(server);
                    }

                    return s_instances = list.ToArray();
                }
            }
            catch(Exception xcp)
            {
                Fault.Catch(xcp);
                return null;
            }
        }

        public DatabaseSql() : base()
        {
            Clear();
        }

        /// <summary>
        /// Only a DatabaseSql source is copied. The cached version is not carried over: the Server
        /// setter resets it, so the clone queries the server again.
        /// </summary>
        public DatabaseSql(Database database) : base()
        {
            var source = database as DatabaseSql;
            if(source != null)
            {
                Server             = source.Server;
                IntegratedSecurity = source.IntegratedSecurity;          
                User               = source.User;
                Password           = source.Password;
                Timeout            = source.Timeout;
                Name               = source.Name;
            }
            else { Clear(); }
        }

        public DatabaseSql(string connectionString) : base()
        {
            FromString(connectionString);
        }
        
        public override DatabaseEngine Engine  => DatabaseEngine.Sql;

        public override string         BitwiseAnd => "&";

        public override string         BitwiseOr  => "|";

        public override string         BitwiseNot => "~";

        public override string         BitwiseXor => "^";


        string            m_server;
        SqlServerVersion  m_version;
        string            m_user;
        string            m_pass;
        string            m_name;

        public string            Server
        {
            get => m_server; set
            {
                m_server = value.ValidTrimmedString("");
                // Changing the server drops the cached version, so the next read of ServerVersion
                // asks the new server.
                ServerVersion = null;
            }
        }
        public SqlServerVersion  ServerVersion
        {
            // Opens a read connection on first access and caches the parsed version. If opening
            // fails, nothing is cached and a TooOld placeholder is returned, so a later read tries
            // again.
            get
            {
                if(m_version != null)
                    return m_version;

                try
                {
                    using(var conn = new DatabaseConnection(this, DataAccess.Read))
                    {
                        conn.Open();
                        m_version = new SqlServerVersion(conn.Connection.ServerVersion);
                    }
                }
                catch { }

                return m_version ?? new SqlServerVersion();
            }
            private set => m_version = value;
        }
        public bool              IntegratedSecurity { get; set;  }
        public string            User
        {
            get => m_user; set { m_user = value.ValidTrimmedString(""); }
        }
        public string            Password
        {
            get => m_pass; set { m_pass = value.ValidString(""); }
        }
        /// <summary>
        /// Connect timeout in seconds, handed to ConnectTimeout; Clear sets 5.
        /// </summary>
        public int               Timeout            { get; set; }
        public override string   Name
        {
            get => m_name; set { m_name = value.ValidTrimmedString(""); }
        }

        /// <summary>
        /// Defaults are integrated security on and a 5-second timeout, with every text field empty,
        /// so IsSet is false afterwards.
        /// </summary>
        public override void         Clear()
        {
            Server             = "";
            IntegratedSecurity = true;
            User               = "";
            Password           = "";
            Timeout            = 5;
            Name               = "";
        }

        protected override void      OnFromString(string connectionString)
        {
            var csb = new SqlConnectionStringBuilder(connectionString);

            Server             = csb.DataSource;
            IntegratedSecurity = csb.IntegratedSecurity;

            // With integrated security, the user and password already held are kept instead of
            // being replaced by the builder's values.
            if(!IntegratedSecurity)
            {
                User     = csb.UserID;
                Password = csb.Password;
            }
            Timeout = csb.ConnectTimeout;
            Name    = csb.InitialCatalog;
        }

        public override Database     Clone()
        {
            return new DatabaseSql(this);
        }

        /// <summary>
        /// Requires both a server and a database name; a server alone is not enough.
        /// </summary>
        public override bool         IsSet => !Server.IsNullOrEmpty() && !Name.IsNullOrEmpty();

        protected override string    OnToString(DataAccess access)
        {
            if(!IsSet)
                return "";

            try
            {
                var builder = new SqlConnectionStringBuilder();

                var server = Server;
                if(server != null)
                {
                    // A trailing :port becomes SqlClient's ,port form, so host:1433 becomes
                    // host,1433. Text after the last colon that does not convert to an int leaves
                    // the server text unchanged.
                    int n = server.LastIndexOf(':');
                    if(n >= 0)
                    {
                        // Text that is not a number converts to the default -1 and fails the port
                        // test.
                        var port = new Any(server.Substring(n + 1)).To<int>(-1);
                        if(port >= 0)
                            server = server.ChangeCharAt(n, ',');
                    }
                }

                builder.DataSource = server;

                if(IntegratedSecurity) builder.IntegratedSecurity = true;
                else
                {
                    builder.UserID   = User;
                    builder.Password = Password;
                }

                // Persist Security Info keeps credentials in the ConnectionString of an opened
                // connection. Encrypt asks the server for an encrypted channel.
                builder.PersistSecurityInfo    = true;
                builder.Encrypt                = true;
                builder.ConnectTimeout         = Timeout;
                builder.InitialCatalog         = Name;

                return builder.ConnectionString;
            }
            catch
            {
                return "";
            }
        }

        public override string       Description
        {
            get { return IsSet ? "Sql: '" + Name + "' su '" + Server + "'" : "Non impostato"; }
        }

        protected override void      OnLoadFromConfig(IConfigSection section)
        {
            // Timeout is neither loaded nor saved here, so it keeps its current value, 5 after
            // Clear.
            Server             = (string)  section.GetValue("Server");
            // A missing entry defaults to true, matching Clear.
            IntegratedSecurity =           section.GetValue<bool>("IntegratedSecurity", true);
            User               = (string)  section.GetValue("User");
            Password           = (string)  section.GetValue("Password");
            Name               = (string)  section.GetValue("Name");
        }

        protected override void      OnSaveToConfig(IConfigSection section)
        {
            section.SetValue("Server",             Server,             DataEncrypt.Default);
            section.SetValue("IntegratedSecurity", IntegratedSecurity, DataEncrypt.Default);
            section.SetValue("User",               User,               DataEncrypt.Default);
            section.SetValue("Password",           Password,           DataEncrypt.Default);
            section.SetValue("Name",               Name,               DataEncrypt.Default);
        }

        public override DbConnection NewDbConnection(string connectionString = null)
        {
            return new SqlConnection(connectionString);
        }

        public override DbCommand NewDbCommand(string commandText = null, DbConnection conn = null)
        {
            return new SqlCommand(commandText, conn as SqlConnection);
        }

        public override DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null)
        {
            return new SqlDataAdapter(commandText, conn as SqlConnection);
        }

        public override RecordsetUpdater NewRecordsetUpdater(string selectCommand = null)
        {
            return new RecordsetUpdaterSql(this, selectCommand);
        }

        public override DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read)
        {
            return new DatabaseManagerSql(this, access);
        }

        /// <summary>
        /// The comparison ignores case, so MASTER also counts.
        /// </summary>
        public bool IsMaster => Name.EqualsNoCase("master");

        void IsMasterException(string reason)
        {
            if(IsMaster)
                throw new InvalidOperationException("Azione non possibile sul database master (" + reason + ")");
        }

        /// <summary>
        /// Works on a clone, so this instance's Name is untouched while server, credentials and
        /// timeout are reused.
        /// </summary>
        DatabaseConnection GetMaster(DataAccess access = DataAccess.Read)
        {
            var database = (DatabaseSql)Clone();
            database.Name = "master";
            return new DatabaseConnection(database, access);
        }

        /// <summary>
        /// Lists catalogs through master's Databases schema collection. Unless system is true, a
        /// DataTable.Select filter drops master, msdb, tempdb, model and names starting with
        /// ReportServer$. Errors go to Fault.Catch and return null.
        /// </summary>
        public string[] GetDatabasesNames(bool system = false)
        {
            try
            {
                using(Fault.ActionThrow(SeverityLevel.Warning))  
                {
                    var table = GetMaster(DataAccess.Read).GetSchema(SqlClientMetaDataCollectionNames.Databases);
                    if(table == null)
                        return null;

                    string query = null;
                    if(!system)
                        query = "(database_name NOT IN ('master','msdb','tempdb','model')) AND (database_name NOT LIKE 'ReportServer$*')";

                    var list = new List<string>();
                    // With system true the query stays null, and Select(null) returns every row.
                    foreach(DataRow row in table.Select(query))
                    {
                        list.Add((string)row.GetValue("database_name"));
                    }

                    return list.ToArray();
                }
            }
            catch(Exception xcp)
            {
                Fault.Catch(xcp);
                return null;
            }
        }

        public override void ReleasePool()
        {
            SqlConnection.ClearAllPools();
        }

        protected override bool OnCheckExists()
        {
            // master always exists, so no query is run.
            if(IsMaster)
                return true;

            // The second argument restricts the collection to the database named Name, so any
            // returned row means it exists.
            var table = GetMaster(DataAccess.Read).GetSchema(SqlClientMetaDataCollectionNames.Databases, Name);
            return table != null && table.Rows.Count > 0;
        }

        protected override void OnCreate()
        {
            IsMasterException("CREATE");
            // Runs on master with updatable access, because the target database does not exist
            // yet. Query.FormatName formats the name before it is joined into the statement.
            GetMaster(DataAccess.Updatable).Execute("CREATE DATABASE " + Query.FormatName(Name));
        }

        protected override void OnDrop()
        {
            IsMasterException("DROP");
            // Issued from master, since a database cannot be dropped over a connection that is
            // using it.
            GetMaster(DataAccess.Updatable).Execute("DROP DATABASE " + Query.FormatName(Name));
        }

        protected override float OnGetSize()
        {
            // Runs sp_spaceused on this database and reads its first row. Values such as "16.00
            // MB" lose the MB suffix and are parsed invariantly, so the result is for example
            // 16.00 - 3.50 = 12.5 used megabytes.
            using(var conn = NewDatabaseConnection(DataAccess.Read))
            {
                conn.Open();

                using(var cmd = conn.NewDbCommand("sp_spaceused"))
                {
                    var sqlReader = cmd.ExecuteReader();

                    float _Get(string _name) { return
                        (float)(((string)sqlReader[_name])?.Replace("MB", "")).ToAny().ToInvariant();
                    }

                    try
                    {
                        // An empty result throws instead of returning a size of zero.
                        if(!sqlReader.HasRows || !sqlReader.Read())
                            throw new InvalidOperationException("Lettura dimensione database fallita");

                        float usedMegabytes = _Get("database_size") - _Get("unallocated space");
                        // Cancelling before the reader is disposed discards the procedure's
                        // remaining result sets instead of reading them through on close.
                        cmd.Cancel();
                        return usedMegabytes;
                    }
                    finally { sqlReader?.Dispose(); }
                }
            }
        }
        #endregion
    }
}
