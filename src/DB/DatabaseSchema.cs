using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.Data;
using ValroVex.OS;
using ValroVex.Threading;

namespace ValroVex.DB
{
    //================================================================================
    /// <summary>
    /// Schema di un database
    /// </summary>

    [Serializable]
    public sealed class DatabaseSchema : IXmlSerializable
    {
        //----------------------------------------------------------------------------

        private string m_name;

        //============================================================================
        // Valori statici privati

        private const string _Name = "Name";
        private const string _Time = "Time";
        private const string _Table = "Table";
        private const string _View = "View";

        //============================================================================
        // Costruttori

        /// <summary>
        /// Crea un'istanza
        /// </summary>
        ///
        /// <param name="name">
        /// Nome dello schema
        /// </param>

        public DatabaseSchema(string name)
        {
            Name = name;
            Time = DateTime.Now.Round(DateTimeRound.Minutes);
            Tables = new TableSchemaCollection();
            Views = new ViewSchemaCollection();
        }

        /// <summary>
        /// Crea un'istanza
        /// </summary>

        public DatabaseSchema() : this(null)
        {
        }

        //============================================================================
        // Metodi

        /// <summary>
        /// Svuota lo schema
        /// </summary>
        
        public void Clear()
        {
            Tables.Clear();
            Views.Clear();
        }

        //============================================================================
        // Proprietà

        /// <summary>
        /// Nome
        /// </summary>

        public string Name
        {
            get => m_name;
            set => m_name = value.ValidTrimmedString("");
        }

        /// <summary>
        /// Momento di creazione
        /// </summary>

        public DateTime Time { get; private set; }

        /// <summary>
        /// Tabelle
        /// </summary>

        public TableSchemaCollection Tables { get; }

        /// <summary>
        /// Viste
        /// </summary>

        public ViewSchemaCollection Views { get; }

        //============================================================================
        // IXmlSerializable

        /// <summary>
        /// Richiesta schema XML
        /// </summary>
        ///
        /// <returns>
        /// Null
        /// </returns>

        XmlSchema IXmlSerializable.GetSchema() => null;

        /// <summary>
        /// Lettura file XML
        /// </summary>
        ///
        /// <param name="reader">
        /// Object di lettura
        /// </param>

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            using (var r = new XmlElementNodeReader(reader))
            {
                // attributi
                Name = (string) r.ReadAttribute(_Name);
                Time = (DateTime) r.ReadAttribute(_Time);

                // elementi
                while (r.NextElement())
                {
                    r.DeserializeElement<TableSchema>(_Table, _e => Tables.Add(_e));
                    r.DeserializeElement<ViewSchema>(_View, _e => Views.Add(_e));
                }
            }
        }

        /// <summary>
        /// Scrittura file XML
        /// </summary>
        ///
        /// <param name="writer">
        /// Object di scrittura
        /// </param>

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // attributi
            writer.WriteAttribute(_Name, Name);
            writer.WriteAttribute(_Time, Time);

