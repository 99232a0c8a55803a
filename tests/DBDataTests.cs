using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Mono.Data.Sqlite;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;
using Xunit;

namespace ValroVex.Tests
{
    public class DatabaseSettingsTests
    {
        [Fact]
        public void DatabaseSql_BuildsConnectionString_SavesToConfigAndLoadsBack()
        {
            var sql = new DatabaseSql { Server = "srv:1433", IntegratedSecurity = false, User = "sa", Password = "Segreto!24", Name = "EDM" };
            var csb = new SqlConnectionStringBuilder(sql.ToString(DataAccess.Read));
            Assert.Equal("srv,1433", csb.DataSource);
            Assert.Equal("EDM", csb.InitialCatalog);
            Assert.Equal("sa", csb.UserID);
            Assert.Equal("Segreto!24", csb.Password);
            Assert.True(csb.Encrypt);
            Assert.Equal("Sql: 'EDM' su 'srv:1433'", sql.Description);

            using (var tmp = new TempFolder())
            {
                var file = tmp.File("db.config");
                var xml = new ConfigXml(file);
                Assert.True(sql.SaveToConfig(xml.Section("Database")));
                Assert.True(xml.Save());
                Assert.DoesNotContain("Segreto!24", System.IO.File.ReadAllText(file));

                var read = new ConfigXml(file);
                Assert.True(read.Load());
                var loaded = Database.CreateFromConfig(read.Section("Database"));
                var loadedSql = Assert.IsType<DatabaseSql>(loaded);
                Assert.Equal("srv:1433", loadedSql.Server);
                Assert.False(loadedSql.IntegratedSecurity);
                Assert.Equal("sa", loadedSql.User);
                Assert.Equal("Segreto!24", loadedSql.Password);
                Assert.Equal("EDM", loadedSql.Name);
            }
        }

        [Fact]
        public void DatabaseSql_ParsesConnectionString_AndIsSetNeedsServerAndName()
        {
            var sql = new DatabaseSql("Data Source=host\\inst;Initial Catalog=Docs;Integrated Security=True");
            Assert.Equal("host\\inst", sql.Server);
            Assert.Equal("Docs", sql.Name);
            Assert.True(sql.IntegratedSecurity);
            Assert.True(sql.IsSet);
            Assert.False(new DatabaseSql { Server = "host" }.IsSet);
            Assert.Equal("", new DatabaseSql().ToString(DataAccess.Read));
        }

        [Fact]
        public void DatabaseJet_BuildsConnectionString_SavesToConfigAndLoadsBack()
        {
            using (var tmp = new TempFolder())
            {
                var jet = new DatabaseJet { Path = tmp.File("archivio.mdb"), Password = "segreto" };
                string cs = jet.ToString(DataAccess.Updatable);
                Assert.Contains("Microsoft.Jet.Oledb.4.0", cs, StringComparison.OrdinalIgnoreCase);
                Assert.Contains("Share Deny None", cs);
                Assert.Contains("Read", jet.ToString(DataAccess.Read));
                var parsed = new DatabaseJet(cs);
                Assert.Equal((string)jet.Path, (string)parsed.Path);
                Assert.Equal("segreto", parsed.Password);
                Assert.Equal("archivio.mdb", jet.Name);

                var xml = new ConfigXml(tmp.File("db.config"));
                Assert.True(jet.SaveToConfig(xml.Section("Database")));
                var loaded = Assert.IsType<DatabaseJet>(Database.CreateFromConfig(xml.Section("Database")));
                Assert.Equal((string)jet.Path, (string)loaded.Path);
                Assert.Equal("segreto", loaded.Password);
                // a section of the other engine clears the settings
                Assert.True(new DatabaseSql { Server = "s", Name = "n" }.SaveToConfig(xml.Section("Other")));
                Assert.True(loaded.LoadFromConfig(xml.Section("Other")));
                Assert.False(loaded.IsSet);
            }
        }

        [Fact]
        public void SqlServerVersion_MapsVersionStrings()
        {
            Assert.Equal(SqlVersion.SQL2008R2, new SqlServerVersion("10.50.1600").Version);
            var v2005 = new SqlServerVersion("9.00.3042");
            Assert.Equal(SqlVersion.SQL2005, v2005.Version);
            Assert.Equal(2, v2005.ServicePack);
            Assert.Equal(SqlVersion.Untested, new SqlServerVersion("15.0.2000").Version);
            Assert.Equal(SqlVersion.TooOld, new SqlServerVersion().Version);
        }
    }

    public class QueryTests
    {
        [Fact]
        public void QuerySelect_ParsesTopWhereOrderBy_AndFormatsItBack()
        {
            const string text = "SELECT TOP 10 [A], [B] FROM [T] WHERE [A] = 1 AND [B] LIKE 'x%' ORDER BY [A] DESC";
            var q = new QuerySelect();
            Assert.True(q.Parse(text));
            Assert.Equal(10, q.Top.Count);
            Assert.Equal(2, q.Columns.Count);
            Assert.Equal("[T]", q.From.Source);
            var start = (QueryCondition)q.Where.Expression[1];
            Assert.Equal(QueryOperator.Start, start.Operator);
            Assert.Equal("x", (string)start.B.Value);
            Assert.Equal(QueryDirection.Desc, q.OrderBy.Sort[0].Direction);
            Assert.Equal(text, q.ToString());
        }

