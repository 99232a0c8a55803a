/*
 * Builds in-memory definitions of the QUAMEZO, SYS_DICT_LINK and SYS_TABELLA tables and collects
 * them into a DatabaseSchema. Each table method creates a new TableSchema, adds typed columns with
 * their sizes, nullability and defaults, and may add keys or indexes. Schema() calls all three
 * with their default names.
 */
using System;
using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{

    //! Database schema manager
    static class AMArchivioSchema
    {
        #region Public
        /// <summary>
        /// Bump this whenever any table schema below changes; the existing comment on
        /// QUAMEZO_Schema asks for the same.
        /// </summary>
        public const int Version = 1062;

        // lo schema attuale: attenzione ad aggiornare la Version
        public static TableSchema QUAMEZO_Schema(string name = null)
        {
            // A null name falls back to "QUAMEZO", so callers can build the same column layout
            // under a different table name; the other two table methods do the same.
            var table = new TableSchema(name ?? "QUAMEZO");
            var c = table.Columns;
            c.AddString("SYS_FILENAME", 100);
            c.AddString("SYS_ORIGINE", 255).Default = "";
            c.AddString("SYS_FILENAME2", 100).Default = "";
            // SYS_RECORD is an Int identity column, so its values come from the database rather
            // than from inserted rows.
            c.AddIdentity("SYS_RECORD", QueryValueType.Int);
            // Insert date and insert time are kept in two columns, each filled by its own query
            // function default.
            c.AddDateTime("SYS_DATA").DefaultFunction = QueryFunction.Date;
            c.AddDateTime("SYS_CLOCK").DefaultFunction = QueryFunction.Time;
            c.AddString("SYS_UTENTE", 40).Default = "";
            // SYS_SERIALE is the one QUAMEZO column declared non-nullable, with an empty-string
            // default so inserts that omit it still succeed.
            var seriale = c.AddString("SYS_SERIALE", 16);
            seriale.IsNullable = false;
            seriale.Default = "";
            c.AddString("SYS_DISCO", 16).Default = "";
            // Descrittori
            c.AddBool("SYS_MAST");
            c.AddBool("SYS_CONGELATO");
            c.AddDateTime("SYS_CONG_DATA");
            c.AddString("SYS_CONG_MOTIVO", 255).Default = "";
            c.AddString("SYS_CONG_UTENTE", 40).Default = "";
            c.AddInt("SYS_SICUR");
            c.AddBool("SYS_REVISIONE");
            c.AddString("SYS_DESCR", 255).Default = "";
            // SYS_PATH_ORIGINE and SYS_OID have no default, unlike most string columns here, which
            // default to an empty string.
            c.AddString("SYS_PATH_ORIGINE", 255);
            c.AddInt("SYS_PAGINE").Default = 0;
            c.AddBool("SYS_CROP_DESKEW");
            c.AddBool("SYS_IMG_FILTER");
            // SYS_REC_SECRET defaults to int.MaxValue (2147483647) rather than 0.
            c.AddInt("SYS_REC_SECRET").Default = int.MaxValue;
            c.AddBool("SYS_FIRMA");
            c.AddBool("SYS_FIRMA2");
            c.AddBool("SYS_MARCA");
            c.AddBool("SYS_MARCA2");
            c.AddString("SYS_OID", 20);
            return table;
        }

        public static TableSchema SYS_DICT_LINK_Schema(string name = null)
        {
            var table = new TableSchema(name ?? "SYS_DICT_LINK");
            var c = table.Columns;
            // ID_DIZIONARIO and FIELD are non-nullable because together they form the primary key
            // declared below.
            c.AddString("ID_DIZIONARIO", 25).IsNullable = false;
            c.AddString("FIELD", 64).IsNullable = false;
            c.AddString("FIELD_TO_FIND", 64);
            c.AddString("FIELD_COMPILE_VAL", 64);
            c.AddString("FIELD_COMPILE_DES", 64);
            // A composite key, so each ID_DIZIONARIO and FIELD pair is unique, while the same
            // FIELD may repeat under different ID_DIZIONARIO values.
            table.Keys.AddPrimary("PrimaryKey", "ID_DIZIONARIO,FIELD");
            return table;
        }

        public static TableSchema SYS_TABELLA_Schema(string name = null)
        {
            var table = new TableSchema(name ?? "SYS_TABELLA");
            var c = table.Columns;
            // SYS_VERSIONE and SYS_SERIALE are non-nullable with no default, so every insert into
            // this table must supply them.
            c.AddInt("SYS_VERSIONE").IsNullable = false;
            c.AddString("SYS_ARCHIVIO", 100);
            c.AddDateTime("SYS_CREAZIONE");
            c.AddString("SYS_SERIALE", 16).IsNullable = false;
            c.AddString("PARAMETRI", 255);
            c.AddString("SYS_INDEX_DESCR", 255);
            c.AddString("AREA", 100);
            c.AddBool("ANNUALE");
            c.AddShort("ANNO").Default = 0;
            c.AddString("PIVA", 16);
            c.AddString("CODFIS", 16);
            c.AddInt("TIPO_ARCH").Default = 0;
            c.AddInt("SYS_REGISTRO").Default = 0;
            c.AddBool("PROTOCOLLO");
            c.AddBool("FLAG_CAPTIDOC");
            c.AddString("ID_CAPTIDOC", 37);    //Utilizzato da captidoc
            // An index on the single column ID_CAPTIDOC, named after that column.
            table.Keys.AddIndex("ID_CAPTIDOC", "ID_CAPTIDOC");
            return table;
        }
        #endregion

        #region Routines
        // Ritorna lo schema del database in memoria
        public static DatabaseSchema Schema()
        {
            // Every call builds new TableSchema objects, so one caller's changes to the result do
            // not reach another. Tables are added in the order QUAMEZO, SYS_DICT_LINK,
            // SYS_TABELLA.
            var schema = new DatabaseSchema();
            var tables = schema.Tables;
            tables.Add(QUAMEZO_Schema());
            tables.Add(SYS_DICT_LINK_Schema());
            tables.Add(SYS_TABELLA_Schema());
            return schema;
        }
        #endregion

    } //End of AMArchivioSchema Class

} //End of namespace
