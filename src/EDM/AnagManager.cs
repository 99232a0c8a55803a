/*
 * Moves registry ("anagrafica") data between storage forms. It imports records from an XML file or
 * from the older FISCO tables into the Anag tables, and it exports and reimports the default
 * system tables listed in s_sTables as XML files named TABELLE_BASE_NN_Table.xml. The COM entry
 * points wrap each call in ComCore.FaultCheck and either build a fresh AnagManager or run the
 * static table methods inside a Job shown by a JobForm. Instance methods share the m_rs* recordset
 * fields: AnagSaveInit runs before the AnagSave loop, and Dispose calls AnagSaveEnd once at the
 * end. s_sTables is read as a two-column array, with the table name at [i, 0] and the optional
 * unique-field name at [i, 1].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Forms;
using ValroVex.OS;
using ValroVex.Threading;
using System.Management;
using ValroVex.Interop;

namespace ValroVex.EDM
{
    internal sealed partial class AnagManager : IDisposable, IComAnagManager
    {
        /// <summary>
        /// Set by the first Dispose call so that AnagSaveEnd runs at most once, however many times
        /// the instance is disposed.
        /// </summary>
        private bool disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit path (disposing == true) calls AnagSaveEnd, because it touches other
        /// managed objects. GC.SuppressFinalize in Dispose() then skips any finalization pass for
        /// this object.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                AnagSaveEnd();
            }

            disposed = true;
        }
        /// <summary>
        /// Builds a separate manager with CaptiSync set to true and runs the import on it. The
        /// COM-facing instance's recordset fields are never touched, and the temporary manager is
        /// disposed (running AnagSaveEnd) before the result is returned.
        /// </summary>
        bool IComAnagManager.AnagImport2Capti(string sXml)
        {
            using (ComCore.FaultCheck())
                using (var mgr = new AnagManager(EDMConfig.Current) { CaptiSync = true })
                    return mgr.AnagImportToCapti(sXml);
        }

        /// <summary>
        /// Runs the migration on a throwaway manager bound to the current configuration, so all its
        /// recordset state is released by the using block.
        /// </summary>
        bool IComAnagManager.AnagMigrate()
        {
            using (ComCore.FaultCheck())
                using (var mgr = new AnagManager(EDMConfig.Current))
                    return mgr.AnagFromOld();
        }

        /// <summary>
        /// The name is matched with a case-sensitive == against column 0 of s_sTables. If nothing
        /// matches, no database is opened and false is returned. The file index is the row position
        /// plus one in two digits, so row 2 named X writes TABELLE_BASE_03_X.xml in sDir.
        /// </summary>
        bool IComAnagManager.ExportDefaultTable(string sTable, string sDir)
        {
            bool bSuccess = false;
            using (ComCore.FaultCheck())
            {
                // GetUpperBound(0) is the last row index, so the <= comparison covers every table
                // row.
                for (int i = 0; i <= s_sTables.GetUpperBound(0); i++)
                {
                    if (s_sTables[i, 0] == sTable)
                    {
                        Database db = EDMConfig.Current.GetDatabase();
                        var piDir = new PathItem(sDir);
                        var piXmlFile = piDir.Append(string.Format("TABELLE_BASE_{0:D2}_{1}.xml", i + 1, s_sTables[i, 0]));
                        bSuccess = ExportSysTable(db, sTable, piXmlFile);
                        break;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Runs the static InitDefaultTables(bool) as a job with a progress form. The bool returned
        /// by Job.Start is handed back to the COM caller.
        /// </summary>
        bool IComAnagManager.InitDefaultTables(bool bRefresh)
        {
            using (ComCore.FaultCheck())
            {
                using (var jImport = new Job("ImportSys"))
                {
                    using (var form = new JobForm(JobFormCanceling.Suspend))
                    {
                        jImport.Title = "Importazione tabelle predefinite...";
                        jImport.Manager = form;
                        return jImport.Start(() => InitDefaultTables(bRefresh));
                    }
                }
            }
        }
        /// <summary>
        /// Unlike ExportDefaultTable, the table name is resolved inside RefreshSystemTable with a
        /// case-insensitive comparison. An unknown name therefore yields false from inside the job.
        /// </summary>
        bool IComAnagManager.RefreshDefaultTable(string sTable, bool bRefresh)
        {
            using (ComCore.FaultCheck())
            {
                using (var jImport = new Job("ImportSys"))
                {
                    using (var form = new JobForm(JobFormCanceling.Suspend))
                    {
                        jImport.Title = "Aggiornamento tabella " + sTable + "...";
                        jImport.Manager = form;
                        return jImport.Start(() => RefreshSystemTable(sTable, bRefresh));
                    }
                }
            }
        }

        /// <summary>
        /// These four methods turn an enum member into the Guid declared through EnumGuidAttribute.
        /// Guid.ToString() gives the 36-character hyphenated lowercase form.
        /// </summary>
        string IComAnagManager.GetGuidFromProc(Procedure proc)
        {
            return EnumGuidAttribute.GuidOf(proc).ToString();
        }

        string IComAnagManager.GetGuidFromInd(IndirizzoRuolo ind)
        {
            return EnumGuidAttribute.GuidOf(ind).ToString();
        }

        string IComAnagManager.GetGuidFromRole(AnagraficaRuolo role)
        {
            return EnumGuidAttribute.GuidOf(role).ToString();
        }

        string IComAnagManager.GetGuidFromRFisc(RegimeFiscale rfisc)
        {
            return EnumGuidAttribute.GuidOf(rfisc).ToString();
        }

        /// <summary>
        /// Delegates the whole user migration to AnagUsers.Migrate with the current configuration.
        /// </summary>
        bool IComAnagManager.UsersMigrate()
        {
            return AnagUsers.Migrate(EDMConfig.Current);
        }

        /// <summary>
        /// The field initializer has already set m_cfg to EDMConfig.Current, so a null cfg keeps
        /// that default. A non-null cfg replaces it, which a readonly field allows only here.
        /// CaptiDbName starts as "CaptiClient" and can be changed through its setter.
        /// </summary>
        public AnagManager(EDMConfig cfg = null)
        {
            if (cfg != null)
                m_cfg = cfg;
            this.Stats = StatsInit();
            this.CaptiDbName = "CaptiClient";
        }

        /// <summary>
        /// The COM import path sets this to true on the manager it creates.
        /// </summary>
        public bool CaptiSync { get; set; }
        public string CaptiDbName { get; set; }

        /// <summary>
        /// Readonly, so after construction every instance method works against this one
        /// configuration.
        /// </summary>
        private readonly EDMConfig m_cfg = EDMConfig.Current;
        private const string REPLACE_CHARS = "LMNPQRSTUV";
        private int m_nIDIta;
        /// <summary>
        /// These recordset caches start null. AnagFromOld reads m_rsAnagRuoli, m_rsAnagCod and
        /// m_rsAnagCore only after calling AnagSaveInit, so that call has to come first.
        /// </summary>
        private Anag01Anagrafica m_rsAnagCore = null;
        private AnagAnagraficaext m_rsAnagExt = null;
        private AnagAttivita m_rsAnagAtt = null;
        private Recordset m_rsAnagAttCod = null;
        private AnagIndirizzi m_rsAnagInd = null;
        private AnagProccodici m_rsAnagCod = null;
        private AnagEmail m_rsAnagEmail = null;
        private Anag02Comuni m_rsAnagComuni = null;
        private Anag03Cap m_rsAnagCap = null;
        private Anag04Province m_rsAnagProvince = null;
        private Anag07Nazioni m_rsAnagNazioni = null;
        private AnagAnagruoli m_rsAnagRuoli = null;
        private AnagAnagcp m_rsAnagCp = null;
        private AnagCondpagamento m_rsCondPag = null;
        private AnagNaturagiuridica m_rsNatGiuridica = null;
        private AnagRegimefiscale m_rsRegFisc = null;
        private AnagLiquidazione m_rsLiq = null;
        private Recordset m_rsAnagCpCod = null;
        private MailBlockeddomain m_rsBlackList = null;
        private readonly Guid GUID_ITA = Guid.Parse("2857835b-b176-4ee0-b357-02f0125c16bb");
        /// <summary>
        /// Assigned by the using statement in AnagFromOld, so the recordset is disposed when that
        /// block exits even though the field keeps the reference.
        /// </summary>
        private Recordset m_rsIntermediariOld = null;
        /// <summary>
        /// Trims and then uppercases with the current culture, so "  via roma " becomes "VIA ROMA".
        /// A null argument throws because Trim is called on it.
        /// </summary>
        private readonly Func<string, string> _trimUp = (string str) => str.Trim().ToUpper();
        /// <summary>
        /// Uppercase street-type words and abbreviations, some written with a dot or apostrophe
        /// (for example "P.ZZA", "CA'"). Entries are compared as stored, so callers must normalize
        /// case first.
        /// </summary>
        private readonly string[] m_sStrada = new string[] {
    "AVENIDA",
    "AVENUE",
    "BASTIONE",
    "BASTIONI",
    "BELVEDERE",
    "BORGO",
    "BOULEVARD",
    "C.SO",
    "CA'",
    "CALATA",
    "CALLE",
    "CONTRADA",
    "CORSO",
    "L.GO",
    "LARGO",
    "LUNGO",
    "LUNGARNO",
    "LUNGOLAGO",
    "LUNGOMARE",
    "LUNGOTEVERE",
    "MOLO",
    "P.LE",
    "P.ZA",
    "P.ZZA",
    "PIAZZA",
    "PIAZZALE",
    "PIAZZETTA",
    "PRA",
    "RIONE",
    "RIVIERA",
    "ROUTE",
    "RUA",
    "RUE",
    "SALITA",
    "SCALA",
    "SCALI",
    "SCALO",
    "SPIAGGIA",
    "STR.",
    "STRADA",
    "STRADELLA",
    "STRADELLO",
    "STRADONE",
    "STRASSE",
    "STREET",
    "TRAVERSA",
    "V.",
    "V.LE",
    "VIA",
    "VIALE",
    "VICOLO",
    "VIOTTOLO"
  };

        /// <summary>
        /// Connection and recordsets for the Capti database, kept apart from the main registry
        /// recordsets.
        /// </summary>
        private DatabaseSql m_dbCapti = null;
        private Recordset m_rsCapti = null;
        private Recordset m_rsCaptiNazione = null;
        /// <summary>
        /// Keys use the default string comparer, so lookups are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, LocalitaInfo> m_localita = new Dictionary<string, LocalitaInfo>();
        private List<IndirizzoGen> m_indirizzi = new List<IndirizzoGen>();

        /// <summary>
        /// Get-only, so the rowset built by StatsInit in the constructor is the one instance used
        /// for the manager's lifetime.
        /// </summary>
        public Rowset Stats { get; }

        /// <summary>
        /// Static counterparts of the COM GUID getters that return a Guid rather than a string.
        /// </summary>
        public static Guid TipoRuoloGuid(AnagTipoRuolo tipoRuolo)
        {
            return EnumGuidAttribute.GuidOf(tipoRuolo);
        }
        public static Guid RuoloGuid(AnagraficaRuolo ruolo)
        {
            return EnumGuidAttribute.GuidOf(ruolo);
        }

        /// <summary>
        /// Runs an import from an XML file as a cancellable job. AnagImportXml first yields the
        /// parsed rows. Unless the job was cancelled during parsing, AnagSaveInit prepares saving
        /// and each row goes through AnagSave. Any exception is shown to the user through
        /// Fault.CatchAndMessage, and the method then returns false.
        /// </summary>
        public bool AnagFromFile(PathItem piFile)
        {
            bool bSuccess = false;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var jImport = new Job())
                    {
                        using (var form = new JobForm(JobFormCanceling.DoNotSuspend) { CancelMessage = "Annullare l'operazione?" })
                        {
                            jImport.Title = "Importazione anagrafiche da file XML";
                            jImport.IsCancellable = true;

                            jImport.Manager = form;
                            bSuccess = jImport.Start(() =>
                            {
                                Rowset rsContr = AnagImportXml(piFile);

                                if (!jImport.Canceled)
                                {
                                    using (var task = new TaskControl("Salvataggio anagrafiche"))
                                    {
                                        // The progress range runs from 0 to the row count, and
                                        // each Update passes the index of the row about to be
                                        // saved.
                                        task.Begin(0, rsContr.Count);
                                        AnagSaveInit();
                                        for (int i = 0; i < rsContr.Count; i++)
                                        {
                                            // The label is updated before the cancel check, so
                                            // after a cancel the last label names a row that was
                                            // not saved. Rows saved before the cancel stay saved.
                                            task.Update(i, "Aggiornamento \"" + rsContr[i].GetValue("Alias") + "\"...");                                       
                                            if (jImport.Canceled) break;
                                            AnagSave(rsContr[i], false);
                                        }
                                        task.Complete();
                                    }
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Fault.CatchAndMessage(eX);
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes a whole table to XML with its schema, so ImportSysTable can rebuild the columns
        /// and read the table name back from the file. The rows are copied into a separate
        /// DataTable, so dropping a column does not alter the open recordset. Errors only reach the
        /// debug log, and the result is false.
        /// </summary>
        public static bool ExportSysTable(Database db, string sTab, PathItem piXmlFile)
        {
            bool bSuccess = false;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var rs = new Recordset(db))
                    {
                        rs.Open(sTab);
                        DataTable dt = rs.Table.Copy();
                        // A single auto-increment key column is dropped from the export, so
                        // identity values from this database never reach the file. Other key
                        // shapes are exported unchanged.
                        if (dt.PrimaryKey.Length == 1 && dt.PrimaryKey[0].AutoIncrement)
                        {
                            string sIdRec = dt.PrimaryKey[0].ColumnName;
                            // The primary key must be cleared first, because DataTable refuses to
                            // remove a column that belongs to the primary-key constraint.
                            dt.PrimaryKey = null;
                            dt.Columns.Remove(sIdRec);
                        }

                        dt.WriteXml(piXmlFile, XmlWriteMode.WriteSchema);
                        bSuccess = true;
                    }
                }
            }
            catch (System.Exception eX)
            {
                Fault.CatchAndDebug(eX);
            }
            return bSuccess;
        }

        /// <summary>
        /// Loads an XML table into the database table of the same name. If the target is empty,
        /// every row is bulk-copied. Otherwise each file row is matched to an existing row and
        /// either added as new or, when bRefresh is true, used to overwrite that row. Failures are
        /// logged with the table name and give false.
        /// </summary>
        public static bool ImportSysTable(Database db, PathItem piXmlFile, bool bRefresh, string sFldUnique = "")
        {
            bool bSuccess = false;
            string sTable = "";
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var table = new DataTable())
                    {
                        // The destination table name comes from the schema inside the file, not
                        // from the file name. If ReadXml throws, sTable is still "" when the catch
                        // block logs it.
                        table.ReadXml(piXmlFile.ToString());
                        sTable = table.TableName;
                        using (var task = new TaskControl())
                        {
                            string sIdRec = "";
                            // The id column is chosen in this order: the identity column, then a
                            // single-column primary key, then the caller's sFldUnique. If none
                            // applies, sIdRec stays empty.
                            DataColumn colID = table.GetIdentityColumn();
                            if (colID != null)
                            {
                                sIdRec = colID.ColumnName;
                            }
                            else
                            {
                                DataColumn[] pk = table.PrimaryKey;
                                if (pk.Length == 1)
                                {
                                    colID = pk[0];
                                    sIdRec = colID.ColumnName;
                                }
                                else if (sFldUnique.Length > 0)
                                {
                                    sIdRec = sFldUnique;
                                    using (var rsTest = new Recordset(db))
                                    {
                                        // Counts the values of sIdRec that occur more than once.
                                        // The delete query removes every row holding such a value,
                                        // not only the extra copies: rows with values A, A, B lose
                                        // both A rows and keep B.
                                        string isDouble = "select count(*) from (select " + sIdRec + " as ID, count(*) as ID_COUNT from " + sTable + " group by " + sIdRec + " having count(" + sIdRec + ") > 1) TMP";
                                        string delDouble = "delete from " + sTable + " where " + sIdRec + " in (select ID from (select " + sIdRec + " as ID, count(*) as ID_COUNT from " + sTable + " group by " + sIdRec + " having count(" + sIdRec + ") > 1) TMP)";

                                        rsTest.Open(isDouble, true);
                                        // count(*) comes back as an int, so the cast holds. The
                                        // loop runs the count again after each delete and stops
                                        // once no repeated value is left.
                                        while ((int)rsTest.Row.GetValue(0) != 0)
                                        {
                                            db.Execute(delDouble, DataAccess.Updatable, -1);
                                            rsTest.Open(isDouble, true);
                                        }
                                    }
                                }
                            }

                            using (var rs = new Recordset(db) { Access = DataAccess.Updatable, IdColumn = sIdRec })
                            {
                                bSuccess = rs.Open(sTable);
                                if (bSuccess)
                                {
                                    // Rows already in the database table, independent of the rows
                                    // in the file.
                                    int rows = rs.GetSourceCount();
                                    // When the table has a GUID column, it becomes the recordset's
                                    // key, so SelectRowByGuid below can find rows by that value.
                                    var flagGuid = rs.Columns.Contains("GUID");
                                    if (flagGuid)
                                    {
                                        rs.GuidColumn = "GUID";
                                        rs.Table.PrimaryKey = new DataColumn[] { rs.Table.Columns["GUID"] };
                                    }

                                    if (rows == 0)
                                    {
                                        // On an empty table the whole file goes in through
                                        // SqlBulkCopy under a table lock, with no timeout. Columns
                                        // are mapped by name, so column order in the file does not
                                        // matter. The method returns straight away, skipping the
                                        // per-row loop and rs.Update.
                                        using (var bulkCopy = new System.Data.SqlClient.SqlBulkCopy(db.ToString(), System.Data.SqlClient.SqlBulkCopyOptions.TableLock) { BulkCopyTimeout = 0 })
                                        {
                                            bulkCopy.DestinationTableName = sTable;
                                            foreach (System.Data.DataColumn col in table.Columns)
                                            {
                                                bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                                            }

                                            bulkCopy.WriteToServer(table);
                                        }
                                        return bSuccess;
                                    }

                                    task.Begin(table.Rows.Count);
                                    var key = rs.PrimaryKey;

                                    DataColumn[] uKey = null;
                                    var usedKey = false;
                                    // Only the first unique key reported by the table schema is
                                    // used. Its column names are resolved against the recordset's
                                    // columns.
                                    foreach (TableKey pk in db.NewDatabaseManager(DataAccess.Read).GetTableSchema(sTable, SchemaElements.TableKeys).Keys)
                                    {
                                        if (pk.Type == TableKeyType.Unique)
                                        {
                                            List<DataColumn> list = new List<DataColumn>();
                                            foreach (TableKeyColumn col in pk.Columns)
                                            {
                                                list.Add(rs.Columns[col.Name]);
                                            }
                                            uKey = list.ToArray();
                                            usedKey = true;
                                            break;
                                        }
                                    }

                                    // Each file row is matched against the target using the first
                                    // rule that applies: the GUID column, then the unique key,
                                    // then the identity column, then the recordset's primary key.
                                    for (int i = 0; i < table.Rows.Count; i++)
                                    {
                                        task.Update(i);
                                        DataRow row = table.Rows[i];
                                        DataRow target = null;
                                        if (flagGuid)
                                        {
                                            target = rs.SelectRowByGuid(row[rs.GuidColumn].To<Guid>());
                                        }
                                        else if (usedKey)
                                        {
                                            // Builds an AND of equality conditions, one per
                                            // unique-key column, using the file row's values.
                                            var q = new QueryExpression();
                                            var c = new QueryCondition();
                                            foreach (System.Data.DataColumn col in uKey)
                                            {
                                                c.SetColumn(col.ColumnName, QueryOperator.Equal, new Any(row.GetValue(col.ColumnName)));
                                                q.And(new QueryCondition(c));
                                            }
                                            target = rs.SelectRow((string)q);
                                        }
                                        else if (rs.IdentityColumn != null)
                                        {
                                            Any id = new Any(row.GetValue(rs.IdentityColumn.ColumnName));
                                            target = rs.SelectRowById(id);
                                        }
                                        else
                                        {
                                            var q = new QueryExpression();
                                            var c = new QueryCondition();
                                            foreach (System.Data.DataColumn col in key)
                                            {
                                                c.SetColumn(col.ColumnName, QueryOperator.Equal, new Any(row.GetValue(col.ColumnName)));
                                                q.And(new QueryCondition(c));
                                            }
                                            target = rs.SelectRow((string)q);
                                        }
                                        // No match means a new row: every column present in the
                                        // file is copied by name, then the row is queued with Add.
                                        if (target == null)
                                        {
                                            target = rs.NewRow();
                                            foreach (System.Data.DataColumn col in row.Table.Columns)
                                            {
                                                target.SetValue(col.ColumnName, row.GetValue(col));
                                            }
                                            rs.Add(target);
                                        }
                                        else
                                        {
                                            // When refreshing, a column is overwritten only if the
                                            // file has it, it is not read-only, and it is not part
                                            // of the unique key used for matching. With key Code
                                            // and column Descr, only Descr changes.
                                            if (bRefresh)
                                            {
                                                foreach (System.Data.DataColumn col in rs.Columns)
                                                {
                                                    bool conti = table.Columns.Contains(col.ColumnName);
                                                    if (conti) conti = !col.ReadOnly;
                                                    if (conti) conti = !(usedKey && ArrayExtensions.Contains(uKey, col));
                                                    if (conti)
                                                    {
                                                        int l = table.Columns[col.ColumnName].Ordinal;
                                                        target[col] = row[l];
                                                    }
                                                }
                                            }
                                        }
                                        // Cancellation is checked after the current row is
                                        // handled. rs.Update below still saves every row handled
                                        // before the break.
                                        if (task.Canceled) break;
                                    }
                                    task.Update(table.Rows.Count);
                                    // All queued inserts and changes are written in this one
                                    // Update, and its result becomes the method's result.
                                    bSuccess = rs.Update();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Fault.CatchAndDebug(eX, sTable);
            }
            return bSuccess;
        }

        /// <summary>
        /// Exports every table in s_sTables to piDir. It uses the configured database when the
        /// configuration exists and falls back to the Sql database otherwise. If neither is
        /// available, nothing is written and false is returned.
        /// </summary>
        public static bool ExportDefaultTables(PathItem piDir)
        {
            bool bSuccess = false;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var task = new TaskControl())
                    {
                        task.Begin("Esportazione tabelle predefinite...");
                        var db = EDMConfig.Current.Exists ? EDMConfig.Current.GetDatabase() : EDMConfig.Current.Sql;
                        if (db != null)
                        {
                            for (int i = 0; i <= s_sTables.GetUpperBound(0); i++)
                            {
                                using (task.Override("Esportazione tabella " + s_sTables[i, 0] + "..."))
                                {
                                    var piXmlFile = piDir.Append(string.Format("TABELLE_BASE_{0:D2}_{1}.xml", i + 1, s_sTables[i, 0]));
                                    // bSuccess is overwritten on every pass, so the returned value
                                    // is the result of the last table attempted.
                                    bSuccess = ExportSysTable(db, s_sTables[i, 0], piXmlFile);
                                    Fault.DebugWrite(piXmlFile);
                                }
                                if (task.Canceled) break;
                            }
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Fault.CatchAndDebug(eX);
            }
            return bSuccess;
        }

        public static bool InitDefaultTables(bool bRefresh)
        {
            return InitDefaultTables(bRefresh, null);
        }
        /// <summary>
        /// Imports every default table from the Tabelle folder under EDMCore.SharedDataPath, into
        /// db or into the configured database when db is null. ImportSysTable catches its own
        /// errors, so one failing table does not stop the loop. The returned value is the last
        /// table's result.
        /// </summary>
        public static bool InitDefaultTables(bool bRefresh, Database db)
        {
            bool bSuccess = false;

            var oldTimeout = Database.CommandsTimeout;
            // The command timeout is a static setting shared by all database work. It is set to 0
            // for the long imports and restored in finally, even after an exception.
            Database.CommandsTimeout = 0;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (TaskControl task = new TaskControl())
                    {
                        task.Begin("Importazione tabelle predefinite...");
                        if (db == null) db = EDMConfig.Current.GetDatabase();
                        for (int i = 0; i <= s_sTables.GetUpperBound(0); i++)
                        {
                            using (task.Override("Importazione tabella " + s_sTables[i, 0] + "..."))
                            {
                                var piFile = EDMCore.SharedDataPath;
                                piFile = piFile.Append("Tabelle");
                                var piXmlFile = piFile.Append(string.Format("TABELLE_BASE_{0:D2}_{1}.xml", i + 1, s_sTables[i, 0]));
                                bSuccess = AnagManager.ImportSysTable(db, piXmlFile, bRefresh, s_sTables[i, 1]);
                            }
                            if (task.Canceled) break;
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Fault.CatchAndDebug(eX);
            }
            finally
            {
                Database.CommandsTimeout = oldTimeout;
            }
            return bSuccess;
        }
        /// <summary>
        /// Re-imports one default table, found by a case-insensitive name match, from its numbered
        /// file under SharedDataPath\Tabelle. bRefresh defaults to true here, so existing rows are
        /// overwritten. A name not in s_sTables leaves bSuccess false.
        /// </summary>
        public static bool RefreshSystemTable(string sTable, bool bRefresh = true)
        {
            bool bSuccess = false;

            var oldTimeout = Database.CommandsTimeout;
            Database.CommandsTimeout = 0;
            try
            {
                using (Fault.ActionThrow())
                {
                    using (TaskControl task = new TaskControl())
                    {
                        for (int i = 0; i <= s_sTables.GetUpperBound(0); i++)
                        {
                            if (sTable.CompareNoCaseTo(s_sTables[i, 0]) == 0)
                            {
                                task.Begin("Aggiornamento tabella " + sTable + "...");
                                var piFile = EDMCore.SharedDataPath;
                                piFile = piFile.Append("Tabelle");
                                var piXmlFile = piFile.Append(string.Format("TABELLE_BASE_{0:D2}_{1}.xml", i + 1, s_sTables[i, 0]));
                                task.Update("File " + piXmlFile.Name(true) + "...");
                                bSuccess = AnagManager.ImportSysTable(EDMConfig.Current.GetDatabase(), piXmlFile, bRefresh, s_sTables[i, 1]);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                // The full exception text goes to the debug log before Fault.Catch handles it.
                Fault.DebugWrite(eX.Format(ExceptionFormat.Full));
                Fault.Catch(eX);
            }
            finally
            {
                Database.CommandsTimeout = oldTimeout;
            }
            return bSuccess;
        }

        /// <summary>
        /// Migrates registry data from the FISCO tables. Triggers on every table are disabled
        /// first. Rows from AnagImportAM are saved, intermediary parent links and roles are
        /// rebuilt, and the four FISCO_BOLLI tables get their GUID_Anag filled. The finally block
        /// re-enables the triggers.
        /// </summary>
        public bool AnagFromOld()
        {
            bool bOk = false;
            Database db = m_cfg.GetDatabase();
            DatabaseConnection conn = new DatabaseConnection(db, DataAccess.Updatable);
            // Sets sGUIDColumn in sTable to the GUID of the Anag_01_Anagrafica row whose CodFisc
            // and PIva equal those of the FISCO_ANAGRAFICHE row with the same ContribuenteCodice.
            // Rows without such a match are left unchanged.
            void _IdAnagMigrate(String sTable, String sGUIDColumn)
            {
                string sSql = @"
update " + sTable + @"
set " + sGUIDColumn + @" = Anag_01_Anagrafica.[GUID]
from " + sTable + @"
inner join FISCO_ANAGRAFICHE on FISCO_ANAGRAFICHE.ContribuenteCodice = " + sTable + @".ContribuenteCodice
inner join Anag_01_Anagrafica on FISCO_ANAGRAFICHE.ContribuenteCodFisc = Anag_01_Anagrafica.CodFisc
and FISCO_ANAGRAFICHE.ContribuenteParIva = Anag_01_Anagrafica.PIva";
                conn.Execute(sSql);
            }
            try
            {
                using (Fault.ActionThrow())
                {
                    var rsContr = AnagImportAM();

                    using (TaskControl task = new TaskControl("Salvataggio anagrafiche"))
                    {
                        using (m_rsIntermediariOld = new Recordset(db))
                        {
                            using (var contrTable = new ValroVex.EDM.FiscoAnagrafiche(EDMConfig.Current))
                            {
                                task.Begin(0, rsContr.Count);
                                // Triggers are switched off on every table so the bulk of saves
                                // and updates below run without them. The finally block switches
                                // them back on, whether or not this line ran.
                                conn.Execute(@"sp_msforeachtable ""ALTER TABLE ? DISABLE TRIGGER all""");
                                // Old intermediary definitions, each joined to its own
                                // contribuente record through CodAnag = ContribuenteCodDitta.
                                var sSql = @"select FISCO_INTERMEDIARI.IDRec, FISCO_INTERMEDIARI.CodDIRED, FISCO_ANAGRAFICHE.ContribuenteCodice, FISCO_ANAGRAFICHE.ContribuenteDenominazione from FISCO_INTERMEDIARI inner join FISCO_ANAGRAFICHE on FISCO_INTERMEDIARI.CodAnag = FISCO_ANAGRAFICHE.ContribuenteCodDitta";
                                m_rsIntermediariOld.Open(sSql);

                                AnagSaveInit();
                                // A cancel only stops this save loop. The intermediary and bolli
                                // steps that follow still run.
                                for (int i = 0; i < rsContr.Count; i++)
                                {
                                    task.Update(i);                                    
                                    if (task.Canceled) break;
                                    AnagSave(rsContr[i], false);
                                }

                                if (!m_rsIntermediariOld.IsEmpty)
                                {
                                    // Procedure codes are looked up under the IntInt procedure,
                                    // and intermediary roles use the Intermediario role GUID.
                                    var calcCodGuid = EnumGuidAttribute.GuidOf(Procedure.IntInt);
                                    var guidRuoloInt = EnumGuidAttribute.GuidOf(AnagraficaRuolo.Intermediario);

                                    #region UTILITIES
                                    // Gives an anagrafica a top-level Intermediario role row, one
                                    // with no parent, unless such a row already exists among the
                                    // current rows. The new row is saved at once.
                                    void _addIntermediario(Guid guid)
                                    {
                                        using (Fault.ActionNone())
                                        {
                                            sSql = string.Format("{0} = '{1}' and {2} is null and {3} = '{4}'", AnagAnagruoli.Fields.GUID_Anag, guid, AnagAnagruoli.Fields.GUID_AnagPadre, AnagAnagruoli.Fields.GUID_Ruolo, guidRuoloInt);
                                            if (m_rsAnagRuoli.Select(sSql, null, DataViewRowState.CurrentRows).Length == 0)
                                            {
                                                AnagAnagruoliRecord recRuoli = m_rsAnagRuoli.NewRow();
                                                recRuoli.GUID_Anag = guid;
                                                recRuoli.GUID_Ruolo = guidRuoloInt;
                                                m_rsAnagRuoli.Add(recRuoli);
                                                bOk = m_rsAnagRuoli.Update();
                                            }
                                        }
                                    }
                                    #endregion
                                    task.Begin("Migrazione associazione anagrafiche-intermediari...");
                                    // coalesce maps a null CodTrasmInt to 0, so only records with
                                    // a real transmission code are read.
                                    contrTable.Filter = "coalesce(CodTrasmInt, 0) <> 0";
                                    contrTable.Open(null);
                                    task.Begin(0, contrTable.Count);
                                    foreach (FiscoAnagraficheRecord rec in contrTable)
                                    {
                                        // Finds the anagrafica whose IntInt procedure code equals
                                        // the record's CodTrasmInt. That anagrafica becomes the
                                        // parent intermediary. Without a match the record is
                                        // skipped.
                                        sSql = String.Format("{0} = {1} and {2} = '{3}'", AnagProccodici.Fields.Codice, rec.CodTrasmInt, AnagProccodici.Fields.GUID_Procedura, calcCodGuid);
                                        var recCod = m_rsAnagCod.Select(sSql, null, DataViewRowState.CurrentRows);
                                        if (recCod.Length == 0) continue;
                                        var guidParent = recCod[0].GUID_Anag;
                                        Anag01AnagraficaRecord recAnagInt;
                                        // If the contribuente's anagrafica is found, its
                                        // Intermediario role row is created with the parent or has
                                        // its parent replaced. The change is saved for each
                                        // record.
                                        if (AnagSelect(rec.Contribuente.ParIva, rec.Contribuente.CodFisc, rec.Contribuente.Denominazione, out recAnagInt))
                                        {
                                            sSql = String.Format("{0} = '{1}' and {2} = '{3}'", AnagAnagruoli.Fields.GUID_Anag, recAnagInt.GUID, AnagAnagruoli.Fields.GUID_Ruolo, guidRuoloInt);
                                            var recRuoli = m_rsAnagRuoli.SelectRow(sSql);
                                            if (recRuoli == null)
                                            {
                                                recRuoli = m_rsAnagRuoli.NewRow();
                                                recRuoli.GUID_Anag = recAnagInt.GUID;
                                                recRuoli.GUID_AnagPadre = guidParent;
                                                recRuoli.GUID_Ruolo = guidRuoloInt;
                                                m_rsAnagRuoli.Add(recRuoli);
                                            }
                                            else
                                            {
                                                recRuoli.GUID_AnagPadre = guidParent;
                                            }
                                            m_rsAnagRuoli.Update();
                                        }
                                    }
                                    contrTable.Close();
                                    task.Begin("Migrazione definizione intermediari...");
                                    contrTable.Filter = "";
                                    contrTable.Open(null);
                                    // Each old intermediary is traced to its contribuente by code,
                                    // then to anagrafica rows by CodFisc and PIva. One hit gets
                                    // the role. With several hits, the first whose Alias equals
                                    // the denominazione exactly gets it. Otherwise the
                                    // intermediary is skipped.
                                    foreach (DataRow dr in m_rsIntermediariOld)
                                    {
                                        sSql = string.Format("{0} = {1}", FiscoAnagrafiche.Fields.ContribuenteCodice, dr.GetValue("ContribuenteCodice"));
                                        var recInt = contrTable.Select(sSql, null, DataViewRowState.CurrentRows);
                                        if (recInt.Length == 0) continue;

                                        sSql = "CodFisc = '" + recInt[0].Contribuente.CodFisc + "' and PIva = '" + recInt[0].Contribuente.ParIva + "'";
                                        var _recAnagInt = m_rsAnagCore.Select(sSql, null, DataViewRowState.CurrentRows);
                                        var cnt = _recAnagInt.Length;
                                        if (cnt == 0) continue;

                                        if (cnt == 1)
                                        {
                                            _addIntermediario(_recAnagInt[0].GUID);
                                        }
                                        else
                                        {
                                            var _recAnagIntFiltered = _recAnagInt.Where(rec => rec.Alias == recInt[0].Contribuente.Denominazione).ToArray();
                                            if (_recAnagIntFiltered.Length == 0) continue;
                                            _addIntermediario(_recAnagIntFiltered[0].GUID);
                                        }
                                    }
                                    contrTable.Close();
                                }

                                // A fixed progress range of 4 steps, one for each bolli table.
                                task.Begin(0, 4, "Migrazione gestione bolli...");
                                task.Update(1);
                                _IdAnagMigrate("FISCO_BOLLI_CONTA", "GUID_Anag");
                                task.Update(2);
                                _IdAnagMigrate("FISCO_BOLLI_VERSAMENTI", "GUID_Anag");
                                task.Update(3);
                                _IdAnagMigrate("FISCO_BOLLI_MOVIMENTI", "GUID_Anag");
                                task.Update(4);
                                _IdAnagMigrate("FISCO_BOLLI_F23", "GUID_Anag");
                                task.Complete();

                                // Reached only when every step before it finished without an
                                // exception.
                                bOk = true;
                            }
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Fault.CatchAndDebug(eX);
            }
            finally
            {
                // command1 prints each table name before command2 re-enables all its triggers.
                conn.Execute(@"sp_msforeachtable @command1=""print '?'"", @command2=""ALTER TABLE ? ENABLE TRIGGER all""");
            }
            return bOk;
        }
    }
}