        [Fact]
        public void QuerySelect_Simple_WrapsSelectsAndQuotesTables()
        {
            Assert.Equal("SELECT * FROM [Orders] WHERE [Id] = 1 ORDER BY [Id]",
                QuerySelect.Simple(null, "Orders", "[Id] = 1", "[Id]"));
            Assert.Equal("SELECT * FROM [Orders]", QuerySelect.SimpleAllColumns("Orders"));
            Assert.Equal("SELECT [Id] FROM (SELECT * FROM X) AS TempTable", QuerySelect.Simple("[Id]", "SELECT * FROM X"));
            Assert.Equal("SELECT * FROM X", QuerySelect.SimpleAllColumns("SELECT * FROM X"));
        }

        [Fact]
        public void QueryCondition_NullOrEmpty_FormatsAndParsesBack()
        {
            var isEmpty = new QueryCondition().SetColumn("S", QueryOperator.IsNullOrEmpty);
            var notEmpty = new QueryCondition().SetColumn("S", QueryOperator.IsNotNullOrEmpty);
            Assert.Equal("([S] IS NULL OR [S] = '')", isEmpty.ToString());
            Assert.Equal("([S] IS NOT NULL AND [S] <> '')", notEmpty.ToString());

            foreach (var c in new[] { isEmpty, notEmpty })
            {
                var e = new QueryExpression();
                Assert.True(e.Parse(c.ToString()));
                Assert.Equal(c.Operator, ((QueryCondition)e[0]).Operator);
            }
        }

        [Fact]
        public void QueryCondition_FormsOfOperators()
        {
            Assert.Equal("[N] >= 5 AND [N] <= 9", new QueryCondition().SetColumn("N", QueryOperator.Between, 5, 9).ToString());
            Assert.Equal("([N] < 5 OR [N] > 9)", new QueryCondition().SetColumn("N", QueryOperator.NotBetween, 5, 9).ToString());
            Assert.Equal("[S] LIKE '%a[%]b%'", new QueryCondition().SetColumn("S", QueryOperator.Contain, "a%b").ToString());
            Assert.Equal("[S] IS NULL", new QueryCondition().SetColumn("S", QueryOperator.Equal, DBNull.Value).ToString());
            Assert.Equal("[N] IN (1, 2)", new QueryCondition().SetColumn("N", QueryOperator.In, "1, 2").ToString());
            Assert.Equal("[S] = 'O''Brien'", new QueryCondition().SetColumn("S", QueryOperator.Equal, "O'Brien").ToString());
            // an operator the type cannot take falls back to equality
            var flag = new QueryCondition().SetColumn("F", QueryOperator.Greater, true, default(Any), typeof(bool));
            Assert.Equal(QueryOperator.NotEqual, flag.Operator);
        }

        [Fact]
        public void QueryExpression_FromValues_BuildsUserFilters()
        {
            Assert.Equal("[N] = 1 OR ([N] >= 5 AND [N] <= 9)",
                QueryExpression.FromValues(typeof(int), "N", "1;5#9").ToString());
            Assert.Equal("[S] LIKE '%ab%' OR [S] LIKE '%c%'",
                QueryExpression.FromValues(typeof(string), "S", "ab;c").ToString());
            Assert.Equal("([D] >= '2024-05-10 00:00:00' AND [D] <= '2024-05-10 23:59:59')",
                QueryExpression.FromValues(typeof(DateTime), "D", "2024-05-10").ToString());
            Assert.Equal("", QueryExpression.FromValues(typeof(int), "", "1").ToString());
        }

        [Fact]
        public void QueryExpression_Concat_BracketsBothSides()
        {
            Assert.Equal("(a = 1) OR (b = 2)", QueryExpression.Concat("a = 1", "b = 2", QueryJunction.Or));
            Assert.Equal("a = 1", QueryExpression.Concat("a = 1", " "));
        }

        [Fact]
        public void Query_Names_ValuesAndTypes()
        {
            Assert.Equal("[t].[c]", Query.FormatName("c", "t"));
            Assert.Equal("Orders", Query.ParseName("dbo.[Orders]"));
            Assert.Equal("sys.objects", Query.FormatName("sys.objects"));
            Assert.Equal("1.5", Query.FormatValue(1.5m));
            Assert.Equal("NULL", Query.FormatValue(new Any(DBNull.Value)));
            Assert.Equal("NULL", Query.FormatValue("abc", QueryValueType.Int));
            Assert.True(Query.ParseValue("NULL").IsDBNull);
            Assert.Equal(5, (int)Query.ParseValue("5"));
            Assert.Equal("nvarchar", Query.FormatSqlType(SqlDbType.NVarChar));
            Assert.Equal(SqlDbType.DateTime2, Query.ParseSqlType("DATETIME2"));
        }
    }

