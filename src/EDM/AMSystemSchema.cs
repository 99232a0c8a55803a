/*
 * Builds in-memory table definitions for a set of system tables: users, roles, procedures,
 * authorization lists and rules, GDPR log tables, archive import, fax and send profiles, areas and
 * document classes. Each public static method creates a TableSchema named by the caller, or by a
 * fixed default when name is null, then fills its Columns, then its Keys, and for some tables its
 * Relations, and returns it. The methods keep no shared state. They connect only through relation
 * strings that name another table built here, such as Anag_ProcCodici pointing at Anag_Procedure
 * or Auth_Values pointing at Auth_Lists, so the referenced column must stay unique or primary in
 * its own method. Keys and relations refer to columns only by name strings, so renaming a column
 * means editing every string that mentions it.
 */
using System;
using ValroVex.DB;

namespace ValroVex.EDM
{
    /// <summary>
    /// Schema di sistema
    /// </summary>
    internal static partial class AMSystemSchema
    {
        /// <summary>
        /// Ottiene lo schema della tabella Anag_ProcCodici
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagProccodiciSchema(string name = null)
        {
            // Tabella
            TableSchema result = new TableSchema(name ?? "Anag_ProcCodici");
            // Colonne
            TableColumnCollection Columns = result.Columns;
            // Surrogate identity column. The primary key below is declared on it by the same
            // string, so the two names must always match.
            Columns.AddIdentity("ID_Codice", Data.QueryValueType.Int);
            // Unlike most GUID columns in this class, this one has no DefaultFunction, so every
            // insert must supply a value or the non-null rule rejects the row.
            Columns.AddGuid("GUID").IsNullable = false;
            // GUID_Anag is non-null, but no relation in this method targets another table with it,
            // so its values are not checked by a foreign key declared here.
            Columns.AddGuid("GUID_Anag").IsNullable = false;
            // Linked to Anag_Attivita.GUID by the first relation below. Being non-null, every code
            // row must name an activity.
            Columns.AddGuid("GUID_Attivita").IsNullable = false;
            // Linked to Anag_Procedure.GUID by the second relation below. That column is declared
            // unique in AnagProcedureSchema, as a referenced column needs to be.
            Columns.AddGuid("GUID_Procedura").IsNullable = false;
            // AddString returns the new column, so the variable keeps it to set several properties
            // in turn instead of chaining a single one.
            var colCodice = Columns.AddString("Codice", 50);
            colCodice.IsNullable = false;
            colCodice.Comment = "Codice procedura";
            // The angle-bracket tag is stored as part of the Comment text. The same tag appears on
            // RegimeFiscale and AREA, so rewording this text without it would drop the one mark
            // these description columns share.
            var colDescrizione = Columns.AddString("Descrizione", 255);
            colDescrizione.Comment = "Descrizione del codice procedura <DescColumn>";
            // Disattivato gets neither IsNullable nor Default here, so what a row holds when an
            // insert omits it depends on the defaults of AddBool.
            Columns.AddBool("Disattivato");
            // Chiavi
            TableKeyCollection Keys = result.Keys;
            // The key name is a fixed string and does not follow the name parameter. For example,
            // AnagProccodiciSchema("Copy") still yields a key called PK_Anag_ProcCodici.
            Keys.AddPrimary("PK_Anag_ProcCodici", "ID_Codice");
            // AddIndex, not AddUnique: lookups by GUID are indexed, but duplicate GUIDs are not
            // rejected by this schema, unlike tables that put a unique key on GUID.
            Keys.AddIndex("Anag_ProcCodiciGUID", "GUID");
            // Indexes the column used by the Anag_Attivita relation. GUID_Procedura, used by the
            // other relation, gets no index in this method.
            Keys.AddIndex("GUID_Attivita", "GUID_Attivita");
            // Relazioni
            TableRelationCollection Relations = result.Relations;
            // The third argument pairs a column of this table with one of the referenced table,
            // written as local:remote. Cascade propagates the action on an Anag_Attivita row to
            // the code rows that refer to it.
            Relations.Add("Anag_AttivitaAnag_ProcCodici", "Anag_Attivita", "GUID_Attivita:GUID", TableRelationAction.Cascade);
            // Second cascading parent. A code row depends on both an activity and a procedure, and
            // is affected when either parent row is.
            Relations.Add("Anag_ProcedureAnag_ProcCodici", "Anag_Procedure", "GUID_Procedura:GUID", TableRelationAction.Cascade);
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_Procedure
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagProcedureSchema(string name = null)
        {
            // Tabella
            TableSchema result = new TableSchema(name ?? "Anag_Procedure");
            // Colonne
            TableColumnCollection Columns = result.Columns;
            // Int identity used as primary key. The relations in Anag_ProcCodici and Anag_Servizi
            // point at GUID instead of at this number.
            Columns.AddIdentity("ID_Proc", Data.QueryValueType.Int);
            // GUID is non-null yet has a NewGuid default function, so an insert may omit it and
            // still receive a fresh value.
            var colGuid = Columns.AddGuid("GUID");
            colGuid.IsNullable = false;
            colGuid.DefaultFunction = Data.QueryFunction.NewGuid;
            // Non-null, and unique through the key below, so each procedure code can appear in
            // only one row.
            Columns.AddString("Cod_Proc", 50).IsNullable = false;
            Columns.AddString("Procedura", 50);
            Columns.AddBool("Sistema");
            // Chiavi
            TableKeyCollection Keys = result.Keys;
            // Primary key on the identity. Cod_Proc and GUID each get their own unique key in
            // addition.
            Keys.AddPrimary("PK_Anag_Procedure", "ID_Proc");
            // The unique key is named after its column. A second insert with an existing Cod_Proc
            // violates it.
            Keys.AddUnique("Cod_Proc", "Cod_Proc");
            // This unique GUID is the target of GUID_Procedura in both Anag_ProcCodici and
            // Anag_Servizi. Dropping it would leave those relations without a unique target.
            Keys.AddUnique("GUID", "GUID");
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_RegimeFiscale
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagRegimefiscaleSchema(string name = null)
        {
            // Tabella
            TableSchema Result = new TableSchema(name ?? "Anag_RegimeFiscale");
            // Colonne
            TableColumnCollection Columns = Result.Columns;
            // Int identity serving as primary key under the short name Anag_Reg.
            Columns.AddIdentity("ID_RegimeFiscale", Data.QueryValueType.Int);
            var colGuid = Columns.AddGuid("GUID");
            colGuid.IsNullable = false;
            // Same pattern as Anag_Procedure: non-null with a NewGuid default, so inserts need not
            // supply a GUID.
            colGuid.DefaultFunction = Data.QueryFunction.NewGuid;
            // A 64-character description whose Comment holds only the tag, with no explanatory
            // text.
            Columns.AddString("RegimeFiscale", 64).Comment = "<DescColumn>";
            Columns.AddBool("Sistema");
            // Chiavi
            TableKeyCollection Keys = Result.Keys;
            // The key name is a fixed literal and, as in every method here, is independent of the
            // name argument.
            Keys.AddPrimary("Anag_Reg", "ID_RegimeFiscale");
            // Unique GUID. None of the other schemas in this class declare a relation to this
            // table.
            Keys.AddUnique("GUID", "GUID");
            // Ok
            return Result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_Ruoli
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagRuoliSchema(string name = null)
        {
            // Tabella
            TableSchema Result = new TableSchema(name ?? "Anag_Ruoli");
            // Colonne
            TableColumnCollection Columns = Result.Columns;
            // Int identity. The primary key below uses it under the name Anag_Ruo.
            Columns.AddIdentity("ID_Ruolo", Data.QueryValueType.Int);
            var colGuid = Columns.AddGuid("GUID");
            colGuid.IsNullable = false;
            // NewGuid default with non-null, so inserted roles receive a GUID automatically.
            colGuid.DefaultFunction = Data.QueryFunction.NewGuid;
            // The column is named F as it stands. It is a 50-character string with no key, so this
            // schema does not restrict its values.
            Columns.AddString("F", 50).Comment = "I ruoli sono di diverso tipo e si identifica il tipo tramite sigla , funzionale, gerarchico, tipoindirizzo, tipoanagrafica etc., per ruolo si intende ogni tipologia di raggruppamento";
            // Non-null and tied to Anag_RuoliTipi.GUID by the relation added after the keys, so
            // every role must carry a type.
            Columns.AddGuid("GUID_TipoRuolo").IsNullable = false;
            Columns.AddString("Ruolo", 50).Comment = "Descrizione ruolo";
            // No relation or key is declared on GUID_RuoloPadre, so this schema does not check
            // that the parent role exists.
            Columns.AddGuid("GUID_RuoloPadre");
            Columns.AddString("Cod_output", 10).Comment = "Codice di output per procedure esterne (es. cariche e nature giuridiche)";
            // Priorita is non-null with a Default of 0, so an insert that omits it stores 0
            // instead of failing.
            var colPriorita = Columns.AddInt("Priorita");
            colPriorita.IsNullable = false;
            colPriorita.Default = 0;
            Columns.AddBool("Sistema").Comment = "true = Ruolo predefinito (non modificabile/cancellabile dall'utente)";

            // The applicability flags from Aziende to Permessi are plain bools with no Default set
            // here.
            Columns.AddBool("Aziende").Comment = "Applicabile solo ad aziende (soggetti dotati di piva)";
            Columns.AddBool("CentriServ").Comment = "Applicabile solo a centri servizi";
            Columns.AddBool("Enti").Comment = "Applicabile solo a Enti (vedi elencoIpa)";
            Columns.AddBool("PF").Comment = "Applicabile solo a Persone fisiche";
            Columns.AddBool("Permessi").Comment = "Ruolo utilizzabile nella definizione di permessi";

            Columns.AddString("NoteInterne", 255).Comment = "Utile per inserire note interne";
            Columns.AddString("NoteUtente", 255).Comment = "Utile per inserire note specifiche dell'utente";
            // ID_Icona is a plain Int with no relation or key.
            Columns.AddInt("ID_Icona");
            // Chiavi
            TableKeyCollection Keys = Result.Keys;
            Keys.AddPrimary("Anag_Ruo", "ID_Ruolo");
            // The single relation added next passes no action argument, so it uses the default
            // action of Relations.Add, unlike the cascading relations in Anag_ProcCodici.
            Keys.AddUnique("GUID", "GUID");
            // Relazioni
            Result.Relations.Add("Anag_Ruoli_Anag_RuoliTipi", "Anag_RuoliTipi", "GUID_TipoRuolo:GUID");
            // Ok
            return Result;    
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_RuoliTipi
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagRuolitipiSchema(string name = null)
        {
            // Tabella
            TableSchema Result = new TableSchema(name ?? "Anag_RuoliTipi");
            // Colonne
            TableColumnCollection Columns = Result.Columns;
            // The identity is named IDRec here, while other tables use ID_ prefixed names. The key
            // strings below must use this exact spelling.
            Columns.AddIdentity("IDRec", Data.QueryValueType.Int);
            var colGuid = Columns.AddGuid("GUID");
            colGuid.IsNullable = false;
            // NewGuid default, so role types get a GUID without the caller providing one.
            colGuid.DefaultFunction = Data.QueryFunction.NewGuid;
            Columns.AddString("Descrizione", 50);
            Columns.AddBool("Sistema").Comment = "true = Tipo ruolo predefinito (non modificabile/cancellabile dall'utente)";
            // Chiavi
            TableKeyCollection Keys = Result.Keys;
            Keys.AddPrimary("PK_Anag_RuoliTipi", "IDRec");
            // This unique GUID is the target of Anag_Ruoli.GUID_TipoRuolo. Removing the key would
            // leave that relation without a unique target.
            Keys.AddUnique("GUID", "GUID");
            // Ok
            return Result;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_Servizi
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagServiziSchema(string name = null)
        {
            // Tabella
            TableSchema Result = new TableSchema(name ?? "Anag_Servizi");
            // Colonne
            TableColumnCollection Columns = Result.Columns;
            // IDRec identity. The primary key is declared on it under the name Primary.
            Columns.AddIdentity("IDRec", Data.QueryValueType.Int);
            var colGuid = Columns.AddGuid("GUID");
            colGuid.IsNullable = false;
            colGuid.DefaultFunction = Data.QueryFunction.NewGuid;
            // Non-null and related to Anag_01_Anagrafica.GUID, so each service row belongs to one
            // registry entry.
            Columns.AddGuid("GUID_Anag").IsNullable = false;
            // Non-null and related to Anag_Procedure.GUID, whose uniqueness comes from
            // AnagProcedureSchema.
            Columns.AddGuid("GUID_Procedura").IsNullable = false;
            // UserName, Password and Url are ordinary fixed-length strings. Nothing in this schema
            // constrains their content.
            Columns.AddString("UserName", 50);
            Columns.AddString("Password", 50);
            Columns.AddString("Url", 255);
            // TableColumnSize.Variable replaces a numeric length, giving Note a variable size
            // rather than the 50 or 255 used above.
            Columns.AddString("Note", TableColumnSize.Variable);
            // Chiavi
            Result.Keys.AddPrimary("Primary", "IDRec");
            // Relazioni
            Result.Relations.Add("Anag_Servizi_Anag_01_Anagrafica","Anag_01_Anagrafica","GUID_Anag:GUID");
            // Neither relation here passes an action, so removing a procedure is governed by the
            // default action, while Anag_ProcCodici cascades from the same table.
            Result.Relations.Add("Anag_Servizi_Anag_Procedure","Anag_Procedure","GUID_Procedura:GUID");
            // ok
            return Result;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Anag_Users
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AnagUsersSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Anag_Users");
            // The short alias cols and the nTable variable are used for the rest of the method.
            // Keys and the table Comment are set on nTable after all columns.
            TableColumnCollection cols = nTable.Columns;
            // ID_Rec is the identity. The primary key below is declared on it under a fixed
            // literal name.
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Int);
            // Non-null with a NewGuid default, and unique through IX_Anag_Users, so every user
            // gets a distinct GUID.
            var cGUID = cols.AddGuid("GUID");
                cGUID.IsNullable = false;
                cGUID.DefaultFunction = global::ValroVex.Data.QueryFunction.NewGuid;
                cGUID.Comment = "GUID utente";
            // GUID_Anag gets no IsNullable setting, unlike the non-null GUID_Anag of Anag_Servizi.
            // Its relation to Anag_01_Anagrafica cascades.
            var cParent = cols.AddGuid("GUID_Anag");
                cParent.Comment = "GUID dell'anagrafica utente <ParentIdColumn>";
            var colEnabled = cols.AddBool("Enabled");
            // Default true, so a user inserted without Enabled starts enabled. Web_Enabled has no
            // default.
            colEnabled.Default = true;
                colEnabled.Comment = "Utente abilitato";
            var colEnabledWeb = cols.AddBool("Web_Enabled");
                colEnabledWeb.Comment = "Utente abilitato da WEB";
            // Name is non-null with a literal default and unique through IX_Anag_Users_Name. Rows
            // that omit Name all receive the same default, so the unique key admits at most one of
            // them.
            var colName = cols.AddString("Name", 128);
            colName.IsNullable = false;
            colName.Default = "";
            colName.Comment = "Nome utente <NameColumn>";
            // Password is a 40-character string with a literal default and no non-null rule.
            var colPwPassword = cols.AddString("Password", 40);
            colPwPassword.Default = "";
            colPwPassword.Comment = "Hash password";
            var colPwPasswordExpire = cols.AddBool("Password_Expire");
            colPwPasswordExpire.Comment = "Flag scadenza password";
            // Non-null with a Now default, so inserting a user without Password_Time records the
            // insertion moment.
            var colPwPasswordTime = cols.AddDateTime("Password_Time");
            colPwPasswordTime.IsNullable = false;
            colPwPasswordTime.DefaultFunction = global::ValroVex.Data.QueryFunction.Now;
            colPwPasswordTime.Comment = "Momento di impostazione della password";
            // The three TSID columns have no keys or relations. TSID_Token, at 1000 characters, is
            // the widest fixed-length string in this table.
            var colTsidCode = cols.AddGuid("TSID_Code");
            colTsidCode.Comment = "Codice TeamSystem ID";
            var colTsidToken = cols.AddString("TSID_Token", 1000);
            colTsidToken.Comment = "Token TeamSystem ID";
            var colTsidInfo = cols.AddString("TSID_Info", 128);
            colTsidInfo.Comment = "Informazioni TeamSystem ID";
            // Login_Retries and Locked_Until are declared with neither Default nor IsNullable
            // here.
            var colLoginRetries = cols.AddInt("Login_Retries");
            colLoginRetries.Comment = "Tentativi di autenticazione falliti";
            var colLockedUntil = cols.AddDateTime("Locked_Until");
            colLockedUntil.Comment = "Momento di fine blocco account";
            var colIsAdmin = cols.AddBool("Is_Admin");
            colIsAdmin.Comment = "Utente amministratore";
            // Login_Time is non-null with a Now default, so a user who has never logged in still
            // holds the creation moment.
            var colLastLogin = cols.AddDateTime("Login_Time");
            colLastLogin.IsNullable = false;
            colLastLogin.DefaultFunction = global::ValroVex.Data.QueryFunction.Now;
            colLastLogin.Comment = "Momento dell'ultimo login";
            var colSecLevel = cols.AddInt("Security_Level");
            colSecLevel.Comment = "Livello di sicurezza";
            // Secret_Key is declared as an Int column, not as a string or binary.
            var colSecKey = cols.AddInt("Secret_Key");
            colSecKey.Comment = "Chiave segreta";
            var colLastEdit = cols.AddDateTime("Edit_Time");
            colLastEdit.Comment = "Momento dell'ultima modifica";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            // The primary key name is a fixed literal kept as is. Like every key name here, it
            // does not change with the name argument.
            keys.AddPrimary("202AE2767D58C398", "ID_Rec");
            // Two unique keys cover GUID and Name. Name uniqueness applies across the whole table.
            keys.AddUnique("IX_Anag_Users", "GUID");
            keys.AddUnique("IX_Anag_Users_Name", "Name");
            // The relation itself is named GUID. It cascades the action on an Anag_01_Anagrafica
            // row to users whose GUID_Anag matches its GUID.
            nTable.Relations.Add("GUID", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.Cascade);
            // The table-level Comment is set after keys and relations, the same order used in the
            // Auth_ methods below.
            nTable.Comment = "Tabella utenti";
            // Ok
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella APPLICATIVI
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema ApplicativiSchema(string name = null)
        {      
            // Tabella
            TableSchema result = new TableSchema(name ?? "APPLICATIVI");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // ID_APPLICATIVO is the identity and the target of the primary key named PrimaryKey.
            cols.AddIdentity("ID_APPLICATIVO", Data.QueryValueType.Int);
            // COMPUTER is non-null, so each program and extension association must name a host.
            cols.AddString("COMPUTER", 255).IsNullable = false;
            cols.AddString("APPLICATIVO", 255);
            // PRE-PARAMETRI and POST-PARAMETRI contain a hyphen, which SQL accepts in an
            // identifier only when the name is delimited.
            cols.AddString("PRE-PARAMETRI", 255);
            cols.AddString("POST-PARAMETRI", 255);
            cols.AddString("ESTENSIONI", 255);
            cols.AddBool("FLAG_ARCHIVIO").Comment = "TRUE = L'associazione programma/estensioni vale solo per l'archivio specificato in SYS_SERIALE, FALSE =  Per tutti gli archivi";
            // SYS_SERIALE has length 16 as in ARCHI_FAX and ARCHI_PRINT. No relation to DB_ELENCO
            // is declared here, unlike in those two tables.
            cols.AddString("SYS_SERIALE", 16).Comment = "Se valorizzato, matricola dell'archivio per cui vale l'associazione programma/estensioni";
            // Chiavi
            result.Keys.AddPrimary("PrimaryKey", "ID_APPLICATIVO");
            // Ok
            return result;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella ARCHI_FAX
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema ArchiFaxSchema(string name = null)
        {      
            // Tabella
            TableSchema result = new TableSchema(name ?? "ARCHI_FAX");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // Columns are added in this order, with the identity ID_FAX last. The primary key
            // still finds it by name.
            cols.AddBool("RICEVUTI");
            // The cascading relation to DB_ELENCO matches on this column, so fax settings follow
            // the archive row they name.
            cols.AddString("SYS_SERIALE", 16);
            cols.AddBool("ATTIVO");
            cols.AddString("PROFILO", 255);
            cols.AddString("FAX_BACK", 255);
            cols.AddString("PASSWORD", 50);
            cols.AddString("ESTENSIONI", 255);
            cols.AddString("INDIRIZZI", 255);
            cols.AddBool("STAMPA");
            cols.AddString("STAMPANTE", 64);
            // STAMPA_COPIE is an Int with Default 1, while ARCHI_PRINT declares the same name as a
            // Short with no default.
            cols.AddInt("STAMPA_COPIE").Default = 1;
            cols.AddBool("ELIMINA");
            cols.AddString("COMPUTER", 50);
            // NUMMODEM, NUM_TENT and NUM_MINUTI all default to 0 when an insert omits them.
            cols.AddInt("NUMMODEM").Default = 0;
            cols.AddString("DIRRICEV", 255);
            cols.AddString("PREFISSO", 10);
            cols.AddInt("NUM_TENT").Default = 0;
            cols.AddInt("NUM_MINUTI").Default = 0;
            // AddIdentity returns the column, so its Comment can be set in the same statement.
            cols.AddIdentity("ID_FAX", Data.QueryValueType.Int).Comment = "Codice fax (uso interno)";
            // Chiavi
            result.Keys.AddPrimary("PrimaryKey", "ID_FAX");
            // Relazioni
            result.Relations.Add("DB_ELENCOARCHI_FAX", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade);
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella ARCHI_PRINT
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema ArchiPrintSchema(string name = null)
        {      
            // Tabella
            TableSchema result = new TableSchema(name ?? "ARCHI_PRINT");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // The first group describes where files are searched. The groups that follow, set off
            // by section comments, hold masking, printing, copying and recursive search settings.
            cols.AddString("COMPUTER", 255).Comment = "Nome del computer";
            cols.AddBool("FILE").Comment = "Specifica se quamezore il singolo file o tutta la directory";
            cols.AddString("PERCORSO", 255).Comment = "Percorso / nome di ricerca file";
            cols.AddBool("ATTIVO").Comment = "Attivo / non attivo";
            // Mascheratura
            cols.AddString("SCHEMA", 16).Comment = "Nome schema";
            // SYS_SERIALE is the destination archive. The relation added at the end cascades from
            // DB_ELENCO on this column.
            cols.AddString("SYS_SERIALE", 16).Comment = "Archivio di destinazione";
            cols.AddBool("SOST_DOC").Comment = "TRUE = Sostituisci documenti se esistenti";
            cols.AddBool("REFRESH_DOC").Comment = "TRUE = Aggiorna contenuto campi documento";
            cols.AddBool("REFRESH_ADD").Comment = "TRUE = Aggiorna campi documento esistente e crea documento non esistente";
            cols.AddBool("SOST_NO_FILE2").Comment = "TRUE = Sostituzione documenti solo se immagine (FILE 2) non presente";
            cols.AddBool("MULTI_SPOOL").Comment = "TRUE = Elabora i file come se fosse un unico spool logico, separando i documenti solo in base alla rottura definita nello schema.";
            // FILE_SORTING is an Int with Default 0.
            var colFileSorting = cols.AddInt("FILE_SORTING");
            colFileSorting.Default = 0;
            colFileSorting.Comment = "Tipo di ordinamento dei file da elaborare (data-default, nome file, ...)";
            // Stampa
            cols.AddBool("STAMPA_SPOOL").Comment = "TRUE = Stampa spool";
            cols.AddString("STAMPANTE", 64).Comment = "stampante da usare";
            // A Short with no Default, unlike the Int with Default 1 used in ARCHI_FAX.
            cols.AddShort("STAMPA_COPIE").Comment = "Copie da stampare";
            // Copia
            cols.AddBool("COPIA_SPOOL").Comment = "Copia spool";
            cols.AddString("COPIA_PERCORSO", 255).Comment = "Percorso di destinazione";
            cols.AddBool("COPIA_ORIGINALE").Comment = "TRUE = Copia il file con lo stesso nome dell'originale";
            // Ricerca ricorsiva
            cols.AddBool("FIND_SUBFOLDER").Comment = "TRUE = Cerca i file su tutte le sottocartelle del percorso";
            // SUBFOLDER_LEVEL defaults to 0 and is stored alongside the FIND_SUBFOLDER flag
            // declared just above.
            var colSubfolderLevel = cols.AddInt("SUBFOLDER_LEVEL");
            colSubfolderLevel.Default = 0;
            colSubfolderLevel.Comment = "Livello delle Sottocartelle";
            // The identity is declared in the middle of the column list. The primary key after the
            // columns refers to ID_APRINT by name.
            cols.AddIdentity("ID_APRINT", Data.QueryValueType.Int);
            cols.AddString("ETICHETTA", 60).Comment = "Descrizione del profilo";
            cols.AddBool("CREATE_IMAGE").Comment = "TRUE = Creazione e quamezozione dell'immagine invece del file .spo";
            cols.AddBool("ONLY_LINKS").Comment = "TRUE = Creazione dei soli collegamenti di documenti già esistenti";
            cols.AddBool("APPEND_PAGES").Comment = "TRUE = Aggiunta delle pagine al documento esistente";
            // SEARCH_FIELDS has no Comment. The same 255-character column appears in
            // AUTOSPOOL_PROFILI.
            cols.AddString("SEARCH_FIELDS", 255);
            // Chiavi
            result.Keys.AddPrimary("PrimaryKey", "ID_APRINT");
            // Relazioni
            result.Relations.Add("DB_ELENCOARCHI_PRINT", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade);
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella ARCHI_SEND
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema ArchiSendSchema(string name = null)
        {      
            // Tabella
            TableSchema result = new TableSchema(name ?? "ARCHI_SEND");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // Attivo is added before the identity column ID, which the primary key names later.
            cols.AddBool("Attivo");
            cols.AddIdentity("ID", Data.QueryValueType.Int);
            cols.AddString("Computer", 35);
            cols.AddString("NomeArchivio", 80);
            // File_SYS and Firma_Sys hold one of the option words listed in their comments. At 20
            // characters, no key or check restricts them to those words.
            cols.AddString("File_SYS", 20).Comment = "File da inviare (SYS_FILENAME, SYS_FILENAME2, Entrambi)";
            cols.AddString("FileNomeAtt", 100).Comment = "Nome da usare per gli allegati (SYS_FILENAME, SYS_ORIGINE, SYS_DESCR, Personalizzato)";
            // The user-written texts, UtenteFileNomeAtt, UtenteOggetto and UtenteCorpo, use
            // variable size. Most other columns here are capped at 20 characters.
            cols.AddString("UtenteFileNomeAtt", TableColumnSize.Variable).Comment = "Modello personalizzato per i nomi file da allegare.";
            cols.AddString("Firma_Sys", 20).Comment = "Firma da inviare (Nessuna, SYS_FILENAME, SYS_FILENAME2, Entrambi)";
            cols.AddString("Filtro", 150);
            cols.AddString("CampoFrom", 20);
            cols.AddString("CampoMail", 20);
            cols.AddString("CampoInviato", 20);
            // Archivio and NomeArchivio are plain strings. This table declares no relation to
            // DB_ELENCO or any other table.
            cols.AddString("Archivio", 20);
            cols.AddString("Oggetto", 20);
            cols.AddString("UtenteOggetto", TableColumnSize.Variable);
            cols.AddString("Note", 20);
            cols.AddString("UtenteCorpo", TableColumnSize.Variable);
            cols.AddString("Data", 20);
            cols.AddString("Ora", 20);
            // Chiavi
            result.Keys.AddPrimary("PrimaryKey", "ID");
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella AREE
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AreeSchema(string name = null)
        {
            // Tabella
            TableSchema result = new TableSchema(name ?? "AREE");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // ID_AREA is the identity. The primary key uses the same string, ID_AREA, as both key
            // name and column.
            cols.AddIdentity("ID_AREA", Data.QueryValueType.Int).Comment = "Codice area di appartenenza dell'archivio";
            // ID_PARENT defaults to 0, and GUID_Parent also records a parent. Neither has a
            // relation, so this schema does not check that the parent area exists.
            var colIdParent = cols.AddInt("ID_PARENT");
            colIdParent.Default = 0;
            colIdParent.Comment = "Codice Area Genitore";
            var colGuid = cols.AddGuid("GUID");
            colGuid.IsNullable = false;
            // Non-null with a NewGuid default, though no unique key is declared on this GUID.
            colGuid.DefaultFunction = global::ValroVex.Data.QueryFunction.NewGuid;
            var colGuidParent = cols.AddGuid("GUID_Parent");
            colGuidParent.Comment = "GUID dell'area parent <ParentIdColumn>";
            var colArea = cols.AddString("AREA", 100);
            colArea.IsNullable = false;
            // AREA is non-null and limited to 100 characters.
            colArea.Comment = "Descrizione AREA es 'VENDITE' , 'FISCALE' etc <DescColumn>";
            // Chiavi
            result.Keys.AddPrimary("ID_AREA", "ID_AREA");
            // Ok 
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella Auth_Lists
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AuthListsSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Auth_Lists");
            // Colonne
            TableColumnCollection cols = nTable.Columns;
            // The identity is a Long. The primary key is declared on GUID instead, so ID_Rec
            // carries no key of its own.
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Long).Comment = "ID del record";
            // Non-null with no DefaultFunction, so every insert must supply the list GUID. It is
            // both the primary key and the target of Auth_Values.GUID_List.
            var cGUID = cols.AddGuid("GUID");
            cGUID.IsNullable = false;
            cGUID.Comment = "GUID della lista";
            // Name is non-null and unique through the key named Name, so two lists cannot share a
            // name.
            var colName = cols.AddString("Name", 128);
            colName.IsNullable = false;
            colName.Comment = "Nome della lista <NameColumn>";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            // Primary key on GUID rather than on the identity. The key name is a fixed literal.
            keys.AddPrimary("737584F7A35EB83D", "GUID");
            keys.AddUnique("Name", "Name");
            nTable.Comment = "Liste valori per le definizioni delle autorizzazioni";
            // Ok 
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Auth_Log
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AuthLogSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Auth_Log");
            // Colonne
            TableColumnCollection cols = nTable.Columns;
            // Int identity. Auth_Sent_Log.Last_ID is declared with the same Int type.
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Int).Comment = "ID della voce";
            // AddBinary is called without a size. Data is non-null, so each log entry must carry a
            // payload.
            var colData = cols.AddBinary("Data");
            colData.IsNullable = false;
            colData.Comment = "Dati della voce";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            // Only a primary key is declared. This table has no GUID, no unique keys and no
            // relations.
            keys.AddPrimary("PK_Auth_Log", "ID_Rec");
            nTable.Comment = "Voci di log GDPR";
            // Ok 
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Auth_Rules
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AuthRulesSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Auth_Rules");
            // Colonne
            TableColumnCollection cols = nTable.Columns;
            // Long identity. As in Auth_Lists, the primary key is placed on GUID, not on ID_Rec.
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Long).Comment = "ID del record";
            var cGUID = cols.AddGuid("GUID");
                // Non-null with no default, so rule GUIDs must come from the caller.
                cGUID.IsNullable = false;
                cGUID.Comment = "GUID della regola";
            var cEnabled = cols.AddBool("Enabled");
                // Enabled defaults to true, so a rule inserted without it starts enabled.
                cEnabled.Default = true;
                cEnabled.Comment = "Flag di abilitazione";
            // Type and Permissions are non-null Ints without defaults, so every insert must
            // provide both.
            var cType = cols.AddInt("Type");
                cType.IsNullable = false;
                cType.Comment = "Tipo di oggetto";
            var cName = cols.AddString("Name", 128);
                cName.IsNullable = false;
                cName.Comment = "Nome della regola <NameColumn>";
            var cPermissions = cols.AddInt("Permissions");
                cPermissions.IsNullable = false;
                cPermissions.Comment = "Maschera dei permessi";
            var cTags = cols.AddString("Tags", 128);
                cTags.Comment = "Etichette della regola";
            // Users_Def, Objects_Def, Record_Filter and Notes use variable size, since definitions
            // and filter expressions have no fixed length here.
            var cUsersDef = cols.AddString("Users_Def", TableColumnSize.Variable);
                cUsersDef.Comment = "Definizione degli utenti";
            var cObjectsDef = cols.AddString("Objects_Def", TableColumnSize.Variable);
                cObjectsDef.Comment = "Definizione degli oggetti";
            var cRecordFilter = cols.AddString("Record_Filter", TableColumnSize.Variable);
                cRecordFilter.Comment = "Espressione del filtro documenti";
            var cNotes = cols.AddString("Notes", TableColumnSize.Variable);
                cNotes.Comment = "Note";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            keys.AddPrimary("15B69B8EB6DA87BE", "GUID");
            // Name is unique, so two rules cannot share a name, even when one of them is disabled.
            keys.AddUnique("Name", "Name");
            nTable.Comment = "Regole delle autorizzazioni";
            // Ok 
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Auth_Sent_Log
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AuthSentLogSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Auth_Sent_Log");
            // Colonne
            TableColumnCollection cols = nTable.Columns;
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Int).Comment = "ID del record";
            // Timestamp uses the plain AddDateTime overload, while First and Last pass
            // TableColumnDateTime.DateTime2.
            var cTimestamp = cols.AddDateTime("Timestamp");
                cTimestamp.IsNullable = false;
                cTimestamp.Comment = "Timestamp di invio del log";
            // UUID is non-null with no default, so the code that records a send must supply it.
            var cUUID = cols.AddGuid("UUID");
                cUUID.IsNullable = false;
                cUUID.Comment = "UUID dell'invio";
            // First and Last bound the range of log entries included in a send. Both are non-null
            // DateTime2 values.
            var cFirst = cols.AddDateTime("First", TableColumnDateTime.DateTime2);
                cFirst.IsNullable = false;
                cFirst.Comment = "Timestamp primo log";
            var cLast = cols.AddDateTime("Last", TableColumnDateTime.DateTime2);
                cLast.IsNullable = false;
                cLast.Comment = "Timestamp ultimo log";
            // Last_ID and Count are non-null Ints without defaults, so both must be written on
            // every insert.
            var cLastID = cols.AddInt("Last_ID");
                cLastID.IsNullable = false;
                cLastID.Comment = "ID ultimo log";
            var cCount = cols.AddInt("Count");
                cCount.IsNullable = false;
                cCount.Comment = "Numero di log inviati";
            // Compromised is the only flag here and has no Default set.
            var cCompromised = cols.AddBool("Compromised");
                cCompromised.Comment = "Flag log compromesso";
            var cNote = cols.AddString("Notes", TableColumnSize.Variable);
                cNote.Comment = "Note sull'invio";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            // Only a primary key on the identity, with no unique keys and no relations.
            keys.AddPrimary("PK_Auth_Sent_Log", "ID_Rec");
            nTable.Comment = "Registro di invio log GDPR";
            // Ok 
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella Auth_Values
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AuthValuesSchema(string name = null)
        {      
            // Tabella
            TableSchema nTable = new TableSchema(name ?? "Auth_Values");
            // Colonne
            TableColumnCollection cols = nTable.Columns;
            // Long identity, and the target of the primary key named by a fixed literal.
            cols.AddIdentity("ID_Rec", Data.QueryValueType.Long).Comment = "ID del record";
            // Non-null and related to Auth_Lists.GUID, which is that table's primary key.
            var cGUIDList = cols.AddGuid("GUID_List");
                cGUIDList.IsNullable = false;
                cGUIDList.Comment = "GUID della lista relativa <ParentIdColumn>";
            var cValue = cols.AddString("Value", 128);
                cValue.IsNullable = false;
                cValue.Comment = "Valore";
            // Chiavi
            TableKeyCollection keys = nTable.Keys;
            keys.AddPrimary("B3AD777FB96DB961", "ID_Rec");
            // Composite unique key on "GUID_List,Value": the same value may appear in different
            // lists, but only once per list. For example, "x" in list A and "x" in list B are both
            // accepted, while a second "x" in list A is rejected.
            keys.AddUnique("Values", "GUID_List,Value");
            // Cascade propagates the action on an Auth_Lists row to the values whose GUID_List
            // matches its GUID.
            nTable.Relations.Add("Anag_ListsAnag_Values", "Auth_Lists", "GUID_List:GUID", TableRelationAction.Cascade);
            nTable.Comment = "Valori delle liste per le definizioni delle autorizzazioni";
            // Ok 
            return nTable;       
        }

        /// <summary>
        /// Ottiene lo schema della tabella AUTOSPOOL_PROFILI
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema AutospoolProfiliSchema(string name = null)
        {
            // Tabella
            TableSchema result = new TableSchema(name ?? "AUTOSPOOL_PROFILI");
            // Colonne
            TableColumnCollection Columns = result.Columns;
            // IDRec identity, and the target of the primary key named PrimaryKey.
            Columns.AddIdentity("IDRec", Data.QueryValueType.Int);
            Columns.AddString("COMPUTER", 255).Comment = "Nome dell'host per il quale e' definito il profilo";
            // COD_TIPODOC is a plain Int with no relation. Only the composite index below uses it.
            Columns.AddInt("COD_TIPODOC").Comment = "Codice del tipo documento per il quale e' definito il profilo";
            Columns.AddString("FILEMASK", 255).Comment = "Modello dei nomi file per i quali e' definito il profilo (puo' includere caratteri jolly).";
            Columns.AddBool("ATTIVO").Comment = "TRUE = il profilo e' attivo, FALSE = il profilo non e' attivo";
            Columns.AddBool("SOST_DOC").Comment = "TRUE = Sostituisce il documento se già esistente.";
            Columns.AddBool("FIND_SUBFOLDER");
            // SUBFOLDER_LEVEL defaults to 0 when omitted.
            Columns.AddInt("SUBFOLDER_LEVEL").Default = 0;
            Columns.AddString("ETICHETTA", 60);
            // ARCH_DEST holds an archive serial of length 16 but has no relation to DB_ELENCO,
            // unlike SYS_SERIALE in ARCHI_PRINT.
            var colArchDest = Columns.AddString("ARCH_DEST", 16);
            colArchDest.Comment = "Matricola dell'archivio di destinazione dei documenti del profilo. Se non impostato, e' attiva la scelta archivio dinamica.";
            Columns.AddBool("REFRESH_DOC").Comment = "TRUE = Aggiorna soltanto i valori dei campi dei documenti esistenti, senza modificare il file.";
            Columns.AddBool("SOST_NO_FILE2").Comment = "TRUE = Sostituisce il file solo se non è già presente un file immagine.";
            Columns.AddBool("REFRESH_ADD").Comment = "TRUE = Oltre ad aggiornare i campi dei documenti esistenti, crea i documenti non esistenti.";
            Columns.AddBool("ONLY_LINKS").Comment = "TRUE = Crea solo i collegamenti del record (se esistente) ad altri documenti.";
            Columns.AddBool("COPY_FILES").Comment = "TRUE = Copia i file nel percorso impostato, FALSE = Elimina i file dopo l'quamezozione";
            Columns.AddString("COPY_PATH", 255).Comment = "Percorso di copia dei file quamezoti.";
            Columns.AddBool("DICT_CONV").Comment = "TRUE = Converte e assegna i valori dei campi utilizzando i dizionari associati.";
            Columns.AddBool("LINKS_REPLACE").Comment = "TRUE = In caso di aggiornamento documento, rimuove gli eventuali collegamenti preesistenti.";
            Columns.AddString("SEARCH_FIELDS", 255);
            // Chiavi
            TableKeyCollection keys = result.Keys;
            keys.AddPrimary("PrimaryKey", "IDRec");
            // Both indexes are non-unique, so several profiles may share the same host, or the
            // same host and document type.
            keys.AddIndex("COMPUTER", "COMPUTER");
            // Composite index over COMPUTER,COD_TIPODOC, for lookups by host and document type
            // together.
            keys.AddIndex("TIPO_DOC", "COMPUTER,COD_TIPODOC");
            // Ok
            return result;        
        }

        /// <summary>
        /// Ottiene lo schema della tabella CAMPIELAB
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema CampielabSchema(string name = null)
        {      
            // Tabella
            TableSchema result = new TableSchema(name ?? "CampiElab");
            // Colonne
            TableColumnCollection cols = result.Columns;
            // IDCampi is the identity and the target of the primary key.
            cols.AddIdentity("IDCampi", Data.QueryValueType.Int);
            // IDProc defaults to 0 when omitted. The cascading relation matches it against
            // DefFCom.IDProcesso.
            cols.AddInt("IDProc").Default = 0;
            cols.AddString("CampoOr", 50);
            cols.AddString("CampoDest", 50);
            cols.AddString("Numeri", 50);
            cols.AddString("Tipo", 15);
            // Chiavi
            result.Keys.AddPrimary("PrimaryKey", "IDCampi");
            // Indexes IDProc, the column used by the relation to DefFCom.
            result.Keys.AddIndex("IDProc", "IDProc");
            // Relazioni
            result.Relations.Add("DefFComCampiElab", "DefFCom", "IDProc:IDProcesso", TableRelationAction.Cascade);
            // Ok
            return result;
        }

        /// <summary>
        /// Ottiene lo schema della tabella CLASSI
        /// </summary>
        /// <param name="name">Nome da assegnare alla tabella</param>
        /// <returns></returns>
        public static TableSchema ClassiSchema(string name = null)
        {
            // Tabella
            TableSchema ntable = new TableSchema(name ?? "CLASSI");
            // Colonne
            TableColumnCollection cols = ntable.Columns;
            // ID_CLASSE is the identity. The primary key is declared on it under the name
            // DB_CLASSE.
            cols.AddIdentity("ID_CLASSE", Data.QueryValueType.Int);
            var colClasse = cols.AddString("CLASSE", 20);
            colClasse.IsNullable = false;
            // CLASSE is non-null and limited to 20 characters. No unique key prevents two classes
            // with the same description.
            colClasse.Comment = "Descrizione del tipo di documento es. BOLLE - FATTURE - ORDINI";
            // Chiavi
            ntable.Keys.AddPrimary("DB_CLASSE", "ID_CLASSE");
            // Ok
            return ntable;       
        }
    }
}
