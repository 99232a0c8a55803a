/*
 * Runs a job that walks every row of a source rowset, raising a Row event for each one and
 * reporting progress as it goes. Subclasses override OnRow to process rows, and the source cannot
 * be replaced while the task runs.
 */
using System;
using System.Data;
using ValroVex.Threading;
//Rowset interface extensions for processing records row by row
namespace ValroVex.Data
{
    public class RowsetTaskRowEventArgs:EventArgs
    {
        public RowsetTaskRowEventArgs(DataRow row)
        {
            Row=row;
        }
        public DataRow Row {get;}
    }
    public class RowsetTask:JobTask
    {
        #region declarations
        protected Rowset m_source;
        public event EventHandler<RowsetTaskRowEventArgs> Row;
        #endregion

        #region constructors
        public RowsetTask(Rowset source=null,string name="RowsetTask"):base(name)
        {
            Source=source;
        }
        #endregion

        #region properties
        public Rowset Source
        {
            get => m_source;
            set
            {
                if(!IsRunning)
                {
                    m_source=value;
                }
            }
        }
        #endregion

        #region control overrides
        protected virtual void OnRow(object sender,RowsetTaskRowEventArgs e)
        {
            Fault.Invoke(Row,sender,e);
        }
        /// <summary>
        /// Sets the progress total to the source's Count, rewinds to before the first row, and
        /// reports the number of rows processed after each one. The loop ends at the last row, or
        /// as soon as TC.Success turns false. A null source processes nothing.
        /// </summary>
        protected override void OnTask(object sender,EventArgs e)
        {
            base.OnTask(sender,e);
            if(TC.Success&&m_source!=null)
            {
                TC.Begin(m_source.Count);
                int index=0;
                m_source.MoveBOF();
                while(m_source.MoveNext()&&TC.Success)
                {
                    OnRow(this,new RowsetTaskRowEventArgs(m_source.Row));
                    TC.Update(++index);
                }
            }
        }
        #endregion
    }
}