    public class SchemaTests
    {
        /// <summary>
        /// Two related tables with keys, a trigger and a view, built as the EDM schema files do.
        /// </summary>
        internal static DatabaseSchema Sample()
        {
            var schema = new DatabaseSchema("Sample");
            TableSchema a = new TableSchema("ARCHIVI");
            TableColumnCollection columns = a.Columns;
            columns.AddIdentity("ID");
            columns.AddString("NOME", 50).IsNullable = false;
            columns.AddString("NOTE", TableColumnSize.Long);
            columns.AddBool("ATTIVO").Default = true;
            columns.AddDateTime("DATA", TableColumnDateTime.Date).DefaultFunction = QueryFunction.Now;
            columns.AddDecimal("IMPORTO", 18, 2).Comment = "Importo in euro";
            columns.AddGuid("GUID");
            a.Keys.AddPrimary("PK_ARCHIVI", "ID");
            a.Keys.AddIndex("IX_NOME", "NOME, DATA-").Comment = "ricerca";
            TableTrigger trigger = a.Triggers.Add("Delete");
            trigger.Operation = TableTriggerOperation.Delete;
            trigger.CommandText = "DELETE FROM X";
            a.Comment = "Archivi";
            TableSchema b = new TableSchema("DOCUMENTI");
            b.Columns.AddIdentity("ID_DOC", QueryValueType.Long);
            b.Columns.AddInt("ID_ARCHIVIO");
            b.Keys.AddPrimary("PK_DOCUMENTI", "ID_DOC");
            b.Relations.Add("FK_DOC_ARC", "ARCHIVI", "ID_ARCHIVIO:ID", TableRelationAction.Cascade);
            schema.Tables.Add(b);
            schema.Tables.Add(a);
            ViewSchema view = schema.Views.Add("V_DOC");
            view.CommandText = "SELECT * FROM DOCUMENTI";
            return schema;
        }

        [Fact]
        public void DatabaseSchema_SavesToXmlAndLoadsBackEqual()
        {
            var schema = Sample();
            using (var tmp = new TempFolder())
            {
                var file = tmp.File("schema.xml");
                Assert.True(schema.Save(file));
                var loaded = DatabaseSchema.Load(file);
                Assert.NotNull(loaded);
                Assert.Equal("Sample", loaded.Name);
                Assert.Equal(schema.Time, loaded.Time);
                Assert.Equal(2, loaded.Tables.Count);
                foreach (TableSchema table in schema.Tables)
                    Assert.Null(TableSchemaChanges.Compare(table, loaded.Tables[table.Name]));
                Assert.Null(ViewSchemaChanges.Compare(schema.Views[0], loaded.Views["V_DOC"]));

                TableSchema a = loaded.Tables["ARCHIVI"];
                Assert.Equal(QueryDirection.Desc, a.Keys["IX_NOME"].Columns["DATA"].Direction);
                Assert.Equal(QueryFunction.Now, a.Columns["DATA"].DefaultFunction);
                Assert.Equal(2, a.Columns["IMPORTO"].DecimalScale);
                Assert.True(a.Columns["ID"].IsIdentity);
                TableRelation rel = loaded.Tables["DOCUMENTI"].Relations["FK_DOC_ARC"];
                Assert.Equal(TableRelationAction.Cascade, rel.DeleteAction);
                Assert.Equal("ID", rel.Columns["ID_ARCHIVIO"].ForeignName);
            }
        }

        [Fact]
        public void TableSchema_Clone_FixDropsUnusableAndDuplicateKeys()
        {
            TableSchema a = Sample().Tables["ARCHIVI"];
            a.Keys.AddIndex("IX_NOTE", "NOTE");                 // long column
            a.Keys.AddIndex("IX_MISSING", "NONE");              // missing column
            a.Keys.AddUnique("UQ_NOME", "NOME, DATA-");         // same columns as IX_NOME
            a.Columns.AddString("FISSO", TableColumnSize.Fixed, 500);
            a.Keys.AddIndex("IX_FISSO", "FISSO");               // 1000 bytes > 900
            using (Fault.ActionNone())
            {
                TableSchema fixedTable = a.Clone(true);
                Assert.Equal(new[] { "IX_NOME", "PK_ARCHIVI" }, fixedTable.Keys.Select(k => k.Name).OrderBy(n => n).ToArray());
            }
            Assert.Equal(6, a.Keys.Count);
        }

        [Fact]
        public void TableSchemaCollection_OrdersTablesByTheirRelations()
        {
            var tables = new TableSchemaCollection();
            tables.Add("C").Relations.Add("FK_C_B", "B", "B_ID:ID");
            tables.Add("B").Relations.Add("FK_B_A", "A", "A_ID:ID");
            tables.Add("A").Relations.Add("FK_A_EXT", "ESTERNA", "X:ID");
            Assert.Equal(new[] { "A", "B", "C" }, tables.ToRelationalHierarchyArray().Select(t => t.Name).ToArray());
        }

        [Fact]
        public void TableSchemaChanges_FindsAddedAlteredDroppedAndRenamedColumns()
        {
            TableSchema current = Sample().Tables["ARCHIVI"];
            TableSchema target = current.Clone();
            target.Columns.Remove("GUID");
            target.Columns["NOME"].Size = 80;
            target.Columns["IMPORTO"].Name = "TOTALE";
            target.Columns.AddInt("NUOVA");

            TableSchemaChanges changes = TableSchemaChanges.Compare(target, current);
            Assert.NotNull(changes);
            Assert.Equal(4, changes.Columns.Length);
            Assert.Equal("NUOVA", changes.Columns.Single(c => c.Y == null).X.Name);
            Assert.Equal("GUID", changes.Columns.Single(c => c.X == null).Y.Name);
            TableColumnChanges nome = changes.Columns.Single(c => c.X?.Name == "NOME");
            Assert.True(nome.Attributes);
            Assert.False(nome.Name);
            TableColumnChanges renamed = changes.Columns.Single(c => c.X?.Name == "TOTALE");
            Assert.Equal("IMPORTO", renamed.Y.Name);
            Assert.True(renamed.Name);
            Assert.False(renamed.Attributes);
            Assert.Empty(changes.Keys);
            Assert.Null(TableSchemaChanges.Compare(current, current.Clone()));
        }

