/*
 * Builds the TableSchema definitions for the Clients, Correlazioni and DB_* tables, one static
 * factory per table. Every factory follows the same steps: it creates a new TableSchema with the
 * given or default name, adds columns in order, tunes each returned TableColumn, and then declares
 * the primary key, any indexes or unique keys, and any relations. Each call builds a new schema
 * and no state is shared, so the methods can be called in any order. Relations name their target
 * tables by fixed literals, mostly DB_ELENCO and its SYS_SERIALE key. Passing a different name to
 * one factory therefore does not change the targets in the other schemas.
 */
using System;
using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{
	internal static partial class AMSystemSchema
	{
		/// <summary>
		/// Describes the client registry: a Long identity counter plus a GUID and a
		/// domain-qualified user string, with the last known name, domain, IP and access time.
		/// </summary>
		public static TableSchema ClientsSchema(string name = null) {
			// Only null selects the default table name; an empty string passes through `??`
			// unchanged and becomes the schema name.
			var schema = new TableSchema(name ?? "Clients");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			// The column returned by each Add call is kept in `col` and configured before `col` is
			// reassigned. A property set after the next Add would land on the wrong column.
			TableColumn col;
			// The Long identity is not part of the primary key declared below; row uniqueness
			// rests on the GUID/USID pair instead.
			columns.AddIdentity("ID_Client", QueryValueType.Long);
			col = columns.AddGuid("GUID");
			col.IsNullable = false;
			col.Comment = "Guid del client";
			col = columns.AddString("USID", 128);
			col.IsNullable = false;
			col.Comment = "Dominio + Nome utente";
			col = columns.AddBool("Enabled");
			col.Default = true;
			col.Comment = "Flag abilitazione client";
			columns.AddString("Name", 128).Comment = "Nome del client";
			columns.AddString("Domain", 128).Comment = "Dominio del client";
			columns.AddString("IP", 20).Comment = "Indirizzo IP del client";
			columns.AddDateTime("LastAccess", TableColumnDateTime.Default).Comment = "Data dell'ultimo accesso";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// The composite key spans GUID and USID, both marked non-nullable above. The same GUID
			// may therefore appear with different USID values and the reverse, but each pair
			// appears only once. The key name is passed as the literal it is.
			keys.AddPrimary("5F10DB9326A7CA75", "GUID,USID");

			return schema;
		}

		/// <summary>
		/// Describes correlation rows belonging to a DefSucc record. Each row holds four integer
		/// coordinates plus the value, action, target field and flag columns.
		/// </summary>
		public static TableSchema CorrelazioniSchema(string name = null) {
			var schema = new TableSchema(name ?? "Correlazioni");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			columns.AddIdentity("IDCorrelazioni", QueryValueType.Int);
			// Defaulting the link column to 0 gives rows inserted without an owner a numeric value
			// rather than a missing one.
			columns.AddInt("IDDefSucc").Default = 0;
			// LEFT, TOP, RIGHT and BOTTOM are plain integers with no nullability or default set
			// here.
			columns.AddInt("LEFT");
			columns.AddInt("TOP");
			columns.AddInt("RIGHT");
			columns.AddInt("BOTTOM");
			columns.AddString("Valore", 50);
			columns.AddString("Azione", 50);
			columns.AddString("Campo_da_Compilare", 50);
			columns.AddBool("Tipo_Dato");
			columns.AddBool("Penna");
			columns.AddBool("ContatorePg");

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "IDCorrelazioni");
			// This non-unique index covers the same column the relation below joins on, so many
			// correlation rows can share one DefSucc owner.
			keys.AddIndex("IDDefSucc", "IDDefSucc");

			// -------------------------------
			// Relazioni
			// -------------------------------

			var rels = schema.Relations;
			// The column map is written as "local:remote" pairs, here IDDefSucc in this table to
			// IDDefSucc in the table named DefSucc. The two actions passed are Cascade first and
			// NoAction second.
			rels.Add("DefSuccCorrelazioni", "DefSucc", "IDDefSucc:IDDefSucc", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Describes the CaptiDoc identity table: an integer record key, a 37-character identifier,
		/// open-ended password and note text, an active flag and the attached management-system
		/// code.
		/// </summary>
		public static TableSchema DbCaptidocIdSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_CAPTIDOC_ID");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			columns.AddIdentity("IDRec", QueryValueType.Int);
			// The width of 37 matches CAPTIDOC_ID in DB_CAPTIDOC_STATO and ID_CAPTIDOC in
			// DB_ELENCO, so the same identifier fits in all three. No relation ties them together
			// in these schemas.
			columns.AddString("CAPTIDOC_ID", 37).IsNullable = false;
			columns.AddString("CAPTIDOC_PWD", TableColumnSize.Variable, 0);
			columns.AddString("CAPTIDOC_NOTE", TableColumnSize.Variable, 0);
			// The active flag is a short rather than a bool and is non-nullable with no Default
			// set here.
			columns.AddShort("CAPTIDOC_ATTIVO").IsNullable = false;
			col = columns.AddInt("CAPTIDOC_GEST");
			col.Default = 0;
			col.Comment = "ID gestionale agganciato (TeamSystem, Sistemi, ecc.)";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "IDRec");

			return schema;
		}

		/// <summary>
		/// Describes per-document CaptiDoc processing state. Each row is keyed by an archive serial
		/// and record number and carries status, OCR status and priority, tag, user, delete flag
		/// and last-sync columns.
		/// </summary>
		public static TableSchema DbCaptidocStatoSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_CAPTIDOC_STATO");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			columns.AddIdentity("IDRec", QueryValueType.Int);
			// Unlike DB_CAPTIDOC_ID, CAPTIDOC_ID is not marked non-nullable here, so a state row
			// can exist before it is tied to an identifier.
			columns.AddString("CAPTIDOC_ID", 37);
			columns.AddString("CAPTIDOC_SYS_SERIALE", 16).IsNullable = false;
			columns.AddInt("CAPTIDOC_SYS_RECORD").IsNullable = false;
			// The status columns CAPTIDOC_STATO, CAPTIDOC_OCR_STATO and CAPTIDOC_OCR_PRIORITA are
			// each non-nullable with Default 0, so a new row starts at state 0 without the caller
			// setting them.
			col = columns.AddInt("CAPTIDOC_STATO");
			col.IsNullable = false;
			col.Default = 0;
			columns.AddDateTime("CAPTIDOC_DATA_STATO", TableColumnDateTime.Default);
			columns.AddString("CAPTIDOC_TAG_CODICE", 64);
			columns.AddString("CAPTIDOC_TAG_DESCRIZIONE", 255);
			columns.AddString("CAPTIDOC_UTENTE", 255);
			columns.AddBool("CAPTIDOC_DELETE");
			col = columns.AddInt("CAPTIDOC_OCR_STATO");
			col.IsNullable = false;
			col.Default = 0;
			col = columns.AddInt("CAPTIDOC_OCR_PRIORITA");
			col.IsNullable = false;
			col.Default = 0;
			columns.AddBool("CAPTIDOC_OCR_CLEAN");
			columns.AddDateTime("CAPTIDOC_DATA_SYNC", TableColumnDateTime.Default).Comment = "Data ultima sincronizzazione delle informazioni da CaptiDoc e da anagrafica (NULL = mai sincronizzato)";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			keys.AddPrimary("IDRec", "IDRec");
			// The unique key allows at most one state row per serial/record pair, while IDRec
			// remains the primary key. Inserting a second row for the same document, for example
			// serial "A" with record 5 twice, is rejected.
			keys.AddUnique("SYS_SERIALESYS_RECORD", "CAPTIDOC_SYS_SERIALE,CAPTIDOC_SYS_RECORD");

			return schema;
		}

		/// <summary>
		/// Describes one transmission of a document file to the CCT service. It holds the file
		/// identity and fingerprint, the producing subject, the service's IDs, status and XML
		/// response, local error text, upload timing and the batch GUID.
		/// </summary>
		public static TableSchema DbCctStatoSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_CCT_STATO");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			columns.AddIdentity("IDRec", QueryValueType.Int);
			columns.AddString("SYS_SERIALE", 16).IsNullable = false;
			columns.AddInt("SYS_RECORD").IsNullable = false;
			columns.AddString("SYS_FILENAME", 255).IsNullable = false;
			// Declared with 18 and 0 as precision and scale, the size column holds whole byte
			// counts of up to 18 digits, such as 1048576.
			col = columns.AddDecimal("File_size", 18, 0);
			col.IsNullable = false;
			col.Comment = "Dimensione in byte del file trasmesso";
			col = columns.AddString("File_impronta", TableColumnSize.Variable, 0);
			col.IsNullable = false;
			col.Comment = "Impronta del file trasmesso";
			col = columns.AddString("File_impronta_metodo", 10);
			col.IsNullable = false;
			col.Comment = "Algoritmo usato per la generazione dell'impronta (attualmente solo SHA-256)";
			columns.AddString("Utente", 25).IsNullable = false;
			columns.AddString("Utente_completo", 40).IsNullable = false;
			col = columns.AddString("TS_CCT_Titolare_cod", 10);
			col.IsNullable = false;
			col.Comment = "Codice del soggetto produttore";
			col = columns.AddString("TS_CCT_Titolare_denom", 100);
			col.IsNullable = false;
			col.Comment = "Denominazione del soggetto produttore";
			// This column alone uses the Fixed size kind with 25. Utente, just above, is declared
			// by a plain width of 25.
			columns.AddString("TS_CCT_Titolare_username", TableColumnSize.Fixed, 25);
			columns.AddInt("TS_CCT_ID_PDI").Comment = "ID del documento trasmesso restituito dal servizio CCT";
			columns.AddInt("TS_CCT_ID_Doc");
			columns.AddString("TS_CCT_Status", 50).Comment = "Stato di invio del documento";
			// ContainsXml marks the long response text as XML content for the schema layer.
			columns.AddString("TS_CCT_Response", TableColumnSize.Long, 0).ContainsXml = true;
			columns.AddBool("TS_CCT_Inviato");
			columns.AddString("SYS_STATUS", TableColumnSize.Variable, 0).Comment = "Eventuali messaggi di errore non restituiti dal servizio CCT";
			columns.AddDateTime("SYS_UPLOAD_DATE", TableColumnDateTime.Default).Comment = "Data e ora di invio del documento (inizio dell'upload)";
			columns.AddInt("SYS_UPLOAD_DURATION").Comment = "Durata in secondi dell'upload del documento (per statistiche)";
			col = columns.AddGuid("SYS_GUID_LOTTO");
			col.IsNullable = false;
			col.Comment = "Identificatore univoco del lotto di documenti trasmessi";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// Only IDRec is keyed; there is no unique constraint on SYS_SERIALE/SYS_RECORD.
			// Several transmission rows for the same document record can coexist, for example one
			// per attempt or batch.
			keys.AddPrimary("DB_TS_CCTPrimaryKey", "IDRec");

			return schema;
		}

		/// <summary>
		/// Describes the dictionary catalogue: a code, a description and the name of the table
		/// holding the dictionary's entries, all non-nullable.
		/// </summary>
		public static TableSchema DbDizionarioSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DIZIONARIO");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("ID_DIZIONARIO", 25);
			col.IsNullable = false;
			col.Comment = "Codice Dizionario es.Dichiarante";
			col = columns.AddString("DIZIONARIO", 50);
			col.IsNullable = false;
			col.Comment = "Descrizione Dizionario es Legenda Dichiarante";
			col = columns.AddString("NOME_TABELLA", 50);
			col.IsNullable = false;
			col.Comment = "Nome della tabella corrispondente al Dizionario es. D1";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// ID_DIZIONARIO is the primary key that DB_DIZIONARIO_LINK points to by name; both
			// columns are 25 characters wide.
			keys.AddPrimary("DB_DIZIONARIO", "ID_DIZIONARIO");

			return schema;
		}

		/// <summary>
		/// Describes which archive field is bound to which dictionary. It also records the optional
		/// search field and the fields that receive the dictionary's value and description.
		/// </summary>
		public static TableSchema DbDizionarioLinkSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DIZIONARIO_LINK");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("ID_DIZIONARIO", 25);
			col.IsNullable = false;
			col.Comment = "Codice dizionario";
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Matricola archivio";
			col = columns.AddString("FIELD", 64);
			col.IsNullable = false;
			col.Comment = "Nome del campo dell'archivio da agganciare al dizionario";
			columns.AddString("FIELD_TO_FIND", 64).Comment = "Nome del campo su cui effettuare la ricerca se non specificato prende il campo 'FIELD'";
			columns.AddString("FIELD_COMPILE_VAL", 64).Comment = "Nome del campo sul quale viene riportato il campo 'VALORE' del dizionario";
			columns.AddString("FIELD_COMPILE_DES", 64).Comment = "Nome del campo sul quale viene riportato il campo 'DESCRIZIONE' del dizionario";
			// The identity is added after the other columns, so it is last in column order even
			// though it is the primary key.
			columns.AddIdentity("PROG_DIZ", QueryValueType.Int);

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "PROG_DIZ");
			// This index on SYS_SERIALE,FIELD is not unique, so one archive field can be linked to
			// more than one dictionary.
			keys.AddIndex("DB_DIZIONARIO_LINK", "SYS_SERIALE,FIELD");

			// -------------------------------
			// Relazioni
			// -------------------------------

			var rels = schema.Relations;
			// Two relations join this table to its dictionary and to its archive in DB_ELENCO,
			// each with Cascade then NoAction as the actions.
			rels.Add("DB_DIZIONARIODB_DIZIONARIO_LINK", "DB_DIZIONARIO", "ID_DIZIONARIO:ID_DIZIONARIO", TableRelationAction.Cascade, TableRelationAction.NoAction);
			rels.Add("DB_ELENCODB_DIZIONARIO_LINK", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Describes parent/child links between documents. Each side is identified by an archive
		/// serial and a record number, with record numbers defaulting to 0.
		/// </summary>
		public static TableSchema DbDocLinkSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DOC_LINK");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			columns.AddString("DB_PAR_SERIALE", 16).IsNullable = false;
			col = columns.AddInt("DB_PAR_RECORD");
			col.IsNullable = false;
			col.Default = 0;
			columns.AddString("DB_SON_SERIALE", 16).IsNullable = false;
			col = columns.AddInt("DB_SON_RECORD");
			col.IsNullable = false;
			col.Default = 0;

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// All four columns form the key, so a given parent/child document pair can be linked
			// only once. There is no separate surrogate identifier.
			keys.AddPrimary("DOC_LINK", "DB_PAR_SERIALE,DB_PAR_RECORD,DB_SON_SERIALE,DB_SON_RECORD");

			// -------------------------------
			// Relazioni
			// -------------------------------

			var rels = schema.Relations;
			// Both relations target DB_ELENCO.SYS_SERIALE, one for the parent serial and one for
			// the child serial. The suffix "1" keeps the two relation names distinct. Only the
			// serials are covered; the record numbers are not tied to any table.
			rels.Add("DB_ELENCODOC_LINK", "DB_ELENCO", "DB_PAR_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
			rels.Add("DB_ELENCODOC_LINK1", "DB_ELENCO", "DB_SON_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Describes which document archive is associated with which dossier archive, with flags
		/// for sub-dossier update and creation. No relations are declared.
		/// </summary>
		public static TableSchema DbDossierAssocSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DOSSIER_ASSOC");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			columns.AddString("SYS_SERIALE_DOS", 16).IsNullable = false;
			columns.AddString("SYS_SERIALE_ARC", 16).IsNullable = false;
			columns.AddBool("SUBDOSSIER_UPDATE");
			columns.AddBool("SUBDOSSIER_CREATE");

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// The key on the dossier/archive serial pair allows each association only once.
			keys.AddPrimary("PrimaryKey", "SYS_SERIALE_DOS,SYS_SERIALE_ARC");

			return schema;
		}

		/// <summary>
		/// Describes which document record is filed under which dossier record. Both sides are a
		/// 16-character archive serial plus a record number defaulting to 0.
		/// </summary>
		public static TableSchema DbDossierLinkSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DOSSIER_LINK");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("SYS_DS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Nome tabella archivio pratiche";
			col = columns.AddInt("SYS_DS_RECORD");
			col.IsNullable = false;
			col.Default = 0;
			col.Comment = "Record archivio pratiche";
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Matricola archivio documenti";
			col = columns.AddInt("SYS_RECORD");
			col.IsNullable = false;
			col.Default = 0;
			col.Comment = "Record archivio documenti";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// The primary key leads with the dossier serial. The extra index on SYS_SERIALE serves
			// lookups from the document side, which the key's column order does not cover.
			keys.AddPrimary("DB_DOSSIER_LINK", "SYS_DS_SERIALE,SYS_DS_RECORD,SYS_SERIALE,SYS_RECORD");
			keys.AddIndex("DB_DOSSIER_LINKSYS_SERIALE", "SYS_SERIALE");

			// -------------------------------
			// Relazioni
			// -------------------------------

			var rels = schema.Relations;
			// Both serials point at DB_ELENCO.SYS_SERIALE, because dossiers and document archives
			// are both rows of that table. The "1" suffix separates the two relation names.
			rels.Add("DB_ELENCODB_DOSSIER_LINK", "DB_ELENCO", "SYS_DS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
			rels.Add("DB_ELENCODB_DOSSIER_LINK1", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Describes per-user dossier permissions. Each row is one dossier serial and one numeric
		/// user ID, with five boolean rights.
		/// </summary>
		public static TableSchema DbDossierPermSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_DOSSIER_PERM");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Matricola fascicolo.";
			col = columns.AddInt("ID_User");
			col.IsNullable = false;
			col.Default = 0;
			col.Comment = "ID numerico utente.";
			columns.AddBool("DossierOpen").Comment = "TRUE = L'utente può aprire i fascicoli.";
			columns.AddBool("DossierManage").Comment = "TRUE = L'utente può gestire i fascicoli (creazione/modifica/cancellazione).";
			columns.AddBool("SubdossierManage").Comment = "TRUE = L'utente può gestire le cartelle (creazione/modifica/cancellazione).";
			columns.AddBool("SubdossierInsert").Comment = "TRUE = L'utente può inserire documenti nella cartella.";
			columns.AddBool("DocRemove").Comment = "TRUE = L'utente può togliere i documenti dalla cartella.";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// The composite key allows one permission row per user per dossier. The index below,
			// named "ID_Utente" although it covers ID_User, serves lookups of all dossiers for one
			// user.
			keys.AddPrimary("PrimaryKey", "SYS_SERIALE,ID_User");
			keys.AddIndex("ID_Utente", "ID_User");

			return schema;
		}

		/// <summary>
		/// Describes the archive registry, which most other schemas here reference through
		/// SYS_SERIALE. It holds ownership, storage path, lock and read-only flags, CNIPA
		/// conservation settings, secrecy and filter switches, and the e-mail field mappings. It
		/// also holds fiscal identifiers, registry and conservation codes, and the CaptiDoc link.
		/// </summary>
		public static TableSchema DbElencoSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_ELENCO");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			// SYS_SERIALE is 16 characters wide, matching every serial column that the other
			// schemas' relations join to it.
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Numero seriale univoco archivio <IdColumn>";
			columns.AddGuid("GUID_Area");
			// Integer settings in this table mostly default to 0. The exceptions are
			// SYS_AIPA_LOCATION and SYS_IMPEGNONUM, which default to 1; SEZIONALE and SYS_CODLUOGO
			// get no default.
			col = columns.AddInt("ID_AREA");
			col.Default = 0;
			col.Comment = "Codice area di appartenenza se = ZERO Tutte le aree";
			col = columns.AddInt("ID_CLASSE");
			col.Default = 0;
			col.Comment = "Codice della classe di appartenenza dei documenti quamezoti";
			col = columns.AddInt("ID_UTENTE");
			col.Default = 0;
			col.Comment = "Proprietario";
			columns.AddDateTime("CREAZIONE", TableColumnDateTime.Default).Comment = "Data creazione archivio";
			columns.AddString("ARCHIVIO", 100).Comment = "Descrizione dell'archivio <DescColumn>";
			columns.AddBool("SYS_DOSSIER").Comment = "TRUE = è un fascicolo";
			columns.AddBool("SYS_AUTOUPD").Comment = "TRUE = è attivo l'aggiornamento automatico del fascicolo.";
			col = columns.AddInt("SYS_VERSIONE");
			col.Default = 0;
			col.Comment = "Versione della struttura della tabella";
			columns.AddString("SYS_PATH_DOCS", 255).Comment = @"Path dei documenti dell'archivio formato UNC es. \\ServerDoc\Quamezo\mydb";
			columns.AddBool("SYS_READONLY").Comment = "TRUE = Obbliga l'apertura dell'archivio in modo sola lettura";
			columns.AddBool("SYS_LOCKED").Comment = "TRUE = l'archivio non può essere aperto";
			columns.AddString("SYS_LOCKED_NOTE", 255).Comment = "Motivo del bloccaggio";
			columns.AddString("SYS_PROPERTY", TableColumnSize.Variable, 0).Comment = "Varie proprietà dell'archivio";
			columns.AddBool("SYS_AIPA_RESTRICT").Comment = "Norme CNIPA: Indica se l'archivio è soggetto alla normativa CNIPA";
			col = columns.AddInt("SYS_AIPA_USER_ID");
			col.Default = 0;
			col.Comment = "Norme CNIPA: ID NUMERICO dell'utente abilitato alla masterizzazione dell'archivio (vecchia gestione utenti)";
			columns.AddGuid("SYS_AIPA_GUID_USER").Comment = "Norme CNIPA: GUID dell'utente abilitato alla masterizzazione dell'archivio (nuova gestione utenti)";
			columns.AddBool("SYS_AIPA_SIGN_ALL_FILES").Comment = "Norme CNIPA: Indica se tutti i file quamezoti devono essere firmati digitalmente";
			columns.AddString("SYS_AIPA_FILES_OK", TableColumnSize.Variable, 0).Comment = "Norme CNIPA: Elenco delle estensioni dei file ammessi in questo archivio (le estensioni sono delimitate da ;) es. TIF;PDF;P7M";
			columns.AddString("SYS_AIPA_FILES_KO", TableColumnSize.Variable, 0).Comment = "Norme CNIPA: Elenco delle estensioni dei file non ammessi in questo archivio (le estensioni sono delimitate da ;) es. DOC;XLS;MDB";
			col = columns.AddInt("SYS_AIPA_LOCATION");
			// The default of 1 selects the first of the three locations listed in the column
			// comment.
			col.Default = 1;
			col.Comment = "Norme CNIPA: Luogo di conservazione 1 = Presso il titolare, 2 = Presso il responsabile, 3 = Altrove";
			columns.AddString("SYS_INDEX_DESCR", 255).Comment = "Nome dell'indice dal quale effettuare il calcolo per il completamento del campo SYS_DESCR di ogni singolo documento";
			columns.AddBool("SYS_DB_SECRET").Comment = "TRUE = le viste dei record sono filtrate in base all'attributo di segretezza";
			columns.AddBool("SYS_USER_SECRET").Comment = "TRUE = le viste dei record sono filtrate in base agli utenti";
			columns.AddBool("SYS_AUTONOTIFY_SECRET").Comment = "TRUE = invia automaticamente una notifica agli utenti abilitati a visualizzare il documento";
			columns.AddBool("SYS_QUERY").Comment = "TRUE = sull'archivio e' attivo un filtro utente";
			columns.AddBool("SYS_FIRMA_CONT").Comment = "TRUE = sull'archivio e' attiva la firma dei documenti contestuale all'inserimento";
			columns.AddBool("SYS_FILTRO_INT").Comment = "TRUE = sull'archivio e' attivo il filtro documenti visualizzati in base agli intermediari associati all'utente";

			columns.AddString("MAIL_DA", 255).Comment = "Nome del campo associato al campo From: (nome mittente) del messaggio di posta elettronica";
			columns.AddString("MAIL_DA_ADDR", 255).Comment = "Nome del campo associato al campo From: (email mittente) del messaggio di posta elettronica";
			columns.AddString("MAIL_A", 255).Comment = "Nome del campo associato al campo To: (nome destinatario) del messaggio di posta elettronica";
			columns.AddString("MAIL_A_ADDR", 255).Comment = "Nome del campo associato al campo To: (email destinatario) del messaggio di posta elettronica";
			columns.AddString("MAIL_OGGETTO", 255).Comment = "Nome del campo associato al campo Subject: del messaggio di posta elettronica";
			columns.AddString("MAIL_DATA", 255).Comment = "Nome del campo associato al campo Date: del messaggio di posta elettronica";
			columns.AddString("MAIL_CC", 255).Comment = "Nome del campo associato al campo CC: del messaggio di posta elettronica";
			columns.AddString("MAIL_PROTO_DATA", 255).Comment = "Nome del campo in cui salvare la data di protocollazione del messaggio di posta elettronica";

			columns.AddString("MAIL_RIFERIMENTO", 255);
			columns.AddString("MAIL_I_R", 255);
			columns.AddBool("SYS_WEB").Comment = "TRUE = L'archivio è visibile da Web";
			columns.AddBool("ANNUALE").Comment = "TRUE = Annuale - FALSE = Pluriannuale";
			col = columns.AddShort("ANNO");
			col.Default = 0;
			col.Comment = "Se ANNUALE = TRUE, anno di riferimento";
			columns.AddString("PIVA", 16).Comment = "P. IVA / C.F. cliente";
			columns.AddString("CODFIS", 16).Comment = "C.F. cliente";
			col = columns.AddInt("TIPO_ARCH");
			col.Default = 0;
			col.Comment = "Tipo archivio (vendite, acquisti, fatture, ...)";
			columns.AddInt("SEZIONALE");
			col = columns.AddInt("SYS_REGISTRO");
			col.Default = 0;
			col.Comment = "Codice registro (per archivi LUL)";
			col = columns.AddInt("SYS_RESPCONS");
			col.Default = 0;
			col.Comment = "Codice Responsabile della Conservazione";
			columns.AddInt("SYS_CODLUOGO").Comment = "Codice Luogo di conservazione - Per comunicazione impronta delle masterizzazioni";
			col = columns.AddInt("SYS_INTTRASM");
			col.Default = 0;
			col.Comment = "Codice Intermediario della Trasmissione - Per comunicazione impronta delle masterizzazioni";
			col = columns.AddInt("SYS_IMPEGNONUM");
			// A default of 1 matches the column comment's statement that 1 is the default of the
			// two allowed values.
			col.Default = 1;
			col.Comment = "Puo' assumere i valori 1 oppure 2 (valore default 1)";
			columns.AddDateTime("SYS_IMPEGNODATA", TableColumnDateTime.Default).Comment = "Data dell'impegno trasmissione";
			col = columns.AddInt("SYS_IMPSOGGETTOOBBL");
			col.Default = 0;
			col.Comment = "Soggetto che si assume l'obbligo della trasmissione: 1= Titolare/2=Responsabile/3=Delegato";
			columns.AddBool("FLAG_RESPLOOKUP").Comment = "TRUE = Ricerca i dati del Resp.Cons. dall'Anagrafica dei soggetti contenuti nell'archivio.";
			columns.AddBool("PROTOCOLLO").Comment = "Archivio per il protocollo";
			columns.AddShort("ANNO_SUCC").Default = 0;
			columns.AddString("SERIALE_SUCC", 16);
			columns.AddBool("FLAG_CAPTIDOC").Comment = "TRUE = L'archivio e' soggetto a processi CaptiDoc";
			columns.AddString("ID_CAPTIDOC", 37);
			columns.AddString("SYS_OID", 20).Comment = "ID univoco per l'identificazione del record e dei documenti a esso appartenenti.";
			columns.AddBool("SYS_ISNOTREMOTE");
			columns.AddString("SYS_AUTOPROTO_GROUP", 255);

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// Besides the primary key, three non-unique indexes support lookups by area, CaptiDoc
			// identifier and class.
			keys.AddPrimary("SYS_SERIALE", "SYS_SERIALE");
			keys.AddIndex("DB_ELENCOID_AREA", "ID_AREA");
			keys.AddIndex("ID_CAPTIDOC", "ID_CAPTIDOC");
			keys.AddIndex("ID_CLASSE", "ID_CLASSE");

			return schema;
		}

		/// <summary>
		/// Describes per-computer local paths to an archive's documents, all three columns
		/// non-nullable.
		/// </summary>
		public static TableSchema DbElencoPcSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_ELENCO_PC");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("COMPUTER", 255);
			col.IsNullable = false;
			col.Comment = "Codice computer di rete";
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Matricola dell'archivio";
			col = columns.AddString("SYS_PATH_DOCS", 255);
			col.IsNullable = false;
			col.Comment = @"Path locale per l'accesso ai documenti es.G:\QUAMEZO\DOCS";


			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// Keyed on COMPUTER plus SYS_SERIALE, so each computer stores at most one local path
			// per archive.
			keys.AddPrimary("PATH_LOCALE", "COMPUTER,SYS_SERIALE");

			// -------------------------------
			// Relazioni
			// -------------------------------

			var rels = schema.Relations;
			// The relation targets DB_ELENCO.SYS_SERIALE with Cascade then NoAction as the
			// actions.
			rels.Add("DB_ELENCOPATH_LOCALE", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Describes additional users allowed to burn an archive to media. Each user is identified
		/// by a numeric ID and, optionally, by a GUID; no relation is declared.
		/// </summary>
		public static TableSchema DbElencoUtentiCnipaSchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_ELENCO_UTENTI_CNIPA");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			col = columns.AddString("SYS_SERIALE", 16);
			col.IsNullable = false;
			col.Comment = "Matricola archivio in DB_ELENCO";
			col = columns.AddInt("ID_UTENTE");
			col.IsNullable = false;
			col.Comment = "ID NUMERICO altri utenti abilitati alla masterizzazione dell'archivio (vecchia gestione utenti)";
			columns.AddGuid("GUID_User").Comment = "GUID altri utenti abilitati alla masterizzazione dell'archivio (nuova gestione utenti)";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			// The key uses the numeric user ID, not the GUID. Two rows for the same archive must
			// therefore differ in ID_UTENTE even when only GUID_User is meaningful.
			keys.AddPrimary("Primario", "SYS_SERIALE,ID_UTENTE");
			keys.AddIndex("ID_UTENTE", "ID_UTENTE");
			keys.AddIndex("SYS_SERIALE", "SYS_SERIALE");

			return schema;
		}

		/// <summary>
		/// Describes saved queries and filters: a description, a WHERE-clause string, the target
		/// table name, activity, scope and combination flags, the owning user and the query type.
		/// </summary>
		public static TableSchema DbQuerySchema(string name = null) {
			var schema = new TableSchema(name ?? "DB_QUERY");

			// -------------------------------
			// Colonne
			// -------------------------------

			var columns = schema.Columns;
			TableColumn col;
			// Unlike the other tables, this identity carries its own comment, set directly on the
			// column returned by AddIdentity.
			columns.AddIdentity("ID_QUERY", QueryValueType.Int).Comment = "ID progressivo della query";
			columns.AddString("QUERY", 100).Comment = "Descrizione della query";
			columns.AddString("SYS_QUERY", TableColumnSize.Variable, 0).Comment = "Stringa SQL - Condizione WHERE";
			// The column is 255 wide, not the 16 used for archive serials elsewhere, and no
			// relation ties it to DB_ELENCO.
			columns.AddString("SYS_SERIALE", 255).Comment = "Nome della tabella alla quale applicare il filtro";
			columns.AddBool("SYS_ATTIVO").Comment = "Indica se il filtro e' attivo";
			columns.AddBool("SYS_GENERAL").Comment = "TRUE = Filtro/query valido per tutti gli archivi, FALSE = Filtro/query valido solo per alcuni archivi (campo SYS_SERIALE o specifica di altro tipo)";
			columns.AddBool("SYS_OR").Comment = "TRUE = Gli eventuali filtri specificati per archivio vanno in OR con i filtri specificati per gli utenti, FALSE = I filtri per archivio vanno in AND con i filtri per utente.";
			// A default of 0 makes a query inserted without a user global, as the column comment
			// defines.
			col = columns.AddInt("ID_UTENTE");
			col.Default = 0;
			col.Comment = "Se 0 globale altrimenti personale";
			col = columns.AddInt("TIPO_QUERY");
			col.Default = 0;
			col.Comment = "Tipo della query (filtro utente, fascicolazione dinamica, ecc.)";

			// -------------------------------
			// Chiavi
			// -------------------------------

			var keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_QUERY");

			return schema;
		}
	}
}
