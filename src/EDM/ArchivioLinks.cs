/*
 * Fills a read-only rowset with the folders linked to a document, the documents in a folder, or
 * the documents linked to a document in either direction, optionally followed for several levels.
 * Each public Load method picks three column pairs (the display columns, the link-table columns
 * holding the known side, and those holding the side to collect) and hands Load a callback. Load
 * rebuilds the columns and runs the callback, which fills m_lvs with distinct seriale/record pairs
 * read from a link table. It then sorts them and reads their descriptions with one query per
 * seriale. The per-load fields are set inside Load or its callback, and Clean resets them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Threading;

namespace ValroVex.EDM
{
    sealed class ArchivioLinks : Rowset
    {
        public const string _FASCICOLO_ = "FASCICOLO";
        public const string _CARTELLA_ = "CARTELLA";
        public const string _ARCHIVIO_ = "ARCHIVIO";
        public const string _DOCUMENTO_ = "DOCUMENTO";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_RECORD_ = "SYS_RECORD";

        /// <summary>
        /// A pair of column names used as one key. In the link-table pairs, Table is the seriale
        /// column and Id the record column; in the display pairs, Table receives the archive name
        /// and Id the description.
        /// </summary>
        class ColumnsPair
        {
            public string Table { get; set; }
            public string Id { get; set; }
        }

        /// <summary>
        /// Display pairs. Load checks their identity with ReferenceEquals to choose between listing
        /// documents and listing folders, and their names become the two visible columns.
        /// </summary>
        static readonly ColumnsPair s_dCartella = new ColumnsPair { Table = _FASCICOLO_, Id = _CARTELLA_ };
        static readonly ColumnsPair s_dDocumento = new ColumnsPair { Table = _ARCHIVIO_, Id = _DOCUMENTO_ };
        /// <summary>
        /// DB_DOSSIER_LINK pairs: the SYS_DS columns hold the folder side and the SYS columns the
        /// document side, so exchanging them as parent and child reverses the lookup.
        /// </summary>
        static readonly ColumnsPair s_fCartella = new ColumnsPair { Table = DbDossierLinkRecord._SYS_DS_SERIALE_, Id = DbDossierLinkRecord._SYS_DS_RECORD_ };
        static readonly ColumnsPair s_fDocumento = new ColumnsPair { Table = DbDossierLinkRecord._SYS_SERIALE_, Id = DbDossierLinkRecord._SYS_RECORD_ };
        /// <summary>
        /// Parent and child columns of the document-to-document links read through DbDocLink; used
        /// only when m_docLinks is set.
        /// </summary>
        static readonly ColumnsPair s_aParent = new ColumnsPair { Table = "DB_PAR_SERIALE", Id = "DB_PAR_RECORD" };
        static readonly ColumnsPair s_aChild = new ColumnsPair { Table = "DB_SON_SERIALE", Id = "DB_SON_RECORD" };

        /// <summary>
        /// True only during LoadDocumentiOf(ArchivioRecord, int). It switches Collect to DbDocLink
        /// and makes both ValuesFilter and Collect look at both link directions.
        /// </summary>
        bool m_docLinks;
        TaskControl m_tc;
        ColumnsPair m_desc, m_parent, m_child;
        /// <summary>
        /// m_lvs gathers the linked items. m_source is the starting item, which ValuesFilter
        /// matches by default and Collect keeps out of m_lvs.
        /// </summary>
        List<LinkValues> m_lvs;
        EDMConfig m_config;
        LinkValues m_source;

        struct LinkValues
        {
            public readonly string Seriale;
            public readonly int Record;

            public LinkValues(string seriale, int record)
            {
                Seriale = seriale;
                Record = record;
            }

            /// <summary>
            /// Orders by Seriale ignoring case, then by Record. After sorting, all items of one
            /// seriale are adjacent, which the grouping loop in Load relies on.
            /// </summary>
            public static int Compare(LinkValues a, LinkValues b)
            {
                int i = String.Compare(a.Seriale, b.Seriale, StringComparison.OrdinalIgnoreCase);
                if (i == 0)
                    i = Any.Compare(a.Record, b.Record);
                return i;
            }
        }

        public ArchivioLinks() { Clean(); }

        /// <summary>
        /// Returns to the idle state: read-only, doc-link mode off and per-load fields cleared. It
        /// runs in the constructor and after every Load that gets past the disposed check, whether
        /// it succeeds, fails or is canceled.
        /// </summary>
        void Clean()
        {
            this.IsReadOnly = true;
            m_docLinks = false;
            m_desc = m_parent = m_child = null;
            m_lvs = null;
            m_config = null;
            m_source = new LinkValues();
        }
        /// <summary>
        /// Returns false at once when the rowset is disposed. Otherwise it returns true with the
        /// rows filled and sorted, or false after clearing the table on any exception, cancellation
        /// included. m_desc, m_parent, m_child, m_lvs and m_tc are assigned before collect runs
        /// because the Collect methods read them.
        /// </summary>
        bool Load(ColumnsPair desc, ColumnsPair parent, ColumnsPair child, Action collect)
        {
            if (IsDisposed) return false;
            try
            {
                using (Fault.ActionThrow())
                using (m_tc = new TaskControl())
                {
                    IsReadOnly = false;
                    m_desc = desc;
                    m_parent = parent;
                    m_child = child;
                    m_lvs = new List<LinkValues>();
                    var ct = m_desc.Table;
                    var ci = m_desc.Id;
                    string plural;
                    Func<string, Recordset> _TableRecordset;
                    string trecord;
                    Func<Recordset, DbElencoRecord> _TableInfo;
                    string tdescr;
                    if (ReferenceEquals(m_desc, s_dDocumento))
                    {
                        plural = "documenti";
                        // The swap changes only the order in which the two display columns are
                        // added (DOCUMENTO before ARCHIVIO). Row values, sorting and layout widths
                        // still go through m_desc.Table and m_desc.Id.
                        Any.Swap(ref ct, ref ci);
                        // These factories read m_config when they are called, which happens after
                        // collect has set it from the source record.
                        _TableRecordset = _seriale => new Archivio(_seriale, m_config);
                        _TableInfo = _rs => ((Archivio)_rs).Info;
                        trecord = _SYS_RECORD_;
                        tdescr = "SYS_DESCR";
                    }
                    else
                    {
                        plural = "cartelle";
                        _TableRecordset = _seriale => new Fascicolo(_seriale, m_config);
                        _TableInfo = _rs => ((Fascicolo)_rs).Info;
                        trecord = _SYS_RECORD_;
                        tdescr = "SYS_DESCR";
                    }
                    m_tc.Begin("Inizializzazione " + plural);
                    {
                        // Every call starts from an empty table with two display columns plus the
                        // hidden seriale and record columns.
                        Table.Clear();
                        var cs = Columns;
                        cs.Add(ct, typeof(string));
                        cs.Add(ci, typeof(string));
                        var cseriale = cs.Add(_SYS_SERIALE_, typeof(string));
                        var crecord = cs.Add(_SYS_RECORD_, typeof(int));
                        m_tc.Begin("Collezione " + plural);
                        collect();
                        m_tc.Begin("Ordinamento " + plural);
                        m_lvs.Sort(LinkValues.Compare);
                        m_tc.Begin("Aggiunta " + plural);
                        using (var tc = new TaskControl("Verifica"))
                        {
                            var cc = m_lvs.Count;
                            tc.Begin(cc);
                            var seriale = "";
                            var records = new ParamCollection(", ");
                            // Reads the records gathered for the current seriale with a single IN
                            // query on the record column and adds one row per match. The archive
                            // name comes from the recordset's Info and the description from
                            // SYS_DESCR. It does nothing while no records are gathered.
                            var process = new Action(() =>
                            {
                                if (records.Count > 0)
                                    using (var rsd = _TableRecordset(seriale))
                                    {
                                        rsd.Filter = new QueryCondition().SetColumn(trecord, QueryOperator.In, records.ToString());
                                        rsd.Sequential = true;
                                        using (Fault.ActionNone())
                                            rsd.Open();
                                        if (!tc.Canceled)
                                            while (rsd.MoveNext())
                                            {
                                                var row = rsd.Row;
                                                var r = NewRow();
                                                r.SetValue(_SYS_SERIALE_, seriale);
                                                r.SetValue(m_desc.Table, _TableInfo(rsd).Archivio);
                                                r.SetValue(_SYS_RECORD_, row.GetValue(trecord));
                                                r.SetValue(m_desc.Id, row.GetValue(tdescr));
                                                Add(r);
                                                m_tc.Update(Count);
                                                if (tc.Canceled) break;
                                            }
                                    }
                            });
                            // Groups the sorted items by seriale. For (A,1), (A,3), (B,2): the
                            // change to A calls process with no records, so nothing is read; the
                            // change to B queries A for records 1, 3; the call after the loop
                            // queries B for record 2.
                            for (int i = 0; i < cc; i++)
                            {
                                var lv = m_lvs[i];
                                var s = lv.Seriale;
                                if (!s.EqualsNoCase(seriale))
                                {
                                    process();
                                    seriale = s;
                                    records.Clear();
                                }
                                records.Add(lv.Record);
                                // When Update returns false the loop stops early, but the group in
                                // progress is still processed below.
                                if (!tc.Update(i)) break;
                            }
                            process();
                        }
                        // Cancellation becomes an exception, so the catch block clears any rows
                        // already added and Load returns false.
                        if (m_tc.Canceled) throw new OperationCanceledException("Lettura " + plural + " interrotta");
                        {
                            var qs = new QuerySort();
                            qs.Add(m_desc.Table, QueryDirection.Asc);
                            qs.Add(m_desc.Id, QueryDirection.Asc);
                            // Rows show sorted by archive or folder-table name, then by
                            // description.
                            Table.DefaultView.Sort = qs;
                        }
                        if (HasLayout)
                        {
                            Layout.Clear();
                            Layout[ct].WidthType = ColumnLayoutWidthType.Fill;
                            Layout[ci].WidthType = ColumnLayoutWidthType.Fill;
                            // Seriale and record stay on each row but are hidden, while both
                            // display columns share the width.
                            Layout[cseriale].IsVisible = false;
                            Layout[crecord].IsVisible = false;
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Table.Clear();
                e.Catch();
                return false;
            }
            finally
            {
                Clean();
            }
        }

        /// <summary>
        /// Builds an OR filter for link rows where lv sits in the parent columns; in doc-link mode
        /// it also matches lv in the child columns. For (S,7) in doc-link mode: (DB_PAR_SERIALE = S
        /// AND DB_PAR_RECORD = 7) OR (DB_SON_SERIALE = S AND DB_SON_RECORD = 7).
        /// </summary>
        QueryExpression ValuesFilter(LinkValues lv)
        {
            var filter = new QueryExpression();
            var setFilter = new Action<ColumnsPair>(_cols =>
            {
                var qe = new QueryExpression();
                qe.And(new QueryCondition().SetColumn(_cols.Table, QueryOperator.Equal, lv.Seriale));
                qe.And(new QueryCondition().SetColumn(_cols.Id, QueryOperator.Equal, lv.Record));
                filter.Or(qe);
            });
            setFilter(m_parent);
            if (m_docLinks) setFilter(m_child);
            return filter;
        }
        /// <summary>
        /// Reads the link rows matching filter (by default those of m_source) and adds the child
        /// side of each row to m_lvs. In doc-link mode it also adds the parent side; the side that
        /// matched is the source or an item already known, and the checks below skip it.
        /// </summary>
        void Collect(QueryExpression filter = null)
        {
            using (var tc = new TaskControl("Verifica"))
            using (Recordset rsl = m_docLinks ? new DbDocLink(m_config) : new DbDossierLink(m_config))
            {
                rsl.Filter = filter ?? ValuesFilter(m_source);
                rsl.Sequential = true;
                rsl.Open();
                tc.Begin(rsl.Count);
                var processed = 0;
                var process = new Action<DataRow, ColumnsPair>((_r, _cols) =>
                {
                    var lv = new LinkValues((string)_r.GetValue(_cols.Table), (int)_r.GetValue(_cols.Id));
                    // Skipping the starting item and items already listed keeps each item once,
                    // and lets cascading passes add only new ones.
                    if (!lv.Equals(m_source)
                        && !m_lvs.Contains(lv))
                    {
                        m_lvs.Add(lv);
                        m_tc.Update(m_lvs.Count);
                    }
                });
                while (!tc.Canceled && rsl.MoveNext())
                {
                    var r = rsl.Row;
                    process(r, m_child);
                    if (m_docLinks) process(r, m_parent);
                    tc.Update(++processed);
                }
            }
        }
        /// <summary>
        /// Stores the document's config and identity as the source before collecting. A null
        /// document throws, and Load turns that into a false result.
        /// </summary>
        void Collect(ArchivioRecord documento)
        {
            if (documento == null) throw new ArgumentException("Documento non specificato");
            m_config = documento.Config;
            m_source = new LinkValues(documento.SysSeriale, documento.SysRecord);
            Collect();
        }
        /// <summary>
        /// Same as the document overload, with the folder as the source.
        /// </summary>
        void Collect(FascicoloRecord cartella)
        {
            if (cartella == null) throw new ArgumentException("Cartella non specificata");
            m_config = cartella.Config;
            m_source = new LinkValues(cartella.SysSeriale, cartella.SysRecord);
            Collect();
        }
        /// <summary>
        /// Folders holding the document: matches the document columns of DB_DOSSIER_LINK and
        /// collects the folder columns.
        /// </summary>
        public bool LoadCartelleOf(ArchivioRecord documento)
        {
            return Load(s_dCartella, s_fDocumento, s_fCartella, () => Collect(documento));
        }
        /// <summary>
        /// Documents in the folder: the reverse direction over the same link table.
        /// </summary>
        public bool LoadDocumentiOf(FascicoloRecord cartella)
        {
            return Load(s_dDocumento, s_fCartella, s_fDocumento, () => Collect(cartella));
        }
        /// <summary>
        /// With cascadeLevels 0, only direct links are kept. Each extra level also collects the
        /// links of the items found in the previous pass. A negative value never reaches zero, so
        /// passes go on until one finds nothing new.
        /// </summary>
        public bool LoadDocumentiOf(ArchivioRecord documento, int cascadeLevels = 0)
        {
            // Set before Load because the callback depends on it; Clean resets it when Load ends.
            m_docLinks = true;
            return Load(s_dDocumento, s_aParent, s_aChild, () =>
            {
                Collect(documento);
                {
                    int iFrom = 0, iTo;
                    var filter = new QueryExpression();
                    // iFrom..iTo spans the items added by the previous pass. With cascadeLevels 1
                    // and three direct links, one more Collect runs with an OR of their three
                    // filters, then the loop ends.
                    while (cascadeLevels != 0 && iFrom < (iTo = m_lvs.Count))
                    {
                        filter.Clear();
                        while (iFrom < iTo) filter.Or(ValuesFilter(m_lvs[iFrom++]));
                        Collect(filter);
                        --cascadeLevels;
                    }
                }
            });
        }
    }
}