        [Fact]
        public void TableKeyAndRelationCollections_ParseColumnLists()
        {
            var keys = new TableKeyCollection();
            TableKey key = keys.AddIndex("IX", "A, B-,C");
            Assert.Equal(new[] { "A", "B", "C" }, key.Columns.Select(c => c.Name).ToArray());
            Assert.Equal(QueryDirection.Desc, key.Columns["B"].Direction);
            var relations = new TableRelationCollection();
            TableRelation rel = relations.Add("R", "T", "A:X, B:Y");
            Assert.Equal(2, rel.Columns.Count);
            Assert.Equal("Y", rel.Columns[1].ForeignName);
            Assert.Equal(TableRelationAction.NoAction, rel.UpdateAction);
        }

        [Fact]
        public void TableColumn_NormalizesByType()
        {
            var columns = new TableColumnCollection();
            TableColumn identity = columns.AddIdentity("ID", QueryValueType.String);
            Assert.Equal(QueryValueType.Int, identity.Type);
            Assert.False(identity.IsNullable);
            TableColumn dec = columns.AddDecimal("D", 0, 4);
            Assert.Equal(18, dec.DecimalPrecision);
            Assert.Equal(4, dec.DecimalScale);
            Assert.Equal(-1, columns.AddInt("I").Size);
            Assert.Equal(200, columns.AddString("S", 100).MaxSize);
            TableColumn flag = columns.AddBool("B");
            Assert.True(flag.HasDefault);
            Assert.False((bool)flag.Default);
        }
    }

    public class DatabaseManagerTests
    {
        /// <summary>
        /// An engine whose database is a schema in memory; it records the steps it is asked for.
        /// </summary>
        private sealed class MemoryManager : DatabaseManager
        {
            public readonly DatabaseSchema Stored;
            public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

            public MemoryManager(DatabaseSchema stored) : base(new DatabaseSql { Server = "memory", Name = "Sample" }, DataAccess.Updatable)
            {
                Stored = stored;
            }

            public void Parse(TableColumn column, Any value) => ParseDefault("T", column, value);
            public string Format(TableColumn column) => FormatDefault(column);

            private TableSchema StoredTable(string name) => Stored.Tables[name];
            protected override void OnConnect() => Log.Add("Connect");
            protected override void OnDisconnect() => Log.Add("Disconnect");
            protected override int OnExecute(string commandText, int commandTimeout = -1) => 0;
            protected override string[] QueryFunctionCommands(QueryFunction fn) =>
                fn == QueryFunction.Now ? new[] { "getdate()" } :
                fn == QueryFunction.NewGuid ? new[] { "newid()" } : new string[0];
            protected override string CleanDefault(string value, TableColumn column) => value.TrimRoundBrackets().TrimRoundBrackets();
            private SchemaElements m_elements;
            protected override void OnBeginReadSchema(SchemaElements elements) => m_elements = elements;
            protected override void OnEndReadSchema() { }
            protected override string[] OnGetTablesNames(string name) =>
                Stored.Tables.Where(t => name.IsNullOrEmpty() || t.Name.EqualsNoCase(name)).Select(t => t.Name).ToArray();
            /// <summary>
            /// False to read boolean columns as stored without their fixed NOT NULL and default.
            /// </summary>
            public bool StoresBooleans = true;

