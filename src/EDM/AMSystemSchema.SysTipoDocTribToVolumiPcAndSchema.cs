/*
 * Builds table definitions for part of the system database. Each factory creates a TableSchema
 * under a caller-supplied name or its default one, then adds its columns with types, lengths,
 * nullability, defaults and comments, and finally its keys and any relations to other tables.
 * Schema() assembles a DatabaseSchema by calling every table factory with no argument and adding
 * each result to its Tables collection in the order listed. The factories shown here share no
 * state, and each call returns a new TableSchema, so they can be called in any order.
 */
using System;
using ValroVex.DB;
using ValroVex.Data;

namespace ValroVex.EDM
{
    internal static partial class AMSystemSchema
    {
        /// <summary>
        /// Fixed instant built from a raw tick count, so it is the same on every run and in every
        /// process.
        /// </summary>
        public static readonly DateTime Time = new DateTime(636803176800000000);

        /// <summary>
        /// Passing a name lets the same layout be created under another table name; null falls back
        /// to SYS_TIPO_DOC_TRIB, and every factory here follows this pattern.
        /// </summary>
        public static TableSchema SysTipoDocTribSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "SYS_TIPO_DOC_TRIB");
            TableColumnCollection tc = ts.Columns;

            // The key column is a plain int rather than an identity, so rows must be inserted with
            // ID_TDOC_TRIB already set. IsNullable is cleared because the column forms the primary
            // key.
            tc.AddInt("ID_TDOC_TRIB").IsNullable = false;
            tc.AddString("DESCRIZIONE", 255);

            ts.Keys.AddPrimary("PrimaryKey", "ID_TDOC_TRIB");

