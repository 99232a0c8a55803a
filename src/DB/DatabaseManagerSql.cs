/*
 * Reads a SQL Server database schema into table, view and procedure objects, and applies schema
 * changes by running generated DDL. Reads use catalog views (sys.*) when the server is 2005 or
 * newer and the older system tables otherwise. Comments are stored as MS_Description extended
 * properties, and they are cached per table only between OnBeginReadSchema and OnEndReadSchema.
 * Cascade deletes that the server rejects on a foreign key are emulated by one trigger per
 * referenced table, named ForeignCascadeDelete. Reading parses those triggers back into relations.
 * Objects created here get native names of the form prefix__table__name__random, and
 * ParseNativeName turns them back into plain names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.DB
{
	/// <summary>
	/// Implementazione di <see cref="DatabaseManager"/> per database di tipo <see cref="DatabaseSql"/>.
	/// </summary>
	internal sealed class DatabaseManagerSql : DatabaseManager
	{
		#region Constants

		/// <summary>
		/// Joins the four parts in FormatNativeName, and ParseNativeName splits on it. Example:
		/// "FK__Orders__Customer__1A2B3C4D" splits into four parts, and ParseNativeName keeps
		/// "Customer".
		/// </summary>
		private const string s_nativeSep = "__";
		/// <summary>
		/// Plain name of the trigger that emulates cascade deletes. Relations rebuilt from that
		/// trigger also use it as their NativeName, so OnDropRelation knows there is no real
		/// constraint to drop.
		/// </summary>
		private const string s_cascadeDelete = "ForeignCascadeDelete";

		#endregion

		#region Private fields

		/// <summary>
		/// Created in OnConnect and disposed and nulled in OnDisconnect. Every DDL statement goes
		/// through OnExecute and this connection, so changes need a connected manager. Schema reads
		/// open their own Recordset on Database instead.
		/// </summary>
		private DatabaseConnection m_dbc;

		/// <summary>
		/// Non-null only while a schema read that asked for Comments is running. GetCachedComment
		/// returns "" when it is null, so no comment queries run otherwise. OnReadViewSchema also
		/// checks it to decide whether to read view comments.
		/// </summary>
		private DataStore m_commentsCache;                                  // Cache dei commenti dello schema di database
		/// <summary>
		/// Maps the name of the table that a cascade trigger deletes from to a
		/// List&lt;TableRelation&gt;. Each relation in the list points at the table that owns the
		/// trigger. GetCascadeDeleteKeys fills it, OnReadRelations consumes it and OnEndReadSchema
		/// clears it.
		/// </summary>
		private readonly DataStore m_cascadeDeleteKeys = new DataStore();   // Chiavi esterne con delete cascade

		#endregion

		#region Constructor

		/// <summary>
		/// Crea una nuova istanza della classe.
		/// </summary>
		internal DatabaseManagerSql(DatabaseSql database, DataAccess access = DataAccess.Read)
			: base(database, access) { GC.SuppressFinalize(this); }

		#endregion

		#region Private properties

		/// <summary>
		/// Picks sys.* views over the legacy system tables, the SCHEMA level over USER in extended
		/// property calls, "max" over explicit lengths, and the availability of SET NULL and SET
		/// DEFAULT actions.
		/// </summary>
		private bool IsV2005 { get { return ((DatabaseSql)Database).ServerVersion.Version >= DatabaseManagerSqlVersion.V2005; } }
		/// <summary>
		/// Gates the date, datetime2 and time types in ColumnCmd. On older servers those column
		/// kinds fall back to datetime.
		/// </summary>
		private bool IsV2008 { get { return ((DatabaseSql)Database).ServerVersion.Version >= DatabaseManagerSqlVersion.V2008; } }

		#endregion

		#region Event handlers

		/// <summary>
		/// The connection is built with the manager's Access mode and kept until OnDisconnect.
		/// </summary>
		protected override void OnConnect() { m_dbc = new DatabaseConnection(Database, Access); }
		protected override void OnDisconnect() { Any.DisposeAndNull(ref m_dbc); }

		/// <summary>
		/// Forwards the statement and timeout unchanged to the open connection and returns its
		/// result. m_dbc must have been created by OnConnect first.
		/// </summary>
		protected override int OnExecute(string commandText, int commandTimeout = -1) { return m_dbc.Execute(commandText, commandTimeout); }

		#region Utilities

		/// <summary>
		/// Returns every SQL spelling that stands for a query function. Spellings of the same
		/// expression differ only in square brackets and extra parentheses, as the server may
		/// rewrite them when it stores a definition.
		/// </summary>
		protected override string[] QueryFunctionCommands(QueryFunction fn)
		{
			switch (fn)
			{
				case QueryFunction.Now: return new string[] {
					"getdate()" };
				case QueryFunction.Date: return new string[] {
					"CONVERT(varchar(8), getdate(), 112)",
					"CONVERT([varchar](8), getdate(), (112))",
					"CONVERT(datetime, CONVERT(varchar, getdate(), 1))",
					"CONVERT([datetime], CONVERT([varchar], getdate(), (1)), 0)" };
				// The time value is built by concatenating a fixed date-string prefix with the
				// converted current time, so only the time part varies.
				case QueryFunction.Time: return new string[] {
					"'18991230 ' + convert(char(8), getdate(), 108)",
					"'18991230 ' + convert([char](8), getdate(), (108))",
					"CONVERT(datetime, CONVERT(varchar, getdate(), 14))",
					"CONVERT([datetime], CONVERT([varchar], getdate(), (14)), 0)" };
				case QueryFunction.NewGuid: return new string[] {
					"newid()" };
			}
			// Any other function has no SQL Server spelling and yields an empty array rather than
			// null.
			return new string[0];
		}

		/// <summary>
		/// Normalizes a column default read from the catalog. TrimRoundBrackets runs twice, to
		/// strip the wrapping parentheses the server adds. For string columns, the N of a Unicode
		/// literal is then dropped.
		/// </summary>
		protected override string CleanDefault(string value, TableColumn column)
		{
			// Rimuove parentesi aggiunte da SQL Server
			value = value
				.TrimRoundBrackets()
				.TrimRoundBrackets();
			// Rimuove prefisso per le stringhe Unicode
			if (column.Type == QueryValueType.String)
			{
				int len = value.Length;
				// Needs at least three characters: N plus two quotes. Example: "N'abc'" has length
				// 6, starts with N' and ends with a quote, so the result is "'abc'". Only the N is
				// removed.
				if (len >= 3 && value.Substring(0, 2).EqualsNoCase("N'") && value[len - 1] == '\'')
					return value.Substring(1);
			}
			return value;
		}

		// Raddoppia gli apici di un valore inserito in un letterale SQL
		private static string SqlLiteral(string value) { return (value == null ? null : value.DoubleChars('\'')); }

		// Estrae il blocco di comandi di una stored procedure o trigger dalla sua definizione
		private string ParseDefinitionCommandText(string definition)
		{
			// Removing \r first means only \n line breaks remain. The positions found in
			// tmpDefinition are then applied directly to definition, which relies on both strings
			// having the same length.
			definition = definition.Replace("\r", "");

			// Rimuove tutti i caratteri '\n' ed elimina il CREATE ... AS ... precedente, ipotizzando che non ci sia niente prima e dopo
			string tmpDefinition = definition.RemoveChars("\n", ' ');
			// A " EXECUTE AS " clause contains an AS that is not the start of the body, so the
			// body AS is searched for 12 characters (the clause's length) past it. Example:
			// "CREATE PROCEDURE p WITH EXECUTE AS OWNER AS SELECT 1" returns "SELECT 1".
			int pos = tmpDefinition.IndexOf(" EXECUTE AS ", StringComparison.OrdinalIgnoreCase);
			int posAS = tmpDefinition.IndexOf(" AS ", (pos >= 0 ? pos + 12 : 0), StringComparison.OrdinalIgnoreCase);
			// The body starts after the 4 characters of " AS ". With no match the result is "",
			// not the whole definition.
			return (posAS >= 0 ? definition.Substring(posAS + 4) : "");
		}

		/// <summary>
		/// Estrae un insieme di comandi dalla definizione di un trigger
		/// </summary>
		private string[] ParseCascadeDeleteCommands(string commandText)
		{
			// Splits a cascade trigger body into one block per DELETE statement. A block starts at
			// its DELETE line, or at the "--" line just above it, and runs up to the next block
			// start. Lines before the first DELETE, such as the IF @@ROWCOUNT and SET NOCOUNT
			// header, belong to no block. The match is case-sensitive.
			List<int> blockLines = new List<int>();
			string[] lines = commandText.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].TrimStart();
				if (line.StartsWith("DELETE"))
					blockLines.Add(i > 0 && lines[i - 1].TrimStart().StartsWith("--") ? i - 1 : i);
			}

			int blocksCount = blockLines.Count;
			// With no DELETE line the body holds no cascade blocks and an empty array is returned.
			if (blocksCount == 0)
				return new string[0];

			List<string> cmds = new List<string>();
			// Adds lines.Length as an end marker, so the last block runs to the final line.
			// Example: starts [3, 6] become [3, 6, 9], giving blocks 3..5 and 6..8.
			blockLines.Add(lines.Length);

			for (int i = 0; i < blocksCount; i++)
			{
				// Rejoins the block's lines with \n, so a leading comment line stays the first
				// line. GetCascadeDeleteKeys reads the relation name from that line.
				ParamCollection cmd = new ParamCollection("\n");
				for (int j = blockLines[i]; j < blockLines[i + 1]; j++)
					cmd.Add(lines[j]);
				cmds.Add((string)cmd);
			}

			return cmds.ToArray();
		}

		// Apre la connessione per la lettura di tabelle/viste/stored procedures
		protected override void OnBeginReadSchema(SchemaElements elements)
		{
			// Cache dei commenti
			if (elements.HasFlag(SchemaElements.Comments))
				m_commentsCache = new DataStore();

			// Individua chiavi esterne con eliminazione in cascata
			if (elements.HasFlag(SchemaElements.TableRelations))
				GetCascadeDeleteKeys();
		}
		/// <summary>
		/// Ends a schema read. Dropping the cache makes later GetCachedComment calls return "", and
		/// the cascade map is emptied so stale relations are not merged into a later read.
		/// </summary>
		protected override void OnEndReadSchema()
		{
			// Clear della cache dei commenti
			m_commentsCache = null;

			// Clear delle chiavi esterne con eliminazione in cascata
			m_cascadeDeleteKeys.Clear(false);
		}

		// Ripristina il nome originale riconvertendo un nome 'nativo' nel formato NOMEORIGINALE + "_" + VALORECASUALE
		private string ParseNativeName(string native, string table = null)
		{
			// An empty native name gives an empty plain name.
			if (native.Length == 0)
				return "";

			// Nel formato versione 2 (diviso da doppio underscore) converte in 'A__B__C__D' considerando il nome (scartando il resto)
			string[] parts = native.Split(new string[] { s_nativeSep }, StringSplitOptions.None);
			// With separators, parts has 2 to 4 or more entries. Two or three parts keep the last
			// one. Four or more keep the next to last, which skips the random suffix. Example:
			// "TR__Orders__ForeignCascadeDelete__0F3A9B2C" gives "ForeignCascadeDelete".
			int maxIndex = parts.Length - 1;
			if (maxIndex > 0)
				native = (maxIndex > 2 ? parts[maxIndex - 1] : parts[maxIndex]);

			// Scarta il prefisso identificativo del tipo di oggetto (dovrebbe già non esistere nei casi in cui si usa maxIndex > 0)
			string[] prefixes = new string[] { "CUR_", "TR_", "FK_" };
			// Only the first matching prefix is stripped. With CUR_ and a table name, a leading
			// table name is stripped as well. Example: "CUR_OrdersCode" with table "Orders" gives
			// "Code", while "FK_OrdersCode" gives "OrdersCode".
			foreach (string prefix in prefixes)
			{
				if (native.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					// Scarta il prefisso
					native = native.Substring(prefix.Length);

					// Scarta il prefisso del nome della tabella in caso di colonna
					if (!prefix.EqualsNoCase(prefixes[0]) || table == null)
						break;
					// An empty table name or a name that does not start with it leaves the
					// CUR_-stripped name as it is.
					int len = table.Length;
					if (len <= 0 || !native.StartsWith(table, StringComparison.OrdinalIgnoreCase))
						break;

					native = native.Substring(len);
					break;
				}
			}
			return native;
		}

		#endregion

		#region Reading schema

		#region Tables

		/// <summary>
		/// Lists the names of user objects of one information_schema table type, leaving out
		/// shipped system objects and sysdiagrams. With a name, the list holds zero or one entry (a
		/// lookup of that object itself). Without a name it holds all of them, sorted. The type
		/// text is placed into the SQL as given.
		/// </summary>
		private string[] GetNames(string type, string name)
		{
			List<string> names = new List<string>();
			using (Recordset rs = new Recordset(Database))
			{
				string commandText =
					"SELECT table_name AS [Name]" +
					" FROM information_schema.tables" +
					" WHERE (table_type = '" + type + "')" +
					" AND (OBJECTPROPERTY(OBJECT_ID(table_name), 'IsMSShipped') = 0)" +
					" AND (table_name <> 'sysdiagrams')";

				// Reperimento di un solo nome/se stesso
				if (!name.IsNullOrEmpty(false))
					commandText += " AND (table_name = '" + SqlLiteral(name) + "')";
				// All
				else
					commandText += " ORDER BY table_name";

				// Sequential reading is paired with a forward-only MoveNext loop, and each row is
				// read once.
				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
					names.Add((string)rs.Row.GetValue("Name"));
			}
			return names.ToArray();
		}

		/// <summary>
		/// Only BASE TABLE rows, so views are listed separately through OnGetViewsNames.
		/// </summary>
		protected override string[] OnGetTablesNames(string name) { return GetNames("BASE TABLE", name); }

		/// <summary>
		/// Builds the level arguments for the extended property procedures: 'SCHEMA' (2005+) or
		/// 'USER', then 'dbo', then the object type and name, and optionally a sub-level. With get
		/// and no subname, the sub-level name is the keyword default. Example:
		/// ("TABLE","Orders","COLUMN","Code") on 2005+ gives "'SCHEMA', 'dbo', 'TABLE', 'Orders',
		/// 'COLUMN', 'Code'".
		/// </summary>
		private string ObjectParams(string obj, string objname, string sub, string subname, bool get = false)
		{
			bool hasSub = (sub != null);
			// A null subname without get drops the sub-level pair, so add and drop then work on
			// the object itself. A lookup with get asks for every item of that sub type through
			// default, and with no sub type ends the list with NULL, NULL.
			if (hasSub)
			{
				if (subname != null)
					subname = subname.AddDelimiters('\'');
				else if (get)
					subname = "default";
				else
					hasSub = false;
			}
			return "'" + (IsV2005 ? "SCHEMA" : "USER") + "', 'dbo', '" + obj + "', '" + SqlLiteral(objname) + "'" +
				(hasSub ? ", '" + sub + "', " + subname : (get ? ", NULL, NULL" : ""));
		}

		// Legge insieme dei commenti di un oggetto costituito al massimo da livello + sottolivello
		private DataStore GetComments(string obj, string objname, string sub, string subname = null)
		{
			// Returns MS_Description values keyed by the objname column of
			// fn_listextendedproperty, with \r removed. Any failure is only reported through
			// Fault.CatchAndDebug, so the caller gets whatever was read, possibly an empty store.
			DataStore comments = new DataStore();
			try
			{
				using (Recordset rs = new Recordset(Database))
				{
					string commandText =
						"SELECT objname AS [Name], value AS [Comment]" +
						" FROM ::fn_listextendedproperty('MS_Description', " + ObjectParams(obj, objname, sub, subname, true) + ")";
					rs.Open(commandText, false);
					foreach (DataRow row in rs)
						comments.SetValue((string)row.GetValue("Name"), row.GetValue("Comment").ToString().Replace("\r", ""));
				}
			}
			catch (Exception ex) { Fault.CatchAndDebug(ex); }
			return comments;
		}
		/// <summary>
		/// Loads all comments of one sub type for an object with a single query, under the key
		/// obj_objname_sub such as "TABLE_Orders_COLUMN", then serves later lookups of that table's
		/// columns, indexes or constraints from the cache.
		/// </summary>
		private string GetCachedComment(DataStore cache, string obj, string objname, string sub, string subname)
		{
			if (cache == null)
				return "";
			string key = obj + "_" + objname + "_" + sub;
			// A missing key gives null, which triggers the one-time load. Because subname is
			// omitted, ObjectParams passes default and every item of that type is fetched.
			DataStore comments = cache[key].To<DataStore>();
			if (comments == null)
				cache[key] = comments = GetComments(obj, objname, sub);
			return (string)comments.GetValue(subname);
		}
		/// <summary>
		/// Reads an object-level comment directly, without the cache. A missing entry becomes "".
		/// </summary>
		private string GetComment(string obj, string objname) { return (string)GetComments(obj, objname, null)[objname] ?? ""; }

		#endregion

		#region Columns

		/// <summary>
		/// Rebuilds the column list of a table from information_schema.columns in ordinal order.
		/// For each column it maps the SQL type onto QueryValueType plus a kind or size flag, then
		/// sets nullability, default and comment. ColumnCmd performs the reverse mapping.
		/// </summary>
		protected override void OnReadColumns(TableSchema table)
		{
			string name = table.Name;
			TableColumnCollection columns = table.Columns;

			using (Recordset rs = new Recordset(Database))
			{
				string commandText =
					"SELECT column_name AS [Name], COLUMNPROPERTY(OBJECT_ID(table_name), column_name, 'IsIdentity') AS [IsIdentity], data_type AS [Type], character_maximum_length AS [Size], numeric_precision AS [Precision], numeric_scale AS [Scale], COLUMNPROPERTY(OBJECT_ID(table_name), column_name, 'AllowsNull') AS [IsNullable], column_default AS [Default]" +
					" FROM information_schema.columns" +
					" WHERE table_name = '" + SqlLiteral(name) + "'" +
					" ORDER BY ordinal_position ASC";

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
				{
					DataRow row = rs.Row;
					// The column is created as Int, and the real type is applied below. Types not
					// in the switch keep that type.
					TableColumn column = columns.Add((string)row.GetValue("Name"), QueryValueType.Int);

					// The identity and nullability flags come from COLUMNPROPERTY in the same row,
					// so no second query is needed per column.
					column.IsIdentity = (bool)row.GetValue("IsIdentity");

					// Size viene inizializzato in un secondo momento
					Any dataType = row.GetValue("Type");
					// Size comes from character_maximum_length and is adjusted below only for
					// variable string and binary types. It is assigned to the column after the
					// switch.
					int size = (int)row.GetValue("Size");
					if (!dataType.IsNull)
					{
						// Query.ParseSqlType turns the catalog type name into an SqlDbType, and
						// both switches below branch on that value.
						SqlDbType t = Query.ParseSqlType((string)dataType);
						switch (t)
						{
							case SqlDbType.TinyInt:
								column.Type = QueryValueType.Byte;
								break;
							case SqlDbType.SmallInt:
								column.Type = QueryValueType.Short;
								break;
							case SqlDbType.Int:
								column.Type = QueryValueType.Int;
								break;
							case SqlDbType.BigInt:
								column.Type = QueryValueType.Long;
								break;
							case SqlDbType.Real:
								column.Type = QueryValueType.Float;
								break;
							case SqlDbType.Float:
								column.Type = QueryValueType.Double;
								break;
							case SqlDbType.Decimal:
							case SqlDbType.Money:
							case SqlDbType.SmallMoney:
								column.Type = QueryValueType.Decimal;
								// All three map to Decimal, and this inner switch keeps the
								// distinction. Only plain decimal carries precision and scale, and
								// money and smallmoney are rebuilt from DecimalKind alone.
								switch (t)
								{
									case SqlDbType.Decimal:
										column.DecimalKind = TableColumnDecimal.Default;
										column.DecimalPrecision = (int)row.GetValue("Precision");
										column.DecimalScale = (int)row.GetValue("Scale");
										break;
									case SqlDbType.Money:
										column.DecimalKind = TableColumnDecimal.Money;
										break;
									case SqlDbType.SmallMoney:
										column.DecimalKind = TableColumnDecimal.SmallMoney;
										break;
								}
								break;
							case SqlDbType.Bit:
								column.Type = QueryValueType.Boolean;
								break;
							case SqlDbType.Text:
							case SqlDbType.VarChar:
							case SqlDbType.Char:
							case SqlDbType.NText:
							case SqlDbType.NVarChar:
							case SqlDbType.NChar:
								column.Type = QueryValueType.String;
								// Char, VarChar and Text are non-Unicode, and the N types are
								// Unicode. IsUnicode also chooses the 4000 or 8000 size limit
								// applied below.
								switch (t)
								{
									case SqlDbType.Char:
									case SqlDbType.VarChar:
									case SqlDbType.Text:
										column.IsUnicode = false;
										break;
									case SqlDbType.NChar:
									case SqlDbType.NVarChar:
									case SqlDbType.NText:
										column.IsUnicode = true;
										break;
								}
								break;
							case SqlDbType.Date:
							case SqlDbType.Time:
							case SqlDbType.DateTime2:
							case SqlDbType.DateTimeOffset:
							case SqlDbType.DateTime:
							case SqlDbType.SmallDateTime:
							case SqlDbType.Timestamp:
								column.Type = QueryValueType.DateTime;
								// Every date and time SQL type becomes DateTime, and DateTimeKind
								// records which one it was so ColumnCmd can choose the SQL type
								// again.
								switch (t)
								{
									case SqlDbType.DateTime:
										column.DateTimeKind = TableColumnDateTime.Default;
										break;
									case SqlDbType.Date:
										column.DateTimeKind = TableColumnDateTime.Date;
										break;
									case SqlDbType.DateTime2:
										column.DateTimeKind = TableColumnDateTime.DateTime2;
										break;
									case SqlDbType.DateTimeOffset:
										column.DateTimeKind = TableColumnDateTime.DateTimeOffset;
										break;
									case SqlDbType.SmallDateTime:
										column.DateTimeKind = TableColumnDateTime.SmallDateTime;
										break;
									case SqlDbType.Time:
										column.DateTimeKind = TableColumnDateTime.Time;
										break;
									case SqlDbType.Timestamp:
										column.DateTimeKind = TableColumnDateTime.Timestamp;
										break;
								}
								break;
							case SqlDbType.Image:
							case SqlDbType.Binary:
							case SqlDbType.VarBinary:
								column.Type = QueryValueType.Binary;
								break;
							case SqlDbType.UniqueIdentifier:
								column.Type = QueryValueType.Guid;
								break;
							case SqlDbType.Variant:
								column.Type = QueryValueType.Object;
								break;
							// Xml is read as a String column with ContainsXml set. On 2005+
							// ColumnCmd writes such a column back as xml.
							case SqlDbType.Xml:
								column.Type = QueryValueType.String;
								column.ContainsXml = true;
								break;
						}

						// Rettifica caratteristiche di tipi con dimensioni variabili
						switch (column.Type)
						{
							// This second switch runs after the type mapping, so it sees the final
							// QueryValueType. It only sets SizeKind for string and binary columns.
							case QueryValueType.String:
							case QueryValueType.Binary:
								switch (t)
								{
									case SqlDbType.Char:
									case SqlDbType.Binary:
									case SqlDbType.NChar:
										column.SizeKind = TableColumnSize.Fixed;
										break;
									case SqlDbType.VarChar:
									case SqlDbType.VarBinary:
									case SqlDbType.NVarChar:
										column.SizeKind = TableColumnSize.Variable;
										// A size of 0 means unlimited. Before 2005 a variable
										// column at the full 4000 (Unicode) or 8000 length is
										// stored as 0. From 2005, a max column reports -1 and is
										// also stored as 0. ColumnCmd turns 0 back into max or the
										// limit.
										if (!IsV2005)
										{
											int unlimited = (column.IsUnicode ? 4000 : 8000);   // Unlimited size
											if (size == unlimited)
												size = 0;
										}
										else if (size < 0)
											size = 0;
										break;
									case SqlDbType.Text:
									case SqlDbType.Image:
									case SqlDbType.NText:
										// Text, image and ntext have the Long size kind, and
										// ColumnCmd writes them without a length.
										column.SizeKind = TableColumnSize.Long;
										break;
								}
								break;
						}
					}
					column.Size = size;
					column.IsNullable = (bool)row.GetValue("IsNullable");
					// The raw default, which may be null, goes to the base ParseDefault together
					// with the table name and column.
					ParseDefault(name, column, row.GetValue("Default"));

					// Comment
					column.Comment = GetCachedComment(m_commentsCache, "TABLE", name, "COLUMN", column.Name);
				}
			}
		}

		#endregion

		#region Keys

		/// <summary>
		/// Reads keys in two queries. The first lists the table's indexes and creates one TableKey
		/// each, recording index id to key name. The second reads the columns of all those ids at
		/// once and appends them to the matching key.
		/// </summary>
		protected override void OnReadKeys(TableSchema table)
		{
			string name = table.Name;
			TableKeyCollection keys = table.Keys;
			// Collects the index ids joined with ", ", ready for the IN list of the column query.
			ParamCollection ids = new ParamCollection(", ");                    // ID di tutti gli indici trovati per la query delle colonne
			Dictionary<int, string> idKeys = new Dictionary<int, string>();		// Indici per ID indici

			string commandText;

			#region Chiavi

			using (Recordset rs = new Recordset(Database))
			{
				// V2005
				if (IsV2005)
				{
					// index_id > 0 leaves out the heap entry of a table without a clustered index.
					commandText =
						"SELECT name AS [Name], index_id AS [ID], is_primary_key AS [IsPrimary], is_unique AS [IsUnique], is_unique_constraint AS [IsUniqueConstraint]" +
						" FROM sys.indexes" +
						" WHERE (object_id = OBJECT_ID('" + SqlLiteral(name) + "')) AND (index_id > 0)";
				}
				// Versioni precedenti
				else
				{
					// Before 2005, index ids 1 to 254 are listed, and entries that are statistics
					// rather than indexes are filtered out.
					commandText =
						"SELECT name AS [Name], indid AS [ID], OBJECTPROPERTY(OBJECT_ID(name), 'IsPrimaryKey') AS [IsPrimary], INDEXPROPERTY(id, name, 'IsUnique') AS [IsUnique], OBJECTPROPERTY(OBJECT_ID(name), 'IsUniqueCnst') AS [IsUniqueConstraint]" +
						" FROM sysindexes" +
						" WHERE (id = OBJECT_ID('" + SqlLiteral(name) + "')) AND (indid BETWEEN 1 AND 254) AND (INDEXPROPERTY(id, name, 'IsStatistics') = 0)";
				}

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
				{
					DataRow row = rs.Row;

					// Name
					string nativeName = (string)row.GetValue("Name");
					// The key gets a readable name from ParseNativeName, put through
					// keys.NextName. NativeName keeps the server name, which OnDropKey needs.
					TableKey key = new TableKey(keys.NextName(ParseNativeName(nativeName, name)));
					key.NativeName = nativeName;
					keys.Add(key);

					// Type
					bool isNative = false;
					// Primary key: its comment lives under CONSTRAINT. Unique constraint: Unique
					// with UniqueConstraint set, comment under CONSTRAINT. Unique index: Unique,
					// comment under INDEX. Any other index: Index, comment under INDEX.
					if ((bool)row.GetValue("IsPrimary")) key.Type = TableKeyType.Primary;
					else
					{
						bool isUniqueConstraint = (bool)row.GetValue("IsUniqueConstraint");
						if (isUniqueConstraint || (bool)row.GetValue("IsUnique"))
						{
							key.Type = TableKeyType.Unique;
							key.UniqueConstraint = isUniqueConstraint;

							isNative = !isUniqueConstraint;
						}
						else
						{
							// This branch runs only when IsUnique is false, so the key ends up as
							// Index.
							key.Type = ((bool)row.GetValue("IsUnique") ? TableKeyType.Unique : TableKeyType.Index);
							isNative = true;
						}
					}

					// Comment
					key.Comment = GetCachedComment(m_commentsCache, "TABLE", name, isNative ? "INDEX" : "CONSTRAINT", key.NativeName);

					// The id links this key to its rows in the column query.
					int id = (int)row.GetValue("ID");
					ids.Add(id);
					idKeys.Add(id, key.Name);
				}
			}

			#endregion

			#region Colonne

			// Without any index, the column query is skipped, which also avoids an empty IN ()
			// list.
			if (ids.Count > 0)
			{
				using (Recordset rs = new Recordset(Database))
				{
					// V2005
					if (IsV2005)
					{
						// No ORDER BY is given. The key lookup runs again only when the id changes
						// between consecutive rows.
						commandText =
							"SELECT COL_NAME(object_id, column_id) AS [Name], index_id AS [ID], is_descending_key AS [IsDescending]" +
							" FROM sys.index_columns" +
							String.Format(" WHERE (object_id = OBJECT_ID('{0}')) AND (index_id IN ({1}))", SqlLiteral(name), ids);
					}
					// Versioni precedenti
					else
					{
						commandText =
							"SELECT COL_NAME(id, colid) AS [Name], indid AS [ID], INDEXKEY_PROPERTY(id, indid, keyno, 'IsDescending') AS [IsDescending]" +
							" FROM sysindexkeys" +
							String.Format(" WHERE (id = OBJECT_ID('{0}')) AND (indid IN ({1}))", SqlLiteral(name), ids);
					}

					rs.Sequential = true;
					rs.Open(commandText, false);
					TableKey key = null;
					// -1 never matches a real index id, so the first row always triggers the
					// lookup.
					int lastID = -1;
					while (rs.MoveNext())
					{
						DataRow row = rs.Row;

						int id = (int)row.GetValue("ID");
						if (id != lastID)
						{
							lastID = id;
							// Ids missing from idKeys leave key null, and their columns are
							// skipped.
							string keyName; key = (idKeys.TryGetValue(lastID, out keyName) ? keys[keyName] : null);
						}

						// Aggiunge colonna (grezza!)
						if (key != null)
							key.Columns.Add((string)row.GetValue("Name"), (bool)row.GetValue("IsDescending") ? QueryDirection.Desc : QueryDirection.Asc);
					}
				}
			}

			#endregion
		}

		#endregion

		#region Triggers

		/// <summary>
		/// Reads a table's triggers. With cascadeDelete false, it keeps every enabled trigger
		/// except the ForeignCascadeDelete one. With true, it keeps only that trigger, even when it
		/// is disabled. UpdateCascadeDeleteTrigger uses the second mode to find the trigger to
		/// rewrite.
		/// </summary>
		private void GetTriggers(TableSchema table, bool cascadeDelete = false)
		{
			string name = table.Name;
			TableTriggerCollection triggers = table.Triggers;

			using (Recordset rs = new Recordset(Database))
			{
				string commandText;

				// V2005
				if (IsV2005)
				{
					// Before 2005 the text comes from a join with syscomments, and from 2005 it
					// comes from OBJECT_DEFINITION.
					commandText =
						"SELECT name AS [Name], OBJECTPROPERTY(object_id, 'ExecIsInsertTrigger') AS [Insert], OBJECTPROPERTY(object_id, 'ExecIsUpdateTrigger') AS [Update], OBJECTPROPERTY(object_id, 'ExecIsDeleteTrigger') AS [Delete], OBJECTPROPERTY(object_id, 'ExecIsInsteadOfTrigger') AS [InsteadOf], OBJECTPROPERTY(object_id, 'ExecIsTriggerDisabled') AS [Disabled], OBJECT_DEFINITION(object_id) AS [Definition]" +
						" FROM sys.triggers" +
						" WHERE (parent_id = OBJECT_ID('" + SqlLiteral(name) + "')) AND (type = 'TR')";
				}
				// Versioni precedenti
				else
				{
					commandText =
						"SELECT t.name as [Name], OBJECTPROPERTY(t.id, 'ExecIsInsertTrigger') AS [Insert], OBJECTPROPERTY(t.id, 'ExecIsUpdateTrigger') AS [Update], OBJECTPROPERTY(t.id, 'ExecIsDeleteTrigger') AS [Delete], OBJECTPROPERTY(t.id, 'ExecIsInsteadOfTrigger') AS [InsteadOf], OBJECTPROPERTY(t.id, 'ExecIsTriggerDisabled') AS [Disabled], d.text AS [Definition]" +
						" FROM sysobjects AS t INNER JOIN syscomments AS d ON t.id = d.id" +
						" WHERE (t.parent_obj = OBJECT_ID('" + SqlLiteral(name) + "')) AND (t.xtype = 'TR')";
				}

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
				{
					DataRow row = rs.Row;

					// Name
					string nativeName = (string)row.GetValue("Name");
					// Passing the table name lets ParseNativeName strip a leading table name when
					// the trigger name starts with CUR_.
					string triggerName = ParseNativeName(nativeName, name);
					bool isCascadeDelete = triggerName.EqualsNoCase(s_cascadeDelete);

					// cascadeDelete true with another trigger: skipped. cascadeDelete false with
					// the cascade trigger, or with a disabled trigger: skipped.
					if ((cascadeDelete && !isCascadeDelete) || (!cascadeDelete && (isCascadeDelete || (bool)row.GetValue("Disabled"))))
						continue;
					// The plain name goes through triggers.NextName, and NativeName keeps the
					// server name that OnDropTrigger uses.
					TableTrigger trigger = new TableTrigger(triggers.NextName(triggerName));
					trigger.NativeName = nativeName;
					triggers.Add(trigger);

					// InsteadOf
					trigger.InsteadOf = (bool)row.GetValue("InsteadOf");

					// Operation
					if ((bool)row.GetValue("Insert")) trigger.Operation |= TableTriggerOperation.Insert;
					// The flags are OR-ed together, so a trigger on INSERT and DELETE has both
					// bits set. OnAddTrigger lists them back as "INSERT, DELETE".
					if ((bool)row.GetValue("Update")) trigger.Operation |= TableTriggerOperation.Update;
					if ((bool)row.GetValue("Delete")) trigger.Operation |= TableTriggerOperation.Delete;

					// CommandText
					trigger.CommandText = ParseDefinitionCommandText((string)row.GetValue("Definition"));

					// Comment
					trigger.Comment = GetCachedComment(m_commentsCache, "TABLE", name, "TRIGGER", trigger.NativeName);
				}
			}
		}
		/// <summary>
		/// A plain read leaves out the cascade trigger. Its content appears as relations through
		/// GetCascadeDeleteKeys and OnReadRelations.
		/// </summary>
		protected override void OnReadTriggers(TableSchema table) { GetTriggers(table, false); }

		#endregion

		#region Relations

		/// <summary>
		/// Scans every trigger in the database and keeps those whose plain name is
		/// ForeignCascadeDelete. Each DELETE block in their body becomes a cascade-delete
		/// TableRelation. The relation is stored under the table the block deletes from, so
		/// OnReadRelations can attach it when that table is read.
		/// </summary>
		private void GetCascadeDeleteKeys()
		{
			using (Recordset rs = new Recordset(Database))
			{
				// Clearing first means each schema read rebuilds the map from the triggers as they
				// are now.
				m_cascadeDeleteKeys.Clear(false);

				// Parser conversione dei comandi in chiave esterna
				StringParser deleteParser = new StringParser();
				// deleteParser returns the text inside < > as a block, which holds the relation
				// name in the "-- Relazione <name>" comment line.
				deleteParser.SpacesUsage = ParserSpacesUsage.DiscardedDelimiters;
				deleteParser.Delimiters.AddBlock("<", ">");
				// foreignParser treats square-bracket names as blocks and commas as delimiters, so
				// table and column names come out as block tokens.
				StringParser foreignParser = new StringParser();
				foreignParser.SpacesUsage = ParserSpacesUsage.DiscardedDelimiters;
				foreignParser.Delimiters.AddBlock("[", "]");
				foreignParser.Delimiters.Add(",", false);

				// Query lettura chiavi per delete cascade da trigger
				string commandText;

				// V2005
				if (IsV2005)
				{
					commandText =
						"SELECT name AS [Name], OBJECT_NAME(parent_id) AS [Table], OBJECT_DEFINITION(object_id) AS [Definition]" +
						" FROM sys.triggers" +
						" WHERE (type = 'TR')";
				}
				// Versioni precedenti
				else
				{
					commandText =
						"SELECT t.name as [Name], OBJECT_NAME(t.parent_obj) AS [Table], d.text AS [Definition]" +
						" FROM sysobjects AS t INNER JOIN syscomments AS d ON t.id = d.id" +
						" WHERE (t.xtype = 'TR')";
				}

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
				{
					DataRow row = rs.Row;

					// Porta delete cascade
					string triggerName = ParseNativeName((string)row.GetValue("Name"));
					// Every trigger except the cascade one is ignored here.
					if (!triggerName.EqualsNoCase(s_cascadeDelete))
						continue;
					string triggerCommandText = ParseDefinitionCommandText((string)row.GetValue("Definition"));

					// The header lines before the first DELETE are dropped by
					// ParseCascadeDeleteCommands, so each sql holds one relation.
					string[] cmds = ParseCascadeDeleteCommands(triggerCommandText);
					foreach (string sql in cmds)
					{
						// The name starts empty. It is filled from the comment line, or derived
						// from the table names further down.
						TableRelation tr = new TableRelation("");
						tr.NativeName = s_cascadeDelete;
						// The referenced table is the trigger's own table, because deleting its
						// rows fires the cascade.
						tr.ForeignTable = (string)row.GetValue("Table");
						tr.DeleteAction = TableRelationAction.Cascade;

						// Comment for .Name
						if (sql.TrimStart().StartsWith("--"))
						{
							// Only the first line is searched for the <name> block, and the first
							// block found wins. Example: "-- Relazione <OrdCust>" gives "OrdCust".
							string line = sql.Split('\n')[0];
							deleteParser.Parse(line);
							while (deleteParser.Next())
							{
								ParserToken token = deleteParser.Current;
								if (token.Type == ParserTokenType.Block)
								{
									tr.Name = token.BlockInnerText;
									break;
								}
							}
							// The comment line is cut off before column parsing, so a bracket
							// inside the comment cannot be taken for a table or column.
							foreignParser.Parse(sql.Substring(line.Length));
						}
						else
							foreignParser.Parse(sql);

						/* Command syntax
						 * 
						 * DELETE NomeTabella
						 * FROM NomeTabella AS t JOIN DELETED AS d ON t.NomeColonna = d.NomeColonnaEsterna [AND...]
						 */

						// Columns
						bool remove = false;		// DELETE
						// The tokens must begin with DELETE, or the block is dropped. Until ON,
						// the first bracket block is the table deleted from. After ON, bracket
						// blocks pair up as local column, then referenced column. Example: "DELETE
						// [Orders] FROM [Orders] AS t JOIN DELETED AS d ON t.[CustId] = d.[Id]"
						// gives table Orders and pair CustId to Id.
						bool from = false;			// FROM
						string foreignTable = null;
						string columnName = null;	// NomeColonna
						while (foreignParser.Next())
						{
							ParserToken token = foreignParser.Current;

							if (!remove)
							{
								// A first token other than DELETE stops the scan with remove
								// false, so the relation is discarded below.
								if (!(remove = token.Text.EqualsNoCase("DELETE")))
									break;
							}
							if (!from)
							{
								// The ON token itself switches to the column phase. It is not a
								// block, so it adds nothing.
								if (!(from = token.Text.EqualsNoCase("ON")))
								{
									if (foreignTable != null || token.Type != ParserTokenType.Block)
										continue;
									foreignTable = token.BlockInnerText;
									continue;
								}
							}
							// An odd block is kept as the local column until its partner arrives.
							// A trailing unpaired block is ignored.
							if (token.Type == ParserTokenType.Block)
							{
								if (columnName == null)
									columnName = token.BlockInnerText;
								else
								{
									tr.Columns.Add(columnName, token.BlockInnerText);
									columnName = null;
								}
							}
						}

						// Only blocks with DELETE, a table and at least one column pair are kept.
						if (remove && foreignTable != null && tr.Columns.Count > 0)
						{
							// With no name in the comment, the name joins the two table names.
							// Example: "Orders" and "Customers" give "OrdersCustomers".
							if (tr.Name.Length == 0)
								tr.Name = foreignTable + tr.ForeignTable;

							// Each table's list is created on first use, so several relations can
							// target the same table.
							List<TableRelation> keys = (List<TableRelation>)(m_cascadeDeleteKeys[foreignTable] ?? (m_cascadeDeleteKeys[foreignTable] = new List<TableRelation>()));
							keys.Add(tr);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the table's foreign keys and their columns, then merges the cascade relations
		/// found in triggers. A relation with the same referenced table and the same column names
		/// in the same order becomes Cascade on delete. Otherwise the trigger relation is added as
		/// a relation of its own.
		/// </summary>
		protected override void OnReadRelations(TableSchema table)
		{
			// Trasforma valore in azione
			TableRelationAction _Action(int _value)
			{
				// Maps the referential action code (0 to 3 on 2005+, or the 0/1 cascade flag
				// before 2005) onto TableRelationAction. Unknown codes become NoAction.
				switch (_value)
				{
					case 1: return TableRelationAction.Cascade;
					case 2: return TableRelationAction.SetNull;
					case 3: return TableRelationAction.SetDefault;
				}
				return TableRelationAction.NoAction;
			}

			string name = table.Name;
			TableRelationCollection relations = table.Relations;
			// Constraint ids joined with ", " for the IN list of the column query.
			ParamCollection ids = new ParamCollection(", ");		    // ID di tutte le relazioni trovate per la query delle colonne
			Dictionary<int, string> idRelations = new Dictionary<int, string>();	// Indici per ID relazioni

			#region Relazioni

			using (Recordset rs = new Recordset(Database))
			{
				string commandText;

				// V2005
				if (IsV2005)
				{
					commandText =
						"SELECT name AS [Name], object_id AS [ID], OBJECT_NAME(referenced_object_id) AS [ForeignTable], update_referential_action AS [OnUpdate], delete_referential_action AS [OnDelete]" +
						" FROM sys.foreign_keys" +
						" WHERE (parent_object_id = OBJECT_ID('" + SqlLiteral(name) + "'))";
				}
				else
				{
					// sysforeignkeys has one row per column, so DISTINCT leaves one row per
					// constraint.
					commandText =
						"SELECT DISTINCT OBJECT_NAME(constid) AS [Name], constid AS [ID], OBJECTPROPERTY(constid, 'CnstIsUpdateCascade') AS [OnUpdate], OBJECTPROPERTY(constid, 'CnstIsDeleteCascade') AS [OnDelete], OBJECT_NAME(rkeyid) AS [ForeignTable]" +
						" FROM sysforeignkeys" +
						" WHERE (fkeyid = OBJECT_ID('" + SqlLiteral(name) + "'))";
				}

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
				{
					DataRow row = rs.Row;

					// Name
					string nativeName = (string)row.GetValue("Name");
					// The plain name goes through relations.NextName. NativeName keeps the
					// constraint name that OnDropRelation drops.
					TableRelation relation = new TableRelation(relations.NextName(ParseNativeName(nativeName, name)));
					relation.NativeName = nativeName;
					relation.ForeignTable = (string)row.GetValue("ForeignTable");
					relations.Add(relation);

					// Cascade
					relation.UpdateAction = _Action((int)row.GetValue("OnUpdate"));
					relation.DeleteAction = _Action((int)row.GetValue("OnDelete"));

					// Comment
					relation.Comment = GetCachedComment(m_commentsCache, "TABLE", name, "CONSTRAINT", relation.NativeName);

					// The id links this relation to its rows in the column query.
					int id = (int)row.GetValue("ID");
					ids.Add(id);
					idRelations.Add(id, relation.Name);
				}
			}

			#endregion

			#region Colonne

			// Without foreign keys the column query is skipped. The cascade merge below still
			// runs.
			if (ids.Count > 0)
			{
				using (Recordset rs = new Recordset(Database))
				{
					string commandText;

					// V2005
					if (IsV2005)
					{
						// Each row gives a local column and its referenced column, matched to a
						// relation through its constraint id.
						commandText =
							"SELECT COL_NAME(parent_object_id, parent_column_id) AS [Name], constraint_object_id AS [ID], COL_NAME(referenced_object_id, referenced_column_id) AS [ForeignName]" +
							" FROM sys.foreign_key_columns" +
							String.Format(" WHERE (constraint_object_id IN ({0}))", ids);
					}
					// Versioni precedenti
					else
					{
						commandText =
							"SELECT COL_NAME(fkeyid, fkey) AS [Name], constid AS [ID], COL_NAME(rkeyid, rkey) AS [ForeignName]" +
							" FROM sysforeignkeys" +
							String.Format(" WHERE (constid IN ({0}))", ids);
					}

					rs.Sequential = true;
					rs.Open(commandText, false);
					TableRelation relation = null;
					// -1 never matches a real constraint id, so the first row always triggers the
					// lookup.
					int lastID = -1;
					while (rs.MoveNext())
					{
						DataRow row = rs.Row;

						int id = (int)row.GetValue("ID");
						if (id != lastID)
						{
							lastID = id;
							// Ids missing from idRelations leave relation null, and their columns
							// are skipped.
							string relationName; relation = (idRelations.TryGetValue(lastID, out relationName) ? relations[relationName] : null);
						}

						// Aggiunge colonna
						if (relation != null)
							relation.Columns.Add((string)row.GetValue("Name"), (string)row.GetValue("ForeignName"));
					}
				}
			}

			#endregion

			#region Cascade delete

			// Colleganento relazioni delete cascade
			{
				// No trigger relations point from this table, so the method ends here.
				List<TableRelation> keys = (List<TableRelation>)m_cascadeDeleteKeys[name];
				if (keys == null)
					return;

				foreach (TableRelation cascadeRelation in keys)
				{
					// Cerca relazione del database che azzera colonne della chiave delete cascade
					bool done = false;
					foreach (TableRelation rel in relations)
					{
						// A match needs the same referenced table (case-insensitive), the same
						// column count and the same local column names position by position.
						// Example: (CustId, ShopId) matches (CustId, ShopId) but not (ShopId,
						// CustId).
						if (rel.ForeignTable.EqualsNoCase(cascadeRelation.ForeignTable))
						{
							int num = rel.Columns.Count;
							if (num == cascadeRelation.Columns.Count)
							{
								// Confronto nomi
								bool found = true;
								for (int i = 0; i < num; i++)
								{
									if (!rel.Columns[i].Name.EqualsNoCase(cascadeRelation.Columns[i].Name))
									{
										found = false;
										break;
									}
								}
								if (found)
								{
									// The matching constraint is the NO ACTION one OnAddRelation
									// created before emulating the cascade, so it is shown with
									// its real intent.
									rel.DeleteAction = TableRelationAction.Cascade;
									done = true;
									break;
								}
							}
						}
					}

					// Aggiunta chiave mancante
					if (!done)
					{
						// With no matching constraint the trigger relation is added itself. Its
						// NativeName stays ForeignCascadeDelete.
						cascadeRelation.Name = relations.NextName(cascadeRelation.Name);
						relations.Add(cascadeRelation);
					}
				}
			}

			#endregion
		}

		#endregion

		#region Comments

		/// <summary>
		/// The table comment is read directly and not through the cache. A missing comment becomes
		/// "".
		/// </summary>
		protected override void OnReadTableComment(TableSchema table)
		{
			table.Comment = GetComment("TABLE", table.Name);
		}

		#endregion

		#region Views

		/// <summary>
		/// VIEW rows from information_schema.tables, filtered like the table names.
		/// </summary>
		protected override string[] OnGetViewsNames(string name) { return GetNames("VIEW", name); }

		// Definizione vista
		protected override void OnReadViewSchema(ViewSchema view)
		{
			// Fills the view body from information_schema.views, keeping only the part after AS.
			// The comment is read only during a read that asked for comments.
			using (Recordset rs = new Recordset(Database))
			{
				string commandText =
					"SELECT view_definition AS [Definition]" +
					" FROM information_schema.views" +
					" WHERE table_name = '" + SqlLiteral(view.Name) + "'";

				rs.Open(commandText, false);
				// Any row count other than exactly one leaves the view unchanged.
				if (rs.Count == 1)
				{
					view.CommandText = ParseDefinitionCommandText((string)rs[0].GetValue("Definition"));
					if (m_commentsCache != null)
						view.Comment = GetComment("VIEW", view.Name);
				}
			}
		}

		#endregion

		#region Procedures

		/// <summary>
		/// Lists stored procedure names. On 2005+, shipped procedures are left out. Before 2005,
		/// every object of type P is listed.
		/// </summary>
		protected override string[] OnGetProceduresNames(string name)
		{
			List<string> names = new List<string>();
			using (Recordset rs = new Recordset(Database))
			{
				string commandText;

				// V2005
				if (IsV2005)
				{
					commandText =
						"SELECT name AS [Name]" +
						" FROM sys.procedures" +
						" WHERE (is_ms_shipped = 0)";
				}
				// Versioni precedenti
				else
				{
					commandText =
						"SELECT name AS [Name]" +
						" FROM sysobjects" +
						" WHERE (xtype = 'P')";
				}
				// Both base queries already have a WHERE clause, so the name filter is joined with
				// AND. Without a name the list is sorted.
				if (!name.IsNullOrEmpty(false))
					commandText += " AND (name = '" + SqlLiteral(name) + "')";
				else
					commandText += " ORDER BY name";

				rs.Sequential = true;
				rs.Open(commandText, false);
				while (rs.MoveNext())
					names.Add((string)rs.Row.GetValue("Name"));
			}
			return names.ToArray();
		}

		#endregion

		#endregion

		#endregion

		#region Alter table

		/// <summary>
		/// Resets the SYS_RECORD column of Table to a non-identity, non-null Long before changes
		/// are computed, so its definition cannot be altered. The name match is case-insensitive
		/// and stops at the first hit.
		/// </summary>
		protected override void OnPrepareTable()
		{
			// X colonna di sistema non modificabile
			foreach (TableColumn column in Table.Columns)
			{
				if (column.Name.EqualsNoCase("SYS_RECORD"))
				{
					// Ripristina definizione grezza colonna SYS_RECORD (non viene dato permesso di alterarla)
					column.IsIdentity = false;
					column.Type = QueryValueType.Long;
					column.IsNullable = false;

					break;
				}
			}
		}

		// Formatta nome nativo utilizzando prefisso voluto per chiave esterna/trigger/index/relazione
		private string FormatNativeName(string prefix, string name)
		{
			// Builds prefix__table__name__random in at most 128 characters. For "FK": 128 − 2 − 6
			// − 8 = 112. With a 100-character table and a 30-character name, 130 > 112, so the
			// table is cut to 82 and the name kept (total 128). With a 10-character table and a
			// 150-character name, the table stays and the name is cut to 102.
			string tableName = Table.Name, rnd = Rnd.NextId(RndIdType.Hexadecimal, 8);

			// 128 limite caratteri SQL Server esclusi eventuali []
			int maxLength = 128 - prefix.Length - s_nativeSep.Length * 3 - rnd.Length;

			// Riduzione nomi sopra max 'Nome1 + Nome2'
			int tLength = tableName.Length, nLength = name.Length;
			if (tLength + nLength > maxLength)
			{
				// Lunghezza minima LEN(Nome1) = 16
				int minLength = 16;
				// Table names of 16 characters or fewer are never cut. A longer one is cut to what
				// the name leaves free, but not below 16.
				if (tLength > minLength)
				{
					tLength = maxLength - nLength;
					if (tLength < minLength)
						tLength = minLength;
					tableName = tableName.Substring(0, tLength);
				}
				// What is left after the table part is the room for the name, which is cut only if
				// it is longer.
				maxLength -= tLength;
				if (maxLength < nLength)
					name = name.Substring(0, maxLength);
			}

			return String.Join(s_nativeSep, prefix, tableName, name, rnd);
		}

		// Aggiunge un commento
		private void AddComment(string comment, string obj, string objname, string sub = null, string subname = null)
		{
			// An empty comment adds nothing. Quotes in the text are doubled before it is placed in
			// the literal.
			if (comment.Length > 0)
			{
				string query = "EXEC SP_ADDEXTENDEDPROPERTY 'MS_Description', '" + comment.DoubleChars('\'') + "', " +
					ObjectParams(obj, objname, sub, subname);
				OnExecute(query);
			}
		}

		// Cancella un commento
		private void DropComment(string obj, string objname, string sub = null, string subname = null)
		{
			// The drop runs only when the lookup finds at least one MS_Description entry, so a
			// missing comment causes no statement.
			string[] comments = GetComments(obj, objname, sub, subname).GetKeys();
			if (comments.Length > 0)
			{
				string query = "EXEC SP_DROPEXTENDEDPROPERTY 'MS_Description', " +
					ObjectParams(obj, objname, sub, subname);
				OnExecute(query);
			}
		}

		// Colonne

		#region Columns

		// Formatta definizione colonna
		private string ColumnCmd(TableColumn column, bool withparams = true)
		{
			// Builds "name type[(args)] [NOT] NULL [IDENTITY | DEFAULT x]" for CREATE, ADD and
			// ALTER COLUMN. Udt is the initial value when no mapping applies. size -1 means the
			// type takes no length, and limit is the largest explicit length.
			SqlDbType type = SqlDbType.Udt;
			int limit = 0, size = -1;

			// Dimensioni per tipi da definire localmente
			ParamCollection args = new ParamCollection();

			switch (column.Type)
			{
				case QueryValueType.Byte:
					type = SqlDbType.TinyInt;
					break;
				case QueryValueType.Short:
					type = SqlDbType.SmallInt;
					break;
				case QueryValueType.Int:
					type = SqlDbType.Int;
					break;
				case QueryValueType.Long:
					type = SqlDbType.BigInt;
					break;
				case QueryValueType.Float:
					type = SqlDbType.Real;
					break;
				case QueryValueType.Double:
					type = SqlDbType.Float;
					break;
				case QueryValueType.Decimal:
					switch (column.DecimalKind)
					{
						case TableColumnDecimal.Default:
							type = SqlDbType.Decimal;	// 17 bytes
							// Plain decimal carries precision and scale as arguments, while money
							// and smallmoney take none.
							args.Add(column.DecimalPrecision.ToString());
							args.Add(column.DecimalScale.ToString());
							break;
						case TableColumnDecimal.Money:
							type = SqlDbType.Money;     // 8 bytes
							break;
						case TableColumnDecimal.SmallMoney:
							type = SqlDbType.SmallMoney;	// 4 bytes
							break;
					}
					break;
				case QueryValueType.Boolean:
					type = SqlDbType.Bit;
					break;
				case QueryValueType.String:
					// XML content becomes xml only on 2005+. Older servers fall through to the
					// string mapping below.
					if (IsV2005 && column.ContainsXml)
						type = SqlDbType.Xml;
					else
					{
						switch (column.SizeKind)
						{
							case TableColumnSize.Fixed:
								type = column.IsUnicode ? SqlDbType.NChar : SqlDbType.Char;
								break;
							case TableColumnSize.Variable:
								type = column.IsUnicode ? SqlDbType.NVarChar : SqlDbType.VarChar;
								break;
							case TableColumnSize.Long:
								type = column.IsUnicode ? SqlDbType.NText : SqlDbType.Text;
								break;
						}
						// The 4000 (Unicode) or 8000 limit marks where a length is replaced by max
						// or by the limit itself.
						limit = column.IsUnicode ? 4000 : 8000;     // Unlimited size
						size = column.Size;
					}
					break;
				case QueryValueType.DateTime:
					// Starts from datetime. Date, datetime2, time and datetimeoffset kinds change
					// it only on 2008+, so on older servers they stay datetime.
					type = SqlDbType.DateTime;
					switch (column.DateTimeKind)
					{
						case TableColumnDateTime.Date:
							if (IsV2008)
								type = SqlDbType.Date;
							break;
						case TableColumnDateTime.DateTime2:
							if (IsV2008)
								type = SqlDbType.DateTime2;
							break;
						case TableColumnDateTime.DateTimeOffset:
							if (IsV2008)
								type = SqlDbType.DateTime2;
							break;
						case TableColumnDateTime.SmallDateTime:
							type = SqlDbType.SmallDateTime;
							break;
						case TableColumnDateTime.Time:
							if (IsV2008)
								type = SqlDbType.Time;
							break;
						case TableColumnDateTime.Timestamp:
							type = SqlDbType.Timestamp;
							break;
					}
					break;
				case QueryValueType.Binary:
					switch (column.SizeKind)
					{
						case TableColumnSize.Fixed:
							type = SqlDbType.Binary;
							break;
						case TableColumnSize.Variable:
							type = SqlDbType.VarBinary;
							break;
						case TableColumnSize.Long:
							type = SqlDbType.Image;
							break;
					}
					// Binary has a single 8000 limit because it has no Unicode variant.
					limit = 8000;   // Unlimited size
					size = column.Size;
					break;
				case QueryValueType.Guid:
					type = SqlDbType.UniqueIdentifier;
					break;
				case QueryValueType.Object:
					type = SqlDbType.Variant;
					break;
			}

			// Dimensioni
			if (size >= 0 && column.SizeKind != TableColumnSize.Long)
			{
				// A length in the range 1 to limit−1 is written as is. A length of 0 or at the
				// limit becomes max on 2005+ and the limit before. Example: nvarchar size 50 gives
				// (50), and size 0 gives (max) or (4000). Long types get no length.
				if (size > 0 && size < limit)
					args.Add(size);
				else
					args.Add(IsV2005 ? "max" : limit.ToString());
			}

			// Converte tipi BLOB da versioni precedenti e forza dimensioni massime
			if (IsV2005)
			{
				// On 2005+, text, ntext and image are written as varchar, nvarchar and varbinary
				// with the argument list set from "max", so old BLOB columns are converted.
				SqlDbType oldType = type;
				switch (type)
				{
					case SqlDbType.Text: type = SqlDbType.VarChar; break;
					case SqlDbType.NText: type = SqlDbType.NVarChar; break;
					case SqlDbType.Image: type = SqlDbType.VarBinary; break;
				}
				if (oldType != type)
					args.FromString("max");
			}

			// Command
			ParamCollection cmd = new ParamCollection(' ');
			cmd.Add(Query.FormatName(column.Name));
			cmd.Add(Query.FormatSqlType(type) + (args.Count > 0 ? String.Format("({0})", args) : ""));

			// NULL
			if (!column.IsNullable)
				cmd.Add("NOT");
			// NULL or NOT NULL is always written, so the result never depends on the server's
			// default nullability.
			cmd.Add("NULL");

			// Parametri
			if (withparams)
			{
				// IDENTITY takes precedence over a default. OnAlterColumn passes withparams false
				// and adds the default as a separate constraint.
				if (column.IsIdentity)
					cmd.Add("IDENTITY");
				else if (column.HasDefault)
				{
					cmd.Add("DEFAULT");
					cmd.Add(FormatDefault(column));
				}
			}

			return (string)cmd;
		}

		/// <summary>
		/// The column comment is added only after ALTER TABLE ADD, because the property needs the
		/// column to exist.
		/// </summary>
		protected override void OnAddColumn(string table, TableColumn column)
		{
			// Aggiunta
			OnExecute("ALTER TABLE " + Query.FormatName(table) + " ADD " + ColumnCmd(column));

			// Commento
			AddComment(column.Comment, "TABLE", table, "COLUMN", column.Name);
		}

		// Rimuove il vincolo DEFAULT (DF_TABELLA_COLONNA_NUMERORANDOM) precedente di una colonna
		private void DropColumnDefault(string table, TableColumn column)
		{
			// Looks up the name of the default constraint on table.column. The lookup runs inside
			// a Fault.ActionNone scope. When no name is found, no statement is executed.
			Any name = Any.Null;
			using (Fault.ActionNone())
			{
				using (Recordset rs = new Recordset(Database))
				{
					string commandText;
					// V2005
					if (IsV2005)
					{
						commandText =
							"SELECT name AS [Name]" +
							" FROM sys.default_constraints" +
							" WHERE (parent_object_id = OBJECT_ID('" + SqlLiteral(table) + "'))" +
							" AND (COL_NAME(parent_object_id, parent_column_id) = '" + SqlLiteral(column.Name) + "')";
					}
					// Versioni precedenti
					else
					{
						commandText =
							"SELECT OBJECT_NAME(cdefault) AS [Name]" +
							" FROM syscolumns" +
							" WHERE (id = OBJECT_ID('" + SqlLiteral(table) + "'))" +
							" AND (name = '" + SqlLiteral(column.Name) + "')";
					}

					// Only the first row is read. Before 2005, a column with no default gives a
					// null OBJECT_NAME, so nothing is dropped.
					if (rs.OpenRow(commandText))
						name = rs.Row.GetValue("Name");
				}
			}

			// Definizione
			if (!name.IsNull)
				OnExecute("ALTER TABLE " + Query.FormatName(table) + " DROP CONSTRAINT " + Query.FormatName((string)name));
		}

		// Modifica colonna (svolge query sulla colonna originale in Table)
		protected override void OnAlterColumn(string table, TableColumnChanges changes)
		{
			// X is used as the new column definition and Y as the old one. The rename runs first,
			// so every later statement refers to the new column name.
			TableColumn column = changes.X;
			TableColumn oldColumn = changes.Y;
			string tableName = Query.FormatName(table);

			// Nome
			if (changes.Name)
			{
				// SP_RENAME takes 'table.oldcolumn' for the old name and only the column name for
				// the new one.
				string oldName = SqlLiteral(table + "." + oldColumn.Name), newName = SqlLiteral(column.Name);
				OnExecute("SP_RENAME '" + oldName + "', '" + newName + "', 'column'");
			}

			// Proprietà o Default modificato
			if (changes.Attributes || changes.Default)
			{
				// Rimozione DEFAULT precedente
				if (oldColumn.HasDefault)
					DropColumnDefault(table, column);
			}

			// Proprietà
			if (changes.Attributes)
				OnExecute("ALTER TABLE " + tableName + " ALTER COLUMN " + ColumnCmd(column, false));

			// Proprietà o Default modificato
			if (changes.Attributes || changes.Default)
			{
				// Aggiunta nuovo DEFAULT
				if (column.HasDefault)
					OnExecute("ALTER TABLE " + tableName + " ADD DEFAULT " + FormatDefault(column) + " FOR " + Query.FormatName(column.Name));
			}

			// Commento
			if (changes.Comment)
			{
				// An old comment is dropped before the new one is added. An empty new comment just
				// leaves the column without one.
				if (oldColumn.Comment.Length > 0)
					DropComment("TABLE", table, "COLUMN", column.Name);
				AddComment(column.Comment, "TABLE", table, "COLUMN", column.Name);
			}
		}

		/// <summary>
		/// Comment and default constraint are removed before DROP COLUMN. Each step runs only when
		/// the flag on the passed column says there is something to remove.
		/// </summary>
		protected override void OnDropColumn(string table, TableColumn column)
		{
			// Elimina commento se esiste
			if (column.Comment.Length > 0)
				DropComment("TABLE", table, "COLUMN", column.Name);

			// Rimuove DEFAULT se esiste
			if (column.HasDefault)
				DropColumnDefault(table, column);

			// Elimina colonna
			OnExecute("ALTER TABLE " + Query.FormatName(table) + " DROP COLUMN " + Query.FormatName(column.Name));
		}

		#endregion

		#region Keys

		/// <summary>
		/// A primary key is added as a constraint with a generated PK__ native name. Unique and
		/// plain keys become CREATE [UNIQUE ]INDEX with key.Name as the index name. The trailing
		/// space in "UNIQUE " fits the "{0}INDEX" format. The comment goes under INDEX or
		/// CONSTRAINT to match how OnReadKeys reads it back.
		/// </summary>
		protected override void OnAddKey(string table, TableKey key)
		{
			bool isIndex = false;
			string prefix = "", type = "";
			switch (key.Type)
			{
				case TableKeyType.Primary:
					prefix = "PK";
					type = "PRIMARY KEY";
					break;
				case TableKeyType.Unique:
				case TableKeyType.Index:
					isIndex = true;
					prefix = "IX";
					if (key.Type == TableKeyType.Unique)
						type = "UNIQUE ";
					break;
			}

			string tableName = Query.FormatName(table);
			string indexName = isIndex ? key.Name : FormatNativeName(prefix, key.Name);
			string keyName = Query.FormatName(indexName);

			// Generazione comando colonne
			ParamCollection keyCols = new ParamCollection();
			// Each column is written with its direction, for example "Code ASC, Date DESC".
			foreach (TableKeyColumn column in key.Columns)
				keyCols.Add(Query.FormatName(column.Name) + " " + Query.FormatDirection(column.Direction));

			try
			{
				OnExecute(
					isIndex ? String.Format("CREATE {0}INDEX {1} ON {2} ({3})", type, keyName, tableName, keyCols) :
					String.Format("ALTER TABLE {0} ADD CONSTRAINT {1} {2} ({3})", tableName, keyName, type, keyCols)
				);

				// Commento (dopo aggiunta chiave)
				AddComment(key.Comment, "TABLE", table, (isIndex ? "INDEX" : "CONSTRAINT"), indexName);
			}
			// Chiave database > 900 byte
			catch (SqlException ex)
			{
				// Errore SQL Server 1944
				if (ex.Number == 1944)
					throw new InvalidOperationException("L'indice '" + key.Name + "' della tabella '" + table + "' supera i 900 caratteri di lunghezza massima ammessa");
				// Error 1944 (index key over 900 bytes, per the catch comment) becomes an
				// InvalidOperationException. Every other SqlException is rethrown unchanged.
				throw;
			}
		}
		/// <summary>
		/// Plain indexes and unique keys that are not unique constraints are dropped with DROP
		/// INDEX table.index. Primary keys and unique constraints are dropped with ALTER TABLE DROP
		/// CONSTRAINT. Both use NativeName.
		/// </summary>
		protected override void OnDropKey(string table, TableKey key)
		{
			// UniqueConstraint o Unique
			bool isIndex = (key.Type == TableKeyType.Index || (key.Type == TableKeyType.Unique && !key.UniqueConstraint));

			string tableName = Query.FormatName(table), keyName = Query.FormatName(key.NativeName);
			OnExecute(
				isIndex ? "DROP INDEX " + tableName + "." + keyName :
				"ALTER TABLE " + tableName + " DROP CONSTRAINT " + keyName
			);
		}

		#endregion

		#region Triggers

		/// <summary>
		/// Creates the trigger under a TR__table__name__random native name, for example "AFTER
		/// INSERT, DELETE AS body". The comment is stored under that native name, which matches
		/// what GetTriggers later uses as the comment key.
		/// </summary>
		protected override void OnAddTrigger(string table, TableTrigger trigger)
		{
			string name = FormatNativeName("TR", trigger.Name);

			string command = "CREATE TRIGGER " + Query.FormatName(name) + " ON " + Query.FormatName(table) + "\n";

			// Operation
			ParamCollection t = new ParamCollection(", ");
			if (trigger.Operation.HasFlag(TableTriggerOperation.Insert)) t.Add("INSERT");
			if (trigger.Operation.HasFlag(TableTriggerOperation.Update)) t.Add("UPDATE");
			if (trigger.Operation.HasFlag(TableTriggerOperation.Delete)) t.Add("DELETE");
			command += String.Format("{0} {1}\n", (trigger.InsteadOf ? "INSTEAD OF" : "AFTER"), t);

			// Join
			command += "AS " + trigger.CommandText;

			OnExecute(command);

			// Commento
			AddComment(trigger.Comment, "TABLE", table, "TRIGGER", name);
		}
		/// <summary>
		/// Triggers are dropped by their native name alone, without the table.
		/// </summary>
		protected override void OnDropTrigger(string table, TableTrigger trigger) { OnExecute("DROP TRIGGER " + Query.FormatName(trigger.NativeName)); }

		// Aggiorna la trigger di delete cascata o la rimuove se l'operazione genera un blocco DELETE <tabella> vuoto
		private void UpdateCascadeDeleteTrigger(string table, string targetTable, string commandText = null)
		{
			// Rewrites the ForeignCascadeDelete trigger on table: every DELETE block mentioning
			// targetTable is removed, and commandText (when not null) is appended. Extra cascade
			// triggers after the first are dropped with a warning. With nothing removed and
			// nothing to add, the trigger is left untouched. An empty result leaves the table with
			// no cascade trigger.
			bool commandTextIsValid = (commandText != null);
			TableSchema tableSchema = new TableSchema(table);
			GetTriggers(tableSchema, true);			// Carica eventuale trigger, colonne cascade
			int cnt = tableSchema.Triggers.Count;
			if (cnt > 0)
			{
				// Controllo eventuali trigger multipli di DeleteCascade su una tabella
				int i;
				// Starts from 1, so only the first cascade trigger is kept and rewritten.
				for (i = 1; i < cnt; i++)
				{
					Job.Log("Eliminazione doppio trigger di eliminazione ciclica su '" + table + "'", SeverityLevel.Warning);
					OnDropTrigger(table, tableSchema.Triggers[i]);
				}
				TableTrigger currentTrigger = tableSchema.Triggers[0];

				// Ripulisco il trigger in caso di DeleteCascade verso tabella attualmente rimossa
				ParamCollection blocks = new ParamCollection("\n");
				// The match is a case-insensitive substring test on the formatted table name, in
				// any part of the block.
				string toBeRemovedTable = Query.FormatName(targetTable);
				string[] csQueries = ParseCascadeDeleteCommands(currentTrigger.CommandText);
				foreach (string query in csQueries)
				{
					// Mantiene query valide rimuovendo quelle che coinvolgono la tabella da togliere
					if (!query.ContainsNoCase(toBeRemovedTable))
						blocks.Add(query);
				}

				// Nothing to add and no block removed means the trigger already has the right
				// content.
				if (!commandTextIsValid && blocks.Count == csQueries.Length)
					return;

				// Rimozione vecchio trigger di delete cascade (poi in eventuale caso di comando vuoto sarà rimosso il tutto)
				OnDropTrigger(table, currentTrigger);

				// After the old trigger is dropped, an empty block list with nothing to add ends
				// here, and no trigger is created again.
				if (commandTextIsValid)
					blocks.Add(commandText);
				else if (blocks.Count == 0)
					return;

				// The kept blocks and the new one are joined with \n, which is the line form
				// ParseCascadeDeleteCommands splits on.
				commandText = (string)blocks;
			}
			else if (!commandTextIsValid)
				return;

			// Creazione nuova trigger di delete cascade
			TableTrigger newTrigger = new TableTrigger(s_cascadeDelete);
			// The header returns at once when the delete touched no rows. These lines come before
			// the first DELETE, so ParseCascadeDeleteCommands ignores them when the body is read
			// back.
			newTrigger.Operation = TableTriggerOperation.Delete;
			newTrigger.CommandText =
				"-- Verifica presenza record eliminati\n" +
				"IF @@ROWCOUNT = 0 RETURN\n" +
				"SET NOCOUNT ON\n" +
				commandText;
			newTrigger.Comment = "Trigger di sostituzione relazioni con eliminazioni cicliche";

			OnAddTrigger(table, newTrigger);
		}

		#endregion

		#region Relations

		/// <summary>
		/// Adds a foreign key with an FK__ native name and the requested actions. If the server
		/// refuses it with error 1785, which the log treats as a cyclic relation, the key is added
		/// again with NO ACTION. A cascade delete is then emulated by a DELETE block in the
		/// referenced table's ForeignCascadeDelete trigger.
		/// </summary>
		protected override void OnAddRelation(string table, TableRelation relation)
		{
			// Trasforma azione in codice SQL
			string _ActionCmd(TableRelationAction _action)
			{
				// SET NULL and SET DEFAULT are written only on 2005+. On older servers, and for
				// NoAction, the result is NO ACTION.
				switch (_action)
				{
					case TableRelationAction.Cascade: return "CASCADE";
					case TableRelationAction.SetNull: if (IsV2005) return "SET NULL"; break;
					case TableRelationAction.SetDefault: if (IsV2005) return "SET DEFAULT"; break;
				}
				return "NO ACTION";
			}

			// Formatta argomenti cascade chiave esterna
			string _CascadeArgs(TableRelationAction _delete, TableRelationAction _update)
			{
				return
					" ON DELETE " + _ActionCmd(_delete) +
					" ON UPDATE " + _ActionCmd(_update);
			}

			string tableName = Query.FormatName(table), foreignTableName = Query.FormatName(relation.ForeignTable);
			string name = FormatNativeName("FK", relation.Name), keyName = Query.FormatName(name);

			// Generazione comando colonne
			ParamCollection keyCols = new ParamCollection(), keyForCols = new ParamCollection();
			foreach (TableRelationColumn column in relation.Columns)
			{
				keyCols.Add(Query.FormatName(column.Name));
				keyForCols.Add(Query.FormatName(column.ForeignName));
			}

			// Local columns and referenced columns are listed in the same order, so the nth
			// entries form a pair.
			string command = String.Format("ALTER TABLE {0} ADD CONSTRAINT {1} FOREIGN KEY ({2})", tableName, keyName, keyCols);
			command += String.Format(" REFERENCES {0} ({1})", foreignTableName, keyForCols);

			try
			{
				OnExecute(command + _CascadeArgs(relation.DeleteAction, relation.UpdateAction));
			}
			catch (SqlException ex)
			{
				// Secondo giro senza cascade per UpdateAction
				if (ex.Number == 1785)
				{
					// The log says whether a cascade update was lost, because the retry drops both
					// actions.
					Job.Log("Creazione trigger per la relazione ciclica '" + relation.Name + "' della tabella '" + table + "': aggiornamento in cascata " + (relation.UpdateAction == TableRelationAction.Cascade ? "rimosso" : "non presente"), SeverityLevel.Information);

					// The retry keeps the constraint, so OnReadRelations can later match it with
					// the trigger block and show it as Cascade.
					OnExecute(command + _CascadeArgs(TableRelationAction.NoAction, TableRelationAction.NoAction));
					// Without a cascade delete, nothing needs emulating, and only the comment is
					// added.
					if (relation.DeleteAction != TableRelationAction.Cascade)
					{
						AddComment(relation.Comment, "TABLE", table, "CONSTRAINT", name);
						return;
					}

					// Generazione 'AND' dove: t.NomeColonna = d.NomeColonnaEsterna
					ParamCollection joins = new ParamCollection(" AND ");
					// Each pair becomes "t.column = d.foreigncolumn", where t is the table holding
					// the key and d is the deleted rows of the referenced table. Pairs are joined
					// with AND.
					foreach (TableRelationColumn column in relation.Columns)
					{
						joins.Add(
							"t." + Query.FormatName(column.Name) +
							" = d." + Query.FormatName(column.ForeignName));
					}

					/* Implementazione delle Foreign Key d'eliminazione a cascata */
					/* 
					 * NomeTabella = relation.ForeignTable (tabella relazionata)
					 * 
					 * NomeTabellaEsterna = table (tabella con la chiave)
					 */

					// Richiesta eliminazione a cascata dei dati collegati
					UpdateCascadeDeleteTrigger(
						relation.ForeignTable, table,
						"-- Relazione <" + relation.Name + ">\n" +
						// Eliminazione tabella esterna attuale
						"DELETE " + tableName + "\n" +
						// Query join per eliminazione chiavi di tabelle collegate
						String.Format("FROM {0} AS t JOIN DELETED AS d ON {1}", tableName, joins)
					);
					// The trigger block written above holds "-- Relazione <name>", "DELETE table"
					// and "FROM table AS t JOIN DELETED AS d ON ...". This is the text
					// GetCascadeDeleteKeys parses back into a relation.
					return;
				}
				else
					throw;
			}

			// Commento
			AddComment(relation.Comment, "TABLE", table, "CONSTRAINT", name);
		}
		/// <summary>
		/// First removes this table's blocks from the referenced table's cascade trigger, which
		/// changes nothing when there are none. A relation read from the trigger has no constraint,
		/// so it stops there. Otherwise the real constraint is dropped by native name.
		/// </summary>
		protected override void OnDropRelation(string table, TableRelation relation)
		{
			UpdateCascadeDeleteTrigger(relation.ForeignTable, table, null);
			if (relation.NativeName.EqualsNoCase(s_cascadeDelete))
				return;
			OnExecute("ALTER TABLE " + Query.FormatName(table) + " DROP CONSTRAINT " + Query.FormatName(relation.NativeName));
		}

		#endregion

		#region Comments

		// Commenti

		protected override void OnAlterTableComment()
		{
			// CurrentTable holds the comment before the change and Table the new one. The old
			// property is dropped only when there was one, then the new text is added if it is not
			// empty.
			string name = Table.Name;
			if (CurrentTable.Comment.Length > 0)
				DropComment("TABLE", name);
			AddComment(Table.Comment, "TABLE", name);
		}

		#endregion

		#region Tables

		// Tabelle

		protected override void OnCreateTable(string name)
		{
			// Commands
			ParamCollection commands = new ParamCollection();
			// Every column definition, with its IDENTITY or DEFAULT, is placed in one CREATE TABLE
			// statement, separated by the collection's separator.
			foreach (TableColumn column in Table.Columns)
				commands.Add(ColumnCmd(column));

			OnExecute(String.Format("CREATE TABLE {0} ({1})", Query.FormatName(name), commands));

			// Commenti
			AddComment(Table.Comment, "TABLE", name);
			// Comments are added after CREATE TABLE because the extended properties need the table
			// and its columns to exist.
			foreach (TableColumn column in Table.Columns)
				AddComment(column.Comment, "TABLE", name, "COLUMN", column.Name);
		}

		/// <summary>
		/// SP_RENAME is given both names as quoted literals, with quotes doubled.
		/// </summary>
		protected override void OnRenameTable(string name, string newName)
		{
			OnExecute("SP_RENAME '" + SqlLiteral(name) + "', '" + SqlLiteral(newName) + "'");
		}
		/// <summary>
		/// Dropping the table also removes its constraints, triggers and extended properties on the
		/// server, so no separate steps run here.
		/// </summary>
		protected override void OnDropTable(string name) { OnExecute("DROP TABLE " + Query.FormatName(name)); }

		#endregion

		#region Views

		// Viste

		protected override void OnCreateView(ViewSchema view)
		{
			// View
			OnExecute("CREATE VIEW " + Query.FormatName(view.Name) + " AS " + view.CommandText);

			// Commento
			AddComment(view.Comment, "VIEW", view.Name);
		}
		/// <summary>
		/// The view is dropped by name. Its comment property goes with it.
		/// </summary>
		protected override void OnDropView(string name) { OnExecute("DROP VIEW " + Query.FormatName(name)); }

		#endregion

		#endregion
	}
}
