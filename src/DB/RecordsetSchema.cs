using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ValroVex.DB
{
	/// <summary>
	/// Records the schema of an ADO.NET Recordset object and the type of each column.
	/// </summary>
	public sealed class RecordsetSchema
	{
		private RecordsetSchema()
		{
		}

		/// <summary>
		/// Gets the underlying ADO.NET DataTable object.
		/// </summary>
		public DataTable Table
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the list of database tables of the recordset, taken from
		/// the base table name of each column.
		/// </summary>
		public string[] Tables
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the list of columns of the recordset.
		/// </summary>
		public RecordsetColumn[] Columns
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the row version column of the recordset.
		/// </summary>
		public RecordsetColumn Version
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the auto-increment column of the recordset.
		/// </summary>
		public RecordsetColumn Identity
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the list of columns corresponding to the primary key
		/// of a database table or unique values.
		/// </summary>
		public RecordsetColumn[] PrimaryKey
		{
			get;
			private set;
		}

		/// <summary>
		/// Read the schema of an ADO.NET RecordSet.
		/// </summary>
		/// <param name="database">The database properties.</param>
		/// <param name="source">The table or query.</param>
		/// <param name="filter">The filter string.</param>
		/// <returns>The schema of the specified RecordSet.</returns>
		public static RecordsetSchema Read(Database database, String source, String filter = null)
		{
			// The source is expanded into a query selecting all columns; an empty result means
			// nothing usable was given, so no connection is opened.
			source = Data.QuerySelect.SimpleAllColumns(source, filter);
			if (source.Length <= 0)
				return null;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// SchemaOnly returns column metadata without rows, and KeyInfo adds key and
					// base-table details, without which IsKey, IsUnique and BaseTableName may not
					// be filled.
					const CommandBehavior flags = CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo;
					using (DatabaseConnection db = new DatabaseConnection(database, DataAccess.Read))
					{
						db.Open();
						using (DbCommand cmd = db.NewDbCommand(source))
						{
							using (DbDataReader dr = cmd.ExecuteReader(flags))
							{
								DataTable schema = dr.GetSchemaTable();
								// A provider may return no schema table; the caller gets null, the
								// same as on failure.
								if (schema == null)
									return null;

								RecordsetSchema recordSetSchema = new RecordsetSchema();
								List<String> tables = new List<String>();
								List<RecordsetColumn> columns = new List<RecordsetColumn>();
								List<RecordsetColumn> primary_key = new List<RecordsetColumn>();

								foreach (DataRow row in schema.Rows)
								{
									RecordsetColumn column = new RecordsetColumn(row);

									String table = column.BaseTableName;
									// Each base table is listed once in first-seen order; computed
									// columns with no base table are left out.
									if (table.IsNullOrEmpty() == false && tables.Contains(table) == false)
										tables.Add(table);

									columns.Add(column);
									// Long columns are never taken as version, identity or key
									// columns.
									if (column.IsLong == false)
									{
										// If several columns match, the last one read wins for
										// Version and Identity.
										if (column.IsRowVersion)
											recordSetSchema.Version = column;
										if (column.IsAutoIncrement)
											recordSetSchema.Identity = column;
										if (column.IsKey || column.IsUnique)
										{
											// A row version column can be unique but is kept out
											// of the key, so the key stays made of value columns.
											if (column.IsRowVersion == false)
												primary_key.Add(column);
										}
									}
								}
								recordSetSchema.Table = schema;
								recordSetSchema.Tables = tables.ToArray();
								recordSetSchema.Columns = columns.ToArray();
								recordSetSchema.PrimaryKey = primary_key.ToArray();
								return recordSetSchema;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including the warnings raised inside the action, ends here and
				// yields null rather than a partial schema.
				Fault.Catch(ex, source);
				return null;
			}
		}
	}
}