            return ts;
        }

        public static TableSchema SysXmlCampiSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "SYS_XML_CAMPI");
            TableColumnCollection tc = ts.Columns;

            tc.AddIdentity("ID_REC").Comment = "Chiave primaria";
            TableColumn campoSchema = tc.AddString("XML_CAMPOSCHEMA", 50);
            campoSchema.IsNullable = false;
            campoSchema.Comment = "Nome dell'elemento nello schema XML";
            tc.AddString("XML_CAMPODB", 255).Comment = "Nome del campo mappato negli archivi del database";
            tc.AddString("RAGGRUPPAMENTO", 20).Comment = "Raggruppamento di appartenenza";

            TableKeyCollection tk = ts.Keys;
            tk.AddPrimary("PrimaryKey", "ID_REC");
            // IDX_ASSOC rejects a second row with the same XML_CAMPOSCHEMA, while ID_REC stays the
            // primary key. XML_CAMPODB has no such rule, so two schema elements may name the same
            // database field.
            tk.AddUnique("IDX_ASSOC", "XML_CAMPOSCHEMA");

            return ts;
        }

        public static TableSchema TipoelabSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "TipoElab");
            TableColumnCollection tc = ts.Columns;

            // Unlike the other factories here, the default name is mixed case, TipoElab; the
            // identity column IDTipoFCom is the primary key.
            tc.AddIdentity("IDTipoFCom");
            tc.AddString("Definizione", 50);

            ts.Keys.AddPrimary("PrimaryKey", "IDTipoFCom");

            return ts;
        }

        public static TableSchema UtenteStoricoSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "UTENTE_STORICO");
            TableColumnCollection tc = ts.Columns;

            // Both key columns are non-nullable because together they form the composite primary
            // key declared below.
            tc.AddInt("ID_UTENTE").IsNullable = false;
            tc.AddString("SYS_SERIALE", 16).IsNullable = false;
            tc.AddBool("REVISORE");
            tc.AddBool("CERTIFICATORE");
            tc.AddBool("CONTROLLORE");

            TableKeyCollection tk = ts.Keys;
            // The comma-separated list makes a composite key with one row per pair of user and
            // SYS_SERIALE. For example, (5, A) and (5, B) may coexist, but (5, A) may not appear
            // twice. The key is named like the table.
            tk.AddPrimary("UTENTE_STORICO", "ID_UTENTE,SYS_SERIALE");

            TableRelationCollection tr = ts.Relations;
            // The mapping string pairs this table's column on the left with the referenced table's
            // column on the right, here ID_UTENTE with ID_Rec of Anag_Users. The next relation
            // ties SYS_SERIALE to DB_ELENCO the same way, and each relation gets one Cascade and
            // one NoAction action.
            tr.Add("Anag_Users", "Anag_Users", "ID_UTENTE:ID_Rec", TableRelationAction.Cascade, TableRelationAction.NoAction);
            tr.Add("DB_ELENCO", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

            return ts;
        }

        public static TableSchema ValoriSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "Valori");
            TableColumnCollection tc = ts.Columns;

            // IDValori is the identity primary key; IDDefSucc links to DefSucc and is indexed
            // under the name IDDefCom.
            tc.AddIdentity("IDValori");
            tc.AddInt("IDDefSucc");
            tc.AddInt("LEFT");
            tc.AddInt("TOP");
            tc.AddInt("RIGHT");
            tc.AddInt("BOTTOM");
            tc.AddString("Valore", 50);
            tc.AddString("Azione", 50);
            tc.AddString("Campo_da_Compilare", 50);
            tc.AddBool("Tipo_Dato");
            tc.AddString("Base", 255);
            tc.AddBool("Penna");
            tc.AddBool("ContatorePg");
            tc.AddInt("LarghezzaCar");
            tc.AddInt("AltezzaCar");

            TableKeyCollection tk = ts.Keys;
            tk.AddPrimary("PrimaryKey", "IDValori");
            tk.AddIndex("IDDefCom", "IDDefSucc");

            // Each Valori row refers through IDDefSucc to a DefSucc row, using the same
            // Cascade/NoAction pair as the other relations here.
            ts.Relations.Add("DefSuccValori", "DefSucc", "IDDefSucc:IDDefSucc", TableRelationAction.Cascade, TableRelationAction.NoAction);

            return ts;
        }

        public static TableSchema VolumiSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "VOLUMI");
            TableColumnCollection tc = ts.Columns;

            // SYS_CAT_DISCO is the primary key and the target of the VOLUMI_PC relation, and its
            // length of 16 matches the SYS_CAT_DISCO column declared there.
            tc.AddString("SYS_CAT_DISCO", 16).IsNullable = false;
            tc.AddString("SYS_CAT_PATH", 255);
            tc.AddString("SYS_CAT_DESCR", 100);
            // SYS_CAT_SIZE is required and defaults to 0, so a row inserted without a size stores
            // 0. SYS_CAT_FREE also defaults to 0 but stays nullable.
            TableColumn size = tc.AddDouble("SYS_CAT_SIZE");
            size.IsNullable = false;
            size.Default = 0;
            tc.AddDouble("SYS_CAT_FREE").Default = 0;
            tc.AddBool("FLAG_PATH_ERR").Comment = "TRUE = Percorso SYS_CAT_PATH non trovato o non accessibile.";

            ts.Keys.AddPrimary("SYS_CAT_DISCO", "SYS_CAT_DISCO");

            return ts;
        }

        public static TableSchema VolumiPcSchema(string name = null)
        {
            TableSchema ts = new TableSchema(name ?? "VOLUMI_PC");
            TableColumnCollection tc = ts.Columns;

            // COMPUTER and SYS_CAT_DISCO are both required because together they make the
            // composite key ARCHIMASTER, so one disk can have a separate local path on each
            // computer.
            TableColumn computer = tc.AddString("COMPUTER", 255);
            computer.IsNullable = false;
            computer.Comment = "Codice Computer";

            TableColumn disco = tc.AddString("SYS_CAT_DISCO", 16);
            disco.IsNullable = false;
            disco.Comment = "Matricola disco masterizzato (ex SYS_DISCO)";
            
            tc.AddString("SYS_CAT_PATH", 255).Comment = "Path Locale del disco masterizzato";

            ts.Keys.AddPrimary("ARCHIMASTER", "COMPUTER,SYS_CAT_DISCO");

            // Ties each row's SYS_CAT_DISCO to the VOLUMI column of the same name, which is that
            // table's primary key.
            ts.Relations.Add("VOLUMIVOLUMI_PC", "VOLUMI", "SYS_CAT_DISCO:SYS_CAT_DISCO", TableRelationAction.Cascade, TableRelationAction.NoAction);

            return ts;
        }

        /// <summary>
        /// Collects one TableSchema per table. Each factory is called without a name, so those in
        /// this file use their default table names, such as SYS_TIPO_DOC_TRIB or VOLUMI_PC. A table
        /// is included in the database schema only if its factory call is listed here.
        /// </summary>
        public static DatabaseSchema Schema()
        {
            DatabaseSchema ds = new DatabaseSchema();
            TableSchemaCollection tc = ds.Tables;

            tc.Add(AmsystemSchema());
            tc.Add(Anag01AnagraficaSchema());
            tc.Add(Anag02ComuniSchema());
            tc.Add(Anag03CapSchema());
            tc.Add(Anag04ProvinceSchema());
            tc.Add(Anag05RegioniSchema());
            tc.Add(Anag06AreegeograficheSchema());
            tc.Add(Anag07NazioniSchema());
            tc.Add(AnagAnagcpSchema());
            tc.Add(AnagAnagraficaextSchema());
            tc.Add(AnagAnagruoliSchema());
            tc.Add(AnagAttivitaSchema());
            tc.Add(AnagAttivitasezioSchema());
            tc.Add(AnagCertSchema());
            tc.Add(AnagCondpagamentoSchema());
            tc.Add(AnagEmailSchema());
            tc.Add(AnagIndirizziSchema());
            tc.Add(AnagLiquidazioneSchema());
            tc.Add(AnagNaturagiuridicaSchema());
            tc.Add(AnagPercorsifileSchema());
            tc.Add(AnagProccodiciSchema());
            tc.Add(AnagProcedureSchema());
            tc.Add(AnagRegimefiscaleSchema());
            tc.Add(AnagRuoliSchema());
            tc.Add(AnagRuolitipiSchema());
            tc.Add(AnagServiziSchema());
            tc.Add(AnagUsersSchema());
            tc.Add(ApplicativiSchema());
            tc.Add(ArchiFaxSchema());
            tc.Add(ArchiPrintSchema());
            tc.Add(ArchiSendSchema());
            tc.Add(AreeSchema());
            tc.Add(AuthListsSchema());
            tc.Add(AuthLogSchema());
            tc.Add(AuthRulesSchema());
            tc.Add(AuthSentLogSchema());
            tc.Add(AuthValuesSchema());
            tc.Add(AutospoolProfiliSchema());
            tc.Add(CampielabSchema());
            tc.Add(ClassiSchema());
            tc.Add(ClientsSchema());
            tc.Add(CorrelazioniSchema());
            tc.Add(DbCaptidocIdSchema());
            tc.Add(DbCaptidocStatoSchema());
            tc.Add(DbCctStatoSchema());
            tc.Add(DbDizionarioSchema());
            tc.Add(DbDizionarioLinkSchema());
            tc.Add(DbDocLinkSchema());
            tc.Add(DbDossierAssocSchema());
            tc.Add(DbDossierLinkSchema());
            tc.Add(DbDossierPermSchema());
            tc.Add(DbElencoSchema());
            tc.Add(DbElencoPcSchema());
            tc.Add(DbElencoUtentiCnipaSchema());
            tc.Add(DbQuerySchema());
            tc.Add(DbQueryutentiSchema());
            tc.Add(DbSecretAdminsSchema());
            tc.Add(DbStoricoDocSchema());
            tc.Add(DbStoricoLinkSchema());
            tc.Add(DeffcomSchema());
            tc.Add(DefsuccSchema());
            tc.Add(DocNotificheSchema());
            tc.Add(DocProcedimentiSchema());
            tc.Add(FiscoAgenzieSchema());
            tc.Add(FiscoBolliContaSchema());
            tc.Add(FiscoBolliF23Schema());
            tc.Add(FiscoBolliF24progrSchema());
            tc.Add(FiscoBolliMovimentiSchema());
            tc.Add(FiscoBolliTariffeSchema());
            tc.Add(FiscoBolliVersamentiSchema());
            tc.Add(FiscoConcbancheSchema());
            tc.Add(FiscoTipocontSchema());
            tc.Add(GruppiSchema());
            tc.Add(JoinonlySchema());
            tc.Add(LogotipiSchema());
            tc.Add(MailAccountsSchema());
            tc.Add(MailAttachmentsSchema());
            tc.Add(MailBlockeddomainSchema());
            tc.Add(MailBlockedextSchema());
            tc.Add(MailEventlogSchema());
            tc.Add(MailFoldersSchema());
            tc.Add(MailKeywordsSchema());
            tc.Add(MailMessagesSchema());
            tc.Add(MailRuoliSchema());
            tc.Add(MailUsersSchema());
            tc.Add(MarcheCaricoSchema());
            tc.Add(MarcheScaricoSchema());
            tc.Add(ProcessiSchema());
            tc.Add(ProcessoCampiSchema());
            tc.Add(ProcessoCampiValoreSchema());
            tc.Add(ProcessoComputerSchema());
            tc.Add(ProcessoFunzioniSchema());
            tc.Add(ProcessoLottiSchema());
            tc.Add(ProcessoLottoDocumentiSchema());
            tc.Add(ProcessoMpSchema());
            tc.Add(ProtoConfigSchema());
            tc.Add(ProtoDbSchema());
            tc.Add(ProtoTabellaSchema());
            tc.Add(ScannerSchema());
            tc.Add(SchemiSchema());
            tc.Add(SecretLevSchema());
            tc.Add(SettingsSchema());
            tc.Add(SysAuthenticatedUserSchema());
            tc.Add(SysCctTipoSchema());
            tc.Add(SysFirmaContestualeSchema());
            tc.Add(SysIntermediariSchema());
            tc.Add(SysProcedureSchema());
            tc.Add(SysProcedureDbSchema());
            tc.Add(SysProcedureDbExportSchema());
            tc.Add(SysRegistriSchema());
            tc.Add(SysTatdSchema());
            tc.Add(SysTipoArcSchema());
            tc.Add(SysTipoDocFSchema());
            tc.Add(SysTipoDocTribSchema());
            tc.Add(SysXmlCampiSchema());
            tc.Add(TipoelabSchema());
            tc.Add(UtenteStoricoSchema());
            tc.Add(ValoriSchema());
            tc.Add(VolumiSchema());
            tc.Add(VolumiPcSchema());

            return ds;
        }
    }
}
