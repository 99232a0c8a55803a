/*
 * Extension methods that read and write DataRow values as Any, finding columns by DataColumn,
 * index or name through DataTableExtensions.GetColumn. Reads on deleted rows fall back to the
 * original version. Writes convert values to the column type and cut strings to MaxLength. Bulk
 * methods copy values to and from an IDataStore by column name. Failures go to Fault and come back
 * as Any.Null, null or false. The file also fills rows with random test values and lists the
 * columns whose original and current values differ.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ValroVex.Data
{
	internal static class DataRowExtensions
	{
		/// <summary>
		/// GetColumn returns null for an unknown column and reports the fault itself.
		/// </summary>
		private static DataColumn GetColumn(DataRow row, object column)
		{
			return row.Table.GetColumn(column);
		}

		////////////////////////////////////////////////////////////

		public static Any GetValue(this DataRow row, object column, DataRowVersion version = DataRowVersion.Default)
		{
			if (row == null) { return Any.Null; }
			try {
				// The default version of a deleted row cannot be read, so the original version is
				// used instead.
				if (version == DataRowVersion.Default && row.RowState == DataRowState.Deleted) {
					version = DataRowVersion.Original;
				}
				// A null column from GetColumn makes the indexer throw, so this path also ends in
				// Any.Null.
				return row[GetColumn(row, column), version].ToAny();
			} catch (Exception ex) {
				Fault.CatchAndDebug(ex);
				return Any.Null;
			}
		}

		/// <summary>
		/// Passes defValue to the Any conversion for the typed result.
		/// </summary>
		public static T GetValue<T>(this DataRow row, object column, T defValue = default(T), DataRowVersion version = DataRowVersion.Default)
		{
			return GetValue(row, column, version).To<T>(defValue);
		}

		////////////////////////////////////////////////////////////

		public static bool GetValues(this DataRow row, IDataStore values)
		{
			if (row == null || values == null) { return false; }
			try {
				using (Fault.ActionThrow()) {
					// Copies every column, using its name as the store key.
					foreach (DataColumn column in row.Table.Columns) {
						values.SetValue(column.ColumnName, GetValue(row, column));
					}
				}
				return true;
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		public static IDataStore GetValues(this DataRow row)
		{
			if (row == null) { return null; }
			IDataStore values = new DataStore();
			// A store filled only in part is discarded, and null is returned.
			if (!GetValues(row, values)) { return null; }
			return values;
		}

		////////////////////////////////////////////////////////////

		public static bool SetValue(this DataRow row, object column, Any value)
		{
			string columnName = null;
			try {
				using (Fault.ActionThrow()) {
					if (row == null) { throw new RowsetException(RowsetExceptionCode.RowNotSpecified); }
					DataColumn col = GetColumn(row, column);
					columnName = col.ColumnName;
					// DBNull is written unchanged. Any other value must convert to the column
					// type, or the write fails with InvalidValue.
					if (!value.IsDBNull) {
						value = value.TryConvertTo(col.DataType);
						if (value.IsNull) { throw new RowsetException(RowsetExceptionCode.InvalidValue); }
						// Text that is too long is truncated, not rejected. With MaxLength 10, a
						// 15-character value stores its first 10 characters; a MaxLength of -1
						// (unlimited) skips the check.
						if (col.DataType == typeof(string)) { // replace too long value
							int maxLength = col.MaxLength;
							string s = (string)value;
							if (maxLength > 0 && s.Length > maxLength) {
								value = s.Substring(0, maxLength); // replace
							}
						}
					}
					row[col] = value.DBValue;
					return true;
				}
			} catch (Exception ex) {
				// Adds the column name and value to the fault report. columnName is still null if
				// the column lookup itself failed.
				Fault.Catch(ex, columnName, value);
				return false;
			}
		}

		public static bool SetValues(this DataRow row, IDataStore values)
		{
			// A null store counts as success with nothing written.
			if (values == null) { return true; }
			try {
				using (Fault.ActionThrow()) {
					foreach (string column in values.GetKeys()) {
						SetValue(row, column, values.GetValue(column));
					}
				}
				return true;
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		public static string ConcatValues(this DataRow row, string[] columns, string sep = ",")
		{
			ParamCollection concat = new ParamCollection(sep);
			if (row != null && columns != null) {
				foreach (string column in columns) {
					// Values that ValidTrimmedString turns into null are left out. The result
					// comes from ParamCollection's conversion to string.
					string s = ((string)GetValue(row, column)).ValidTrimmedString(null);
					if (s != null) { concat.Add(s); }
				}
			}
			return concat;
		}

		////////////////////////////////////////////////////////////

		public static bool SetRandomValues(this DataRow row, bool primaryKey = false, int textLength = 16)
		{
			try {
				using (Fault.ActionThrow()) {
					DataTable table = row.Table;
					DataColumnCollection columns = table.Columns;
					DataColumn[] key = table.PrimaryKey;
					foreach (DataColumn column in columns) {
						// Auto-increment columns are always skipped. Primary-key columns are
						// skipped unless primaryKey is true.
						if (column.AutoIncrement) { continue; } // default
						if (!primaryKey && Array.IndexOf(key, column) >= 0) { continue; } // primary key
						Any value = Any.Null;
						switch (Type.GetTypeCode(column.DataType)) {
							case TypeCode.Boolean: value = Rnd.NextBoolean(); break;
							case TypeCode.DateTime: value = Rnd.NextDateTime(); break;
							case TypeCode.String: {
								int n = column.MaxLength;
								// Caps the text length at textLength. With the default 16,
								// MaxLength 50 gives 16 characters, MaxLength 8 gives 8, and an
								// unlimited -1 gives 16.
								if (n <= 0 || n > textLength) { n = textLength; }
								value = Rnd.NextString(n);
							} break;
							case TypeCode.Char:
							case TypeCode.SByte:
							case TypeCode.Byte:
							case TypeCode.Int16:
							case TypeCode.UInt16:
							case TypeCode.Int32:
							case TypeCode.UInt32:
							case TypeCode.Int64:
							case TypeCode.UInt64:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
							// Every numeric type gets the same Rnd.Next(100) value, which SetValue
							// converts to the column type. Types not listed, such as Guid, stay
							// Any.Null and are not written.
							value = Rnd.Next(100); break;
						}
						if (!value.IsNull) { SetValue(row, column, value); }
					}
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		private class ChangedDataColumn : IChangedDataColumn
		{
			public DataColumn Column { get; set; }

			public Any Original { get; set; }

			public Any Current { get; set; }
		}

		////////////////////////////////////////////////////////////

		public static IChangedDataColumn[] GetChanges(this DataRow row)
		{
			// A null or unchanged row gives an empty array, never null.
			if (row == null || row.RowState == DataRowState.Unchanged) {
				return new IChangedDataColumn[0];
			}
			var list = new List<IChangedDataColumn>();
			foreach (DataColumn column in row.Table.Columns) {
				// An added row has no Original version, so this read fails to Any.Null and every
				// non-null column is listed. For a deleted row both reads return the original
				// values, so nothing is listed.
				Any original = GetValue(row, column, DataRowVersion.Original);
				Any current = GetValue(row, column, DataRowVersion.Default);
				if (!original.Equals(current)) {
					list.Add(new ChangedDataColumn { Column = column, Original = original, Current = current });
				}
			}
			return list.ToArray();
		}
	}
}