            protected override void OnReadColumns(TableSchema table)
            {
                foreach (var c in StoredTable(table.Name).Columns)
                {
                    TableColumn column = c.Clone();
                    if (!m_elements.HasFlag(SchemaElements.Comments))
                        column.Comment = "";
                    if (StoresBooleans && column.Type == QueryValueType.Boolean)
                    {
                        column.IsNullable = false;
                        column.Default = column.Default;
                    }
                    table.Columns.Add(column);
                }
            }
            protected override void OnReadKeys(TableSchema table) { foreach (var k in StoredTable(table.Name).Keys) table.Keys.Add(k.Clone()); }
            protected override void OnReadTriggers(TableSchema table) { foreach (var t in StoredTable(table.Name).Triggers) table.Triggers.Add(t.Clone()); }
            protected override void OnReadRelations(TableSchema table) { foreach (var r in StoredTable(table.Name).Relations) table.Relations.Add(r.Clone()); }
            protected override void OnReadTableComment(TableSchema table) => table.Comment = StoredTable(table.Name).Comment;
            protected override string[] OnGetViewsNames(string name) =>
                Stored.Views.Where(v => name.IsNullOrEmpty() || v.Name.EqualsNoCase(name)).Select(v => v.Name).ToArray();
            protected override void OnReadViewSchema(ViewSchema view) => view.CommandText = Stored.Views[view.Name].CommandText;
            protected override string[] OnGetProceduresNames(string name) => new string[0];
            protected override void OnPrepareTable() => Log.Add("Prepare " + Table.Name);
            protected override void OnAddColumn(string table, TableColumn column) => Log.Add($"AddColumn {table}.{column.Name}");
            protected override void OnAlterColumn(string table, TableColumnChanges changes) => Log.Add($"AlterColumn {table}.{changes.Y.Name}>{changes.X.Name}");
            protected override void OnDropColumn(string table, TableColumn column) => Log.Add($"DropColumn {table}.{column.Name}");
            protected override void OnAddKey(string table, TableKey key) => Log.Add($"AddKey {table}.{key.Name}");
            protected override void OnDropKey(string table, TableKey key) => Log.Add($"DropKey {table}.{key.Name}");
            protected override void OnAddTrigger(string table, TableTrigger trigger) => Log.Add($"AddTrigger {table}.{trigger.Name}");
            protected override void OnDropTrigger(string table, TableTrigger trigger) => Log.Add($"DropTrigger {table}.{trigger.Name}");
            protected override void OnAddRelation(string table, TableRelation relation) => Log.Add($"AddRelation {table}.{relation.Name}");
            protected override void OnDropRelation(string table, TableRelation relation) => Log.Add($"DropRelation {table}.{relation.Name}");
            protected override void OnAlterTableComment() => Log.Add($"Comment {CurrentTable.Comment}>{Table.Comment}");
            protected override void OnCreateTable(string name) => Log.Add("CreateTable " + name);
            protected override void OnRenameTable(string name, string newName) => Log.Add($"Rename {name}>{newName}");
            protected override void OnDropTable(string name) => Log.Add("DropTable " + name);
            protected override void OnCreateView(ViewSchema view) => Log.Add("CreateView " + view.Name);
            protected override void OnDropView(string name) => Log.Add("DropView " + name);
        }

        [Fact]
        public void GetSchema_ReadsTablesAndViewsOfTheEngine()
        {
            using (var manager = new MemoryManager(SchemaTests.Sample()))
            {
                DatabaseSchema schema = manager.GetSchema();
                Assert.Equal("Sample", schema.Name);
                Assert.Equal(new[] { "DOCUMENTI", "ARCHIVI" }, schema.Tables.Select(t => t.Name).ToArray());
                Assert.Null(TableSchemaChanges.Compare(manager.Stored.Tables["ARCHIVI"], schema.Tables["ARCHIVI"]));
                Assert.Single(schema.Views);
                Assert.True(manager.TableExists("archivi"));
                Assert.False(manager.TableExists("NESSUNA"));
                Assert.Null(manager.GetTableSchema("NESSUNA"));
                Assert.Empty(manager.GetTableSchema("ARCHIVI", SchemaElements.TableKeys).Columns);
                Assert.Equal(1, manager.Log.Count(l => l == "Connect"));
            }
        }

        [Fact]
        public void InternalAlterSchema_CreatesNewTablesAndAppliesTheDifferences()
        {
            DatabaseSchema stored = SchemaTests.Sample();
            stored.Tables["ARCHIVI"].Columns.AddInt("VECCHIA");
            DatabaseSchema target = SchemaTests.Sample();
            TableSchema archivi = target.Tables["ARCHIVI"];
            archivi.Columns["NOME"].Size = 80;
            archivi.Columns.AddInt("NUOVA");
            archivi.Keys.Remove("IX_NOME");
            archivi.Comment = "Archivi documentali";
            target.Tables["DOCUMENTI"].Relations["FK_DOC_ARC"].DeleteAction = TableRelationAction.NoAction;
            target.Tables.Add("NUOVA_TABELLA").Columns.AddIdentity("ID");
            target.Views["V_DOC"].CommandText = "SELECT ID_DOC FROM DOCUMENTI";

            using (var manager = new MemoryManager(stored))
            {
                manager.InternalAlterSchema(target, true, SchemaOptions.DropRemovedColumns | SchemaOptions.IncludeComments);
                Assert.Equal(new[]
                {
                    "Connect", "Prepare DOCUMENTI", "Prepare ARCHIVI", "Prepare NUOVA_TABELLA",
                    "DropRelation DOCUMENTI.FK_DOC_ARC",
                    "DropKey ARCHIVI.IX_NOME",
                    "AlterColumn ARCHIVI.NOME>NOME", "AddColumn ARCHIVI.NUOVA", "DropColumn ARCHIVI.VECCHIA",
                    "Comment Archivi>Archivi documentali",
                    "CreateTable NUOVA_TABELLA",
                    "AddRelation DOCUMENTI.FK_DOC_ARC",
                    "DropView V_DOC", "CreateView V_DOC",
                }, manager.Log.ToArray());
            }

            // without the options, removed columns stay, comments and relations are left alone
            using (var manager = new MemoryManager(SchemaTests.Sample()))
            {
                DatabaseSchema same = SchemaTests.Sample();
                same.Tables["ARCHIVI"].Comment = "altro";
                same.Tables["ARCHIVI"].Columns.Remove("NOTE");
                same.Tables["DOCUMENTI"].Relations.Clear();
                manager.InternalAlterSchema(same, true, SchemaOptions.SkipRelationsCheck | SchemaOptions.SkipViews);
                Assert.Equal(new[] { "Connect", "Prepare DOCUMENTI", "Prepare ARCHIVI" }, manager.Log.ToArray());
            }

            // a boolean column stored nullable or without default is rewritten
            using (var manager = new MemoryManager(SchemaTests.Sample()) { StoresBooleans = false })
            {
                manager.InternalAlterSchema(SchemaTests.Sample(), true, SchemaOptions.SkipViews);
                Assert.Contains("AlterColumn ARCHIVI.ATTIVO>ATTIVO", manager.Log);
                Assert.Equal(4, manager.Log.Count);
            }
        }

