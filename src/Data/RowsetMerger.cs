/*
 * Merges the rows of a source rowset into a target rowset, one row at a time, on top of the row
 * loop inherited from RowsetTask. Before any row is read, OnBeforeTask works out which target
 * columns identify an existing row and which receive values, pairing each with a source column. It
 * then puts the target into delayed update mode. For each source row, OnRow looks for a matching
 * target row, chooses Append, Overwrite or Skip, copies the values and calls the target's Update,
 * raising an event at each stage so handlers can inspect or change the row. OnAfterTask ends the
 * update mode.
 */
using System;
using System.Data;
//Rowset interface extensions for merging content into a different target rowset
namespace ValroVex.Data
{
    public class RowsetMerger:RowsetTask
    {
        #region declarations
        public event EventHandler<RowsetMergerRowEventArgs> BeforeRow;
        public event EventHandler<RowsetMergerRowEventArgs> AfterCheck;
        public event EventHandler<RowsetMergerRowEventArgs> AfterCopy;
        public event EventHandler<RowsetMergerRowEventArgs> AfterUpdate;
        public event EventHandler<RowsetMergerRowFailedArgs> UpdateFailed;
        public event EventHandler<RowsetMergerRowEventArgs> AfterRow;
        /// <summary>
        /// Links one source column to the target column it feeds; instances are created only by
        /// AddColumnPair.
        /// </summary>
        private class ColumnsPair
        {
            public ColumnsPair(DataColumn source,DataColumn target)
            {
                Source=source;
                Target=target;
            }
            public DataColumn Source {get;}
            public DataColumn Target {get;}
        }
        protected Rowset m_target;
        /// <summary>
        /// When it has entries, target column names are looked up here to find the name of the
        /// source column that feeds them.
        /// </summary>
        private readonly ColumnMap m_map=new ColumnMap();
        /// <summary>
        /// When true, a target column with no entry in a non-empty map still pairs with the source
        /// column of the same name; when false, such a column is left out.
        /// </summary>
        private bool m_unmapped=true;
        private string[] m_skip;
        private bool m_identity;
        private RowsetCheck m_dup;
        /// <summary>
        /// Column pairs compared to find an existing target row; rebuilt from DuplicateCheck each
        /// time the task starts.
        /// </summary>
        private readonly System.Collections.Generic.List<ColumnsPair> m_check=new System.Collections.Generic.List<ColumnsPair>();
        /// <summary>
        /// Column pairs whose values are copied into the target row; rebuilt each time the task
        /// starts.
        /// </summary>
        private readonly System.Collections.Generic.List<ColumnsPair> m_copy=new System.Collections.Generic.List<ColumnsPair>();
        private string[] m_custom;
        private bool m_overwrite;
        private bool m_skipfailure;
        #endregion

        #region constructors
        public RowsetMerger(Rowset source=null,Rowset target=null,string name="RowsetMerger"):base(source,name)
        {
            Target=target;
        }
        #endregion

