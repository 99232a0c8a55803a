/*
 * Implements the Jet (Access) database backend for DatabaseManager through an ADOX catalog bound
 * to an ADODB connection, which OnConnect opens and OnDisconnect closes. Every other override goes
 * through m_catalog, so they need a connected instance; with m_catalog null they would fail.
 * Schema reading starts in OnBeginReadSchema, which records whether comments are wanted, then
 * reads names, columns, keys and relations from the catalog. Schema writing builds ADOX objects,
 * through AppendColumnTo for columns, while column type changes are sent as ALTER TABLE text
 * through OnExecute. CleanDefault and DefaultValue convert string defaults between Jet's
 * double-quoted form and single-quoted SQL literals.
 */
using System;
using System.Collections.Generic;
using ValroVex.Data;

namespace ValroVex.DB
{
  internal sealed class DatabaseManagerJet : DatabaseManager
  {
    /// <summary>
    /// Catalog created in OnConnect and set to null in OnDisconnect; its ActiveConnection is the
    /// ADODB connection that commands and schema queries reuse.
    /// </summary>
    ADOX.Catalog m_catalog;
    /// <summary>
    /// Set by OnBeginReadSchema and read by OnReadColumns to decide whether column descriptions are
    /// fetched.
    /// </summary>
    bool m_includeComments;


