/*
 * Column lookup helpers for DataTable. GetColumn accepts a DataColumn, a numeric index or a name,
 * reports any failure to Fault and returns null. The other two methods build on it or scan for the
 * auto-increment column.
 */
using System;
using System.Data;

namespace ValroVex.Data
{
	internal static class DataTableExtensions
	{
		public static DataColumn GetColumn(this DataTable table, object column)
		{
			Any ccol = Any.Null;
			try {
				using (Fault.ActionThrow()) {
					if (table == null) { throw new RowsetException(RowsetExceptionCode.TableNotSpecified); }
					if (column == null) { throw new RowsetException(RowsetExceptionCode.ColumnNotSpecified); }
					DataColumn col = column as DataColumn;
					if (col == null) {
						ccol = column.ToAny();
						// Numbers are taken as ordinals and strings as names. An index outside
						// 0..Count-1 or an unknown name leaves col null, which then throws
						// ColumnNotFound.
						if (ccol.IsNumeric) {
							int index = (int)ccol;
							if (index >= 0 && index < table.Columns.Count) { col = table.Columns[index]; }
						} else
						if (ccol.IsString) {
							string name = (string)ccol;
							if (table.Columns.Contains(name)) { col = table.Columns[name]; }
						} else {
							throw new ArgumentException("Identificativo colonna non valido");
						}
						if (col == null) { throw new RowsetException(RowsetExceptionCode.ColumnNotFound); }
					} else
					if (col.Table != table) {
						throw new RowsetException(RowsetExceptionCode.ColumnMismatch);
					}
					return col;
				}
			} catch (Exception ex) {
				// The converted identifier is added to the fault report only when one was
				// computed.
				if (ccol.IsNull) {
					Fault.Catch(ex);
				} else {
					Fault.Catch(ex, ccol);
				}
				return null;
			}
		}

		public static int ColumnOrdinal(this DataTable table, string name)
		{
			DataColumn column = GetColumn(table, name);
			// Returns -1 when the name is not found.
			return (column != null ? column.Ordinal : -1);
		}

		public static DataColumn GetIdentityColumn(this DataTable table)
		{
			if (table == null) { return null; }
			try {
				foreach (DataColumn col in table.Columns) {
					// Returns the first auto-increment column in ordinal order.
					if (col.AutoIncrement) { return col; }
				}
			} catch { }
			return null;
		}
	}
}
