/*
 * Builds table definitions for the application's data layer. Each public static method creates a
 * new TableSchema and fills its column collection with typed columns, their nullability, defaults
 * and descriptive comments. It then declares the primary key, any unique keys or indexes, and any
 * relations to parent tables, and returns the schema. The methods share no state and do not call
 * one another, so each call returns an independent schema. Relations name their parent tables with
 * fixed strings such as PROCESSI, PROCESSO_LOTTI, DB_ELENCO and SYS_PROCEDURE, so passing a
 * different name to a parent's own method does not change what child relations point to.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{
	/// <summary>
	/// Utility Class per conservare gli schemi delle tabelle da utilizzarsi nello strato dati dell'applicazione
	/// </summary>
	internal static partial class AMSystemSchema
	{
		/// <summary>
		/// Defines per-computer acquisition settings of a process: one row per identity
		/// ID_COMPUTER, tied to a PROCESSI row through ID_PROCESSO. Only the primary key is
		/// declared, so the schema itself allows several rows for the same process and computer.
		/// </summary>
		public static TableSchema ProcessoComputerSchema(string name = null)
		{
			// Only null selects the default name PROCESSO_COMPUTER; any other string, an empty one
			// included, is used as given. Every method below opens the same way.
			TableSchema schema = new TableSchema(name ?? "PROCESSO_COMPUTER");
			// Columns are added through this local alias of schema.Columns, and each Add call
			// returns the new TableColumn so its properties can be set afterwards.
			TableColumnCollection columns = schema.Columns;

			// When a column needs nothing but a comment, the comment is set on the returned column
			// in the same statement, a pattern repeated throughout this class.
			columns.AddIdentity("ID_COMPUTER", QueryValueType.Int).Comment = @"ID computer";
			// ID_PROCESSO is made non-nullable, so every row has to carry the process id that the
			// relation below matches against PROCESSI.
			TableColumn colIdProcessoDef = columns.AddInt("ID_PROCESSO");
			colIdProcessoDef.IsNullable = false;
			colIdProcessoDef.Comment = @"Chiave esterna ID processo genitore";
			TableColumn colComputerDef = columns.AddString("COMPUTER", 64);
			colComputerDef.IsNullable = false;
			colComputerDef.Comment = @"Nome computer";
			// SORGENTE and SCANAUTO keep whatever nullability and default the Add methods give
			// them, since nothing else is set on them.
			columns.AddString("SORGENTE", 64).Comment = @"Nome sorgente di acquisizione utilizzata";
			columns.AddBool("SCANAUTO").Comment = @"Flag scansione senza dialoghi";

			// The key name PrimaryKey is a plain string, and most tables in this class reuse it.
			schema.Keys.AddPrimary("PrimaryKey", "ID_COMPUTER");

			// Arguments in order: relation name, parent table name, a mapping that pairs the
			// column names with a colon, then the two actions Cascade and NoAction.
			schema.Relations.Add("PROCESSIPROCESSO_COMPUTER", "PROCESSI", "ID_PROCESSO:ID_PROCESSO", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines the value-reading functions of a process: each row names a function of a given
		/// type, the page it reads from, a rectangular area, and free-form parameter strings
		/// interpreted elsewhere.
		/// </summary>
		public static TableSchema ProcessoFunzioniSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROCESSO_FUNZIONI");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_FUNZIONE", QueryValueType.Int).Comment = @"ID funzione";
			TableColumn colIdProcessoDef = columns.AddInt("ID_PROCESSO");
			colIdProcessoDef.IsNullable = false;
			colIdProcessoDef.Comment = @"Chiave esterna ID processo genitore";
			TableColumn colNomeDef = columns.AddString("NOME", 50);
			colNomeDef.IsNullable = false;
			colNomeDef.Comment = @"Nome descrittivo funzione <NameColumn>";
			TableColumn colTipoDef = columns.AddString("TIPO", 10);
			colTipoDef.IsNullable = false;
			colTipoDef.Comment = @"Tipo funzione BARCODE/OCR/OMR/...";
			TableColumn colPagValoreDef = columns.AddInt("PAG_VALORE");
			// PAG_VALORE defaults to 1, so an insert that omits the page reads from page one.
			colPagValoreDef.Default = 1;
			colPagValoreDef.Comment = @"Pagina dov'è presente il valore (0.Foglio comandi, -1.ultima, >0.numero pagina)";
			// All four area limits default to -1, so a function inserted without coordinates
			// stores -1 on every side rather than a real position.
			TableColumn colArea_LDef = columns.AddInt("AREA_L");
			colArea_LDef.Default = -1;
			colArea_LDef.Comment = @"Limite sinistro area";
			TableColumn colArea_TDef = columns.AddInt("AREA_T");
			colArea_TDef.Default = -1;
			colArea_TDef.Comment = @"Limite alto area";
			TableColumn colArea_RDef = columns.AddInt("AREA_R");
			colArea_RDef.Default = -1;
			colArea_RDef.Comment = @"Limite destro area";
			TableColumn colArea_BDef = columns.AddInt("AREA_B");
			colArea_BDef.Default = -1;
			colArea_BDef.Comment = @"Limite basso area";
			// AZIONE, PARAMETRI, EXTRA and COMANDI are capped at 255 characters each, and the
			// schema does not define their inner format.
			columns.AddString("AZIONE", 255).Comment = @"Parametri per azione da fare in base al valore della funzione";
			columns.AddString("PARAMETRI", 255).Comment = @"Parametri per la funzione gestiti da codice";
			columns.AddString("EXTRA", 255).Comment = @"Extra-parametri per la funzione gestiti da codice";
			columns.AddString("COMANDI", 255).Comment = @"Parametri comandi da eseguire";

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_FUNZIONE");
			// FUNZIONE makes NOME unique within a process only: a name can be used once under
			// ID_PROCESSO 3 and again under 4, but a second row with the same name under 3 is
			// rejected.
			keys.AddUnique("FUNZIONE", "ID_PROCESSO,NOME");

			// This table has the same parent and actions as PROCESSO_COMPUTER, matched on
			// ID_PROCESSO.
			schema.Relations.Add("PROCESSIPROCESSO_FUNZIONI", "PROCESSI", "ID_PROCESSO:ID_PROCESSO", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines processed batches. Each row records when a process ran, which user ran it, on
		/// which computer, and against which source archive serial, plus a verification flag.
		/// </summary>
		public static TableSchema ProcessoLottiSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROCESSO_LOTTI");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_LOTTO", QueryValueType.Int).Comment = @"ID lotto elaborato";
			TableColumn colIdProcessoDef = columns.AddInt("ID_PROCESSO");
			colIdProcessoDef.IsNullable = false;
			colIdProcessoDef.Comment = @"Chiave esterna ID processo genitore";
			// DATA is created with the TableColumnDateTime.Default kind, the same kind used by the
			// other date columns in this class.
			columns.AddDateTime("DATA", TableColumnDateTime.Default).Comment = @"Data e ora di esecuzione del processo";
			TableColumn colUtenteDef = columns.AddString("UTENTE", 40);
			colUtenteDef.IsNullable = false;
			colUtenteDef.Comment = @"Utente che ha eseguito il processo";
			TableColumn colComputerDef = columns.AddString("COMPUTER", 64);
			colComputerDef.IsNullable = false;
			colComputerDef.Comment = @"Computer sul quale è stato eseguito il processo";
			// SORGENTE here is a required 16-character archive serial, while SORGENTE in
			// PROCESSO_COMPUTER is an optional 64-character source name: same column name,
			// different size and meaning.
			TableColumn colSorgenteDef = columns.AddString("SORGENTE", 16);
			colSorgenteDef.IsNullable = false;
			colSorgenteDef.Comment = @"Seriale archivio sorgente";
			columns.AddBool("VERIFICATO").Comment = @"Flag verifica effettuata";

			schema.Keys.AddPrimary("PrimaryKey", "ID_LOTTO");

			// Relation names are independent strings. This one reads PROCESSIPROCESSO_ELAB while
			// the table is PROCESSO_LOTTI, so renaming the table does not rename the relation.
			schema.Relations.Add("PROCESSIPROCESSO_ELAB", "PROCESSI", "ID_PROCESSO:ID_PROCESSO", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines the documents handled inside a batch. Each row links a source record to an
		/// optional destination archive and record, stores the outcome text, and keeps the
		/// identifying values read for that document.
		/// </summary>
		public static TableSchema ProcessoLottoDocumentiSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROCESSO_LOTTO_DOCUMENTI");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_DOCUMENTO", QueryValueType.Int).Comment = @"ID documento elaborato";
			TableColumn colIdLottoDef = columns.AddInt("ID_LOTTO");
			colIdLottoDef.IsNullable = false;
			// ID_LOTTO is non-nullable but also has a declared default of 0, which applies when an
			// insert omits it; the relation below matches this value against PROCESSO_LOTTI.
			colIdLottoDef.Default = 0;
			colIdLottoDef.Comment = @"Chiave esterna ID lotto elaborato";
			TableColumn colSorgente_RecDef = columns.AddInt("SORGENTE_REC");
			colSorgente_RecDef.IsNullable = false;
			colSorgente_RecDef.Default = 0;
			colSorgente_RecDef.Comment = @"SYS_RECORD sorgente";
			// DESTINAZIONE has no nullability or default set here, while DESTINAZIONE_REC defaults
			// to 0, so the two destination columns are not constrained together.
			columns.AddString("DESTINAZIONE", 16).Comment = @"Seriale archivio destinazione";
			TableColumn colDestinazione_RecDef = columns.AddInt("DESTINAZIONE_REC");
			colDestinazione_RecDef.Default = 0;
			colDestinazione_RecDef.Comment = @"SYS_RECORD destinazione";
			columns.AddString("ESITO", 255).Comment = @"Esito elaborazione";
			// Every V_ column is an int with default 0, so values that an insert omits are stored
			// as 0.
			TableColumn colV_CODDef = columns.AddInt("V_COD");
			colV_CODDef.Default = 0;
			colV_CODDef.Comment = @"Valore campo codice ditta";
			TableColumn colV_ANNODef = columns.AddInt("V_ANNO");
			colV_ANNODef.Default = 0;
			colV_ANNODef.Comment = @"Valore campo anno";
			TableColumn colV_COD_TIPO_DOC_FDef = columns.AddInt("V_COD_TIPO_DOC_F");
			colV_COD_TIPO_DOC_FDef.Default = 0;
			colV_COD_TIPO_DOC_FDef.Comment = @"Valore campo codice documento fiscale";
			TableColumn colV_SERIE_DOCDef = columns.AddInt("V_SERIE_DOC");
			colV_SERIE_DOCDef.Default = 0;
			colV_SERIE_DOCDef.Comment = @"Valore campo serie/sezionale";
			TableColumn colV_NUM_DOCDef = columns.AddInt("V_NUM_DOC");
			colV_NUM_DOCDef.Default = 0;
			colV_NUM_DOCDef.Comment = @"Valore numero documento";

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_DOCUMENTO");
			// NUM_DOC indexes V_NUM_DOC alone and is added with AddIndex rather than AddUnique, so
			// several documents may share a number, for example under different series or years.
			keys.AddIndex("NUM_DOC", "V_NUM_DOC");

			// The parent here is PROCESSO_LOTTI, matched on ID_LOTTO, so this table sits one level
			// below PROCESSO_LOTTI, which in turn hangs off PROCESSI.
			schema.Relations.Add("PROCESSO_ELABPROCESSO_ELAB_DOCUMENTI", "PROCESSO_LOTTI", "ID_LOTTO:ID_LOTTO", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines multi-page sheet formats for a process: orientation, whether a back side follows
		/// as the next sheet, sheet size, cut distances, and page order for front and back.
		/// </summary>
		public static TableSchema ProcessoMpSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROCESSO_MP");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_MP", QueryValueType.Int).Comment = @"ID multi pagina";
			TableColumn colIdProcessoDef = columns.AddInt("ID_PROCESSO");
			// Unlike the other process child tables, ID_PROCESSO is not marked non-nullable here
			// and only gets a default of 0.
			colIdProcessoDef.Default = 0;
			colIdProcessoDef.Comment = @"Chiave esterna ID processo genitore";
			TableColumn colNomeDef = columns.AddString("NOME", 50);
			colNomeDef.IsNullable = false;
			colNomeDef.Comment = @"Nome descrittivo formato multi pagina";
			columns.AddBool("VERTICALE").Comment = @"Formato verticale";
			columns.AddBool("RETRO").Comment = @"Flag presenza retro come foglio successivo";
			TableColumn colDimensioneDef = columns.AddInt("DIMENSIONE");
			colDimensioneDef.Default = 0;
			colDimensioneDef.Comment = @"Altezza/larghezza foglio";
			// TAGLI, ORDINE_FRONTE and ORDINE_RETRO are 50-character strings whose inner format
			// the schema does not define.
			columns.AddString("TAGLI", 50).Comment = @"Distanze di taglio";
			columns.AddString("ORDINE_FRONTE", 50).Comment = @"Ordine pagine fronte";
			columns.AddString("ORDINE_RETRO", 50).Comment = @"Ordine pagine retro";

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_MP");
			// Among the process child tables, only this one adds a plain index on ID_PROCESSO.
			// PROCESSO_FUNZIONI starts its unique key with that column, and PROCESSO_COMPUTER and
			// PROCESSO_LOTTI declare neither.
			keys.AddIndex("ID_PROCESSO", "ID_PROCESSO");

			schema.Relations.Add("PROCESSIPROCESSO_MP", "PROCESSI", "ID_PROCESSO:ID_PROCESSO", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines a flat row of boolean flags for a one-character protocol type, plus an identity
		/// column. No column has a comment, default or nullability setting.
		/// </summary>
		public static TableSchema ProtoConfigSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROTO_CONFIG");
			TableColumnCollection columns = schema.Columns;

			columns.AddString("TIPOPROTO", 1);
			columns.AddBool("CONFIG");
			columns.AddBool("RICHIESTORFILE");
			columns.AddBool("RICHIESTOSFILE");
			// The numbered flags come in five groups. Each group has BLOCCO and RICHIESTO for both
			// R and S, giving 4 columns per group and 20 in all; a sixth group would need four
			// more AddBool calls.
			columns.AddBool("BLOCCOR1");
			columns.AddBool("RICHIESTOR1");
			columns.AddBool("BLOCCOS1");
			columns.AddBool("RICHIESTOS1");
			columns.AddBool("BLOCCOR2");
			columns.AddBool("RICHIESTOR2");
			columns.AddBool("BLOCCOS2");
			columns.AddBool("RICHIESTOS2");
			columns.AddBool("BLOCCOR3");
			columns.AddBool("RICHIESTOR3");
			columns.AddBool("BLOCCOS3");
			columns.AddBool("RICHIESTOS3");
			columns.AddBool("BLOCCOR4");
			columns.AddBool("RICHIESTOR4");
			columns.AddBool("BLOCCOS4");
			columns.AddBool("RICHIESTOS4");
			columns.AddBool("BLOCCOR5");
			columns.AddBool("RICHIESTOR5");
			columns.AddBool("BLOCCOS5");
			columns.AddBool("RICHIESTOS5");
			columns.AddBool("RICHIESTOROGG");
			columns.AddBool("RICHIESTOSOGG");
			columns.AddBool("LOADCOMBO");
			// In this table the identity column is added after all the flags, whereas most tables
			// in this class add it first.
			columns.AddIdentity("IDRec", QueryValueType.Int);

			// The key covers IDRec only, and TIPOPROTO has no unique key, so several rows may
			// share a type.
			schema.Keys.AddPrimary("PrimaryKey", "IDRec");

			return schema;
		}

		/// <summary>
		/// Defines protocol archive settings per group and year: unified or split handling, PEC
		/// support, the archive serials for received, sent and PEC items, starting counters,
		/// earlier serials, an insertion switch, and a barcode label text.
		/// </summary>
		public static TableSchema ProtoDbSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROTO_DB");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_REC", QueryValueType.Int);
			columns.AddInt("ID_GRUPPO");
			columns.AddGuid("GUID_GRUPPO");
			// ANNO is the only column in this table explicitly marked non-nullable.
			TableColumn colAnnoDef = columns.AddInt("ANNO");
			colAnnoDef.IsNullable = false;
			columns.AddBool("UNICO").Comment = @"TRUE = Gestione protocollo unificato ; FALSE = Gestione protocollo distinto inviati/ricevuti";
			columns.AddBool("PEC").Comment = @"TRUE = Nuova gestione protocollo con supporto PEC";
			columns.AddString("SYS_SERIALE_RIC", 16).Comment = @"Matricola dell'archivio ricevuti del protocollo o dell'archivio inviati/ricevuti del protocollo unificato";
			columns.AddString("SYS_SERIALE_SPE", 16).Comment = @"Matricola dell'archivio inviati del protocollo";
			columns.AddString("SYS_SERIALE_PEC", 16).Comment = @"Matricola dell'archivio notifiche PEC del protocollo";
			// START_RIC and START_SPE are doubles with no default, set apart from the 16-character
			// serial columns that follow.
			columns.AddDouble("START_RIC");
			columns.AddDouble("START_SPE");
			columns.AddString("SYS_SERIALE_RIC_ORIG", 16);
			columns.AddString("SYS_SERIALE_SPE_ORIG", 16);
			columns.AddBool("ATTIVA_INSERIMENTO");
			// ETICHETTA_BARCODE is capped at 13 characters, shorter than any other string column
			// in this table.
			columns.AddString("ETICHETTA_BARCODE", 13).Comment = @"Descrizione da stampare sull'etichetta con codice a barre";

			TableKeyCollection keys = schema.Keys;
			// These key names use PK_ and IX_ prefixes instead of the generic PrimaryKey used by
			// most tables here.
			keys.AddPrimary("PK_PROTO_DB", "ID_REC");
			// IX_PROTO_DB allows one row per group and year, with both group identifiers taking
			// part: year N and year N+1 for the same group give two rows, but a second year-N row
			// for that group is rejected.
			keys.AddUnique("IX_PROTO_DB", "ID_GRUPPO,GUID_GRUPPO,ANNO");

			return schema;
		}

		/// <summary>
		/// Defines a plain value list sorted into categories by TIPO_TAB and RIC_SPE, both
		/// defaulting to 0. No unique key is declared, so the same VALORE may repeat within a
		/// category.
		/// </summary>
		public static TableSchema ProtoTabellaSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "PROTO_TABELLA");
			TableColumnCollection columns = schema.Columns;

			TableColumn colTipo_TabDef = columns.AddInt("TIPO_TAB");
			colTipo_TabDef.Default = 0;
			colTipo_TabDef.Comment = @"Destinatario / Mittente / Riferimento";
			TableColumn colRic_SpeDef = columns.AddInt("RIC_SPE");
			colRic_SpeDef.Default = 0;
			colRic_SpeDef.Comment = @"Ricevuto / Spedito";
			columns.AddString("VALORE", 255);
			columns.AddIdentity("IDRec", QueryValueType.Int);

			schema.Keys.AddPrimary("PrimaryKey", "IDRec");

			return schema;
		}

		/// <summary>
		/// Defines scanner profiles per computer: interface, source, feeder and inversion flags,
		/// numeric acquisition settings, an optional scan area, and the output file format.
		/// </summary>
		public static TableSchema ScannerSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SCANNER");
			TableColumnCollection columns = schema.Columns;

			columns.AddString("COMPUTER", 255).Comment = @"Nome Computer";
			columns.AddString("PROFILO", 50).Comment = @"Descrizione del profilo dello scanner";
			columns.AddBool("TWAIN").Comment = @"Specifica se l'interfaccia è ISIS oppure TWAIN";
			columns.AddString("SORGENTE", 255).Comment = @"Nome della sorgente ISIS / TWAIN";
			columns.AddBool("MODULO_ADF").Comment = @"Specifica se disponde del modulo ADF";
			columns.AddBool("INVERSIONE_BW").Comment = @"Specifica se occorre effettuare l'inverione del nero nell'acquisizione di immagini monocromatiche";
			// Every numeric acquisition setting defaults to 0, so a profile inserted without them
			// stores 0 in each.
			TableColumn colCompressioneDef = columns.AddInt("COMPRESSIONE");
			colCompressioneDef.Default = 0;
			colCompressioneDef.Comment = @"Tipo di compressione della scansione per il trasferimento";
			TableColumn colScan_TypeDef = columns.AddInt("SCAN_TYPE");
			colScan_TypeDef.Default = 0;
			colScan_TypeDef.Comment = @"Tipo di scansione LineArt, True Color, Etc";
			TableColumn colLuminositaDef = columns.AddInt("LUMINOSITA");
			colLuminositaDef.Default = 0;
			colLuminositaDef.Comment = @"Luminosita default 0";
			TableColumn colContrastoDef = columns.AddInt("CONTRASTO");
			colContrastoDef.Default = 0;
			colContrastoDef.Comment = @"Contrasto default 0";
			TableColumn colRisoluzioneDef = columns.AddInt("RISOLUZIONE");
			colRisoluzioneDef.Default = 0;
			colRisoluzioneDef.Comment = @"Risoluzione default 0";
			TableColumn colRotazioneDef = columns.AddInt("ROTAZIONE");
			colRotazioneDef.Default = 0;
			colRotazioneDef.Comment = @"Angolo di rotazione da effettuare ad ogni scansione";
			columns.AddBool("AREA_SCAN").Comment = @"Specifica se occorre effettuare la scansione su una porzione dell'area";
			// Only AREA_START_X carries the comment that covers all four area coordinates; the
			// other three are added and given default 0 in one statement each.
			TableColumn colArea_Start_XDef = columns.AddDouble("AREA_START_X");
			colArea_Start_XDef.Default = 0;
			colArea_Start_XDef.Comment = @"Coordinate dell'area di scansione";
			columns.AddDouble("AREA_END_X").Default = 0;
			columns.AddDouble("AREA_START_Y").Default = 0;
			columns.AddDouble("AREA_END_Y").Default = 0;
			// FILE_TYPE is the only column in this table explicitly marked non-nullable.
			TableColumn colFile_TypeDef = columns.AddString("FILE_TYPE", 50);
			colFile_TypeDef.IsNullable = false;
			colFile_TypeDef.Comment = @"Formato del file di output es. TIF, BMP, etc.";
			TableColumn colSub_TypeDef = columns.AddInt("SUB_TYPE");
			colSub_TypeDef.Default = 0;
			colSub_TypeDef.Comment = @"Sotto formato di compressione es. 4 = CCITT 4";
			columns.AddBool("FILE_MULTIPAGE").Comment = @"Specifica se il formato supporta il multipagina";
			columns.AddIdentity("IDRec", QueryValueType.Int);

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "IDRec");
			// PROFILO lets a profile name repeat across computers but not within one. COMPUTER is
			// 255 characters here, against 64 in the process tables.
			keys.AddUnique("PROFILO", "COMPUTER,PROFILO");

			return schema;
		}

		/// <summary>
		/// Defines named schemas per archive, each with a description, a validity flag and a spool
		/// file name, linked to DB_ELENCO through SYS_SERIALE.
		/// </summary>
		public static TableSchema SchemiSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SCHEMI");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_SCHEMADef = columns.AddString("ID_SCHEMA", 16);
			colID_SCHEMADef.IsNullable = false;
			colID_SCHEMADef.Comment = @"Nome dello schema <NameColumn>";
			TableColumn colSYS_SERIALEDef = columns.AddString("SYS_SERIALE", 16);
			colSYS_SERIALEDef.IsNullable = false;
			colSYS_SERIALEDef.Comment = @"Archivio di default";
			columns.AddString("DESCRIZIONE", 100).Comment = @"Descrizione dello schema <DescColumn>";
			columns.AddBool("VALIDO").Comment = @"Se è valido";
			columns.AddString("SPOOL", 255).Comment = @"Nome del file di spool";

			// The key DB_SCHEMI is composite, so one schema name may exist once under each archive
			// serial; both parts are marked non-nullable above.
			schema.Keys.AddPrimary("DB_SCHEMI", "ID_SCHEMA,SYS_SERIALE");

			// This table is a child of DB_ELENCO on SYS_SERIALE, with the same Cascade and
			// NoAction pair used throughout this class.
			schema.Relations.Add("DB_ELENCODB_SCHEMI", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Defines the named security levels.
		/// </summary>
		public static TableSchema SecretLevSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SECRET_LEV");
			TableColumnCollection columns = schema.Columns;

			// ID_SECRET_LEV is a plain int defaulting to 0, not an identity, so callers supply it.
			// Reading the comment's 30 bits as 2^0 through 2^29, the largest value is 536870912,
			// which still fits in an int; the schema itself does not require powers of two.
			TableColumn colID_SECRET_LEVDef = columns.AddInt("ID_SECRET_LEV");
			colID_SECRET_LEVDef.IsNullable = false;
			colID_SECRET_LEVDef.Default = 0;
			colID_SECRET_LEVDef.Comment = @"Numero livello di sicurezza espresso nella sequenza di 2^nBits per max 30 Bits es 1 - 2 - 4 - 8 - 16 - 32 etc.";
			columns.AddString("SECRET_LEV", 30).Comment = @"Descrizione del livello di sicurezza <DescColumn>";

			schema.Keys.AddPrimary("PrimaryKey", "ID_SECRET_LEV");

			return schema;
		}

		/// <summary>
		/// Defines a key-value table for settings, the only table in this class that also sets a
		/// schema-level comment.
		/// </summary>
		public static TableSchema SettingsSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SETTINGS");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_Rec", QueryValueType.Int);
			TableColumn colKeyDef = columns.AddString("Key", 32);
			colKeyDef.IsNullable = false;
			colKeyDef.Comment = @"Chiave <NameColumn>";
			// Value uses TableColumnSize.Variable instead of a fixed length, like CampiExport in
			// SYS_PROCEDURE.
			columns.AddString("Value", TableColumnSize.Variable).Comment = @"Valore";

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PK_SETTINGS", "ID_Rec");
			// IX_Key keeps each setting name to at most one row, so a second insert with an
			// existing Key is rejected even though ID_Rec is the primary key.
			keys.AddUnique("IX_Key", "Key");

			schema.Comment = @"Tabella per le impostazioni dinamiche";

			return schema;
		}

		/// <summary>
		/// Defines authenticated sessions: user name and GUID, a token, the service name, a SID, a
		/// crypto type with a key pair, and the authentication and expiry dates.
		/// </summary>
		public static TableSchema SysAuthenticatedUserSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_AUTHENTICATED_USER");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("IDRec", QueryValueType.Int);
			columns.AddString("Username", 25);
			columns.AddGuid("GUID_User");
			// Token and SID are the only columns explicitly marked non-nullable, so Username and
			// GUID_User may be left empty.
			TableColumn colTokenDef = columns.AddGuid("Token");
			colTokenDef.IsNullable = false;
			columns.AddString("Service_Name", 50);
			TableColumn colSIDDef = columns.AddGuid("SID");
			colSIDDef.IsNullable = false;
			columns.AddInt("Crypto_Type");
			// Public_Key and Private_Key each hold up to 1000 characters.
			columns.AddString("Public_Key", 1000);
			columns.AddString("Private_Key", 1000);
			columns.AddDateTime("Auth_Date", TableColumnDateTime.Default);
			columns.AddDateTime("Auth_Expire", TableColumnDateTime.Default);

			// Only IDRec is keyed; neither Token nor SID is declared unique or indexed here.
			schema.Keys.AddPrimary("PK_SYS_AUTHENTICATEDUSER", "IDRec");

			return schema;
		}

		/// <summary>
		/// Defines CCT document types. Cod_tipo_CCT is required and 15 characters long, the same
		/// length as Cod_tipo_CCT in SYS_TIPO_DOC_F, but no relation between the two is declared
		/// here.
		/// </summary>
		public static TableSchema SysCctTipoSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_CCT_TIPO");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("IDRec", QueryValueType.Int);
			TableColumn colCod_tipo_CCTDef = columns.AddString("Cod_tipo_CCT", 15);
			colCod_tipo_CCTDef.IsNullable = false;
			columns.AddString("Tipo_CCT", 255);
			columns.AddInt("Gruppo");
			columns.AddString("Cod_modello", 10);

			schema.Keys.AddPrimary("PK_SYS_CCT_TIPO", "IDRec");

			return schema;
		}

		/// <summary>
		/// Defines one row per archive serial and record, with a saved flag and a user text; both
		/// key columns are required.
		/// </summary>
		public static TableSchema SysFirmaContestualeSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_FIRMA_CONTESTUALE");
			TableColumnCollection columns = schema.Columns;

			TableColumn colSYS_SERIALE2Def = columns.AddString("SYS_SERIALE", 16);
			colSYS_SERIALE2Def.IsNullable = false;
			TableColumn colSYS_RECORDDef = columns.AddInt("SYS_RECORD");
			colSYS_RECORDDef.IsNullable = false;
			colSYS_RECORDDef.Default = 0;
			columns.AddBool("SYS_SAVED");
			columns.AddString("PC_UTENTE", 50);

			// The composite key allows each record of each archive to appear at most once.
			schema.Keys.AddPrimary("PrimaryKey", "SYS_SERIALE,SYS_RECORD");

			return schema;
		}

		/// <summary>
		/// Defines intermediaries as a caller-supplied int code with a 30-character description;
		/// SYS_REGISTRI has the same shape.
		/// </summary>
		public static TableSchema SysIntermediariSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_INTERMEDIARI");
			TableColumnCollection columns = schema.Columns;

			// COD_INT is a plain int key with default 0, not an identity, so callers must provide
			// distinct codes.
			TableColumn colCOD_INTDef = columns.AddInt("COD_INT");
			colCOD_INTDef.IsNullable = false;
			colCOD_INTDef.Default = 0;
			columns.AddString("DESCRIZIONE", 30);

			schema.Keys.AddPrimary("PrimaryKey", "COD_INT");

			return schema;
		}

		/// <summary>
		/// Defines export procedures: name, destination folder, file prefix, scheduling and
		/// file-export flags, how exported files are named, the fields to export, and an optional
		/// filter.
		/// </summary>
		public static TableSchema SysProcedureSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_PROCEDURE");
			TableColumnCollection columns = schema.Columns;

			columns.AddIdentity("ID_Proc", QueryValueType.Int).Comment = @"ID univoco procedura";
			columns.AddString("Procedura", 100).Comment = @"Nome descrittivo dell'esportazione <NameColumn>";
			columns.AddString("Cartella", 200).Comment = @"Cartella di destinazione dell'esportazione";
			// PrefissoFile is limited to 8 characters.
			columns.AddString("PrefissoFile", 8).Comment = @"Prefisso da assegnare ai nomi file generati dall'esportazione";
			columns.AddBool("ScheduleTask").Comment = @"TRUE = Procedura con attivazione automatica";
			columns.AddBool("FileExport").Comment = @"TRUE = Esporta anche il file associato al record";
			columns.AddInt("FileName").Comment = @"0 = SYS_FILENAME, 1 = SYS_ORIGINE, 2 = SYS_DESCR";
			columns.AddString("CampiExport", TableColumnSize.Variable).Comment = @"Elenco (o blob xml) dei campi dell'archivio da includere nell'esportazione";
			// IDFilter defaults to 0 and is indexed below, but no relation to a filter table is
			// declared here.
			TableColumn colIDFilterDef = columns.AddInt("IDFilter");
			colIDFilterDef.Default = 0;
			colIDFilterDef.Comment = @"ID numerico dell'eventuale filtro associato alla procedura";
			columns.AddBool("ForceNumRic");

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_Proc");
			keys.AddIndex("IDFilter", "IDFilter");

			return schema;
		}

		/// <summary>
		/// Defines which archives each export procedure covers: one row per procedure and archive
		/// serial pair.
		/// </summary>
		public static TableSchema SysProcedureDbSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_PROCEDURE_DB");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_ProcDef = columns.AddInt("ID_Proc");
			colID_ProcDef.IsNullable = false;
			colID_ProcDef.Default = 0;
			TableColumn colSYS_SERIALEDef = columns.AddString("SYS_SERIALE", 16);
			colSYS_SERIALEDef.IsNullable = false;

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_Proc,SYS_SERIALE");
			// This separate index on ID_Proc sits beside the composite key, which also starts with
			// ID_Proc.
			keys.AddIndex("ID_Proc", "ID_Proc");

			// Two relations link this table to DB_ELENCO on SYS_SERIALE and to SYS_PROCEDURE on
			// ID_Proc, each with Cascade then NoAction, so both parents must be reachable under
			// those fixed names.
			TableRelationCollection relations = schema.Relations;
			relations.Add("DB_ELENCOSYS_PROCEDURE_DB", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
			relations.Add("SYS_PROCEDURESYS_PROCEDURE_DB", "SYS_PROCEDURE", "ID_Proc:ID_Proc", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Logs exported records per procedure and archive: when each was exported, by which user,
		/// and whether the external procedure has marked it as read.
		/// </summary>
		public static TableSchema SysProcedureDbExportSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_PROCEDURE_DB_EXPORT");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_ProcDef = columns.AddInt("ID_Proc");
			colID_ProcDef.IsNullable = false;
			colID_ProcDef.Default = 0;
			colID_ProcDef.Comment = @"Identificatico della procedura di esportazione";
			TableColumn colSYS_SERIALEDef = columns.AddString("SYS_SERIALE", 16);
			colSYS_SERIALEDef.IsNullable = false;
			colSYS_SERIALEDef.Comment = @"Matricola dell'archivio esportato";
			TableColumn colSYS_RECORDDef = columns.AddInt("SYS_RECORD");
			colSYS_RECORDDef.IsNullable = false;
			colSYS_RECORDDef.Default = 0;
			colSYS_RECORDDef.Comment = @"Progressivo del record esportato";
			// Date and time of export are stored in two separate columns, both of the
			// TableColumnDateTime.Default kind.
			columns.AddDateTime("Data", TableColumnDateTime.Default).Comment = @"Data di esportazione";
			columns.AddDateTime("Ora", TableColumnDateTime.Default).Comment = @"Ora di esportazione";
			TableColumn colID_UtenteDef = columns.AddInt("ID_Utente");
			colID_UtenteDef.Default = 0;
			colID_UtenteDef.Comment = @"ID dell'utente che ha eseguito l'esportazione";
			columns.AddBool("Registrato").Comment = @"Flag di conferma dell'avvenuta lettura da parte della procedura esterna";

			TableKeyCollection keys = schema.Keys;
			// Each record is logged once per procedure and archive: record 10 exported by
			// procedures 1 and 2 gives two rows, while a second row for procedure 1 and record 10
			// of the same archive conflicts with the key.
			keys.AddPrimary("PrimaryKey", "ID_Proc,SYS_SERIALE,SYS_RECORD");
			keys.AddIndex("ID_Proc", "ID_Proc");
			keys.AddIndex("ID_Utente", "ID_Utente");
			// SYS_RECORD gets its own index because it is the last part of the composite key.
			keys.AddIndex("SYS_RECORD", "SYS_RECORD");

			// The relations match those of SYS_PROCEDURE_DB, so an export row points to the same
			// two parent tables as the procedure-archive link.
			TableRelationCollection relations = schema.Relations;
			relations.Add("DB_ELENCOSYS_PROCEDURE_DB_EXPORT", "DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
			relations.Add("SYS_PROCEDURESYS_PROCEDURE_DB_EXPORT", "SYS_PROCEDURE", "ID_Proc:ID_Proc", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return schema;
		}

		/// <summary>
		/// Same shape as SYS_INTERMEDIARI: a caller-supplied int code, default 0, with a
		/// 30-character description.
		/// </summary>
		public static TableSchema SysRegistriSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_REGISTRI");
			TableColumnCollection columns = schema.Columns;

			TableColumn colCOD_REGDef = columns.AddInt("COD_REG");
			colCOD_REGDef.IsNullable = false;
			colCOD_REGDef.Default = 0;
			columns.AddString("DESCRIZIONE", 30);

			schema.Keys.AddPrimary("PrimaryKey", "COD_REG");

			return schema;
		}

		/// <summary>
		/// Pairs archive types with document types. Each pair appears at most once under the
		/// composite key, and each side has its own index. No relations to SYS_TIPO_ARC or
		/// SYS_TIPO_DOC_F are declared, even though the column names match their keys.
		/// </summary>
		public static TableSchema SysTatdSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_TATD");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_TIPOARCDef = columns.AddInt("ID_TIPOARC");
			colID_TIPOARCDef.IsNullable = false;
			colID_TIPOARCDef.Default = 0;
			TableColumn colID_TIPODOCDef = columns.AddInt("ID_TIPODOC");
			colID_TIPODOCDef.IsNullable = false;
			colID_TIPODOCDef.Default = 0;

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_TIPOARC,ID_TIPODOC");
			keys.AddIndex("ID_TIPOARC", "ID_TIPOARC");
			keys.AddIndex("ID_TIPODOC", "ID_TIPODOC");

			return schema;
		}

		/// <summary>
		/// Defines archive types as a caller-supplied int code with a description.
		/// </summary>
		public static TableSchema SysTipoArcSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_TIPO_ARC");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_TIPOARCDef = columns.AddInt("ID_TIPOARC");
			colID_TIPOARCDef.IsNullable = false;
			colID_TIPOARCDef.Default = 0;
			colID_TIPOARCDef.Comment = @"Codice tipo archivio";
			columns.AddString("DESCRIZIONE", 50).Comment = @"Descrizione tipo archivio (Stampe fiscali, ecc.)";

			schema.Keys.AddPrimary("PrimaryKey", "ID_TIPOARC");

			return schema;
		}

		/// <summary>
		/// Defines fiscal document types with a description, a grouping, a tax-related code, a CCT
		/// code and a flag for barcode labels.
		/// </summary>
		public static TableSchema SysTipoDocFSchema(string name = null)
		{
			TableSchema schema = new TableSchema(name ?? "SYS_TIPO_DOC_F");
			TableColumnCollection columns = schema.Columns;

			TableColumn colID_TIPODOCDef = columns.AddInt("ID_TIPODOC");
			colID_TIPODOCDef.IsNullable = false;
			colID_TIPODOCDef.Default = 0;
			colID_TIPODOCDef.Comment = @"Codice tipo documento";
			columns.AddString("DESCRIZIONE", 255).Comment = @"Descrizione tipo documento (Libro giornale, Reg. IVA, ...)";
			columns.AddString("RAGGRUPPAMENTO", 15).Comment = @"Raggruppamento tipi documento";
			columns.AddInt("ID_TDOC_TRIB").Comment = @"Codice tipo documento a fini tributari";
			columns.AddString("Cod_tipo_CCT", 15).Comment = @"Codice tipo documento CCT (x conservazione in cloud)";
			columns.AddBool("BARCODE_LBL").Comment = @"TRUE = Usa per stampa etichetta barcode";

			TableKeyCollection keys = schema.Keys;
			keys.AddPrimary("PrimaryKey", "ID_TIPODOC");
			// The index name joins the table name and the column name, and the index speeds
			// lookups by CCT code, which is not unique.
			keys.AddIndex("SYS_TIPO_DOC_FCod_tipo_CCT", "Cod_tipo_CCT");

			return schema;
		}
	}
}