        #region properties
        public Rowset Target
        {
            get => m_target;
            // An assignment made while the task runs is silently dropped; every setter below has
            // the same guard.
            set
            {
                if(!IsRunning)
                {
                    m_target=value;
                }
            }
        }
        public ColumnMap MapColumns => m_map;
        public bool UnmappedColumns
        {
            get => m_unmapped;
            set
            {
                if(!IsRunning)
                {
                    m_unmapped=value;
                }
            }
        }
        public bool PreserveIdentity
        {
            get => m_identity;
            set
            {
                if(!IsRunning)
                {
                    m_identity=value;
                }
            }
        }
        /// <summary>
        /// Identity uses the target's identity column, PrimaryKey its key columns, and Custom the
        /// names in CustomCheck; any other value leaves the check list empty, so every source row
        /// is appended.
        /// </summary>
        public RowsetCheck DuplicateCheck
        {
            get => m_dup;
            set
            {
                if(!IsRunning)
                {
                    m_dup=value;
                }
            }
        }
        public string[] CustomCheck
        {
            get => m_custom;
            set
            {
                if(!IsRunning)
                {
                    m_custom=value;
                }
            }
        }
        public string[] SkipColumns
        {
            get => m_skip;
            set
            {
                if(!IsRunning)
                {
                    m_skip=value;
                }
            }
        }
        /// <summary>
        /// When a matching target row exists, true overwrites it and false skips the source row.
        /// </summary>
        public bool Overwrite
        {
            get => m_overwrite;
            set
            {
                if(!IsRunning)
                {
                    m_overwrite=value;
                }
            }
        }
        /// <summary>
        /// Chooses FaultActions.Debug instead of FaultActions.Throw for the Fault scope that wraps
        /// each target Update in OnRow.
        /// </summary>
        public bool SkipFailure
        {
            get => m_skipfailure;
            set
            {
                if(!IsRunning)
                {
                    m_skipfailure=value;
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Finds the source column for a target column, adds the pair to list and returns whether
        /// it did. With a non-empty map, an entry found by the target's name supplies the source
        /// name. For example, an entry for target Code with source ItemCode pairs source ItemCode
        /// with target Code. A null target, or a name that does not resolve to a source column,
        /// adds nothing and returns false.
        /// </summary>
        private bool AddColumnPair(System.Collections.Generic.List<ColumnsPair> list,DataColumn target)
        {
            if(target==null)
            {
                return false;
            }
            string source=target.ColumnName;
            if(m_map.Count>0)
            {
                int pos=m_map.IndexOf(source);
                if(pos>=0)
                {
                    source=m_map[pos].Source;
                }
                else if(!m_unmapped)
                {
                    source=null;
                }
            }
            if(!source.IsNullOrEmpty()&&m_source.Columns.Contains(source))
            {
                list.Add(new ColumnsPair(m_source.Columns[source],target));
                return true;
            }
            return false;
        }
        #endregion

        #region control overrides
        /// <summary>
        /// Runs only when the base preparation succeeded, and throws ArgumentException when the
        /// source or the target is missing.
        /// </summary>
        protected override void OnBeforeTask(object sender,EventArgs e)
        {
            base.OnBeforeTask(sender,e);
            if(TC.Success)
            {
                if(m_source==null)
                {
                    throw new ArgumentException("Recordset sorgente non specificato");
                }
                if(m_target==null)
                {
                    throw new ArgumentException("Recordset destinazione non specificato");
                }
                //prepare columns maps
                m_check.Clear();
                // For Identity and PrimaryKey, key columns with no source counterpart are left out
                // of the check without error. For Custom, every listed name must exist in the
                // target and pair with a source column, or the task fails before any row is read.
                switch(m_dup)
                {
                case RowsetCheck.Identity:
                    AddColumnPair(m_check,m_target.IdentityColumn);
                    break;
                case RowsetCheck.PrimaryKey:
                    foreach(DataColumn column in m_target.PrimaryKey)
                    {
                        AddColumnPair(m_check,column);
                    }
                    break;
                case RowsetCheck.Custom:
                    if(m_custom==null)
                    {
                        throw new ArgumentException("Colonne per il controllo duplicati non specificate");
                    }
                    foreach(string custom in m_custom)
                    {
                        if(!m_target.Columns.Contains(custom)||!AddColumnPair(m_check,m_target.Columns[custom]))
                        {
                            throw new InvalidOperationException("Colonna '"+custom+"' non usabile per il controllo duplicati");
                        }
                    }
                    break;
                }
                m_copy.Clear();
                // A target column is copied unless it is listed in SkipColumns, or is
                // auto-increment while PreserveIdentity is off. If no column pairs, the task
                // throws, and the target then never enters update mode.
                foreach(DataColumn column in m_target.Columns)
                {
                    if((m_skip==null||Array.IndexOf(m_skip,column.ColumnName)<0)
                        &&(m_identity||!column.AutoIncrement))
                    {
                        AddColumnPair(m_copy,column);
                    }
                }
                if(m_copy.Count==0)
                {
                    throw new InvalidOperationException(
                        "Nessuna colonna corrispondente tra i due recordset");
                }
                //'atom' delayed batch update mode
                m_target.BeginUpdates();
            }
        }
        /// <summary>
        /// Each of these methods raises its event through Fault.Invoke; a subclass can override one
        /// to act at that stage.
        /// </summary>
        protected virtual void OnBeforeRow(object sender,RowsetMergerRowEventArgs e)
        {
            Fault.Invoke(BeforeRow,sender,e);
        }
        protected virtual void OnAfterCheck(object sender,RowsetMergerRowEventArgs e)
        {
            Fault.Invoke(AfterCheck,sender,e);
        }
        protected virtual void OnAfterCopy(object sender,RowsetMergerRowEventArgs e)
        {
            Fault.Invoke(AfterCopy,sender,e);
        }
        protected virtual void OnAfterUpdate(object sender,RowsetMergerRowEventArgs e)
        {
            Fault.Invoke(AfterUpdate,sender,e);
        }
        protected virtual void OnUpdateFailed(object sender,RowsetMergerRowFailedArgs e)
        {
            Fault.Invoke(UpdateFailed,sender,e);
        }
        protected virtual void OnAfterRow(object sender,RowsetMergerRowEventArgs e)
        {
            Fault.Invoke(AfterRow,sender,e);
        }
        /// <summary>
        /// Builds an AND of equality conditions, one per check pair, using the current source row's
        /// values, runs it with DataTable.Select on the target table, and keeps the first hit.
        /// e.Target stays null when nothing matches or when there are no check columns.
        /// </summary>
        private void RowCheck(RowsetMergerRowEventArgs e)
        {
            e.Target=null;
            if(m_check.Count==0)
            {
                return;
            }
            QueryExpression query=new QueryExpression(null);
            foreach(ColumnsPair pair in m_check)
            {
                query.And(new QueryCondition(null).SetColumn(pair.Target,QueryOperator.Equal,
                    e.Source.GetValue(pair.Source)));
            }
            DataRow[] rows=m_target.Table.Select((string)query);
            if(rows.Length>0)
            {
                e.Target=rows[0];
            }
        }
        /// <summary>
        /// A DBNull source value is written only for Overwrite. For example, a null Note leaves an
        /// appended row's Note at its default, but clears Note in an overwritten row.
        /// </summary>
        private void RowCopy(RowsetMergerRowEventArgs e)
        {
            foreach(ColumnsPair pair in m_copy)
            {
                Any value=e.Source.GetValue(pair.Source);
                if(!value.IsDBNull||e.Action==RowsetAction.Overwrite)
                {
                    e.Target.SetValue(pair.Target,value);
                }
            }
        }
        /// <summary>
        /// Processes one source row in stages. Whenever TC.Success is false after a stage, the
        /// remaining stages are skipped.
        /// </summary>
        protected override void OnRow(object sender,RowsetTaskRowEventArgs e)
        {
            RowsetMergerRowEventArgs row=new RowsetMergerRowEventArgs(e);

            OnBeforeRow(this,row);

            if(TC.Success)
            {
                RowCheck(row);
                // No match means Append. A match means Overwrite or Skip, depending on Overwrite.
                // AfterCheck handlers receive the same object, so a change they make to Action or
                // Target decides what happens next.
                row.Action=row.Target==null ?
                    RowsetAction.Append:
                    (m_overwrite?RowsetAction.Overwrite:RowsetAction.Skip);
                OnAfterCheck(this,row);

                if(TC.Success&&row.Action!=RowsetAction.Skip)
                {
                    bool append=row.Action==RowsetAction.Append;
                    if(append)
                    {
                        // The new row is filled and passed to AfterCopy before it is added to the
                        // target.
                        row.Target=m_target.NewRow();
                    }
                    RowCopy(row);
                    OnAfterCopy(this,row);
                    if(append)
                    {
                        m_target.Add(row.Target);
                    }
                    if(TC.Success)
                    {
                        // error.Caught is passed on to UpdateFailed handlers when Update returns
                        // false.
                        using(Fault error=new Fault(
                            m_skipfailure?FaultActions.Debug:
                                FaultActions.Throw,SeverityLevel.Warning))
                        {
                            if(m_target.Update())
                            {
                                OnAfterUpdate(this,row);
                            }
                            else
                            {
                                OnUpdateFailed(this,new RowsetMergerRowFailedArgs(
                                    row,error.Caught));
                                // If the row still has pending changes after a failed update, they
                                // are cancelled and the row is reported as skipped. A row already
                                // Unchanged keeps its action.
                                if(row.Target.RowState!=DataRowState.Unchanged)
                                {
                                    m_target.CancelUpdate();
                                    row.Action=RowsetAction.Skip;
                                }
                            }
                        }
                    }
                }
            }
            // Any stop, including one during the update, reports the row to AfterRow as Skip.
            if(!TC.Success)
            {
                row.Action=RowsetAction.Skip;
            }
            OnAfterRow(this,row);
        }
        /// <summary>
        /// Closes the delayed update mode opened in OnBeforeTask before the base completion runs.
        /// </summary>
        protected override void OnAfterTask(object sender,EventArgs e)
        {
            m_target.EndUpdates();
            base.OnAfterTask(sender,e);
        }
        #endregion
    }
}