        [Fact]
        public void InternalAlterSchema_OnANewDatabaseCreatesEverything()
        {
            using (var manager = new MemoryManager(new DatabaseSchema()))
            {
                manager.InternalAlterSchema(SchemaTests.Sample(), false, SchemaOptions.None);
                Assert.Equal(new[]
                {
                    "Connect", "Prepare DOCUMENTI", "Prepare ARCHIVI",
                    "CreateTable DOCUMENTI", "AddKey DOCUMENTI.PK_DOCUMENTI",
                    "CreateTable ARCHIVI", "AddKey ARCHIVI.IX_NOME", "AddKey ARCHIVI.PK_ARCHIVI", "AddTrigger ARCHIVI.Delete",
                    "AddRelation DOCUMENTI.FK_DOC_ARC", "CreateView V_DOC",
                }, manager.Log.ToArray());
            }
        }

        [Fact]
        public void ParseDefault_RecognisesFunctionsAndLiterals_FormatDefaultWritesThemBack()
        {
            using (var manager = new MemoryManager(new DatabaseSchema()))
            {
                var columns = new TableColumnCollection();
                TableColumn date = columns.AddDateTime("D");
                manager.Parse(date, "(GETDATE ( ))");
                Assert.Equal(QueryFunction.Now, date.DefaultFunction);
                Assert.Equal("getdate()", manager.Format(date));

                TableColumn number = columns.AddInt("N");
                manager.Parse(number, "((42))");
                Assert.Equal(42, (int)number.Default);
                Assert.Equal("42", manager.Format(number));

                TableColumn text = columns.AddString("S", 10);
                manager.Parse(text, "('it''s')");
                Assert.Equal("it's", (string)text.Default);
                Assert.Equal("'it''s'", manager.Format(text));

                TableColumn none = columns.AddInt("X");
                manager.Parse(none, DBNull.Value);
                Assert.False(none.HasDefault);
            }
        }
    }

    public class RowsetTests
    {
        internal static Rowset Sample(params string[] names)
        {
            var rs = new Rowset(new DataTable("T"));
            rs.Columns.Add("ID", typeof(int));
            rs.Columns.Add("GUID", typeof(Guid));
            rs.Columns.Add("NAME", typeof(string));
            rs.Table.PrimaryKey = new[] { rs.Columns["ID"] };
            rs.IdColumn = "ID";
            rs.GuidColumn = "GUID";
            rs.NameColumn = "NAME";
            int id = 0;
            foreach (string name in names)
                rs.Table.Rows.Add(++id, Guid.NewGuid(), name);
            rs.Table.AcceptChanges();
            return rs;
        }

        [Fact]
        public void Rowset_MovesSelectsAddsAndUpdatesRows()
        {
            using (Rowset rs = Sample("a", "b", "c"))
            {
                Assert.True(rs.IsBOF);
                Assert.Null(rs.Row);
                Assert.Equal(new[] { "a", "b", "c" }, rs.Select(r => (string)r["NAME"]).ToArray());
                Assert.True(rs.IsEOF);
                Assert.True(rs.MoveFirst());
                Assert.False(rs.MovePrevious());
                Assert.True(rs.IsBOF);
                Assert.True(rs.MoveLast());
                Assert.Equal("c", rs.Row["NAME"]);
                Assert.False(rs.MoveNext());
                Assert.True(rs.MovePrevious());
                Assert.Equal("c", rs.Row["NAME"]);

                Assert.Equal("b", rs.SelectRowById(2)["NAME"]);
                Guid guid = (Guid)rs[0]["GUID"];
                Assert.Equal(1, rs.SelectRowByGuid(guid)["ID"]);
                Assert.Equal(3, rs.SelectRowByName("c")["ID"]);
                Assert.Null(rs.SelectRowById(9));

                DataRow row = rs.NewRow();
                Assert.NotEqual(Guid.Empty, (Guid)row["GUID"]);
                row["ID"] = 4;
                row["NAME"] = "d";
                Assert.True(rs.Add(row));
                Assert.Equal(4, rs.Count);
                Assert.Equal(DataRowState.Added, row.RowState);
                Assert.True(rs.Update());
                Assert.Equal(DataRowState.Unchanged, row.RowState);

                rs[0]["NAME"] = "x";
                rs.CancelUpdate();
                Assert.Equal("a", rs[0]["NAME"]);
                rs.Row = rs[1];
                Assert.Equal(2, rs.Row["ID"]);
            }
        }

        [Fact]
        public void Rowset_ReadOnlyRefusesChanges()
        {
            using (Rowset rs = Sample("a"))
            {
                rs.IsReadOnly = true;
                using (Fault.ActionThrow())
                {
                    var ex = Assert.Throws<RowsetException>(() => rs.NewRow());
                    Assert.Equal(RowsetExceptionCode.ReadOnly, ex.Code);
                    Assert.Throws<RowsetException>(() => rs.Update());
                    Assert.Throws<RowsetException>(() => rs.BeginUpdates());
                }
                using (Fault.ActionNone())
                    Assert.False(rs.Add(rs.Table.NewRow()));
                Assert.Equal(1, rs.Count);
            }
        }

