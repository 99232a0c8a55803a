using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ValroVex.EDM
{
    /// <summary>
    /// Base for archive tables: checks that the table exists on open, falls back to read-only
    /// access without a licence, fills dictionary-linked columns when a value changes, and rebuilds
    /// each saved record's stored description.
    /// </summary>
    internal abstract class Archivio<TRecordset, TRecord> : EDMRecordset<TRecordset, TRecord>
        where TRecordset : Archivio<TRecordset, TRecord>
        where TRecord : ArchivioRecord<TRecordset, TRecord>, new()
    {
        #region Item

        protected DbElencoRecord m_info;

        #endregion

        #region Dizionari

        bool m_dizionari;
        Dictionary<string, ColumnDizionario> m_colsDiz;

        /// <summary>
        /// Columns are keyed by caption in upper case, so lookups ignore case; two columns whose
        /// captions differ only in case would collide in the map.
        /// </summary>
        string ColumnKey(DataColumn column)
        {
            return column.Caption.ToUpper();
        }

        /// <summary>
        /// Builds the column-to-dictionary map once per open; a null map means "not loaded yet", so
        /// any failure resets it to null and the next call retries.
        /// </summary>
        void InitColumnsDizionario()
        {
            if (IsDisposed || m_colsDiz != null) return;

            try
            {
                using (Fault.ActionThrow())
                {
                    using (var links = new DbDizionarioLink(Config))
                    {
                        _IsNotOpenException();

                        m_colsDiz = new Dictionary<string, ColumnDizionario>();

                        links.Sequential = true;
                        links.OpenByParentId(m_info.SysSeriale);

                        DbDizionarioRecord dizionario = null;

                        // Links are read in sequence and the dictionary is fetched again only when
                        // the id changes, so links sorted by dictionary cost one lookup per
                        // dictionary.
                        while (links.MoveNext())
                        {
                            var link = links.Row.Copy();

                            string id = link.IdDizionario;

                            if (dizionario == null || !id.EqualsNoCase(dizionario.Id))
                                dizionario = DbDizionario.GetItem(Config, id);

                            string col = link.Field.ValidTrimmedString("");
                            var column = Table.GetColumn(col);

                            // A link naming a missing column aborts the whole load rather than
                            // being skipped, so the map is never left partly filled.
                            if (column == null)
                                throw new InvalidOperationException(
                                    $"La colonna '{col}' agganciata al dizionario '{dizionario.Dizionario}' è inesistente");

                            // Add throws on a duplicate key, so two links on the same column also
                            // abort the load.
                            m_colsDiz.Add(ColumnKey(column), new ColumnDizionario(dizionario, link));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_colsDiz = null;
                Fault.Catch(e);
            }
        }

        public ColumnDizionario GetColumnDizionario(DataColumn column)
        {
            if (IsDisposed || column == null) return null;

            using (Fault.ActionNone())
            {
                InitColumnsDizionario();
                // A copy is returned so callers cannot change the shared map entry.
                return m_colsDiz != null && m_colsDiz.TryGetValue(ColumnKey(column), out var c) ? c.Copy() : null;
            }
        }

        public ColumnDizionario GetColumnDizionario(string column)
        {
            if (IsDisposed) return null;
            return GetColumnDizionario(Table.GetColumn(column));
        }

        /// <summary>
        /// Tracks per column whether a dictionary has already been applied during the current outer
        /// call, so the recursive updates below do not fill the same column twice.
        /// </summary>
        class CDState
        {
            public CDState(ColumnDizionario colDiz)
            {
                ColDiz = colDiz;
                Done = false;
            }

            public ColumnDizionario ColDiz { get; }
            public bool Done { get; set; }
        }

        protected class BaseLayout : RowsetLayout
        {
            public BaseLayout(Archivio<TRecordset, TRecord> source) : base(source) { }
            protected Archivio<TRecordset, TRecord> Source => (Archivio<TRecordset, TRecord>)Rowset;

            /// <summary>
            /// The layout file is per user under the profiles path, with the archive serial as the
            /// section name; load failures are ignored so a missing file just leaves defaults.
            /// </summary>
            protected override void OnInit()
            {
                if (Source.IsOpen)
                {
                    var path = Source.Config.DefaultPath(EDMDefaultPath.Profili);
                    path = path.Append(Source.User.FileId + "_Layout");
                    FilePath = path.NewExtension("xml");
                    Name = Source.Info.SysSeriale;
                    using (Fault.ActionNone()) 
                        Load();
                }
                else
                {
                    FilePath = PathItem.Empty;
                    Name = null;
                }
            }
        }

        int m_nested = 0;

        /// <summary>
        /// Fills columns linked to a dictionary from the matching entry. With no entry given, the
        /// entry is looked up from the column's current value. Setting a linked column recurses
        /// into this method for that column.
        /// </summary>
        public bool ApplyDizionario(IValuesStore values, DataColumn column, IDizionarioEntry entry = null)
        {
            // If the value is rejected the column is cleared to null instead, and no further
            // dictionary is applied from it.
            void _SetValue(string col, Any value)
            {
                using (Fault.ActionNone())
                {
                    if (values.SetValue(col, value))
                    {
                        ApplyDizionario(values, col, null);
                        return;
                    }
                    values.SetValue(col, null);
                }
            }

            if (IsDisposed) return false;

            bool done = false;
            // The depth counter is incremented before any check so the decrement in finally always
            // balances it, even when an argument check throws.
            m_nested++;

            try
            {
                using (Fault.ActionThrow())
                {
                    if (values == null) 
                        throw new ArgumentException("Collezione valori del record non specificata");

                    if (column == null)
                        throw new RowsetException(RowsetExceptionCode.MissingColumnName);

                    Fault.DebugInit(m_nested > 0 ? $"+{m_nested}" : null);

                    // Only the outermost call finds the state map null: it owns the map, creates
                    // it here and discards it in finally, so nested calls share one set of Done
                    // flags.
                    if (m_cdStates == null)
                    {
                        done = true;
                        m_nested = 0;

                        InitColumnsDizionario();

                        m_cdStates = new Dictionary<string, CDState>();
                        foreach (var kv in m_colsDiz)
                        {
                            m_cdStates.Add(kv.Key, new CDState(kv.Value));
                        }
                    }

                    if (m_cdStates.TryGetValue(ColumnKey(column), out var cds) && !cds.Done)
                    {
                        var dizionario = cds.ColDiz.Params;
                        var link = cds.ColDiz.Link;

                        bool manual = entry == null;
                        bool custom = dizionario.Type == DizionarioType.Custom;

                        string _valCol = column.Caption;
                        string _findCol = manual || custom ? link.FieldToFind.ValidTrimmedString(null) : null;
                        string _compValCol = custom ? link.FieldCompileVal.ValidTrimmedString(null) : null;
                        string _compDesCol = custom ? link.FieldCompileDes.ValidTrimmedString(null) : null;
                        // A custom dictionary with no find, value or description column is treated
                        // as a single-column lookup: the column holds the VALORE and receives the
                        // DESCRIZIONE.
                        bool _singleCol = custom && _findCol == null && _compValCol == null && _compDesCol == null;

                        if (manual)
                        {
                            if (_singleCol) _findCol = "VALORE";

                            var value = values.GetValue(_valCol);
                            if (_findCol != null && !value.IsNull)
                            {
                                var dizionarioData = dizionario.GetDizionario(true);
                                using (Fault.ActionNone())
                                {
                                    entry = dizionarioData.SelectEntryByColumn(_findCol, value);
                                }
                            }
                        }

                        if (entry != null)
                        {
                            if (custom)
                            {
                                cds.Done = true;

                                if (_singleCol)
                                {
                                    _SetValue(_valCol, entry.GetValue("DESCRIZIONE"));
                                }
                                else
                                {
                                    // A compile column equal to the edited column is skipped so
                                    // the typed value is not overwritten.
                                    if (_compValCol != null && !_compValCol.EqualsNoCase(_valCol))
                                        _SetValue(_compValCol, entry.GetValue("VALORE"));

                                    if (_compDesCol != null && !_compDesCol.EqualsNoCase(_valCol))
                                        _SetValue(_compDesCol, entry.GetValue("DESCRIZIONE"));
                                }
                            }
                            else
                            {
                                // For non-custom dictionaries one entry fills every linked column
                                // of the same dictionary type, each from its own find field, and
                                // marks them all done.
                                foreach (var otherState in m_cdStates.Values)
                                {
                                    if (otherState.ColDiz.Params.Type == dizionario.Type)
                                    {
                                        otherState.Done = true;
                                        _SetValue(otherState.ColDiz.Link.Field,
                                            entry.GetValue(otherState.ColDiz.Link.FieldToFind));
                                    }
                                }
                            }
                        }

                        Fault.DebugMethod(dizionario.Dizionario, _valCol);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
            finally
            {
                // Only the call that created the state map clears it, so a failure deep in
                // recursion still leaves no stale state for the next edit.
                if (done) m_cdStates = null;
                m_nested--;
            }
        }

        public bool ApplyDizionario(IValuesStore values, string column, IDizionarioEntry entry = null)
        {
            return !IsDisposed ? ApplyDizionario(values, Table.GetColumn(column), entry) : false;
        }

        protected override void OnColumnChanged(DataColumnChangeEventArgs e)
        {
            // Skipped while the state map exists, that is while an ApplyDizionario is already
            // running, so values set by it do not start a second outer pass.
            if (Dizionari && m_cdStates == null)
                ApplyDizionario(this[e.Row], e.Column, null);

            base.OnColumnChanged(e);
        }

        #endregion

        #region Properties 

        bool m_descrizione;
        string[] m_descCols = null;
        Dictionary<string, CDState> m_cdStates;

        protected string m_desc = "Tabella";
        public DbElencoRecord Info => IsOpen ? m_info.Copy() : null;

        bool Dizionari
        {
            get { return m_dizionari; }
            set
            {
                // These switches can be changed only while the archive is closed.
                if (_ClosedOnlyException(nameof(Dizionari)))
                    m_dizionari = value;
            }
        }

        bool Descrizione
        {
            get { return m_descrizione; }
            set
            {
                if (_ClosedOnlyException(nameof(Descrizione)))
                    m_descrizione = value;
            }
        }

        protected virtual void OnInit()
        {
            IdColumn = "SYS_RECORD";
            DescColumn = "SYS_DESCR";
            Dizionari = true;
            Descrizione = true;
        }

        protected Archivio(string seriale, EDMConfig config = null) : base(config, seriale) => OnInit();
        protected Archivio(DbElencoRecord info, EDMConfig config = null) : base(config, info?.SysSeriale)
        {
            m_info = info;
            OnInit();
        }
        #endregion

        #region Source

        protected override void OnOpening(Threading.TaskControl tc)
        {
            base.OnOpening(tc);

            // When built from a serial only, the archive's info is read from the archive list at
            // open time.
            if (m_info == null)
                m_info = DbElenco.GetItem(Config, m_source, DbElencoType.Archivi);

            tc.Update("Verifica esistenza " + m_desc);
            using (var manager = Database.NewDatabaseManager(DataAccess.Read))
            {
                if (!manager.TableExists(m_info.SysSeriale))
                    throw new InvalidOperationException(m_desc + " '" + m_info.Archivio + "' temporaneamente non disponibile");
            }

            // Without a licence an updatable open is silently downgraded to read-only; licence
            // check errors are ignored.
            if (m_access != DataAccess.Read)
            {
                using (Fault.ActionNone())
                {
                    if (!Config.CheckLicense(EDMModule.Default, false))
                        m_access = DataAccess.Read;
                }
            }
        }

        protected override void OnOpen(Threading.TaskControl tc)
        {
            base.OnOpen(tc);
            // Read-only archives never save, so no description rebuild hooks are attached.
            if (IsReadOnly) return;

            Updater.RowUpdating += OnRowUpdating;
            Updater.RowUpdated += OnRowUpdated;
        }

        protected override void OnClose()
        {
            // The layout is saved before the info is cleared, since its path and name come from
            // the open archive.
            if (IsOpen && Layout is BaseLayout)
                using (Fault.ActionNone()) Layout.Save();

            if (Updater != null)
            {
                Updater.RowUpdating -= OnRowUpdating;
                Updater.RowUpdated -= OnRowUpdated;
            }

            m_colsDiz = null;
            m_descCols = null;
            m_info = null;

            base.OnClose();
        }

        #endregion

        #region Descrizione

        protected abstract string[] OnGetDescrizioneColumns();

        /// <summary>
        /// Cached after the first success; null is returned while closed, read-only or when the
        /// override fails, and the next call retries.
        /// </summary>
        internal string[] GetDescrizioneColumns()
        {
            if (!IsDisposed && m_descCols == null)
            {
                try
                {
                    using (Fault.ActionThrow())
                    {
                        _IsNotOpenException();
                        _ReadOnlyException();

                        m_descCols = OnGetDescrizioneColumns();
                    }
                }
                catch (Exception e)
                {
                    m_descCols = null;
                    Fault.Catch(e);
                }
            }
            return m_descCols;
        }

        protected virtual void OnPostUpdate(TRecord record)
        {
            if (Descrizione) record.PostUpdateDescrizione();
        }

        void PostUpdate(DataRow row)
        {
            var record = this[row];

            if (!record.IsDeleted) OnPostUpdate(record);
        }

        /// <summary>
        /// Updated rows get their description before the statement runs, since their record id is
        /// already known; inserts wait for RowUpdated, after the insert has completed.
        /// </summary>
        void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            if (e.StatementType != StatementType.Insert) PostUpdate(e.Row);
        }

        void OnRowUpdated(object sender, RowUpdatedEventArgs e)
        {
            if (e.StatementType == StatementType.Insert) PostUpdate(e.Row);
        }

        #endregion
    }
}