    internal DatabaseManagerJet( DatabaseJet database, DataAccess access = DataAccess.Read ) :
      base( database, access )
    {
      // The runtime will never call a finalizer for this instance, so the COM objects are released
      // only through OnDisconnect.
      GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Attende la connessione alla base di dati
    /// </summary>
    protected override void OnConnect()
    {
      m_catalog = new ADOX.Catalog();
      // The connection string comes from the database for the current access mode, and setting it
      // by string makes ADOX open its own ADODB connection.
      m_catalog.let_ActiveConnection( Database.ToString( Access ) );
    }

    /// <summary>
    /// Attende la disconnessione dalla base di dati
    /// </summary>
    protected override void OnDisconnect()
    {
      // Returning early makes a second disconnect, or one without a connect, do nothing.
      if ( m_catalog == null )
        return;

      // The connection is closed and released before the catalog that holds it, and m_catalog is
      // then cleared so the next OnConnect starts fresh.
      var connection = m_catalog.ActiveConnection as ADODB.Connection;
      if ( connection != null )
      {
        connection.Close();
        connection.ReleaseCOMIfValid();
      }

      m_catalog.ReleaseCOMIfValid();
      m_catalog = null;
    }

    /// <summary>
    /// Attende l'esecuzione di una query sulla base di dati
    /// </summary>
    protected override int OnExecute( string commandText, Int32 commandTimeout = -1 )
    {
      var command = new ADODB.Command();
      try
      {
        // The command runs on the catalog's own connection, so it sees the same database the
        // schema calls change.
        command.ActiveConnection = (ADODB.Connection)m_catalog.ActiveConnection;
        // The requested timeout (-1 by default) passes through Database.CommandTimeout before ADO
        // receives it.
        command.CommandTimeout = Database.CommandTimeout( commandTimeout );
        command.CommandType = ADODB.CommandTypeEnum.adCmdText;
        command.CommandText = commandText;

        object _recordsAffected;
        object _nonRequested = Type.Missing;
        // Parameters are passed as Type.Missing, and the affected-row count comes back through the
        // out argument as a COM variant.
        command.Execute( out _recordsAffected, ref _nonRequested, (Int32)ADODB.ExecuteOptionEnum.adOptionUnspecified );
        return (Int32)_recordsAffected.ToAny();
      }
      catch
      {
        // Any failure, from ADO or from the conversion, is reported as -1 and never as an
        // exception, so a caller can tell failure from a count only by checking for -1.
        return -1;
      }
      finally
      {
        // Runs on success and on failure alike, so each Command created here is released.
        command.ReleaseCOMIfValid();
      }
    }

    /// <summary>
    /// Prende il comando (o elenco di comandi) che corrisponde alla richiesta
    /// </summary>
    protected override string[] QueryFunctionCommands( QueryFunction fn )
    {
      // Only these four functions map to Jet text; NewGuid maps to the literal NULL, so a GUID
      // default has no value on this engine.
      switch ( fn )
      {
        case QueryFunction.Now: return new string[] { "now()" };
        case QueryFunction.Date: return new string[] { "date()" };
        case QueryFunction.Time: return new string[] { "time()" };

        case QueryFunction.NewGuid: return new string[] { "NULL" };
      }
      // Any other function gets an empty array, so callers that take element [0] need one of the
      // four mapped functions.
      return new string[0];
    }


    /// <summary>
    /// Turns a Jet string default into a single-quoted SQL literal; other column types, and values
    /// already in single quotes, come back as they are.
    /// </summary>
    protected override string CleanDefault( string value, TableColumn column )
    {
      if ( column.Type != QueryValueType.String )
        return value;

      if ( value.HasDelimiters( '\'' ) )
        return value;

      // The outer double quotes go, doubled double quotes become single ones, single quotes are
      // doubled and the result is wrapped in single quotes: "it's" becomes 'it''s'.
      return value.TrimDelimiters( '"' ).Replace( "\"\"", "\"" ).DoubleChars( '\'' ).AddDelimiters( '\'' );
    }

    /// <summary>
    /// Does the reverse of CleanDefault for writing to ADOX: it returns null for no default, the
    /// Jet text of a default function, the raw value for non-strings, or a double-quoted string.
    /// </summary>
    private object DefaultValue( TableColumn column )
    {
      if ( !column.HasDefault )
        return null;

      var defFn = column.DefaultFunction;
      if ( defFn != QueryFunction.Undefined )
        return QueryFunctionCommands( defFn )[0];

      Any def = column.Default;
      if ( column.Type != QueryValueType.String )
        return def.Value;

      // Single-quote escapes are undone and double quotes doubled before wrapping: it''s becomes
      // "it's", and a"b becomes "a""b".
      return def.ToString().Replace( "''", "'" ).DoubleChars( '"' ).AddDelimiters( '"' );
    }

    /// <summary>
    /// Scans the properties by name, ignoring case, and returns an empty string when no Description
    /// property exists.
    /// </summary>
    private String GetComment( ADOX.Properties properties )
    {
      foreach ( ADOX.Property property in properties )
        if ( property.Name.EqualsNoCase( "Description" ) )
          return (string)new Any( property.Value );
      return "";
    }

    /// <summary>
    /// Unlike GetComment, this looks Description up directly by name.
    /// </summary>
    private void SetComment( ADOX.Properties properties, String comment )
    {
      properties["Description"].Value = comment;
    }

    /// <summary>
    /// Attende l'inizio della lettura dello schema
    /// </summary>
    protected override void OnBeginReadSchema( SchemaElements elements )
    {
      // The flag holds for the whole read until the next OnBeginReadSchema; OnEndReadSchema leaves
      // it as it is.
      m_includeComments = elements.HasFlag( SchemaElements.Comments );
    }

    /// <summary>
    /// Attende la fine della lettura dello schema
    /// </summary>
    protected override void OnEndReadSchema()
    {
    }

    /// <summary>
    /// Attende l'interrogazione dell'elenco delle tabelle
    /// </summary>
    protected override String[] OnGetTablesNames( String name )
    {
      List<String> names = new List<String>();
      if ( !name.IsNullOrEmpty() )
      {
        // A named lookup returns the catalog's own spelling of the name and skips the type filter.
        names.Add( m_catalog.Tables[name].Name );
      }
      else
      {
        var tables = m_catalog.Tables;
        for ( Int32 index = 0; index < tables.Count; index++ )
          if ( tables[index].Type.EqualsNoCase( "TABLE" ) )
            names.Add( tables[index].Name );
        // Sorting applies only to the full list; the single-name case has one entry.
        names.Sort();
      }
      return names.ToArray();
    }

    /// <summary>
    /// Attende la lettura delle colonne di una tabella
    /// </summary>
    protected override void OnReadColumns( TableSchema table )
    {
      var tableName = table.Name;
      // Keyed by ordinal position, so columns are added in their defined order whatever order the
      // schema rowset returns them in; a duplicate position would make Add throw.
      var sortedList = new SortedList<Int32, String>();
      {
        ADODB.Recordset recordSet = null;
        try
        {
          // The restriction array is catalog, schema, table and column, so only the table name
          // filters the rowset.
          recordSet = ((ADODB.Connection)m_catalog.ActiveConnection).OpenSchema( ADODB.SchemaEnum.adSchemaColumns, new Object[] { null, null, tableName, null }, Type.Missing );
          while ( !recordSet.EOF )
          {
            sortedList.Add( new Any( recordSet.Fields["ORDINAL_POSITION"].Value ), new Any( recordSet.Fields["COLUMN_NAME"].Value ) );
            recordSet.MoveNext();
          }
        }
        finally
        {
          // The finally block closes and releases the recordset even when reading a field throws.
          if ( recordSet != null )
          {
            recordSet.Close();
            recordSet.ReleaseCOMIfValid();
          }
        }
      }
      // A table with no columns in the rowset gets neither columns nor the primary-key nullability
      // pass below.
      if ( sortedList.Count == 0 )
        return;

      var columns = table.Columns;
      var tableSchema = m_catalog.Tables[tableName];
      foreach ( var columnName in sortedList.Values )
      {
        var columnSchema = tableSchema.Columns[columnName];
        // Each column starts as Int; ADOX types the switch does not list keep that type.
        var column = columns.Add( columnSchema.Name, QueryValueType.Int );
        column.IsIdentity = new Any( columnSchema.Properties["Autoincrement"].Value );

        switch ( columnSchema.Type )
        {
          case ADOX.DataTypeEnum.adUnsignedTinyInt:
            column.Type = QueryValueType.Byte;
            break;

          case ADOX.DataTypeEnum.adSmallInt:
            column.Type = QueryValueType.Short;
            break;

          case ADOX.DataTypeEnum.adInteger:
            column.Type = QueryValueType.Int;
            break;

          case ADOX.DataTypeEnum.adSingle:
            column.Type = QueryValueType.Float;
            break;

          case ADOX.DataTypeEnum.adDouble:
            column.Type = QueryValueType.Double;
            break;

          case ADOX.DataTypeEnum.adCurrency:
          case ADOX.DataTypeEnum.adNumeric:
            column.Type = QueryValueType.Decimal;
            // The inner switch separates Currency, which becomes a Money decimal with no
            // precision, from Numeric, which keeps the precision and scale stored in the catalog.
            switch ( columnSchema.Type )
            {
              case ADOX.DataTypeEnum.adCurrency:
                column.DecimalKind = TableColumnDecimal.Money;
                break;

              case ADOX.DataTypeEnum.adNumeric:
                column.DecimalPrecision = columnSchema.Precision;
                column.DecimalScale = columnSchema.NumericScale;
                break;
            }
            break;

          case ADOX.DataTypeEnum.adBoolean:
            column.Type = QueryValueType.Boolean;
            break;

          // Tipi stringa
          case ADOX.DataTypeEnum.adChar:
          case ADOX.DataTypeEnum.adWChar:
          case ADOX.DataTypeEnum.adVarChar:
          case ADOX.DataTypeEnum.adLongVarChar:
          case ADOX.DataTypeEnum.adVarWChar:
          case ADOX.DataTypeEnum.adLongVarWChar:
            column.Type = QueryValueType.String;
            break;

          case ADOX.DataTypeEnum.adDate:
            column.Type = QueryValueType.DateTime;
            break;

          // Tipi binari
          case ADOX.DataTypeEnum.adVarBinary:
          case ADOX.DataTypeEnum.adLongVarBinary:
            column.Type = QueryValueType.Binary;
            break;

          case ADOX.DataTypeEnum.adGUID:
            column.Type = QueryValueType.Guid;
            break;
        }

        // Only string and binary columns get a size kind: short ADOX types become Variable and
        // long ones become Long.
        if ( column.Type == QueryValueType.String || column.Type == QueryValueType.Binary )
          switch ( columnSchema.Type )
          {
            case ADOX.DataTypeEnum.adChar:
            case ADOX.DataTypeEnum.adWChar:
            case ADOX.DataTypeEnum.adVarChar:
            case ADOX.DataTypeEnum.adVarWChar:
            case ADOX.DataTypeEnum.adVarBinary:
              column.SizeKind = TableColumnSize.Variable;
              break;

            case ADOX.DataTypeEnum.adLongVarChar:
            case ADOX.DataTypeEnum.adLongVarWChar:
            case ADOX.DataTypeEnum.adLongVarBinary:
              column.SizeKind = TableColumnSize.Long;
              break;
          }
        // DefinedSize is copied for every column type, not only for the ones that have a size
        // kind.
        column.Size = columnSchema.DefinedSize;
        column.IsNullable = columnSchema.Attributes.HasFlag( ADOX.ColumnAttributesEnum.adColNullable );
        // The raw Default property goes to the base ParseDefault together with the table name.
        ParseDefault( tableName, column, new Any( columnSchema.Properties["Default"].Value ) );
        if ( m_includeComments )
          column.Comment = GetComment( columnSchema.Properties );
      }

      {
        // Keys are read into a scratch TableSchema so the table being filled gets no keys from
        // this call.
        var forKeys = new TableSchema( tableName );
        OnReadKeys( forKeys );
        foreach ( var key in forKeys.Keys )
          if ( key.Type == TableKeyType.Primary )
          {
            // Primary-key columns are always reported as not nullable whatever the column
            // attribute says, and the loop stops after the first primary key.
            foreach ( var keyColumn in key.Columns )
              columns[keyColumn.Name].IsNullable = false;
            break;
          }
      }
    }

    /// <summary>
    /// Attende la lettura delle chiavi di una tabella
    /// </summary>
    protected override void OnReadKeys( TableSchema table )
    {
      var keys = table.Keys;

      var tableSchema = m_catalog.Tables[table.Name];
      var tableKeys = tableSchema.Keys;
      foreach ( ADOX.Index indexSchema in tableSchema.Indexes )
      {
        // An index whose name matches, ignoring case, a foreign key of the table is skipped here;
        // OnReadRelations reports those keys as relations.
        var done = false;
        foreach ( ADOX.Key tableKey in tableKeys )
          if ( tableKey.Name.EqualsNoCase( indexSchema.Name ) && tableKey.Type == ADOX.KeyTypeEnum.adKeyForeign )
          {
            done = true;
            break;
          }
        if ( done )
          continue;

        var key = keys.Add( indexSchema.Name, TableKeyType.Index, null );
        var primaryKey = indexSchema.PrimaryKey;

        // This layer does not model an index's null handling, so any non-primary index that does
        // not allow nulls is logged as a warning and otherwise read like any other index.
        if ( !primaryKey )
          if ( indexSchema.IndexNulls != ADOX.AllowNullsEnum.adIndexNullsAllow )
            Threading.Job.Log( "Vincolo valori NULL ignorato nella chiave '" + indexSchema.Name + "' della tabella '" + table.Name + "'", SeverityLevel.Warning );

        // Primary takes precedence over Unique, so a primary index that is also unique is reported
        // only as Primary.
        if ( primaryKey )
          key.Type = TableKeyType.Primary;
        else if ( indexSchema.Unique )
          key.Type = TableKeyType.Unique;
        else
          key.Type = TableKeyType.Index;
        var columns = indexSchema.Columns;
        for ( Int32 index = 0; index < columns.Count; ++index )
        {
          var column = columns[index];
          // Any sort order other than descending becomes Asc.
          key.Columns.Add( column.Name, column.SortOrder == ADOX.SortOrderEnum.adSortDescending ? QueryDirection.Desc : QueryDirection.Asc );
        }
      }
    }

    /// <summary>
    /// Attende la lettura dei trigger di una tabella
    /// </summary>
    protected override void OnReadTriggers( TableSchema table )
    {
    }

    /// <summary>
    /// Attende la lettura delle relazioni di una tabella
    /// </summary>
    protected override void OnReadRelations( TableSchema table )
    {
      // Only Cascade has a counterpart here; every other ADOX rule is read as NoAction.
      TableRelationAction _Action( ADOX.RuleEnum _value )
      {
        switch ( _value )
        {
          case ADOX.RuleEnum.adRICascade: return TableRelationAction.Cascade;
          default: return TableRelationAction.NoAction;
        }
      }


      var relations = table.Relations;

      // Only foreign keys become relations; primary and unique keys on the same table are ignored
      // here.
      foreach ( ADOX.Key KeySchema in m_catalog.Tables[table.Name].Keys )
        if ( KeySchema.Type == ADOX.KeyTypeEnum.adKeyForeign )
        {
          // The relation is created with NoAction on both sides and its rules are filled in after
          // its columns are added.
          var relation = relations.Add( KeySchema.Name, KeySchema.RelatedTable, null, TableRelationAction.NoAction, TableRelationAction.NoAction );

          var columns = KeySchema.Columns;
          for ( Int32 index = 0; index < columns.Count; ++index )
          {
            var column = columns[index];
            // Each column is paired with the column it refers to in the related table.
            relation.Columns.Add( column.Name, column.RelatedColumn );
          }

          relation.DeleteAction = _Action( KeySchema.DeleteRule );
          relation.UpdateAction = _Action( KeySchema.UpdateRule );
        }
    }

    /// <summary>
    /// Attende la lettura del commento di una tabella
    /// </summary>
    protected override void OnReadTableComment( TableSchema table )
    {
    }

    /// <summary>
    /// Attende l'interrogazione dell'elenco delle viste
    /// </summary>
    protected override String[] OnGetViewsNames( String name )
    {
      List<String> names = new List<String>();
      if ( !name.IsNullOrEmpty() )
      {
        // As with tables, a named lookup returns the catalog's spelling, and the full list is
        // sorted by name.
        names.Add( m_catalog.Views[name].Name );
      }
      else
      {
        var views = m_catalog.Views;
        for ( Int32 index = 0; index < views.Count; index++ )
          names.Add( views[index].Name );
        names.Sort();
      }
      return names.ToArray();
    }

    /// <summary>
    /// Attende la lettura dello schema di una viste
    /// </summary>
    protected override void OnReadViewSchema( ViewSchema view )
    {
      // Carriage returns are removed, so the stored command text uses line-feed-only line breaks.
      view.CommandText = ((ADODB.Command)m_catalog.Views[view.Name].Command).CommandText.Replace( "\r", "" );
    }

    /// <summary>
    /// Attende l'interrogazione dell'elenco delle procedure
    /// </summary>
    protected override String[] OnGetProceduresNames( String name )
    {
      // Procedures are never reported for this engine, whatever name is asked for.
      return new String[0];
    }

    /// <summary>
    /// Attende la preparazione dello schema di una tabella da parte della classe specializzata
    /// </summary>
    protected override void OnPrepareTable()
    {
      // Becomes true at the first identity column, so a SYS_RECORD column is promoted only when no
      // identity column comes before it.
      Boolean identityPresent = false;

      var columns = Table.Columns;
      var columnsCount = columns.Count;
      for ( Int32 index = 0; index < columnsCount; index++ )
      {
        var column = columns[index];

        if ( !identityPresent && column.Name.EqualsNoCase( "SYS_RECORD" ) )
          column.IsIdentity = true;

        if ( column.IsIdentity )
        {
          identityPresent = true;
          // Identity columns are forced to Int and skip the type changes below.
          column.Type = QueryValueType.Int;
          continue;
        }
        switch ( column.Type )
        {
          case QueryValueType.Long:
            // Long columns become Double.
            column.Type = QueryValueType.Double;
            break;

          case QueryValueType.Decimal:
            if ( column.DecimalKind == TableColumnDecimal.SmallMoney )
              column.DecimalKind = TableColumnDecimal.Money;
            break;

          case QueryValueType.DateTime:
            column.DateTimeKind = TableColumnDateTime.Default;
            break;

          case QueryValueType.String:
          case QueryValueType.Binary:
            if ( column.SizeKind != TableColumnSize.Long )
            {
              column.SizeKind = TableColumnSize.Variable;
              var size = column.Size;
              // A size of 0 or above 255 is clamped: 1000 becomes 255 and 50 stays 50; Long
              // columns keep their size.
              if ( size == 0 || size > 255 )
                column.Size = 255;
            }
            break;
        }
      }

      var triggers = Table.Triggers;
      var triggersCount = triggers.Count;
      // Triggers are only logged as warnings, one per trigger, and this method leaves them in
      // Table.Triggers.
      for ( Int32 index = 0; index < triggersCount; index++ )
      {
        var trigger = triggers[index];
        Threading.Job.Log( "Eliminazione trigger '" + trigger.Name + "' dalla tabella '" + Table.Name + "' non ammesso in un database di tipo Access", SeverityLevel.Warning );
      }
    }

    private void AppendColumnTo( ADOX.Table table, TableColumn column )
    {
      var columnSchema = new ADOX.Column();
      // The parent catalog is set before any property is touched, because provider-specific
      // properties such as Autoincrement are reached through it.
      columnSchema.let_ParentCatalog( m_catalog );
      columnSchema.Name = column.Name;

      // -1 means no size; only string and binary columns set one, so other types keep the
      // provider's default size.
      var definedSize = -1;
      switch ( column.Type )
      {
        case QueryValueType.Byte:
          columnSchema.Type = ADOX.DataTypeEnum.adUnsignedTinyInt;
          break;

        case QueryValueType.Short:
          columnSchema.Type = ADOX.DataTypeEnum.adSmallInt;
          break;

        case QueryValueType.Int:
          columnSchema.Type = ADOX.DataTypeEnum.adInteger;
          break;

        case QueryValueType.Float:
          columnSchema.Type = ADOX.DataTypeEnum.adSingle;
          break;

        case QueryValueType.Double:
          columnSchema.Type = ADOX.DataTypeEnum.adDouble;
          break;

        case QueryValueType.Decimal:
          switch ( column.DecimalKind )
          {
            case TableColumnDecimal.Default:
              columnSchema.Type = ADOX.DataTypeEnum.adNumeric;
              columnSchema.Precision = column.DecimalPrecision;
              // The scale is cast to Byte, so values outside 0 to 255 wrap.
              columnSchema.NumericScale = (Byte)column.DecimalScale;
              break;

            case TableColumnDecimal.SmallMoney:
            case TableColumnDecimal.Money:
              columnSchema.Type = ADOX.DataTypeEnum.adCurrency;
              break;
          }
          break;

        case QueryValueType.Boolean:
          columnSchema.Type = ADOX.DataTypeEnum.adBoolean;
          break;

        case QueryValueType.String:
          // Strings are always written as wide-character types, with Unicode compression turned
          // on.
          columnSchema.Type = column.SizeKind == TableColumnSize.Long ? ADOX.DataTypeEnum.adLongVarWChar : ADOX.DataTypeEnum.adVarWChar;
          columnSchema.Properties["Jet OLEDB:Compressed UNICODE Strings"].Value = true;
          definedSize = column.Size;
          break;

        case QueryValueType.DateTime:
          columnSchema.Type = ADOX.DataTypeEnum.adDate;
          break;

        case QueryValueType.Binary:
          columnSchema.Type = column.SizeKind == TableColumnSize.Long ? ADOX.DataTypeEnum.adLongVarBinary : ADOX.DataTypeEnum.adVarBinary;
          definedSize = column.Size;
          break;

        case QueryValueType.Guid:
          columnSchema.Type = ADOX.DataTypeEnum.adGUID;
          break;

        case QueryValueType.Object:
          // Object columns are stored as long binary.
          columnSchema.Type = ADOX.DataTypeEnum.adLongVarBinary;
          break;

      }
      if ( definedSize >= 0 )
        columnSchema.DefinedSize = definedSize;

      if ( column.IsIdentity )
      {
        // Identity columns set only Autoincrement; their nullability and default are not written.
        columnSchema.Properties["Autoincrement"].Value = true;
      }
      else
      {
        // Boolean columns skip Nullable and zero-length settings, and for other types an empty
        // string is allowed exactly when the column is nullable.
        if ( column.Type != QueryValueType.Boolean )
        {
          columnSchema.Properties["Nullable"].Value = column.IsNullable;
          columnSchema.Properties["Jet OLEDB:Allow Zero Length"].Value = column.IsNullable;
        }
        columnSchema.Properties["Default"].Value = DefaultValue( column );
      }
      // The comment is written for every column, including an empty one.
      SetComment( columnSchema.Properties, column.Comment );

      // When a Column object is appended, ADOX uses the object's own type and size, so the type
      // and size given here have no effect.
      table.Columns.Append( columnSchema, ADOX.DataTypeEnum.adVarWChar, 0 );
    }

    /// <summary>
    /// Attende l'inserimento della struttura di una tabella
    /// </summary>
    protected override void OnAddColumn( String table, TableColumn column )
    {
      AppendColumnTo( m_catalog.Tables[table], column );
    }

    /// <summary>
    /// Attende la modifica delle proprietà di una tabella
    /// </summary>
    protected override void OnAlterColumn( String table, TableColumnChanges changes )
    {
      // The renamed column is found by changes.Y's name, and every later step looks the column up
      // by changes.X's name, so the rename has to come first.
      var column = changes.X;

      if ( changes.Name )
        m_catalog.Tables[table].Columns[changes.Y.Name].Name = column.Name;
      if ( changes.Attributes )
      {
        // Udt is the value left when the type matches no case below, and it is then written into
        // the DDL as it stands.
        var columnType = System.Data.SqlDbType.Udt;
        var definedSize = -1;
        // Collects the parenthesised type arguments: precision and scale for Default decimals, or
        // the size for string and binary types.
        var dataTypeDetails = new ParamCollection( null );
        switch ( column.Type )
        {
          case QueryValueType.Byte:
            columnType = System.Data.SqlDbType.TinyInt;
            break;

          case QueryValueType.Short:
            columnType = System.Data.SqlDbType.SmallInt;
            break;

          case QueryValueType.Int:
            columnType = System.Data.SqlDbType.Int;
            break;

          case QueryValueType.Float:
            columnType = System.Data.SqlDbType.Real;
            break;

          case QueryValueType.Double:
            columnType = System.Data.SqlDbType.Float;
            break;

          case QueryValueType.Decimal:
            switch ( column.DecimalKind )
            {
              case TableColumnDecimal.Default:
                columnType = System.Data.SqlDbType.Decimal;
                dataTypeDetails.Add( column.DecimalPrecision.ToString() );
                dataTypeDetails.Add( column.DecimalScale.ToString() );
                break;

              case TableColumnDecimal.SmallMoney:
              case TableColumnDecimal.Money:
                columnType = System.Data.SqlDbType.Money;
                break;
            }
            break;

          case QueryValueType.Boolean:
            columnType = System.Data.SqlDbType.Bit;
            break;

          case QueryValueType.String:
            // Short strings are written as VarChar here, while AppendColumnTo creates them as
            // wide-character columns.
            columnType = column.SizeKind == TableColumnSize.Long ? System.Data.SqlDbType.NText : System.Data.SqlDbType.VarChar;
            definedSize = column.Size;
            break;

          case QueryValueType.DateTime:
            columnType = System.Data.SqlDbType.DateTime;
            break;

          case QueryValueType.Binary:
            columnType = column.SizeKind == TableColumnSize.Long ? System.Data.SqlDbType.Image : System.Data.SqlDbType.VarBinary;
            definedSize = column.Size;
            break;

          case QueryValueType.Guid:
            columnType = System.Data.SqlDbType.UniqueIdentifier;
            break;

          case QueryValueType.Object:
            columnType = System.Data.SqlDbType.Image;
            break;

        }
        if ( definedSize >= 0 )
          dataTypeDetails.Add( definedSize );

        var columnDefinition = new ParamCollection( ' ' );
        columnDefinition.Add( Query.FormatName( column.Name ) );
        // Arguments are added only when some were collected, so a String of size 50 gives its type
        // followed by (50) and Int gives the bare type.
        columnDefinition.Add( Query.FormatSqlType( columnType ) + ( dataTypeDetails.Count > 0 ? string.Format( "({0})", dataTypeDetails ) : "" ) );
        if ( !column.IsNullable )
          columnDefinition.Add( "NOT" );
        // NULL is always added, with NOT before it when the column is not nullable.
        columnDefinition.Add( "NULL" );

        // The DDL runs through OnExecute, which returns -1 on failure instead of throwing.
        OnExecute( string.Format( "ALTER TABLE {0} ALTER COLUMN {1}", Query.FormatName( table ), columnDefinition ), -1 );
      }
      if ( changes.Default )
        m_catalog.Tables[table].Columns[column.Name].Properties["Default"].Value = DefaultValue( column );

      if ( changes.Comment )
        SetComment( m_catalog.Tables[table].Columns[column.Name].Properties, column.Comment );
    }

    /// <summary>
    /// Attende la cancellazione della struttura di una tabella
    /// </summary>
    protected override void OnDropColumn( String table, TableColumn column )
    {
      // Columns, keys, tables and views are deleted by name through the catalog, so the name has
      // to match an existing object.
      m_catalog.Tables[table].Columns.Delete( column.Name );
    }

    /// <summary>
    /// Attende l'inserimento della struttura di una chiave
    /// </summary>
    protected override void OnAddKey( String table, TableKey key )
    {
      var indexSchema = new ADOX.Index();
      indexSchema.Name = key.Name;
      // Any key type other than Primary or Unique becomes a plain index.
      switch ( key.Type )
      {
        case TableKeyType.Primary:
          indexSchema.PrimaryKey = true;
          break;

        case TableKeyType.Unique:
          indexSchema.Unique = true;
          break;
      }
      // Each index created here allows nulls, which OnReadKeys reads back without a warning.
      indexSchema.IndexNulls = ADOX.AllowNullsEnum.adIndexNullsAllow;
      foreach ( var keyColumn in key.Columns )
      {
        var columnSchema = new ADOX.Column();
        // These column objects carry only a name and sort order, because they refer to columns
        // already in the table.
        columnSchema.Name = keyColumn.Name;
        columnSchema.SortOrder = keyColumn.Direction == QueryDirection.Desc ? ADOX.SortOrderEnum.adSortDescending : ADOX.SortOrderEnum.adSortAscending;
        indexSchema.Columns.Append( columnSchema, ADOX.DataTypeEnum.adVarWChar, 0 );
      }
      m_catalog.Tables[table].Indexes.Append( indexSchema, Type.Missing );
    }

    /// <summary>
    /// Attende la cancellazione della struttura di una chiave
    /// </summary>
    protected override void OnDropKey( String table, TableKey key )
    {
      m_catalog.Tables[table].Indexes.Delete( key.Name );
    }

    /// <summary>
    /// Attende l'inserimento della struttura di una trigger
    /// </summary>
    protected override void OnAddTrigger( String table, TableTrigger trigger )
    {
    }

    /// <summary>
    /// Attende la cancellazione della struttura di un trigger
    /// </summary>
    protected override void OnDropTrigger( String table, TableTrigger trigger )
    {
    }

    /// <summary>
    /// Attende l'inserimento della struttura di una relazione
    /// </summary>
    protected override void OnAddRelation( String table, TableRelation relation )
    {
      // Only Cascade is written as a cascading rule; every other action becomes no action.
      ADOX.RuleEnum _ActionValue( TableRelationAction _action )
      {
        switch ( _action )
        {
          case TableRelationAction.Cascade: return ADOX.RuleEnum.adRICascade;
          default: return ADOX.RuleEnum.adRINone;
        }
      }


      var keySchema = new ADOX.Key();
      keySchema.Name = relation.Name;
      keySchema.Type = ADOX.KeyTypeEnum.adKeyForeign;
      // The related table is relation.ForeignTable, and each column is paired with its ForeignName
      // there.
      keySchema.RelatedTable = relation.ForeignTable;
      foreach ( var relationColumn in relation.Columns )
      {
        var columnSchema = new ADOX.Column();
        columnSchema.Name = relationColumn.Name;
        columnSchema.RelatedColumn = relationColumn.ForeignName;
        keySchema.Columns.Append( columnSchema, ADOX.DataTypeEnum.adVarWChar, 0 );
      }
      keySchema.DeleteRule = _ActionValue( relation.DeleteAction );
      keySchema.UpdateRule = _ActionValue( relation.UpdateAction );

      // Because a Key object is passed, ADOX uses the key's own foreign type and related table,
      // not the primary type and empty strings given here.
      m_catalog.Tables[table].Keys.Append( keySchema, ADOX.KeyTypeEnum.adKeyPrimary, Type.Missing, "", "" );
    }

    /// <summary>
    /// Attende la cancellazione della struttura di una relazione
    /// </summary>
    protected override void OnDropRelation( String table, TableRelation relation )
    {
      // Relations are stored as foreign keys, so they are deleted from the table's Keys collection
      // by name.
      m_catalog.Tables[table].Keys.Delete( relation.Name );
    }

    /// <summary>
    /// Attende la modifica del commento di una tabella
    /// </summary>
    protected override void OnAlterTableComment()
    {
    }

    /// <summary>
    /// Attende la creazione di una tabella
    /// </summary>
    protected override void OnCreateTable( String name )
    {
      var tableSchema = new ADOX.Table();
      tableSchema.Name = name;

      // Every column of the manager's current Table is built into the new ADOX table before the
      // table itself is appended to the catalog.
      var columns = Table.Columns;
      var columnsCount = columns.Count;
      for ( Int32 index = 0; index < columnsCount; index++ )
        AppendColumnTo( tableSchema, columns[index] );

      m_catalog.Tables.Append( tableSchema );
    }

    /// <summary>
    /// Attende la ridenominazione di una tabella
    /// </summary>
    protected override void OnRenameTable( String name, String newName )
    {
      // Renaming sets the Name of the catalog's Table object instead of running DDL.
      m_catalog.Tables[name].Name = newName;
    }

    /// <summary>
    /// Attende la cancellazione di una tabella
    /// </summary>
    protected override void OnDropTable( String name )
    {
      m_catalog.Tables.Delete( name );
    }

    /// <summary>
    /// Attende la creazione di una vista
    /// </summary>
    protected override void OnCreateView( ViewSchema view )
    {
      // A view is stored as a Command that holds its SQL text and is appended to the catalog under
      // the view's name.
      var viewSchema = new ADODB.Command();
      viewSchema.CommandText = view.CommandText;
      m_catalog.Views.Append( view.Name, viewSchema );
    }

    /// <summary>
    /// Attende la cancellazione di una vista
    /// </summary>
    protected override void OnDropView( String name )
    {
      m_catalog.Views.Delete( name );
    }
  }
}