        [Fact]
        public void Rowset_KeyConditionsNeedTheirColumn()
        {
            using (Rowset rs = Sample("a"))
            {
                Assert.Equal("[ID] = 5", rs.IdIs(QueryOperator.Equal, 5).ToString());
                Assert.Equal("[NAME] LIKE 'a'", rs.NameIs(QueryOperator.Like, "a").ToString());
                using (var scope = Fault.ActionNone())
                {
                    Assert.Null(rs.ParentIdIs(QueryOperator.Equal, 1));
                    Assert.Equal(RowsetExceptionCode.MissingParentIdColumn, ((RowsetException)scope.Caught).Code);
                    Assert.Null(rs.SelectByDesc("a"));
                }
                rs.ParentIdColumn = "ID";
                Assert.Single(rs.SelectByParentId(1));
            }
        }

        [Fact]
        public void Rowset_BatchesUpdatesAndRaisesRowHooks()
        {
            using (var rs = new CountingRowset())
            {
                rs.Columns.Add("N", typeof(int));
                Assert.True(rs.BeginUpdates());
                Assert.True(rs.BeginUpdates());
                DataRow row = rs.NewRow();
                rs.Add(row);
                row["N"] = 2;
                row.Delete();
                Assert.True(rs.EndUpdates());
                Assert.Equal(0, rs.Ended);
                Assert.True(rs.EndUpdates());
                Assert.False(rs.EndUpdates());
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { rs.Begun, rs.Ended, rs.Created, rs.Deleted });
                Assert.Equal(1, rs.Changed);
            }
        }

        private sealed class CountingRowset : Rowset
        {
            public int Begun, Ended, Created, Changed, Deleted;
            protected override void OnBeginUpdates() => Begun++;
            protected override void OnEndUpdates() => Ended++;
            protected override void OnRowCreating(DataTableNewRowEventArgs e) => Created++;
            protected override void OnColumnChanged(DataColumnChangeEventArgs e) => Changed++;
            protected override void OnRowDeleted(DataRowChangeEventArgs e) => Deleted++;
        }

        [Fact]
        public void RowsetMerger_CopiesRowsWithDuplicateRules()
        {
            using (Rowset source = Sample("a", "b", "c"))
            using (Rowset target = Sample("old"))
            {
                var merger = new RowsetMerger(source, target) { DuplicateCheck = RowsetCheck.PrimaryKey };
                merger.SkipColumns = new[] { "GUID" };
                int skipped = 0;
                merger.AfterRow += (s, e) => { if (e.Action == RowsetAction.Skip) skipped++; };
                Assert.True(merger.Start());
                Assert.Equal(3, target.Count);
                Assert.Equal("old", target.SelectRowById(1)["NAME"]);
                Assert.Equal("c", target.SelectRowById(3)["NAME"]);
                Assert.Equal(1, skipped);

                merger.Overwrite = true;
                merger.MapColumns.Add("NAME:ID");
                Assert.True(merger.Start());
                Assert.Equal("1", target.SelectRowById(1)["NAME"]);
                Assert.Equal(DataRowState.Unchanged, target[0].RowState);
            }
        }

        [Fact]
        public void RowsetMerger_CustomCheckNeedsUsableColumns()
        {
            using (Rowset source = Sample("a"))
            using (Rowset target = Sample())
            {
                var merger = new RowsetMerger(source, target) { DuplicateCheck = RowsetCheck.Custom, CustomCheck = new[] { "MISSING" } };
                using (Fault.ActionNone())
                    Assert.False(merger.Start());
                Assert.Equal(0, target.Count);
            }
        }

        [Fact]
        public void RowsetLayout_SavesAndLoadsLayoutsByName()
        {
            using (var tmp = new TempFolder())
            using (Rowset rs = Sample("abcdef"))
            {
                var file = tmp.File("layout.xml");
                var layout = new RowsetLayout(rs, file, "Main");
                layout["NAME"].Width = 120;
                layout["NAME"].WidthType = ColumnLayoutWidthType.Manual;
                layout[rs.Columns["GUID"]].IsVisible = false;
                layout["ID"].Position = 2;
                Assert.True(layout.Save());
                var other = new RowsetLayout(rs, file, "Other");
                other["ID"].IsVisible = false;
                Assert.True(other.Save());

                var read = new RowsetLayout(rs, file, "Main");
                Assert.True(read.Load());
                Assert.Equal(120, read["NAME"].Width);
                Assert.True(read["NAME"].IsManualWidth);
                Assert.False(read["GUID"].IsVisible);
                Assert.True(read["ID"].IsVisible);
                Assert.Equal(2, read["ID"].Position);
                Assert.Equal(3, read.Count());
                Assert.Equal("abcdef", read["NAME"].MaxValueSample());
                Assert.Equal(3, read["NAME"].MaxValueSample(3).Length);
                Assert.Equal(1, read["ID"].Alignment);

                var again = new RowsetLayout(rs, file, "Other");
                Assert.True(again.Load());
                Assert.False(again["ID"].IsVisible);
            }
        }