            // elementi
            foreach (var table in Tables) writer.SerializeElement(_Table, table);
            foreach (var view in Views) writer.SerializeElement(_View, view);
        }

        //============================================================================
        // Metodi statici

        /// <summary>
        /// Carica lo schema da file XML
        /// </summary>
        ///
        /// <param name="xml">
        /// File di input
        /// </param>
        ///
        /// <returns>
        /// Lo schema in caso di successo, altrimenti null
        /// </returns>

        public static DatabaseSchema Load(PathItem xml)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var s = new FileStream(xml, FileMode.Open, FileAccess.Read))
                    {
                        return s.Deserialize<DatabaseSchema>();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return null;
            }
        }

        /// <summary>
        /// Salva lo schema in file XML
        /// </summary>
        ///
        /// <param name="xml">
        /// File di output
        /// </param>
        ///
        /// <returns>
        /// Vero se salvataggio effettuato, falso se fallito
        /// </returns>
        ///
        /// <exception cref="FileException">
        /// Errore di accesso al file specificato
        /// </exception>

        public bool Save(PathItem xml)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    using (var s = new FileStream(xml, FileMode.Create))
                    {
                        s.Serialize(this);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        //============================================================================
        // Clone

        /// <summary>
        /// Clona lo schema
        /// </summary>
        ///
        /// <param name="fix">
        /// True per correggere eventuali errori
        /// </param>
        ///
        /// <returns>
        /// Lo schema clonato
        /// </returns>

        public DatabaseSchema Clone(bool fix = false)
        {
            var result = new DatabaseSchema(Name) { Time = Time };
            foreach (var table in Tables) result.Tables.Add(table.Clone(fix));
            foreach (var view in Views) result.Views.Add(view.Clone());
            return result;
        }

        //============================================================================
        // Creazione file

        /// <summary>
        /// Compila il sorgente dello schema in un file C#
        /// </summary>
        ///
        /// <param name="file">
        /// File di output
        /// </param>
        ///
        /// <param name="name">
        /// Nome dello schema
        /// </param>
        ///
        /// <param name="project">
        /// Nome progetto con namespace
        /// </param>
        ///
        /// <param name="improveNames">
        /// True per migliorare i nomi degli identificatori dello schema
        /// </param>
        ///
        /// <returns>
        /// Vero se creazione effettuata, falso se fallita
        /// </returns>

        public bool BuildSchemaClass(PathItem file, string name = null, string project = null,
            bool improveNames = false)
        {
            #region Funzioni interne

            // formattazione nome identificatore

            string _FormatName(string _name) => ClassBuilder.FormatName(_name + " Schema", improveNames);

            #endregion Funzioni interne

            try
            {
                using (Fault.ActionThrow())
                {
                    using (var t = new TaskControl())
                    {
                        t.Begin($"Creazione file '{file.Name(true)}'");

                        // variabili locali
                        name = name.ValidTrimmedString(file.Name(false));
                        string comment = $"Schema di un database tipo '{name}'";

                        // creazione e testata
                        using (ClassBuilder cb = ClassBuilder.Create(file, comment))
                        {
                            #region Funzioni interne

                            // gestione commento

                            void _Comment(string _var, string _comment)
                            {
                                _comment = _comment.ValidTrimmedString(null);
                                if (_comment != null) cb.CodeLine($"{_var}.Comment = {ClassBuilder.FormatText(_comment)};");
                            }

                            #endregion Funzioni interne

                            // corpo della classe
                            cb.CodeLine("using System;");
                            cb.CodeLine("using ValroVex.Data;");
                            cb.CodeLine("using ValroVex.DB;");
                            cb.WriteLine();
                            cb.CodeLine("// ReSharper disable JoinDeclarationAndInitializer");
                            cb.CodeLine("// ReSharper disable MemberCanBePrivate.Global");
                            cb.CodeLine("// ReSharper disable NotAccessedVariable");
                            cb.CodeLine("// ReSharper disable RedundantAssignment");
                            cb.Namespace(project.ValidTrimmedString("Project"));
                            cb.OpenCurly();

                            cb.Summary(comment);
                            cb.CodeLine($"public static class {name.ToIdentifier()}");
                            cb.OpenCurly();

                            // tabelle
                            int nt = Tables.Count;
                            if (nt > 0)
                            {
                                // timestamp
                                cb.Summary($"Momento di creazione dello schema ({Time:G})");
                                cb.CodeLine($"public static readonly DateTime Time = new DateTime(0x{Time.Ticks:X16});");
                                cb.WriteLine();
                                cb.Separator();

                                cb.CodeLine("#region Tabelle");
                                cb.CodeLine("#pragma warning disable 219");
                                cb.WriteLine();
                                t.Begin(nt, "Schema tabelle");
                                int n = 0;

                                // ciclo in tutte le tabelle
                                foreach (var sourceTable in Tables)
                                {
                                    var table = sourceTable.Clone(true);
                                    string tableName = _FormatName(table.Name);

                                    // creazione metodo
                                    cb.Summary($"Ritorna lo schema della tabella {table.Name}");
                                    cb.Param("name", "Nome alternativo da usare");
                                    cb.Returns("Lo schema");
                                    cb.CodeLine($"public static TableSchema {tableName}(string name = null)");
                                    cb.OpenCurly();

                                    // schema tabella
                                    cb.CodeLine($"TableSchema table = new TableSchema(name ?? \"{table.Name}\");");

                                    // schema colonne
                                    if (table.Columns.Count > 0)
                                    {
                                        cb.CodeLine("// colonne");
                                        cb.CodeLine("TableColumnCollection columns = table.Columns;");
                                        cb.CodeLine("TableColumn column;");

                                        foreach (var c in table.Columns)
                                        {
                                            string column_type = c.Type.ToString();
                                            string column_addParams = "";
                                            bool isString = false;
                                            if (c.IsIdentity)
                                            {
                                                column_type = "Identity";
                                                if (c.Type != QueryValueType.Int)
                                                    column_addParams = $", QueryValueType.{c.Type}";
                                            }
                                            else
                                            {
                                                switch (c.Type)
                                                {
                                                    case QueryValueType.Boolean:
                                                        column_type = "Bool";
                                                        break;
                                                    case QueryValueType.Decimal:
                                                        column_addParams = c.DecimalKind ==
                                                            TableColumnDecimal.Default
                                                            ? $", {c.DecimalPrecision}, {c.DecimalScale}"
                                                            : $", TableColumnDecimal.{c.DecimalKind}";
                                                        break;
                                                    case QueryValueType.String:
                                                    case QueryValueType.Binary:
                                                        isString = c.Type == QueryValueType.String;
                                                        var column_sizeKind = c.SizeKind;
                                                        if (column_sizeKind == TableColumnSize.Fixed ||
                                                            column_sizeKind == TableColumnSize.Long)
                                                            column_addParams =
                                                                $", TableColumnSize.{c.SizeKind}";
                                                        int column_size = c.Size;
                                                        if (column_size > 0)
                                                            column_addParams += $", {column_size}";
                                                        break;
                                                    case QueryValueType.DateTime:
                                                        if (c.DateTimeKind != TableColumnDateTime.Default)
                                                            column_addParams =
                                                                $", TableColumnDateTime.{c.DateTimeKind}";
                                                        break;
                                                }
                                            }

                                            cb.CodeLine(
                                                $"column = columns.Add{column_type}(\"{c.Name}\"{column_addParams});");

                                            if (!c.IsIdentity)
                                            {
                                                bool isBool = c.Type == QueryValueType.Boolean;
                                                if (!isBool && !c.IsNullable)
                                                    cb.CodeLine("column.IsNullable = false;");
                                                if (isString)
                                                {
                                                    if (!c.IsUnicode) cb.CodeLine("column.IsUnicode = false;");
                                                    if (c.ContainsXml) cb.CodeLine("column.ContainsXml = true;");
                                                }

                                                if (c.HasDefault)
                                                {
                                                    if (c.DefaultFunction != QueryFunction.Undefined)
                                                        cb.CodeLine(
                                                            $"column.DefaultFunction = QueryFunction.{c.DefaultFunction};");
                                                    else
                                                    {
                                                        Any column_default = c.Default;
                                                        if (!isBool || column_default.Equals(true))
                                                        {
                                                            if (isBool) column_default = "true";
                                                            if (isString)
                                                                column_default = ClassBuilder.FormatText((string) c.Default);
                                                            if (c.Type == QueryValueType.DateTime)
                                                                column_default = $"new DateTime(0x{((DateTime)column_default).Ticks:X16})";
                                                            if (c.Type == QueryValueType.Guid)
                                                                column_default = $"new Guid(\"{column_default}\")";
                                                            cb.CodeLine($"column.Default = {column_default.ToInvariant()};");
                                                        }
                                                    }
                                                }
                                            }

                                            _Comment("column", c.Comment);
                                        }
                                    }

                                    // schema indici e chiavi
                                    if (table.Keys.Count > 0)
                                    {
                                        cb.CodeLine("// chiavi");
                                        cb.CodeLine("TableKeyCollection keys = table.Keys;");
                                        cb.CodeLine("TableKey key;");

                                        foreach (var k in table.Keys)
                                        {
                                            string key_type = k.Type.ToString();
                                            ParamCollection key_columns = new ParamCollection();

                                            foreach (var c in k.Columns)
                                            {
                                                string column_name = c.Name;
                                                if (c.Direction == QueryDirection.Desc) column_name += "-";
                                                key_columns.Add(column_name);
                                            }

                                            string key_params = key_columns.ToString().AddDelimiters('"');

                                            cb.CodeLine(
                                                $"key = keys.Add{key_type}(\"{k.Name}\", {key_params});");
                                            _Comment("key", k.Comment);
                                        }
                                    }

                                    // schema trigger
                                    if (table.Triggers.Count > 0)
                                    {
                                        cb.CodeLine("// trigger");
                                        cb.CodeLine("TableTriggerCollection triggers = table.Triggers;");
                                        cb.CodeLine("TableTrigger trigger;");

                                        foreach (var trg in table.Triggers)
                                        {
                                            cb.CodeLine($"trigger = triggers.Add(\"{trg.Name}\");");
                                            if (trg.InsteadOf) cb.CodeLine("trigger.InsteadOf = true;");

                                            var trigger_ops = new ParamCollection(" | ");
                                            if (trg.Operation.HasFlag(TableTriggerOperation.Insert))
                                                trigger_ops.Add("TableTriggerOperation.Insert");
                                            if (trg.Operation.HasFlag(TableTriggerOperation.Update))
                                                trigger_ops.Add("TableTriggerOperation.Update");
                                            if (trg.Operation.HasFlag(TableTriggerOperation.Delete))
                                                trigger_ops.Add("TableTriggerOperation.Delete");
                                            if (trigger_ops.Count > 0)
                                                cb.CodeLine($"trigger.Operation = {trigger_ops};");

                                            cb.CodeLine($"trigger.CommandText = {ClassBuilder.FormatText(trg.CommandText)};");
                                            _Comment("trigger", trg.Comment);
                                        }
                                    }

                                    // schema relations (key referenziali)
                                    if (table.Relations.Count > 0)
                                    {
                                        cb.CodeLine("// relazioni");
                                        cb.CodeLine("TableRelationCollection relations = table.Relations;");
                                        cb.CodeLine("TableRelation relation;");

                                        foreach (var r in table.Relations)
                                        {
                                            ParamCollection relation_columns = new ParamCollection();
                                            foreach (var c in r.Columns)
                                                relation_columns.Add($"{c.Name}:{c.ForeignName}");

                                            string relation_params = relation_columns.ToString().AddDelimiters('"');
                                            relation_params = $"\"{r.ForeignTable}\", {relation_params}";

                                            var update = r.UpdateAction != TableRelationAction.NoAction;
                                            if (r.DeleteAction != TableRelationAction.NoAction || update)
                                            {
                                                relation_params += $",\nTableRelationAction.{r.DeleteAction}";
                                                if (update)
                                                    relation_params += $", TableRelationAction.{r.UpdateAction}";
                                            }

                                            cb.CodeLine(
                                                $"relation = relations.Add(\"{r.Name}\", {relation_params});");
                                            _Comment("relation", r.Comment);
                                        }
                                    }

                                    // chiusura metodo
                                    _Comment("table", table.Comment);
                                    cb.CodeLine("return table;");
                                    cb.CloseCurly(false);
                                    cb.WriteLine();

                                    t.Update(++n);
                                    t.CanceledException();
                                }

                                cb.CodeLine("#pragma warning restore 219");
                                cb.CodeLine("#endregion Tabelle");
                                cb.Separator();
                            }

                            // viste
                            int nv = Views.Count;
                            if (nv > 0)
                            {
                                cb.CodeLine("#region Viste");
                                cb.WriteLine();
                                t.Begin(nv, "Schema viste");
                                int n = 0;

                                // ciclo in tutte le viste
                                foreach (var view in Views)
                                {
                                    string viewName = _FormatName(view.Name);

                                    // creazione metodo
                                    cb.Summary($"Ritorna lo schema della vista {view.Name}");
                                    cb.Returns("Lo schema");
                                    cb.CodeLine($"public static ViewSchema {viewName}()");
                                    cb.OpenCurly();

                                    // schema vista
                                    cb.CodeLine($"ViewSchema view = new ViewSchema(\"{view.Name}\");");
                                    cb.CodeLine($"view.CommandText = {ClassBuilder.FormatText(view.CommandText)};");

                                    // chiusura metodo
                                    cb.CodeLine("return view;");
                                    cb.CloseCurly(false);
                                    cb.WriteLine();

                                    t.Update(++n);
                                    t.CanceledException();
                                }

                                cb.CodeLine("#endregion Viste");
                                cb.Separator();
                            }

                            // schema completo
                            if (nt > 0 || nv > 0) cb.WriteLine();
                            cb.Summary("Ritorna lo schema del database");
                            cb.Returns("Lo schema");
                            cb.CodeLine("public static DatabaseSchema Schema()");
                            cb.OpenCurly();

                            cb.CodeLine("DatabaseSchema schema = new DatabaseSchema();");

                            if (nt > 0)
                            {
                                cb.CodeLine("// tabelle");
                                cb.CodeLine("TableSchemaCollection tables = schema.Tables;");
                                foreach (var table in Tables)
                                    cb.CodeLine($"tables.Add({_FormatName(table.Name)}());");
                            }

                            if (nv > 0)
                            {
                                cb.CodeLine("// viste");
                                cb.CodeLine("ViewSchemaCollection views = schema.Views;");
                                foreach (var view in Views)
                                    cb.CodeLine($"views.Add({_FormatName(view.Name)}());");
                            }

                            // chiusura metodo
                            cb.CodeLine("return schema;");
                            cb.CloseCurly(false);

                            // chiusura classe e namespace
                            cb.CloseCurly(false);
                            cb.CloseCurly(false);
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }
    }
}
