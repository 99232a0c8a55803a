/*
 * Describes a Jet database file by its path and optional password, and turns them into OLE DB
 * connection strings, config entries and OLE DB factories for the shared Database base.
 * ToString(mode) is the one builder of connection text. OnToString picks Read or Share Deny None
 * from the requested access, while OnCreate and OnRepair ask for Share Exclusive to create the
 * file through an ADOX catalog or to compact it through JRO. Repair compacts into a temporary file
 * next to the original, moves the original to a dated .bak name, then moves the compacted copy
 * into its place.
 */
using System;
using System.Data;
using System.Data.Common;
using ADODB;
using ADOX;
using JRO;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.DB
{
    sealed class DatabaseJet: Database
    {
        #region  Implementazione per provider Jet OleDB (Microsoft Access 97,2000,2003)
        /// <summary>
        /// Each member carries, through EnumString, the literal key or value that goes into the
        /// connection string, and Param reads it back. Editing one of these strings changes both
        /// what is written and what OnFromString looks up.
        /// </summary>
        enum OleDbParams
        {
            [EnumString("Microsoft.Jet.Oledb.4.0")]
            Provider,
            [EnumString("Mode")]
            Mode,
            [EnumString("Jet OLEDB:Database Locking Mode")]
            DatabaseLockingMode,
            [EnumString("Jet OLEDB:Database Password")]
            DatabasePassword,
            [EnumString("Jet OLEDB:Encrypt Database")]
            EncryptDatabase,
            [EnumString("Jet OLEDB:Engine Type")]
            EngineType,
        }

        /// <summary>
        /// Read is used for read-only access and Share Deny None for shared writing; Share
        /// Exclusive is requested only by create and repair.
        /// </summary>
        enum OleDbMode
        {
            [EnumString("Read")]
            Read,
            [EnumString("Share Exclusive")]
            ShareExclusive,
            [EnumString("Share Deny None")]
            ShareDenyNone,
        }

        enum OleDbLockingMode
        {
            /// <summary>
            /// Written as the number 1 under the locking mode key.
            /// </summary>
            RowLevel = 1,
        }

        static string Param(OleDbParams param)
        {
            return EnumStringAttribute.FirstStringOf<OleDbParams>(param);
        }

        public DatabaseJet() : base()
        {
            Clear();
        }

        /// <summary>
        /// Copy constructor: only another DatabaseJet gives its path and password. A source of any
        /// other engine leaves this instance cleared, and Clone relies on this constructor.
        /// </summary>
        public DatabaseJet(Database database) : base()
        {
            var source = database as DatabaseJet;
            if(source != null)
            {
                Path     = source.Path;
                Password = source.Password;
            }
            else { Clear(); }
        }

        public DatabaseJet(string connectionString) : base()
        {
            FromString(connectionString);
        }

        public override DatabaseEngine        Engine => DatabaseEngine.Jet;

        public override string                BitwiseAnd => "BAND";

        public override string                BitwiseOr  => "BOR";

        public override string                BitwiseNot => "BNOT";

        public override string                BitwiseXor => "BXOR";


        string m_pass;

        public PathItem                      Path { get; set; }
        public override string               Name
        {
            // Renaming goes through NewName on the current path, so the result depends on the
            // folder already held in Path.
            get => Path.Name(); set { Path = Path.NewName(value); }
        }
        public string                        Password
        {
            get => m_pass; set { m_pass = value.ValidString(""); }
        }

        public override void         Clear()
        {
            Path     = PathItem.Empty;
            Password = "";
        }

        protected override void      OnFromString(string connectionString)
        {
            // The base builder reads the same keys as the OLE DB one, also where OLE DB is missing.
            var csb = new DbConnectionStringBuilder { ConnectionString = connectionString };

            // The result of TryGetValue is ignored: a missing key leaves the out value null, and
            // the conversion through Any decides the resulting path.
            csb.TryGetValue("Data Source", out object source);
            Path = (PathItem)(string)new Any(source);

            csb.TryGetValue(Param(OleDbParams.DatabasePassword), out object password);
            Password = (string)new Any(password);
        }

        public override Database     Clone()
        {
            return new DatabaseJet(this);
        }

        public override bool         IsSet => Path.IsSet;

        /// <summary>
        /// Returns empty text when no path is set or when the builder throws, so callers must read
        /// an empty result as no usable connection.
        /// </summary>
        string ToString(OleDbMode mode)
        {
            if(!IsSet)
                return "";

            try
            {
                // The base builder writes the same text as the OLE DB one, also where OLE DB is
                // missing.
                var csb = new DbConnectionStringBuilder();

                csb.Add("Provider", Param(OleDbParams.Provider));
                csb.Add("Data Source", (string)Path);

                csb.Add(Param(OleDbParams.DatabaseLockingMode), (int)OleDbLockingMode.RowLevel);
                // The password and encrypt keys are added together, so a database with a password
                // is also requested encrypted. With no password neither key appears.
                if(!Password.IsNullOrEmpty())
                {
                    csb.Add(Param(OleDbParams.DatabasePassword), Password);
                    csb.Add(Param(OleDbParams.EncryptDatabase), true);
                }

                csb.Add(Param(OleDbParams.EngineType), 5);   // Jet 4.0
                // The mode's EnumString text, for example "Share Deny None", becomes the value of
                // the Mode key.
                csb.Add(Param(OleDbParams.Mode), EnumStringAttribute.FirstStringOf(mode));

                return csb.ConnectionString;
            }
            catch
            {
                return "";
            }
        }

        protected override string    OnToString(DataAccess access)
        {
            // Any access other than Read maps to Share Deny None, which lets several connections
            // open the file for writing.
            return ToString(access != DataAccess.Read ? OleDbMode.ShareDenyNone : OleDbMode.Read);
        }

        public override string       Description
        {
            get { return IsSet ? $"Jet: '{Path}'" : "Non impostato"; }
        }

        protected override void      OnLoadFromConfig(IConfigSection section)
        {
            Path     = (PathItem)(string)section.GetValue("Path");
            Password = (string)  section.GetValue("Password");
        }

        protected override void      OnSaveToConfig(IConfigSection section)
        {
            section.SetValue("Path",           Path,     DataEncrypt.Default);
            section.SetValue("Password", Password, DataEncrypt.Default);
        }

        public override DbConnection NewDbConnection(string connectionString = null)
        {
            return new System.Data.OleDb.OleDbConnection(connectionString);
        }

        public override DbCommand NewDbCommand(string commandText = null, DbConnection conn = null)
        {
            return new System.Data.OleDb.OleDbCommand(commandText, conn as System.Data.OleDb.OleDbConnection);
        }

        public override DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null)
        {
            return new System.Data.OleDb.OleDbDataAdapter(commandText, conn as System.Data.OleDb.OleDbConnection);
        }

        public override RecordsetUpdater NewRecordsetUpdater(string selectCommand = null)
        {
            return new RecordsetUpdaterJet(this, selectCommand);
        }

        public override DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read)
        {
            return new DatabaseManagerJet(this, access);
        }

        /// <summary>
        /// Releases the pooled OLE DB objects, then forces a garbage collection so wrappers that
        /// are no longer referenced are finalized.
        /// </summary>
        public override void          ReleasePool()
        {
            System.Data.OleDb.OleDbConnection.ReleaseObjectPool();
            GC.Collect();
        }

        protected override bool      OnCheckExists()
        {
            return Path.FileExists();
        }

        protected override void      OnCreate()
        {
            Catalog xcat = null;
            try
            {
                xcat = new Catalog();

                // The parent folder is created before Catalog.Create, which builds the file inside
                // it.
                Path.CreateParentDirectory();

                xcat.Create(ToString(OleDbMode.ShareExclusive));
            }
            finally
            {
                // The catalog's active connection is closed before the COM object is released,
                // which ends the exclusive hold on the new file.
                if(xcat != null)
                {
                    (xcat.ActiveConnection as Connection)?.Close();
                    xcat.ReleaseCOMIfValid();
                }
            }
        }

        protected override void      OnRepair()
        {
            var pathold = Path;
            // The temporary copy sits beside the database with a tmp extension, for example
            // data\app.mdb gives data\app.tmp.
            var pathnew = pathold.NewExtension("tmp");
            try
            {
                // A leftover temporary file from an interrupted run is deleted first, so the
                // compaction can write a fresh file.
                pathnew.DeleteFile(true);

                var conn_old = ToString(OleDbMode.ShareExclusive);
                // The settings match the source, password and encryption included, with only Data
                // Source changed, so the compacted copy keeps the same protection.
                var conn_new = new System.Data.OleDb.OleDbConnectionStringBuilder(conn_old) { DataSource = (string)pathnew }.ConnectionString;

                var engine = new JetEngine();
                engine.CompactDatabase(conn_old, conn_new);
                engine.ReleaseCOMIfValid();

                const string ArhiveDatabaseFormat = "{0}_{1:yyyy_MM_dd}";

                // Name(false) gives the name without its extension, so app.mdb yields app_
                // followed by the current date in year_month_day form.
                var arhivename = string.Format(ArhiveDatabaseFormat, pathold.Name(false), DateTime.Now);
                var arhivepath = pathold.Parent().Append(arhivename);

                var arhivepath_bak = arhivepath.NewExtension("bak");

                int arhivenum = 0;
                // If that .bak already exists, the loop tries the suffixes _1, _2 and so on.
                // Repeated repairs on one day therefore never overwrite an earlier archive.
                while(arhivepath_bak.FileExists())
                    arhivepath_bak = (arhivepath = pathold.Parent().Append($"{arhivename}_{++arhivenum}")).NewExtension("bak");

                //rinomina database 'vecchio'...
                pathold.MoveFileTo(arhivepath_bak);
                //...e il nuovo diventa quello corretto
                pathnew.MoveFileTo(Path);
            }
            finally { pathnew.DeleteFile(true); }//elimina eventuale database temporaneo se il processo si è interrotto
        }

        protected override void      OnDrop()
        {
            Path.DeleteFile();
        }

        protected override float     OnGetSize()
        {
            // Converts bytes to megabytes: a 3,145,728-byte file returns 3.0.
            return (Path.GetFileSize()) / (1024f * 1024f);
        }
        #endregion
    }
}
