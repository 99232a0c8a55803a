using System;
using System.Data;
//Extension methods defined for the DataColumn class
namespace ValroVex.Data
{
    internal static class DataColumnExtensions
    {
        //returns true if this column is part of the primary key of its parent table
        public static bool IsInPrimaryKey(this DataColumn column)
        {
            // A null column returns false; the column must belong to a table.
            return column!=null&&!(Array.IndexOf(column.Table.PrimaryKey,column)<0);
        }
        //returns the TypeKind corresponding to the type of this column
        public static TypeKind GetDataTypeKind(this DataColumn column)
        {
            // A null column maps to the empty kind instead of throwing.
            return column==null ? TypeKind.Empty:Any.GetTypeKind(column.DataType);
        }
    }
}
