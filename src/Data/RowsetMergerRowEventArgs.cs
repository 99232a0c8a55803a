using System;
using System.Data;
//Event data of the rowset merger
namespace ValroVex.Data
{
    /// <summary>
    /// The source row being merged, the target row found or created for it and the action taken.
    /// </summary>
    public class RowsetMergerRowEventArgs:RowsetTaskRowEventArgs
    {
        public RowsetMergerRowEventArgs(RowsetTaskRowEventArgs e):base(e.Row)
        {
        }
        public DataRow Source => Row;
        public DataRow Target {get;set;}
        public RowsetAction Action {get;set;}
    }
    /// <summary>
    /// A row whose target update failed, with the error caught.
    /// </summary>
    public class RowsetMergerRowFailedArgs:RowsetMergerRowEventArgs
    {
        public RowsetMergerRowFailedArgs(RowsetMergerRowEventArgs e,Exception error):base(e)
        {
            Target=e.Target;
            Action=e.Action;
            Error=error;
        }
        public Exception Error {get;}
    }
}