        [Fact]
        public void Rowset_EnableLayoutKeepsOrCreatesLayout()
        {
            using (Rowset rs = Sample())
            {
                Assert.False(rs.HasLayout);
                rs.EnableLayout();
                Assert.True(rs.HasLayout);
                Assert.Equal(1, rs.Layout["GUID"].Position);
            }
        }
    }

    public class RecordsetUpdaterTests
    {
        /// <summary>
        /// An engine on a SQLite file (Mono.Data.Sqlite), so that the updater's commands run
        /// without a server.
        /// </summary>
        private sealed class SqliteDatabase : Database
        {
            private readonly string m_file;
            public SqliteDatabase(string file) { m_file = file; }
            public override DatabaseEngine Engine => DatabaseEngine.Sql;
            public override string BitwiseAnd => "&";
            public override string BitwiseOr => "|";
            public override string BitwiseNot => "~";
            public override string BitwiseXor => "^";
            public override string Name { get; set; }
            public override void Clear() { }
            protected override void OnFromString(string connectionString) { }
            public override Database Clone() => new SqliteDatabase(m_file);
            public override bool IsSet => true;
            protected override string OnToString(DataAccess access) => "Data Source=" + m_file;
            public override string Description => m_file;
            protected override void OnLoadFromConfig(IConfigSection section) { }
            protected override void OnSaveToConfig(IConfigSection section) { }
            public override DbConnection NewDbConnection(string connectionString = null) => new SqliteConnection(connectionString);
            public override DbCommand NewDbCommand(string commandText = null, DbConnection conn = null) => new SqliteCommand(commandText, (SqliteConnection)conn);
            public override DbDataAdapter NewDbDataAdapter(string commandText = null, DbConnection conn = null) => new SqliteDataAdapter(commandText, (SqliteConnection)conn);
            public override RecordsetUpdater NewRecordsetUpdater(string selectCommand = null) => new SqliteUpdater(this, selectCommand);
            public override DatabaseManager NewDatabaseManager(DataAccess access = DataAccess.Read) => throw new NotSupportedException();
            public override void ReleasePool() { }
            protected override bool OnCheckExists() => System.IO.File.Exists(m_file);
            protected override void OnCreate() { }
            protected override void OnDrop() { }
            protected override float OnGetSize() => 0;
        }

        private sealed class SqliteUpdater : RecordsetUpdater
        {
            public SqliteUpdater(Database database, string select) : base(database, select) { }
            protected override void SetParameterType(DbParameter param, RecordsetColumn rsc) { }
            protected override RecordsetException ToRecordsetException(DbException ex) => new RecordsetException(ex);
            protected override void AttachAdapter() => ((SqliteDataAdapter)Adapter).RowUpdating += OnRowUpdating;
            protected override void DetachAdapter() => ((SqliteDataAdapter)Adapter).RowUpdating -= OnRowUpdating;
        }

        [Fact]
        public void Recordset_InsertsNewRowLeavingItsUnsetColumnsToTheDatabase()
        {
            using (var folder = new TempFolder())
            {
                var db = new SqliteDatabase(folder.File("t.db"));
                using (var conn = db.NewDbConnection(DataAccess.Updatable))
                {
                    conn.Open();
                    db.NewDbCommand("CREATE TABLE T (ID INTEGER PRIMARY KEY AUTOINCREMENT, GUID TEXT NOT NULL, Name TEXT, Enabled INTEGER NOT NULL DEFAULT 7)", conn).ExecuteNonQuery();
                }
                string insert = null;
                using (var rs = new Recordset(db, "T") { Access = DataAccess.Updatable, GuidColumn = "GUID" })
                using (Fault.ActionThrow())
                {
                    Assert.True(rs.Open());
                    rs.Updater.RowUpdating += (s, e) => insert = e.Command.CommandText;
                    DataRow row = rs.NewRow();
                    row["Name"] = "a";
                    Assert.True(rs.Add(row));
                    Assert.True(rs.Update());
                    Assert.True(rs.Reload());
                    Assert.Equal(7L, rs[0]["Enabled"]);
                    Assert.True(Guid.TryParse((string)rs[0]["GUID"], out _));
                }
                Assert.Equal("INSERT INTO [T] ([GUID], [Name]) VALUES (@p1, @p2)", insert);
            }
        }
    }

    public class DataRowExtensionsTests
    {
        [Fact]
        public void SetValue_ConvertsTruncatesAndRejects()
        {
            var table = new DataTable();
            table.Columns.Add("S", typeof(string)).MaxLength = 3;
            table.Columns.Add("N", typeof(int));
            DataRow row = table.NewRow();
            Assert.True(row.SetValue("S", "abcdef"));
            Assert.Equal("abc", row["S"]);
            Assert.True(row.SetValue("N", "42"));
            Assert.Equal(42, row.GetValue<int>("N"));
            using (Fault.ActionNone())
                Assert.False(row.SetValue("N", "x"));
            Assert.Equal("abc,42", row.ConcatValues(new[] { "S", "N", "S2" }));
        }

        [Fact]
        public void SetRandomValues_FillsEveryColumnType()
        {
            var table = new DataTable();
            table.Columns.Add("G", typeof(Guid));
            table.Columns.Add("S", typeof(string));
            table.Columns.Add("N", typeof(int));
            DataRow row = table.NewRow();
            Assert.True(row.SetRandomValues());
            Assert.Equal(16, ((string)row["S"]).Length);
            Assert.IsType<int>(row["N"]);
        }
    }
}
