/*
 * Binds a Rowset table to a database query. Settings such as Source, SourceParams, Filter, Sort,
 * Access and the paging and loading flags can only be set while the recordset is closed. Open
 * copies them into the protected fields, builds the SELECT, fills the table schema and, unless
 * SkipLoad is set, calls Reload to read rows through a DbDataReader. When PageSize is positive,
 * Reload first scans the id column with a nested sequential Recordset to choose one page of ids,
 * then selects only those rows. In Sequential mode the reader stays open and each MoveNext
 * replaces the table contents with the next row. RecordsetColumn wraps one row of a provider
 * schema table, and RecordsetException carries a code, a number and error entries from which it
 * builds its message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using ValroVex.Data;

//=============================================================================

namespace ValroVex.DB
{
    public class Recordset: Data.Rowset
    {
        /// <summary>
        /// Database passed to the constructor. It is kept across opens and given to OnInitDatabase
        /// at each Open; Dispose clears it.
        /// </summary>
        private Database m_database;
        /// <summary>
        /// Database in use while open. IsOpen is defined by this being non-null; Open sets it and
        /// Close clears it.
        /// </summary>
        private Database m_db;
        /// <summary>
        /// Values set through the public properties while closed. Open copies them into the
        /// protected fields below.
        /// </summary>
        private string m_openSource;
        private string m_openParams;
        private string m_openFilter;
        private string m_openSort;

        /// <summary>
        /// Settings captured at Open. Reload, GetSourceCount and _GetSourceKeys use these, not the
        /// public properties, so the current query stays fixed until the next Open.
        /// </summary>
        protected string m_source;
        protected string m_sourceParams;
        protected string m_filter;
        protected string m_sort;

        /// <summary>
        /// InitParams calls Close before assigning anything, so the guarded setters accept the
        /// initial values.
        /// </summary>
        public Recordset(Database database, string source = null)
        {
            m_database = database;
            InitParams(source);
        }

        /// <summary>
        /// Runs only on the first dispose. It closes the recordset and resets the settings before
        /// the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                InitParams();
                m_database = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Counts the rows a query returns by wrapping it in SELECT COUNT(1) over a derived table.
        /// It returns 0 for an empty source, and 0 when any step throws, after reporting the
        /// exception through Fault.Catch.
        /// </summary>
        public static int GetRecordCount(Database database, string source, string filter = null)
        {
            source = source.ValidString("");
            if (source.Length == 0) return 0;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (Database.DebugLog) Fault.DebugInit(default(Any));
                    // An ORDER BY is cut only when it comes after the last ')'. For example,
                    // "SELECT a FROM t ORDER BY a" is cut to "SELECT a FROM t", but an ORDER BY
                    // inside a parenthesized subquery is kept. Ordering does not change a count.
                    int orderByIndex = source.LastIndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase);
                    int closeIndex = source.LastIndexOf(')');
                    if (orderByIndex >= 0 && orderByIndex > closeIndex) source = source.Substring(0, orderByIndex);
                    // Turns the source into a select of all columns with the optional filter
                    // applied, before it is wrapped by the count query.
                    if (source.Length > 0) source = Data.QuerySelect.SimpleAllColumns(source, filter);
                    int result = 0;
                    if (source.Length > 0)
                    {
                        using (Fault.ActionThrow())
                        {
                            using (var dc = new DatabaseConnection(database, DataAccess.Read))
                            {
                                source = $"SELECT COUNT(1) FROM ({source}) AS CountTable";
                                result = (int)dc.ExecuteScalar(source, -1);
                            }
                        }
                    }
                    if (Database.DebugLog) Fault.DebugMethod(result, source);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return 0;
            }
        }

        /// <summary>
        /// Kept only as a pass-through to RecordsetSchema.Read with the same arguments.
        /// </summary>
        [Obsolete("Usare RecordsetSchema.Read()")]
        public static RecordsetSchema GetSchema(Database database, string source, string filter = null)
        {
            return RecordsetSchema.Read(database, source, filter);
        }

        public bool IsOpen
        {
            get { return m_db != null; }
        }

        /// <summary>
        /// Set from Open's row argument. While true, Open rejects more than one row, and ForAppend,
        /// SkipLoad, PreloadCount, Sequential and paging all read as off.
        /// </summary>
        public bool IsOpenRow { get; private set; }

        /// <summary>
        /// Called before any step that needs m_db or the Updater, so a closed recordset fails with
        /// NotOpen rather than a null reference.
        /// </summary>
        protected void _IsNotOpenException()
        {
            if (!IsOpen) throw new RecordsetException(RecordsetExceptionCode.NotOpen);
        }

        /// <summary>
        /// Guards every setter that must not change an open recordset. It returns true only when
        /// the recordset is not disposed and is closed. When open, it reports ClosedOnlyParam with
        /// the property name and returns false, so the setter leaves the value unchanged. After
        /// dispose it returns false without reporting anything.
        /// </summary>
        internal protected bool _ClosedOnlyException(params Any[] values)
        {
            if (IsDisposed) return false;
            bool open = IsOpen;
            if (open) Fault.Catch(new RecordsetException(RecordsetExceptionCode.ClosedOnlyParam), values);
            return !open;
        }

        // base.property

        public override string IdColumn
        { 
            get { return base.IdColumn; }
            // Column roles can be changed only while closed; an assignment on an open recordset is
            // reported and ignored.
            set { if (_ClosedOnlyException(nameof(IdColumn))) base.IdColumn = value; }
        }

        public override string ParentIdColumn
        { 
            get { return base.ParentIdColumn; }
            set { if (_ClosedOnlyException(nameof(ParentIdColumn))) base.ParentIdColumn = value; }
        }

        public override string DescColumn
        { 
            get { return base.DescColumn; }
            set { if (_ClosedOnlyException(nameof(DescColumn))) base.DescColumn = value; }
        }

        // open property

        public string Source
        {
            // Reads as a trimmed string, or "" when unset. The setter stores the raw value.
            get { return m_openSource.ValidTrimmedString(""); }
            set { if (_ClosedOnlyException(nameof(Source))) m_openSource = value; }
        }

        public string SourceParams
        {
            get { return m_openParams.ValidTrimmedString(""); }
            set { if (_ClosedOnlyException(nameof(SourceParams))) m_openParams = value; }
        }

        public string Filter
        {
            get { return m_openFilter.ValidTrimmedString(""); }
            set { if (_ClosedOnlyException(nameof(Filter))) m_openFilter = value; }
        }

        public string Sort
        {
            get { return m_openSort.ValidTrimmedString(""); }
            set { if (_ClosedOnlyException(nameof(Sort))) m_openSort = value; } 
        }

        protected DataAccess m_access;
        /// <summary>
        /// Updatable makes Open create an Updater and leave the table writable; any other value
        /// opens the table read-only.
        /// </summary>
        public DataAccess Access
        {
            get { return m_access; }
            set { if (_ClosedOnlyException(nameof(Access))) m_access = value; }
        }

        protected bool m_forAppend;
        /// <summary>
        /// When true, Reload loads nothing and OnUpdate empties the table after each update, so the
        /// table holds only rows waiting to be added. It reads as false in open-row mode.
        /// </summary>
        public bool ForAppend
        { 
            get { return !IsOpenRow && m_forAppend; }
            set { if (_ClosedOnlyException(nameof(ForAppend))) m_forAppend = value; }
        }
        protected bool m_skipLoad;
        /// <summary>
        /// When true, Open builds the schema but skips Reload, leaving the table empty. It is
        /// ignored in open-row or append mode.
        /// </summary>
        public bool SkipLoad
        {
            get { return !IsOpenRow && !ForAppend && m_skipLoad; }
            set { if (_ClosedOnlyException(nameof(SkipLoad))) m_skipLoad = value; }
        }
        protected bool m_preloadCount;
        /// <summary>
        /// When true, Reload installs DRCount, so Count reports the query's total from a COUNT
        /// query while the reader is open, rather than the rows loaded so far.
        /// </summary>
        public bool PreloadCount
        {
            get { return !IsOpenRow && !ForAppend && m_preloadCount; }
            set { if (_ClosedOnlyException(nameof(PreloadCount))) m_preloadCount = value; }
        }
        protected bool m_sequential;
        /// <summary>
        /// When true, Reload leaves the reader open instead of loading everything. Each MoveNext
        /// then holds just one row, and moving back, to Last or to EOF throws.
        /// </summary>
        public bool Sequential
        { 
            get { return !IsOpenRow && !ForAppend && m_sequential; }
            set { if (_ClosedOnlyException(nameof(Sequential))) m_sequential = value; }
        }

        protected RecordsetPageIndexBy m_pageIndexBy;
        /// <summary>
        /// Page makes PageIndex count pages; Row makes it count rows.
        /// </summary>
        public RecordsetPageIndexBy PageIndexBy
        {
            get { return m_pageIndexBy; }
            set { if (_ClosedOnlyException(nameof(PageIndexBy))) m_pageIndexBy = value; }
        }
        protected int m_pageIndex;
        /// <summary>
        /// Negative values read as 0. Reload overwrites the stored value with the page index it
        /// actually loaded.
        /// </summary>
        public int PageIndex
        {
            get { return IsOpenRow || ForAppend || m_pageIndex <= 0 ? 0 : m_pageIndex; }
            set { if (_ClosedOnlyException(nameof(PageIndex))) m_pageIndex = value; }
        }
        protected int m_pageSize;
        /// <summary>
        /// A value of 0 or less disables paging, and Reload then reads the whole query.
        /// </summary>
        public int PageSize
        {
            get { return IsOpenRow || ForAppend || m_pageSize <= 0 ? 0 : m_pageSize; }
            set { if (_ClosedOnlyException(nameof(PageSize))) m_pageSize = value; }
        }
        protected Any m_pageWithId;
        /// <summary>
        /// When set, Reload loads the page that contains this id, searching from PageIndex onward.
        /// If the id is not found, no rows are loaded.
        /// </summary>
        public Any PageWithId
        {
            get { return IsOpenRow || ForAppend ? Any.Null : m_pageWithId; }
            set { if (_ClosedOnlyException(nameof(PageWithId))) m_pageWithId = value; }
        }

        /// <summary>
        /// Calls Close first so the guarded setters below take effect. ForAppend and the column
        /// roles are not reset here.
        /// </summary>
        private void InitParams(string source = null)
        {
            Close();
            Source = source;
            SourceParams = null;
            Filter = null;
            Sort = null;
            Access = DataAccess.Read;
            SkipLoad = false;
            PreloadCount = false;
            Sequential = false;
            PageIndexBy = RecordsetPageIndexBy.Page;
            PageIndex = 0;
            PageSize = 0;
            PageWithId = Any.Null;
        }

        /// <summary>
        /// Hook that lets a subclass replace the database before Open checks it and takes its
        /// clone.
        /// </summary>
        protected virtual Database OnInitDatabase(Database database)
        {
            return database;
        }

        public Database Database
        {
            // Returns a clone of the database in use while open, and null when closed.
            get { return IsOpen ? m_db.Clone() : null; }
        }

        public string OpenSelect { get; private set; }

        public RecordsetUpdater Updater { get; private set; }

        /// <summary>
        /// The setter is ignored: read-only state follows Access and is set by Open and Close
        /// through base.IsReadOnly.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set { }
        }

        //--- Read ---

        private void BeginRead()
        {
            // Any previous reader is ended first, and the table is emptied. The query in
            // m_drselect then runs on its own read connection, which stays open until
            // TerminateRead.
            TerminateRead();
            Table.Clear();
            m_drdc = new DatabaseConnection(m_db, DataAccess.Read);
            m_drdc.Open();
            m_drc = m_drdc.NewDbCommand(m_drselect);
            m_dr = m_drc.ExecuteReader();
            // Marks the preloaded count as not yet computed, so Count calls DRCount once for this
            // read.
            m_drcount = -1;
            // Calls base.OnMove directly to reset the position; the override would start BeginRead
            // again when Sequential is set.
            base.OnMove(Data.RowsetMove.BOF);
        }

        private bool ReadNext()
        {
            bool result = false;
            DataRow row = null;
            try
            {
                // Row events stay off while a fetched row is added; the finally block turns them
                // back on even if the read fails.
                RowEvents = false;
                if (Sequential) Table.Clear();
                if (m_dr.Read())
                {
                    row = NewRow();
                    for (int i = 0; i < m_dr.FieldCount; i++)
                    {
                        // Copies fields by ordinal, so the reader's columns must come in the same
                        // order as the table columns built by FillSchema in Open.
                        row[i] = m_dr[i];
                    }
                    Add(row);
                    // Marks the loaded row as unchanged so the Updater does not treat it as a new
                    // row.
                    row.AcceptChanges();
                    result = true;
                }
                return result;
            }
            catch
            {
                // A row added before the failure is deleted, so no half-filled row remains, and
                // the exception is rethrown.
                row?.Delete();
                throw;
            }
            finally { RowEvents = true; }
        }

        private void TerminateRead()
        {
            if (m_dr != null)
            {
                // When the result has rows, the command is cancelled before the reader is
                // disposed, so closing need not read through the remaining rows.
                if (m_dr.HasRows) m_drc.Cancel();
                Any.DisposeAndNull(ref m_dr);
            }
            m_drc = null;
            Any.DisposeAndNull(ref m_drdc);
        }

        /// <summary>
        /// Cached DRCount result for the current read, where -1 means not yet computed.
        /// </summary>
        private int m_drcount;
        /// <summary>
        /// Cached total from GetSourceCount. Close sets it to -1, meaning stale.
        /// </summary>
        private int m_sourceCount;
        [ThreadStatic]
        private static int s_nested;

        /// <summary>
        /// Counts all rows of the captured source and filter, ignoring paging, and caches the
        /// result until refresh is true. If the count fails while open, the cache becomes 0. If the
        /// recordset is closed, the NotOpen exception is reported and the cached value, -1 after
        /// Close, is returned.
        /// </summary>
        public int GetSourceCount(bool refresh = false)
        {
            if ((m_sourceCount < 0) | refresh)
            {
                try
                {
                    using (Fault.ActionThrow())
                    {
                        _IsNotOpenException();
                        m_sourceCount = GetRecordCount(m_db, m_source, m_filter);
                    }
                }
                catch (Exception ex)
                {
                    if (IsOpen) m_sourceCount = 0; // table deleted
                    Fault.Catch(ex);
                }
            }
            return m_sourceCount;
        }

        public override int Count
        {
            get
            {
                // While a reader is open and DRCount gives a positive total, that total is
                // returned instead of the rows loaded so far. A missing delegate or a result of 0
                // falls back to the table's row count.
                int result = base.Count;
                if (m_dr != null)
                {
                    if (m_drcount < 0)
                    {
                        m_drcount = DRCount?.Invoke() ?? 0;
                    }
                    if (m_drcount > 0) return m_drcount;
                }
                return result;
            }
        }

        /// <summary>
        /// Reads the key definitions of the captured source from its table schema. It returns null
        /// when closed or on any error.
        /// </summary>
        protected TableKeyCollection _GetSourceKeys()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    _IsNotOpenException();
                    using (var dbman = m_db.NewDatabaseManager(DataAccess.Read))
                        return dbman.GetTableSchema(m_source, SchemaElements.TableKeys).Keys;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return null;
            }
        }

        //--- Reload ---
        protected virtual void OnLoading(Threading.TaskControl tc) { }

        protected virtual void OnLoaded(Threading.TaskControl tc) { }

        public bool Reload()
        {
            // A disposed recordset returns false. An appending recordset returns true without
            // loading any rows.
            if (IsDisposed) return false;
            if (ForAppend) return true; // Recordset in accodamento
            try
            {
                using (Fault.ActionThrow())
                using (var tc = new Threading.TaskControl(null))
                {
                    _IsNotOpenException();

                    OnLoading(tc);

                    // Cleared so that Count, used during the paging scan and the read, does not
                    // use a total from a previous load.
                    DRCount = null; // disabilita prima del select

                    // ATTENZIONE:
                    // 1. PageWithId annulla PageIndex
                    // 2. PageIndex espresso in pagine (non record, salvo PageIndexBy==Row)
                    int pageSize = PageSize;
                    if (pageSize > 0)
                    {
                        // Starts as the condition that selects no rows, so a page with no matching
                        // ids loads an empty table.
                        string queryFilter = QueryCondition.ForNoRows;
                        DataColumn idCol = IdentityColumn;
                        string idCol_name = idCol?.ColumnName;
                        if (idCol == null) throw new ValroVex.Data.RowsetException(ValroVex.Data.RowsetExceptionCode.MissingIdColumn);
                        var qp = new Data.QueryParam();
                        var qparams = new ParamCollection();
                        // Nested recordset that reads only the id column of the same source,
                        // filter and sort, one row at a time, to find the ids of the wanted page.
                        using (var rs = new Recordset(m_db))
                        {
                            tc.Begin("Identificazione record");
                            rs.Source = m_source;
                            rs.SourceParams = idCol_name;
                            rs.Filter = m_filter;
                            rs.Sort = m_sort; // ordine del filtro
                            rs.Sequential = true;
                            rs.Open(null, false);
                            bool isPageIndexByPage = PageIndexBy == RecordsetPageIndexBy.Page;
                            int fromIndex = PageIndex;
                            // PageIndex counts pages unless PageIndexBy is Row. Example:
                            // pageSize 20, PageIndex 3 gives fromIndex 60.
                            if (isPageIndexByPage) fromIndex *= pageSize;
                            int rsIndex = 0;
                            Any pageWithId = PageWithId;
                            bool idFound = pageWithId.IsNull;
                            int idPageIndex = 0;
                            // Collects at most pageSize ids starting at row fromIndex. With
                            // pageSize 3, by page, and the target id at row 4: rows 0 and 1 are
                            // collected, row 2 fills the page without the target so the list is
                            // cleared, then rows 3, 4 and 5 are kept, and idPageIndex becomes 3.
                            while ((qparams.Count < pageSize) && rs.MoveNext() && tc.Success)
                            {
                                if (rsIndex >= fromIndex)
                                {
                                    Any id = rs.Row.GetValue(0);
                                    if (!idFound) idFound = id.Equals(pageWithId);
                                    // By page, a page that ends without the target is discarded,
                                    // so the next page starts on a page boundary. By row, ids are
                                    // discarded until the target itself, which then becomes the
                                    // first row of the page.
                                    if (!idFound && (!isPageIndexByPage || (qparams.Count == (pageSize - 1))))
                                    {
                                        qparams.Clear();
                                    }
                                    else
                                    {
                                        if (qparams.Count == 0) idPageIndex = rsIndex; // primo id selezionato
                                        // Each id is converted to the id column's type and stored
                                        // as the text of a query parameter for the IN list.
                                        qp.SetDataValue(id);
                                        qp.ConvertDataValueTo(idCol.DataType);
                                        qparams.Add(qp.ToString());
                                    }
                                }
                                tc.Update(++rsIndex);
                            }
                            if (!idFound)
                            {
                                qparams.Clear();
                            }
                            else
                            {
                                // Stores where the loaded page starts. In the example above, 3 / 3
                                // gives page 1. With no PageWithId, page-based paging keeps
                                // PageIndex, or gives 0 when fromIndex is past the last row.
                                if (isPageIndexByPage) idPageIndex /= pageSize;
                                m_pageIndex = idPageIndex;
                            }
                            if (qparams.Count > 0)
                                queryFilter = new QueryCondition
                                    ().SetColumn(idCol_name, QueryOperator.In, qparams.ToString());
                        }

                        // Sorgente con sola chiave
                        m_drselect = Data.QuerySelect.Simple(m_sourceParams, m_source, queryFilter, m_sort);
                        // The preloaded total counts only the rows of the chosen page, because it
                        // uses the id filter rather than the user filter.
                        if (PreloadCount) DRCount = () => GetRecordCount(m_db, m_source, queryFilter);
                    }
                    else
                    {
                        m_drselect = OpenSelect;
                        // Without paging, the total is the cached count of the whole source.
                        if (PreloadCount) DRCount = () => GetSourceCount();
                    }

                    if (tc.Begin("Lettura record"))
                    {
                        BeginRead();
                        // In sequential mode the reader is left open here, and rows arrive through
                        // OnMove.
                        if (!Sequential)
                        {
                            try
                            {
                                Table.BeginLoadData();
                                // While the reader is open, Count can use DRCount, so the progress
                                // total is the full result when a preload is set.
                                tc.Begin(Count); // N/A
                                do
                                {
                                }
                                while (ReadNext() && tc.Update(Table.Rows.Count));
                            }
                            finally
                            {
                                Table.EndLoadData();
                                TerminateRead(); // dopo EndLoadData()
                            }
                        }
                    }

                    OnLoaded(tc);

                    tc.CanceledException();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failed load leaves an empty table rather than a partial one, and returns
                // false.
                Table.Clear();
                Fault.Catch(ex);
                return false;
            }
        }

        //--- Open ---

        protected virtual void OnOpening(Threading.TaskControl tc) { }

        protected virtual void OnOpen(Threading.TaskControl tc) { }

        public bool Open(string source = null, bool row = false)
        {
            if (IsDisposed) return false;

            // Records the depth before this call; the finally block puts it back, even when Open
            // fails.
            var nested = s_nested++;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (Database.DebugLog) Fault.DebugInit(nested > 0 ? $"+{nested}" : null);
                
                    using (var tc = new Threading.TaskControl("Apertura recordset"))
                    {
                        // Ends any previous session first, so the settings and table schema below
                        // start fresh.
                        Close();

                        m_db = OnInitDatabase(m_database);
                        m_db.IsNotSetException();
                        m_db = m_db.Clone(); // dopo OnInitDatabase

                        IsOpenRow = row;
                        // A blank or null source argument falls back to the Source property. The
                        // result is captured in m_source.
                        m_source = source = source.ValidTrimmedString(Source);
                        m_sourceParams = SourceParams;
                        m_filter = Filter;
                        m_sort = Sort;

                        // Runs after the settings are captured and before the SELECT is built, so
                        // a subclass can adjust the protected m_ fields used to build the query.
                        OnOpening(tc);

                        OpenSelect = source = Data.QuerySelect.Simple(m_sourceParams, m_source, m_filter, m_sort);
                        if (OpenSelect.Length == 0) throw new RecordsetException(RecordsetExceptionCode.MissingSelect);

                        // Only an Updatable recordset gets an Updater and a writable table.
                        // Otherwise the read connection is only tested.
                        if (m_access == DataAccess.Updatable)
                        {
                            Updater = m_db.NewRecordsetUpdater(OpenSelect);
                            Updater.Open();
                            base.IsReadOnly = false;
                        }
                        else
                        {
                            m_db.TryConnection(DataAccess.Read);
                        }

                        using (var dc = new DatabaseConnection(m_db, DataAccess.Read))
                        {
                            dc.Open();
                            // Loads columns only, with no rows, so the table's structure matches
                            // OpenSelect before any data is read.
                            using (var dbda = dc.NewDbDataAdapter(OpenSelect))
                                dbda.FillSchema(Table, System.Data.SchemaType.Mapped);

                            if (Table.TableName.IsNullOrEmpty()) Table.TableName = "Unknown";
                            // Clears any row filter left on the default view from earlier use of
                            // the table.
                            Table.DefaultView.RowFilter = null; // disabilita SelectFilter precedente
                            foreach (DataColumn column in Table.Columns)
                            {
                                // Columns accept nulls so rows can be read or created without
                                // every value. They are read-only unless the recordset was opened
                                // updatable.
                                column.AllowDBNull = true;
                                column.ReadOnly = IsReadOnly;
                            }
                        }
                        // The identity column is handed to the Updater as an Auto key only when
                        // the table is writable, which is also the only case in which an Updater
                        // exists.
                        DataColumn identCol = IdentityColumn;
                        if ((identCol != null) && (!IsReadOnly))
                            Updater.SetKey(RecordsetUpdaterKey.Auto, identCol.ColumnName);

                        tc.CanceledException();

                        if (!SkipLoad)
                        {
                            // Loading runs under tc.Override, so its progress and cancellation
                            // belong to this Open.
                            using (tc.Override())
                                Reload();
                            if (IsOpenRow)
                            {
                                // Open-row mode accepts zero or one row; more than one throws
                                // TooManyRows, and one row becomes current.
                                if (Count > 1) throw new Data.RowsetException(Data.RowsetExceptionCode.TooManyRows);
                                MoveFirst();
                            }
                        }

                        OnOpen(tc);

                        tc.CanceledException();
                    }
                    if (Database.DebugLog) Fault.DebugMethod(Count, OpenSelect);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // On failure the recordset is closed and the exception is reported with the select
                // text, if it was built, before returning false.
                Close();
                Fault.Catch(ex, source);
                return false;
            }
            finally
            {
                s_nested = nested;
            }
        }

        public bool OpenRow(string source = null)
        {
            return Open(source, true);
        }

        /// <summary>
        /// A null condition returns false without touching the recordset. Otherwise it closes first
        /// so the Filter setter is accepted, replaces any earlier filter with the condition, and
        /// opens.
        /// </summary>
        private bool OpenBy(QueryCondition condition, string source = null, bool row = false)
        {
            if (IsDisposed || condition == null) return false;
            Close();
            Filter = condition;
            return Open(source, row);
        }

        public bool OpenByParentId(Any parent, string source = null)
        {
            return OpenBy(ParentIdIs(QueryOperator.Equal, parent), source);
        }

        public bool OpenByDesc(string desc, string source = null)
        {
            return OpenBy(DescIs(QueryOperator.Like, desc), source);
        }

        public bool OpenRowById(Any id, string source = null)
        {
            return OpenBy(IdIs(QueryOperator.Equal, id), source, true);
        }

        public bool OpenRowByGuid(Guid guid, string source = null)
        {
            return OpenBy(GuidIs(QueryOperator.Equal, guid), source, true);
        }

        public bool OpenRowByName(string name, string source = null)
        {
            return OpenBy(NameIs(QueryOperator.Equal, name), source, true);
        }

        /// <summary>
        /// Only an open recordset changes behavior; a closed one passes every move straight to the
        /// base class.
        /// </summary>
        protected override bool OnMove(Data.RowsetMove position)
        {
            if (IsOpen)
            {
                switch (position)
                {
                    case Data.RowsetMove.BOF:
                        // Moving to BOF after reading has begun reruns the query from the start.
                        if (Sequential && !IsBOF) BeginRead();
                        break;
                    case Data.RowsetMove.Next:
                        if (Sequential)
                        {
                            // Replaces the table contents with the next reader row and resets to
                            // BOF; the base Next then lands on that row. When the reader is
                            // exhausted, the table is empty and Next reaches the end.
                            ReadNext();
                            base.OnMove(Data.RowsetMove.BOF);
                        }
                        break;
                    case Data.RowsetMove.Previous:
                    case Data.RowsetMove.Last:
                    case Data.RowsetMove.EOF:
                        // A forward-only reader cannot go back or jump to the end, so these moves
                        // throw in sequential mode.
                        if (Sequential) throw new RecordsetException(RecordsetExceptionCode.NotValidIfSequential);
                        break;
                }
            }
            return base.OnMove(position);
        }

        protected override void OnRowCreating(DataTableNewRowEventArgs e)
        {
            DataColumn identCol = IdentityColumn;
            // Each new row starts with a null identity value, whatever default the schema column
            // carries.
            if (identCol != null) e.Row.SetValue(identCol, Any.Null);
            base.OnRowCreating(e);
        }

        protected override void OnBeginUpdates()
        {
            base.OnBeginUpdates();
            // The Updater exists only on an open, updatable recordset; its connection stays open
            // from here until OnEndUpdates.
            _IsNotOpenException(); // necessario per Updater
            Updater.ConnectionOpen();
        }

        protected override void OnUpdate()
        {
            _IsNotOpenException(); // necessario per Updater
            Updater.Update(Table);
            // In append mode, rows already written are removed, so the next update sends only rows
            // added after it.
            if (ForAppend) Table.Clear();
        }

        protected override void OnEndUpdates()
        {
            // Only a writable recordset has an Updater whose connection must be closed.
            if (!IsReadOnly) Updater.ConnectionClose();
            base.OnEndUpdates();
        }

        /// <summary>
        /// Reader state owned between BeginRead and TerminateRead: its connection, command and
        /// reader, the select text it runs, and an optional provider of the total for Count.
        /// </summary>
        private DatabaseConnection m_drdc;
        private DbCommand m_drc;
        private DbDataReader m_dr;
        private string m_drselect;
        private Func<int> DRCount;

        //--- Close ---
        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Ends the session. OnClose runs first, while the Updater and reader are still present.
        /// Then the Updater, the reader and the layout are released. With leaveData, the table's
        /// rows and columns are kept. In every case the recordset becomes read-only and not open,
        /// so the guarded setters work again.
        /// </summary>
        public void Close(bool leaveData = false)
        {
            if (IsDisposed) return;
            Fault.Try(OnClose);
            if (Updater != null)
            {
                Updater.Dispose();
                Updater = null;
            }
            TerminateRead();
            if (HasLayout) Layout.Clear();
            if (!leaveData)
            {
                Table.Reset();
                Table.TableName = null;
            }
            m_sourceCount = -1;
            IsOpenRow = false;
            base.IsReadOnly = true;
            OpenSelect = "";
            m_db = null;
        }
    }

    //-------------------------------------------------------------------------

    public sealed class RecordsetColumn
    {
        /// <summary>
        /// Copies one row of a provider schema table into typed properties. A missing column or a
        /// null row gives an empty value, so AllowDBNull then defaults to true and ColumnOrdinal to
        /// -1.
        /// </summary>
        internal RecordsetColumn(DataRow row)
        {
            AllowDBNull = GetValue(row, SchemaTableColumn.AllowDBNull, true);
            BaseColumnName = (string)GetValue(row, SchemaTableColumn.BaseColumnName);
            BaseSchemaName = (string)GetValue(row, SchemaTableColumn.BaseSchemaName);
            BaseTableName = (string)GetValue(row, SchemaTableColumn.BaseTableName);
            ColumnName = (string)GetValue(row, SchemaTableColumn.ColumnName);
            ColumnOrdinal = GetValue(row, SchemaTableColumn.ColumnOrdinal, -1);
            ColumnSize = (int)GetValue(row, SchemaTableColumn.ColumnSize);
            DataType = (Type)GetValue(row, SchemaTableColumn.DataType);
            // Read by literal name because the standard schema column constants used for the other
            // fields do not include it.
            DataTypeName = (string)GetValue(row, "DataTypeName");
            IsAliased = (bool)GetValue(row, SchemaTableColumn.IsAliased);
            IsExpression = (bool)GetValue(row, SchemaTableColumn.IsExpression);
            IsKey = (bool)GetValue(row, SchemaTableColumn.IsKey);
            IsLong = (bool)GetValue(row, SchemaTableColumn.IsLong);
            IsUnique = (bool)GetValue(row, SchemaTableColumn.IsUnique);
            NonVersionedProviderType = GetValue(row, SchemaTableColumn.NonVersionedProviderType);
            byte number = (byte)(short)GetValue(row, SchemaTableColumn.NumericPrecision);
            // A stored 0xFF reads as 0; any other value is kept, so a precision of 10 stays 10.
            NumericPrecision = number != 0xFF ? number : (byte)0;
            number = (byte)(short)GetValue(row, SchemaTableColumn.NumericScale);
            NumericScale = number != 0xFF ? number : (byte)0;
            ProviderType = GetValue(row, SchemaTableColumn.ProviderType);
            AutoIncrementSeed = (int)GetValue(row, SchemaTableOptionalColumn.AutoIncrementSeed);
            AutoIncrementStep = (int)GetValue(row, SchemaTableOptionalColumn.AutoIncrementStep);
            BaseCatalogName = (string)GetValue(row, SchemaTableOptionalColumn.BaseCatalogName);
            BaseColumnNamespace = (string)GetValue(row, SchemaTableOptionalColumn.BaseColumnNamespace);
            BaseServerName = (string)GetValue(row, SchemaTableOptionalColumn.BaseServerName);
            BaseTableNamespace = (string)GetValue(row, SchemaTableOptionalColumn.BaseTableNamespace);
            ColumnMapping = (string)GetValue(row, SchemaTableOptionalColumn.ColumnMapping);
            DefaultValue = GetValue(row, SchemaTableOptionalColumn.DefaultValue).ToInvariant();
            Expression = (string)GetValue(row, SchemaTableOptionalColumn.Expression);
            IsAutoIncrement = (bool)GetValue(row, SchemaTableOptionalColumn.IsAutoIncrement);
            IsHidden = (bool)GetValue(row, SchemaTableOptionalColumn.IsHidden);
            IsReadOnly = (bool)GetValue(row, SchemaTableOptionalColumn.IsReadOnly);
            IsRowVersion = (bool)GetValue(row, SchemaTableOptionalColumn.IsRowVersion);
            ProviderSpecificDataType = GetValue(row, SchemaTableOptionalColumn.ProviderSpecificDataType);
        }

        private static Any GetValue(DataRow row, string name)
        {
            // Returns an empty Any when the row is null or lacks the column, instead of throwing.
            return new Any(row?.Table.Columns.Contains(name) ?? false ? row[name] : null);
        }

        private static T GetValue<T>(DataRow row, string name, T defValue)
        {
            return GetValue(row, name).To(defValue);
        }

        public bool AllowDBNull { get; private set; }
        public string BaseColumnName { get; private set; }
        public string BaseSchemaName { get; private set; }
        public string BaseTableName { get; private set; }
        public string ColumnName { get; private set; }
        public int ColumnOrdinal { get; private set; }
        public int ColumnSize { get; private set; }
        public Type DataType { get; private set; }
        public string DataTypeName { get; private set; }
        public bool IsAliased { get; private set; }
        public bool IsExpression { get; private set; }
        public bool IsKey { get; private set; }
        public bool IsLong { get; private set; }
        public bool IsUnique { get; private set; }
        public Any NonVersionedProviderType { get; private set; }
        public byte NumericPrecision { get; private set; }
        public byte NumericScale { get; private set; }
        public Any ProviderType { get; private set; }
        public int AutoIncrementSeed { get; private set; }
        public int AutoIncrementStep { get; private set; }
        public string BaseCatalogName { get; private set; }
        public string BaseColumnNamespace { get; private set; }
        public string BaseServerName { get; private set; }
        public string BaseTableNamespace { get; private set; }
        public string ColumnMapping { get; private set; }
        public Any DefaultValue { get; private set; }
        public string Expression { get; private set; }
        public bool IsAutoIncrement { get; private set; }
        public bool IsHidden { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool IsRowVersion { get; private set; }
        public Any ProviderSpecificDataType { get; private set; }
    }

    //-------------------------------------------------------------------------

    public sealed class RecordsetExceptionError
    {
        /// <summary>
        /// A null description becomes "".
        /// </summary>
        public RecordsetExceptionError(int number, string description)
        {
            Number = number;
            Description = description.ValidString("");
        }

        public int Number { get; }
        public string Description { get; }
    }

    //-------------------------------------------------------------------------

    [SmartAssembly.Attributes.DoNotObfuscateType]
    [SmartAssembly.Attributes.DoNotObfuscate]
    [Serializable]
    public sealed class RecordsetException: Exception
    {
        /// <summary>
        /// Serialization keys for Code and Number. Errors are not serialized, so a deserialized
        /// exception has an empty Errors array.
        /// </summary>
        private const string s_code = nameof(RecordsetExceptionCode);
        private const string s_number = "RecordsetExceptionNumber";

        public RecordsetException(RecordsetExceptionCode code = RecordsetExceptionCode.Undefined,
            int number = 0, RecordsetExceptionError[] errors = null, Exception innerException = null)
            : base(null, innerException)
        {
            Code = code;
            Number = number;
            Errors = errors ?? new RecordsetExceptionError[] { };
        }

        private RecordsetException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Restores Code and Number from the keys written by GetObjectData.
            Code = (RecordsetExceptionCode)info.GetInt32(s_code);
            Number = info.GetInt32(s_number);
            Errors = new RecordsetExceptionError[] { };
        }

        public RecordsetException(Exception innerException)
            : base(null, innerException)
        {
            Code = RecordsetExceptionCode.Undefined;
            Number = 0;
            Errors = new RecordsetExceptionError[] { };
        }

        public RecordsetExceptionCode Code { get; }
        public int Number { get; }
        public RecordsetExceptionError[] Errors { get; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(s_code, Code);
            info.AddValue(s_number, Number);
        }

        public override string Message => GetMessage();

        /// <summary>
        /// Builds the code's enum string, then appends ": " and a detail when one exists. The
        /// detail is the updater state text for NotSelfUpdatable or the inner message for
        /// DbException. Each error number is written as eight hex digits, so 255 gives 0x000000FF.
        /// The error list is put in parentheses after that detail, or used alone when there is no
        /// other detail.
        /// </summary>
        private string GetMessage()
        {
            var sdesc = "";
            switch (Code)
            {
                case RecordsetExceptionCode.NotSelfUpdatable:
                    sdesc = EnumStringAttribute.FirstStringOf((RecordsetUpdaterState)Number, null);
                    break;
                case RecordsetExceptionCode.DbException:
                    var innerException = InnerException;
                    if (innerException != null) sdesc = innerException.Message;
                    break;
            }
            var serrs = new ParamCollection(", ");
            foreach (var error in Errors) serrs.Add(string.Format("0x{0:X08}", error.Number));
            if (serrs.Count > 0) sdesc = sdesc.Length > 0 ? $"{sdesc} ({serrs})" : (string)serrs;
            var result = EnumStringAttribute.FirstStringOf(Code, null);
            if (sdesc.Length > 0) result += ": " + sdesc;
            return result;
        }
    }
}
