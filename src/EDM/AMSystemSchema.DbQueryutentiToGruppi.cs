/*
 * Builds, on each call, a fresh in-memory TableSchema describing one database table: its columns
 * with types, sizes, nullability, defaults and descriptive comments, then its primary key and
 * indexes, then its relations to other tables. Every method follows the same order of columns
 * first, then keys, then relations, and returns the finished schema. Keys and relations refer to
 * columns by name strings, so those names must match the column names added earlier in the same
 * method. The methods share no state with one another in this file; each returns its own
 * TableSchema object. The optional name parameter lets a caller build the same layout under a
 * different table name.
 */
using System;
using ValroVex.DB;

namespace ValroVex.EDM
{
	/// <summary>
	/// Top-level class to handle all application build-in schema for MulTimedia V2 
	/// </summary>
	internal static partial class AMSystemSchema
	{
        /// <summary>
        /// Returns schema for table DB_QUERYUTENTI
        /// </summary>
        public static TableSchema DbQueryutentiSchema(string name = null)
        {
            // A null name falls back to the default table name, so a caller can build the same
            // layout under another table name; every method in this class starts this way.
            TableSchema s = new TableSchema(name ?? "DB_QUERYUTENTI");

            // add columns 
            var c = s.Columns;
            // ID_QUERY and ID_UTENTE are not nullable and default to 0, so a row inserted without
            // them gets 0 rather than breaking the not-null rule; both are also part of the
            // primary key below.
            TableColumn c1 = c.AddInt("ID_QUERY");
                        c1.IsNullable = false;
                        c1.Default = 0;

            TableColumn c2 = c.AddInt("ID_UTENTE");
                        c2.IsNullable = false;
                        c2.Default = 0;

            // SYS_SERIALE is not nullable and has no default, so every insert must supply it.
            TableColumn c3 = c.AddString("SYS_SERIALE", 16);
                        c3.IsNullable = false;

            // SYS_CUSTOM is a nullable flag with no default; its comment distinguishes
            // associations entered through the user interface from those created by automated
            // procedures.
            TableColumn c4 = c.AddBool("SYS_CUSTOM");
                        c4.Comment = "TRUE = Associazione inserita dall'interfaccia utente di ArchiConfig, FALSE = Associazione creata da procedure automatizzate.";

            
			// add keys
			var k = s.Keys;
			
			// Key column lists are comma-separated names that must match columns added above. With
			// three key columns, the same query and user pair can appear once for each SYS_SERIALE
			// value, and duplicates of the full triple are rejected.
			k.AddPrimary("PrimaryKey", "ID_QUERY,ID_UTENTE,SYS_SERIALE");
            // Separate single-column indexes on each ID support lookups by query or by user alone,
            // and they cover the columns used by the two relations below.
            k.AddIndex("ID_QUERY", "ID_QUERY");
            k.AddIndex("ID_UTENTE", "ID_UTENTE");

			// add relations
			var r = s.Relations;
			
			// In the column argument, the name before the colon is a column of this table and the
			// name after it is a column of the target table named in the second argument. Both
			// relations here pass Cascade followed by NoAction as their two actions.
			r.Add("Anag_Users","Anag_Users", "ID_UTENTE:ID_Rec", TableRelationAction.Cascade, TableRelationAction.NoAction);
            r.Add("DB_QUERY","DB_QUERY", "ID_QUERY:ID_QUERY", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table DB_SECRET_ADMINS
		/// </summary>
        public static TableSchema DbSecretAdminsSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DB_SECRET_ADMINS");

			// add columns 
			var c = s.Columns;
            // SYS_SERIALE and ID_UTENTE are both required, and together they form the primary key
            // below, so each user is listed at most once per serial value.
            TableColumn c1 = c.AddString("SYS_SERIALE", 16);
                        c1.IsNullable = false;
                        c1.Comment = "Matricola tabella";

            TableColumn c2 = c.AddInt("ID_UTENTE");
                        c2.IsNullable = false;
                        c2.Default = 0;
                        c2.Comment = "Codice utente abilitato all'impostazione della segretezza dei documenti";

            
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "SYS_SERIALE,ID_UTENTE");
            // Each key column also gets its own index, matching the two relations that join on
            // them.
            k.AddIndex("ID_UTENTE", "ID_UTENTE");
            k.AddIndex("SYS_SERIALE", "SYS_SERIALE");

			// add relations
			var r = s.Relations;
			
			// ID_UTENTE joins Anag_Users on ID_Rec in the same way as in DB_QUERYUTENTI, and
			// SYS_SERIALE joins DB_ELENCO on its own SYS_SERIALE.
			r.Add("Anag_Users","Anag_Users", "ID_UTENTE:ID_Rec", TableRelationAction.Cascade, TableRelationAction.NoAction);
            r.Add("DB_ELENCO","DB_ELENCO", "SYS_SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table DB_STORICO_DOC
		/// </summary>
        public static TableSchema DbStoricoDocSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DB_STORICO_DOC");

			// add columns 
			var c = s.Columns;
            // The four required columns form two pairs: a serial and a record number for the son
            // side, and a serial and a record number for the parent side. All four together make
            // up the primary key.
            TableColumn c1 = c.AddString("SYS_SERIALE_SON", 16);
                        c1.IsNullable = false;
                        c1.Comment = "EX DBSERIALE";

            TableColumn c2 = c.AddInt("SYS_RECORD_SON");
                        c2.IsNullable = false;
                        c2.Comment = "EX DBRECORD";

            TableColumn c3 = c.AddString("SYS_SERIALE_PAR", 16);
                        c3.IsNullable = false;
                        c3.Comment = "EX DBSTOSER";

            TableColumn c4 = c.AddInt("SYS_RECORD_PAR");
                        c4.IsNullable = false;
                        c4.Comment = "EX DBSTOREC";

            // All remaining columns are nullable and have no defaults. Revision, certification and
            // control each repeat the same shape: a 50-character person name, a date, a flag and a
            // 150-character note.
            TableColumn c5 = c.AddString("WORKFILE", 255);

            TableColumn c6 = c.AddBool("ESPORTATO");

            TableColumn c7 = c.AddString("NOTE_EXP", 150);

            TableColumn c8 = c.AddString("REVISORE", 50);

            TableColumn c9 = c.AddDateTime("DATA_REVISIONE", TableColumnDateTime.Default);

            TableColumn c10 = c.AddBool("REVISIONATO");

            TableColumn c11 = c.AddString("NOTE_REV", 150);

            TableColumn c12 = c.AddString("CERTIFICATORE", 50);

            TableColumn c13 = c.AddDateTime("DATA_CERTIFICAZIONE", TableColumnDateTime.Default);

            TableColumn c14 = c.AddBool("CERTIFICATO");

            TableColumn c15 = c.AddString("NOTE_CER", 150);

            TableColumn c16 = c.AddString("CONTROLLORE", 50);

            TableColumn c17 = c.AddDateTime("DATA_CONTROLLO", TableColumnDateTime.Default);

            TableColumn c18 = c.AddBool("CONTROLLATO");

            TableColumn c19 = c.AddString("NOTE_CON", 150);

            
			// add keys
			var k = s.Keys;
			
			// Because the key spans both full pairs, a given son record and parent record can be
			// linked only once, although one son may have several parents and one parent several
			// sons.
			k.AddPrimary("PrimaryKey", "SYS_SERIALE_SON,SYS_RECORD_SON,SYS_SERIALE_PAR,SYS_RECORD_PAR");
            // The two composite indexes mirror the two halves of the primary key, so lookups
            // starting from either the parent pair or the son pair can use an index.
            k.AddIndex("DB_STORICO_PAR", "SYS_SERIALE_PAR,SYS_RECORD_PAR");
            k.AddIndex("DB_STORICO_SON", "SYS_SERIALE_SON,SYS_RECORD_SON");

			// add relations
			var r = s.Relations;
			
			// Both relations point to DB_ELENCO and therefore need distinct relation names. Only
			// the serial columns are joined; the SYS_RECORD_SON and SYS_RECORD_PAR numbers are not
			// tied to any table by this schema.
			r.Add("DB_ELENCODB_STORICO_DOC","DB_ELENCO", "SYS_SERIALE_SON:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
            r.Add("DB_ELENCODB_STORICO_DOC1","DB_ELENCO", "SYS_SERIALE_PAR:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table DB_STORICO_LINK
		/// </summary>
        public static TableSchema DbStoricoLinkSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DB_STORICO_LINK");

			// add columns 
			var c = s.Columns;
            // Unlike DB_STORICO_DOC, the serial columns here are nullable and are not part of the
            // key, so as far as this schema is concerned the same son and parent pair can be
            // stored more than once.
            TableColumn c1 = c.AddString("SYS_SERIALE_SON", 16);
                        c1.Comment = "EX DBCHILD";

            TableColumn c2 = c.AddString("SYS_SERIALE_PAR", 16);
                        c2.Comment = "EX DBPARENT";

            TableColumn c3 = c.AddString("CAMPOREVIS", 100);
                        c3.Comment = "Campo numero revisione";

            TableColumn c4 = c.AddString("CAMPOREVDATA", 100);
                        c4.Comment = "Campo data revisione";

            TableColumn c5 = c.AddString("PATHREV", 255);
                        c5.Comment = "Percorso documenti in revisione";

            // MIGRATELINKS and FILTEREDVIEW are nullable flags with no default, so a row inserted
            // without them holds null rather than false.
            TableColumn c6 = c.AddBool("MIGRATELINKS");
                        c6.Comment = "TRUE = Sposta nell'archivio storico eventuali collegamenti al documento storicizzato, FALSE = I collegamenti restano al documento corrente.";

            TableColumn c7 = c.AddBool("FILTEREDVIEW");
                        c7.Comment = "TRUE = Filtri utente attivi nella visualizzazione dei documenti in revisione";

            // IDRec is added last, yet it is the sole primary key below; its value comes from the
            // identity column, not from the caller.
            TableColumn c8 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);
			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");
            k.AddIndex("SYS_SERIALE_PAR", "SYS_SERIALE_PAR");
            k.AddIndex("SYS_SERIALE_SON", "SYS_SERIALE_SON");

			// add relations
			var r = s.Relations;
			
			// As in DB_STORICO_DOC, two differently named relations point to DB_ELENCO, one for
			// the son serial and one for the parent serial.
			r.Add("DB_ELENCODB_STORICO_LINK","DB_ELENCO", "SYS_SERIALE_SON:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);
            r.Add("DB_ELENCODB_STORICO_LINK1","DB_ELENCO", "SYS_SERIALE_PAR:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
		/// Returns schema for table DefFCom
		/// </summary>
		public static TableSchema DeffcomSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DefFCom");

			// add columns 
			var c = s.Columns;
			
			// This method does not keep the returned columns in variables. Where a setting is
			// needed, it is applied directly to the value returned by the Add call, as with
			// Comment and Default further down.
			c.AddIdentity("IDProcesso", ValroVex.Data.QueryValueType.Int);
			
			c.AddInt("IdTipoFProc");

			c.AddString("NomeProc", 50);
			
			c.AddString("ArcOrig", 50);
			
			c.AddBool("Arc_Dir");

			c.AddString("ArcDest", 50);

			c.AddBool("DestAuto").Comment = "Flag per scelta archivio di destinazione automatica";
			
			c.AddBool("Elaborati");
			
			c.AddBool("FoglioCom");
			
			c.AddString("PathFlCom", 255);
			
			c.AddString("ValoreCom", 50);
			
			// LEFT, TOP, RIGHT and BOTTOM are plain nullable integers with no defaults.
			c.AddInt("LEFT");
			
			c.AddInt("TOP");

			c.AddInt("RIGHT");

			c.AddInt("BOTTOM");
			
			// NewRec and DelFCom are the only integer columns in this table with a default, which
			// is 1; the other integers stay null unless they are set.
			c.AddInt("NewRec").Default = 1;
			
			c.AddInt("DelFCom").Default = 1;
			
			c.AddDateTime("SYSData", TableColumnDateTime.Default);
			
			c.AddBool("PrimaoTutte");
			
			c.AddBool("SaveOrig");
			
			c.AddBool("JoinRig");
			
			c.AddBool("ShowError");

			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDProcesso");
			
			// The index is named IdTipoProc but covers IdTipoFProc, which is the column the
			// TipoElab relation below joins on.
			k.AddIndex("IdTipoProc", "IdTipoFProc");
			
			// add relations
			var r = s.Relations;
			
			// IdTipoFProc joins TipoElab on IDTipoFCom, with Cascade then NoAction as the actions,
			// as in the other relations of this class.
			r.Add("TipoElabDefFCom","TipoElab", "IdTipoFProc:IDTipoFCom", TableRelationAction.Cascade, TableRelationAction.NoAction);
			
			return s;
		}
		 
		/// <summary>
		/// Returns schema for table DefSucc
		/// </summary>
		public static TableSchema DefsuccSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DefSucc");

			// add columns 
			var c = s.Columns;
			
			c.AddIdentity("IDDefSucc", ValroVex.Data.QueryValueType.Int);
			
			// IDDefCom is a plain nullable integer; this method declares no relation on it.
			c.AddInt("IDDefCom");
			
			c.AddString("Nome", 50);
			
			c.AddInt("TipoElabora");
			
			c.AddString("PathReg", 255);

			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDDefSucc");
			
			// The index named IDDefSucc is built over IDDefCom, not over the identity column of
			// the same name that serves as the primary key.
			k.AddIndex("IDDefSucc", "IDDefCom");
			
			// add relations
			var r = s.Relations;
			
			// TipoElabora joins the same TipoElab column (IDTipoFCom) that DefFCom joins through
			// IdTipoFProc, so both tables reference TipoElab.
			r.Add("TipoElabDefSucc","TipoElab", "TipoElabora:IDTipoFCom", TableRelationAction.Cascade, TableRelationAction.NoAction);
			
			return s;
		}
                
                 
		/// <summary>
        /// Returns schema for table DOC_NOTIFICHE
		/// </summary>
        public static TableSchema DocNotificheSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DOC_NOTIFICHE");

			// add columns 
			var c = s.Columns;
            // IDRec is the identity column and the primary key below, so one document may have
            // many notification rows.
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddString("SERIALE", 16);
                        c2.Comment = "Seriale archivio";

            TableColumn c3 = c.AddInt("RECORD");
                        c3.Default = 0;
                        c3.Comment = "numero record all'interno dell'archivio";

            // Sender and recipient are each stored twice, as a numeric user id with a default of 0
            // and as a 40-character name. This schema declares no relation from either id to a
            // user table.
            TableColumn c4 = c.AddInt("ID_MITTENTE");
                        c4.Default = 0;
                        c4.Comment = "Identificativo utente MITTENTE";

            TableColumn c5 = c.AddString("MITTENTE", 40);
                        // MITTENTE is required and has no default, so every notification must
                        // carry the sender's name, while DESTINATARIO may be left null.
                        c5.IsNullable = false;
                        c5.Comment = "COGNOME E NOME";

            TableColumn c6 = c.AddDateTime("DATA_INVIO", TableColumnDateTime.Default);
                        c6.Comment = "Data e ora dell'invio";

            TableColumn c7 = c.AddString("NOTE_INVIO", 255);
                        c7.Comment = "Note eventuali allegati alla notifica di invio";

            TableColumn c8 = c.AddInt("ID_DESTINATARIO");
                        c8.Default = 0;
                        c8.Comment = "Identificativo utente DESTINATARIO";

            TableColumn c9 = c.AddString("DESTINATARIO", 40);
                        c9.Comment = "COGNOME E NOME";

            TableColumn c10 = c.AddDateTime("DATA_RICEZIONE", TableColumnDateTime.Default);
                        c10.Comment = "Data e ora ricezione";

            // NOTE_RICEZIONE uses a variable size rather than a fixed length, unlike the
            // 255-character NOTE_INVIO.
            TableColumn c11 = c.AddString("NOTE_RICEZIONE", TableColumnSize.Variable, 0);
                        c11.Comment = "Note eventuali allegate alla notifica di risposta";

            TableColumn c12 = c.AddBool("RICEVUTO");
                        c12.Comment = "Indica la conferma della ricezione da parte dell'utente DESTINATARIO";

            TableColumn c13 = c.AddBool("NUOVO");
                        // NUOVO defaults to true, so a new row starts out marked as unread unless
                        // the insert sets it otherwise.
                        c13.Default = true;
                        c13.Comment = "TRUE = Messaggio non ancora letto, FALSE = Messaggio già letto";

            
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");
            // The index named ID covers ID_DESTINATARIO and the index ID_SENDER covers
            // ID_MITTENTE, supporting lookups of a user's received and sent notifications.
            k.AddIndex("ID", "ID_DESTINATARIO");
            k.AddIndex("ID_SENDER", "ID_MITTENTE");

			// add relations
			var r = s.Relations;
			
			// Only SERIALE is joined to DB_ELENCO; the RECORD column is not constrained by any
			// relation.
			r.Add("DB_ELENCODOC_NOTIFICHE","DB_ELENCO", "SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table DOC_PROCEDIMENTI
		/// </summary>
        public static TableSchema DocProcedimentiSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "DOC_PROCEDIMENTI");

			// add columns 
			var c = s.Columns;
            // SERIALE and RECORD identify the document in the same way as in DOC_NOTIFICHE, and
            // neither column is required.
            TableColumn c1 = c.AddString("SERIALE", 16);
                        c1.Comment = "Seriale archivio";

            TableColumn c2 = c.AddInt("RECORD");
                        c2.Default = 0;
                        c2.Comment = "Numero record all'interno dell'archivio";

            TableColumn c3 = c.AddInt("ID_UTENTE");
                        c3.Default = 0;
                        c3.Comment = "Codice utente";

            TableColumn c4 = c.AddString("UTENTE_COMPLETO", 40);
                        c4.IsNullable = false;
                        c4.Comment = "COGNOME E NOME";

            TableColumn c5 = c.AddDateTime("DATA", TableColumnDateTime.Default);
                        c5.Comment = "Data e ora del procedimento";

            TableColumn c6 = c.AddString("PROCEDIMENTO", 255);
                        c6.Comment = "Stato attuale del procedimento";

            // FIRMA is variable-size, and its comment says it holds a Base64 PKCS7 signature.
            // FIRMATO is a separate nullable flag, so this schema does not force the flag and the
            // signature text to agree.
            TableColumn c7 = c.AddString("FIRMA", TableColumnSize.Variable, 0);
                        c7.Comment = "PKCS7 in BASE 64 per firma digitale dello stato";

            TableColumn c8 = c.AddBool("FIRMATO");
                        c8.Comment = "Indica se è stata applicata la firma digitale";

            TableColumn c9 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);
			
			// add keys
			var k = s.Keys;
			
			// IDRec is the only key; unlike DOC_NOTIFICHE, no secondary index is declared for the
			// user or the document.
			k.AddPrimary("PrimaryKey", "IDRec");

			// add relations
			var r = s.Relations;
			
			r.Add("DB_ELENCODOC_PRECEDIMENTI","DB_ELENCO", "SERIALE:SYS_SERIALE", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_AGENZIE
		/// </summary>
        public static TableSchema FiscoAgenzieSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_AGENZIE");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDAgenzia", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddString("CodUff", 3);

            TableColumn c3 = c.AddString("Denominazione", 50);
                        // Denominazione has a string default, so rows inserted without it receive
                        // that agency name.
                        c3.Default = "Agenzia delle Entrate";
                        c3.Comment = "<DescColumn>";

            TableColumn c4 = c.AddString("Ufficio", 50);

            TableColumn c5 = c.AddString("Via", 50);

            TableColumn c6 = c.AddString("Cap", 5);

            TableColumn c7 = c.AddString("Citta", 50);

            TableColumn c8 = c.AddString("Prov", 2);
			
			// add keys
			var k = s.Keys;
			
			// The table has a primary key only, with no indexes or relations.
			k.AddPrimary("PrimaryKey", "IDAgenzia");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_CONTA
		/// </summary>
        public static TableSchema FiscoBolliContaSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_CONTA");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            // A contributor is stored under two identifiers, the numeric ContribuenteCodice (old
            // user management) and GUID_Anag (new user management). The same pair appears in
            // FISCO_BOLLI_F23, FISCO_BOLLI_MOVIMENTI and FISCO_BOLLI_VERSAMENTI.
            TableColumn c2 = c.AddInt("ContribuenteCodice");
                        c2.Default = 0;
                        c2.Comment = "ID NUMERICO dell'anagrafica contribuente (vecchia gestione utenti)";

            TableColumn c3 = c.AddGuid("GUID_Anag");
                        c3.Comment = "GUID dell'anagrafica contribuente (nuova gestione utenti)";

            TableColumn c4 = c.AddInt("Anno");
                        c4.Default = 0;
                        c4.Comment = "Anno produzione documento";

            // Conto and UM are one-character codes whose allowed letters are listed in their
            // comments; the schema does not restrict them to those letters.
            TableColumn c5 = c.AddString("Conto", 1);
                        c5.Comment = "'P' = Preventivo  'C' = Consuntivo";

            TableColumn c6 = c.AddInt("NumDoc");
                        c6.Default = 0;
                        c6.Comment = "Numero documenti prodotti";

            TableColumn c7 = c.AddInt("CodDoc");
                        c7.Default = 0;
                        c7.Comment = "Codice tipo documento rilevante ai fini fiscali";

            TableColumn c8 = c.AddString("Documento", 50);
                        c8.Comment = "Descrizione documento";

            TableColumn c9 = c.AddString("UM", 1);
                        c9.Comment = "'P' = Pagine 'R' = registrazioni 'D' = documenti";

            TableColumn c10 = c.AddInt("qPresunta");
                        c10.Default = 0;
                        c10.Comment = "Quantità presunta";

            TableColumn c11 = c.AddInt("qProdotta");
                        c11.Default = 0;
                        c11.Comment = "Quantità prodotta";

            TableColumn c12 = c.AddInt("qResidua");
                        c12.Default = 0;
                        c12.Comment = "Quantità residua / credito";

            // By the formulas in the comments of qDebito, qLottoImp and qAvanzo: with qProdotta
            // 5000 and qResidua 1000, qDebito is 4000; with a lot of 2500 registrations, the
            // covering multiple qLottoImp is 5000; qAvanzo is then 5000 - 4000 = 1000, carried to
            // the next year. The schema only stores these values and does not compute them.
            TableColumn c13 = c.AddInt("qDebito");
                        c13.Default = 0;
                        c13.Comment = "Quantità su cui va calcolata l'imposta -> qProdotta - qResidua. Se > 0 occorre versare l'imposta calcolata per ogni 2500 registrazioni o 100 pagine";

            TableColumn c14 = c.AddInt("qLottoImp");
                        c14.Default = 0;
                        c14.Comment = "Multiplo delle registrazioni o pagine che copre la quantità a debito";

            TableColumn c15 = c.AddInt("qAvanzo");
                        c15.Default = 0;
                        c15.Comment = "qLottoImp - qDebito (accedenza da riportare come resiudo anno successivo)";

            // Imposta uses the Money decimal preset and defaults to 0, as every amount column in
            // this class does.
            TableColumn c16 = c.AddDecimal("Imposta", TableColumnDecimal.Money);
                        c16.Default = 0;
                        c16.Comment = "Valore dell'imposta dovuta";

            TableColumn c17 = c.AddInt("Tariffa");
                        c17.Default = 0;
                        c17.Comment = "Codice Tariffa DPR...";

            TableColumn c18 = c.AddBool("Definitivo");
                        c18.Comment = "Indica che il movimento non può più essere modificato";

            
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");
            // Besides the identity key, only NumDoc is indexed; lookups by contributor or year are
            // not backed by an index here.
            k.AddIndex("NumDoc", "NumDoc");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_F23
		/// </summary>
        public static TableSchema FiscoBolliF23Schema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_F23");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddString("TipoModello", 10);
                        c2.Comment = "\"F23\" oppure \"F24\" (o altri modelli in futuro...)";

            // IDVersamento refers to FISCO_BOLLI_VERSAMENTI.IDRec only by value. No relation is
            // declared, so the database is not told of the link and a default of 0 is allowed.
            TableColumn c3 = c.AddInt("IDVersamento");
                        c3.Default = 0;
                        c3.Comment = "Punta alla campo IDRec della tabella FISCO_BOLLI_VERSAMENTI";

            TableColumn c4 = c.AddInt("ContribuenteCodice");
                        c4.Default = 0;
                        c4.Comment = "ID NUMERICO dell'anagrafica contribuente (vecchia gestione utenti)";

            TableColumn c5 = c.AddGuid("GUID_Anag");
                        c5.Comment = "GUID dell'anagrafica contribuente (nuova gestione utenti)";

            TableColumn c6 = c.AddInt("Anno");
                        c6.Default = 0;
                        c6.Comment = "Anno a cui si riferisce il versamento dell'imposta di bollo";

            TableColumn c7 = c.AddString("ContribuenteCodDitta", 10);
                        c7.Comment = "Codice MULTI dell'anagrafica";

            // The C-number prefixes group the fields by the numbered sections of the form; each of
            // the C4 and C5 groups has the same name, birth date, sex, town, province and tax-code
            // fields.
            TableColumn c8 = c.AddString("C1concessionario", 45);
                        c8.Comment = "Versamento diretto alconcessionario di";

            TableColumn c9 = c.AddString("C2delega", 45);
                        c9.Comment = "delega irrevocabile a";

            TableColumn c10 = c.AddString("C2agenzia", 30);
                        c10.Comment = "agenzia/uffico";

            TableColumn c11 = c.AddString("C2provincia", 2);
                        c11.Comment = "provincia";

            TableColumn c12 = c.AddString("C4denominazione", 100);

            TableColumn c13 = c.AddDateTime("C4datanascita", TableColumnDateTime.Default);

            TableColumn c14 = c.AddString("C4sesso", 1);

            TableColumn c15 = c.AddString("C4comune", 50);
                        c15.Comment = "Comune di nascita / Sede sociale";

            TableColumn c16 = c.AddString("C4prov", 2);

            TableColumn c17 = c.AddString("C4codfisc", 16);

            TableColumn c18 = c.AddString("C5denominazione", 100);

            TableColumn c19 = c.AddDateTime("C5datanascita", TableColumnDateTime.Default);

            TableColumn c20 = c.AddString("C5sesso", 1);

            TableColumn c21 = c.AddString("C5comune", 50);
                        c21.Comment = "Comune di nascita / Sede sociale";

            TableColumn c22 = c.AddString("C5prov", 2);

            TableColumn c23 = c.AddString("C5codfisc", 16);

            TableColumn c24 = c.AddString("C6ufficio", 3);
                        c24.Comment = "uffico o ente";

            TableColumn c25 = c.AddString("C8contenzioso", 1);

            TableColumn c26 = c.AddString("C9causale", 2);

            TableColumn c27 = c.AddString("C10anno", 4);
                        c27.Comment = "Estremi dell'atto o del documento";

            TableColumn c28 = c.AddString("C10numero", 15);
                        c28.Comment = "Estremi dell'atto o del documento";

            // The tributo, importo and destinatario columns come in eight numbered sets with
            // matching suffixes 1 to 8, one set per line of payment.
            TableColumn c29 = c.AddString("C11tributo1", 4);

            TableColumn c30 = c.AddString("C11tributo2", 4);

            TableColumn c31 = c.AddString("C11tributo3", 4);

            TableColumn c32 = c.AddString("C11tributo4", 4);

            TableColumn c33 = c.AddString("C11tributo5", 4);

            TableColumn c34 = c.AddString("C11tributo6", 4);

            TableColumn c35 = c.AddString("C11tributo7", 4);

            TableColumn c36 = c.AddString("C11tributo8", 4);

            // The amounts default to 0 rather than null, so adding up lines that were never filled
            // yields 0.
            TableColumn c37 = c.AddDecimal("C13importo1", TableColumnDecimal.Money);
                        c37.Default = 0;

            TableColumn c38 = c.AddDecimal("C13importo2", TableColumnDecimal.Money);
                        c38.Default = 0;

            TableColumn c39 = c.AddDecimal("C13importo3", TableColumnDecimal.Money);
                        c39.Default = 0;

            TableColumn c40 = c.AddDecimal("C13importo4", TableColumnDecimal.Money);
                        c40.Default = 0;

            TableColumn c41 = c.AddDecimal("C13importo5", TableColumnDecimal.Money);
                        c41.Default = 0;

            TableColumn c42 = c.AddDecimal("C13importo6", TableColumnDecimal.Money);
                        c42.Default = 0;

            TableColumn c43 = c.AddDecimal("C13importo7", TableColumnDecimal.Money);
                        c43.Default = 0;

            TableColumn c44 = c.AddDecimal("C13importo8", TableColumnDecimal.Money);
                        c44.Default = 0;

            TableColumn c45 = c.AddString("C14destinatario1", 4);

            TableColumn c46 = c.AddString("C14destinatario2", 4);

            TableColumn c47 = c.AddString("C14destinatario3", 4);

            TableColumn c48 = c.AddString("C14destinatario4", 4);

            TableColumn c49 = c.AddString("C14destinatario5", 4);

            TableColumn c50 = c.AddString("C14destinatario6", 4);

            TableColumn c51 = c.AddString("C14destinatario7", 4);

            TableColumn c52 = c.AddString("C14destinatario8", 4);

            TableColumn c53 = c.AddString("EuroLettere", 255);

            // Totale is a separate stored column with a default of 0; this schema does not derive
            // it from the eight amounts.
            TableColumn c54 = c.AddDecimal("Totale", TableColumnDecimal.Money);
                        c54.Default = 0;

            TableColumn c55 = c.AddString("Note", 50);
			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");
            // Only ContribuenteCodice is indexed, not GUID_Anag, so lookups by the newer GUID
            // identifier have no index here.
            k.AddIndex("ContribuenteCodice", "ContribuenteCodice");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_F24PROGR
		/// </summary>
        public static TableSchema FiscoBolliF24progrSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_F24PROGR");

			// add columns 
			var c = s.Columns;
            // IDStudio is the required primary key, so the table holds one Progressivo counter per
            // studio code.
            TableColumn c1 = c.AddString("IDStudio", 20);
                        c1.IsNullable = false;
                        c1.Comment = "Corrisponde al codice anagrafica Multi dello studio";

            TableColumn c2 = c.AddInt("Progressivo");
                        c2.Default = 0;
                        c2.Comment = "Progressivo numerico degli F24 telematici generati per importazione in Console";

			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDStudio");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_MOVIMENTI
		/// </summary>
        public static TableSchema FiscoBolliMovimentiSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_MOVIMENTI");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddInt("ContribuenteCodice");
                        c2.Default = 0;
                        c2.Comment = "ID NUMERICO dell'anagrafica contribuente (vecchia gestione utenti)";

            TableColumn c3 = c.AddGuid("GUID_Anag");
                        c3.Comment = "GUID dell'anagrafica contribuente (nuova gestione utenti)";

            TableColumn c4 = c.AddInt("Anno");
                        c4.Default = 0;
                        c4.Comment = "Anno di imposta";

            // Causale holds one of the two-letter codes listed in its comment.
            // FISCO_BOLLI_VERSAMENTI's Importo comment refers to two of them, VE and RB.
            TableColumn c5 = c.AddString("Causale", 2);
                        c5.Comment = "'AD' = Acconto dovuto  'TD' = Totale dovuto  'VE' = Versamento  'ST' = Storno Acconto  'RB' = Rimborso";

            TableColumn c6 = c.AddString("Descrizione", 50);
                        c6.Comment = "Descrizione del movimento";

            TableColumn c7 = c.AddDecimal("Dare", TableColumnDecimal.Money);
                        c7.Default = 0;
                        c7.Comment = "Quello che FISCO mi deve DARE";

            TableColumn c8 = c.AddDecimal("Avere", TableColumnDecimal.Money);
                        c8.Default = 0;
                        c8.Comment = "Quello che FISCO deve AVERE";

            // Following the Saldo comment: a previous balance of -50.00, with Dare 20.00 and Avere
            // 10.00, gives -50 + 20 - 10 = -40.00, and the negative sign marks a debit. The value
            // is stored, not computed by the schema.
            TableColumn c9 = c.AddDecimal("Saldo", TableColumnDecimal.Money);
                        c9.Default = 0;
                        c9.Comment = "SALDO = SaldoPrec + DARE - AVERE -> Debito segno negativo, Credito segno positivo";

            // IDVersamento points to a FISCO_BOLLI_VERSAMENTI record by value only; it is indexed
            // below but no relation is declared.
            TableColumn c10 = c.AddInt("IDVersamento");
                        c10.Default = 0;
                        c10.Comment = "Puntatore al record FISCO_BOLLI_VERSAMENTI";

            TableColumn c11 = c.AddBool("Definitivo");
                        c11.Comment = "Flag per modifica record";

            
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");
            k.AddIndex("IDVersamento", "IDVersamento");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_TARIFFE
		/// </summary>
        public static TableSchema FiscoBolliTariffeSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_TARIFFE");

			// add columns 
			var c = s.Columns;
            // TIPO_DOC_F is the required primary key, with one tariff row per document-type code.
            // FISCO_BOLLI_CONTA.CodDoc carries the same kind of code, although no relation links
            // the two tables.
            TableColumn c1 = c.AddInt("TIPO_DOC_F");
                        c1.IsNullable = false;
                        c1.Default = 0;
                        c1.Comment = "Codice tipo documento rilevante ai fini fiscali";

            TableColumn c2 = c.AddString("DOCUMENTO", 100);
                        c2.Comment = "Descrizione del documento es. \"registro irpef pagamenti ed incassi professionisti\"";

            // Per its comment, a TARIFFA of zero means no tax; the default of 0 therefore makes an
            // unset row tax-free.
            TableColumn c3 = c.AddInt("TARIFFA");
                        c3.Default = 0;
                        c3.Comment = "Numero tariffa del DPR 642/72 se ZERO NIENTE IMPOSTA";

            // UM defaults to "P", so a tariff row counts pages unless it is set to "R".
            TableColumn c4 = c.AddString("UM", 1);
                        c4.Default = "P";
                        c4.Comment = "'P' = Pagine, 'R' = Registrazioni";

            // LOTTOMIN and IMPOSTA go together: per their comments, IMPOSTA is the tax for one
            // minimum lot, for example 100 pages or 2500 registrations.
            TableColumn c5 = c.AddInt("LOTTOMIN");
                        c5.Default = 0;
                        c5.Comment = "Lotto minimo per conteggio bolli es. 100 Pagine, 2500 Registrazioni";

            TableColumn c6 = c.AddDecimal("IMPOSTA", TableColumnDecimal.Money);
                        c6.Default = 0;
                        c6.Comment = "Imposta riferita al lotto minimo";

            TableColumn c7 = c.AddDecimal("MAGGIORAZIONE", TableColumnDecimal.Money);
                        c7.Default = 0;
                        c7.Comment = "Maggiorazione per società che non pagano tassa forfettaria vidimazione";

			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "TIPO_DOC_F");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_BOLLI_VERSAMENTI
		/// </summary>
        public static TableSchema FiscoBolliVersamentiSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_BOLLI_VERSAMENTI");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddInt("ContribuenteCodice");
                        c2.Default = 0;
                        c2.Comment = "ID NUMERICO dell'anagrafica contribuente (vecchia gestione utenti)";

            TableColumn c3 = c.AddGuid("GUID_Anag");
                        c3.Comment = "GUID dell'anagrafica contribuente (nuova gestione utenti)";

            TableColumn c4 = c.AddInt("Anno");
                        c4.Default = 0;
                        c4.Comment = "Anno di imposta";

            // Per its comment, the sign of Importo selects the movement it produces: a positive
            // value produces a VE movement and a negative value an RB movement in
            // FISCO_BOLLI_MOVIMENTI.
            TableColumn c5 = c.AddDecimal("Importo", TableColumnDecimal.Money);
                        c5.Default = 0;
                        c5.Comment = "Se positivo genera movimento VE Se negativo genra movimento RB";

            TableColumn c6 = c.AddString("Note", 50);

            TableColumn c7 = c.AddDateTime("Data", TableColumnDateTime.Default);

            TableColumn c8 = c.AddString("Cod_Azienda", 6);

            TableColumn c9 = c.AddString("CAB_Sportello", 6);

            // ID_F23 defaults to 0 and has no declared relation or index.
            TableColumn c10 = c.AddInt("ID_F23");
                        c10.Default = 0;
			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_CONCBANCHE
		/// </summary>
        public static TableSchema FiscoConcbancheSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_CONCBANCHE");

			// add columns 
			var c = s.Columns;
            TableColumn c1 = c.AddIdentity("IDRec", ValroVex.Data.QueryValueType.Int);

            // Tipo defaults to "B", so an entry counts as a bank unless it is set to "C".
            TableColumn c2 = c.AddString("Tipo", 1);
                        c2.Default = "B";
                        c2.Comment = "'B' = BANCA  'C' = Concessionario";

            TableColumn c3 = c.AddString("Denominazione", 50);
                        c3.Comment = "<DescColumn>";

            TableColumn c4 = c.AddString("Agenzia_Ufficio", 50);

            TableColumn c5 = c.AddString("Prov", 2);
			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "IDRec");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table FISCO_TIPOCONT
		/// </summary>
        public static TableSchema FiscoTipocontSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "FISCO_TIPOCONT");

			// add columns 
			var c = s.Columns;
            // Tipo is a required one-character primary key, so the table can hold at most one row
            // per code character.
            TableColumn c1 = c.AddString("Tipo", 1);
                        c1.IsNullable = false;

            TableColumn c2 = c.AddString("Descrizione", 50);
			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("PrimaryKey", "Tipo");

			return s;
		}
		 
		/// <summary>
        /// Returns schema for table GRUPPI
		/// </summary>
        public static TableSchema GruppiSchema(string name = null)
		{
            TableSchema s = new TableSchema(name ?? "GRUPPI");

			// add columns 
			var c = s.Columns;
            // ID_GRUPPO is an identity column and the primary key; unlike the other tables in this
            // class, its primary key is named after the column rather than PrimaryKey.
            TableColumn c1 = c.AddIdentity("ID_GRUPPO", ValroVex.Data.QueryValueType.Int);

            TableColumn c2 = c.AddString("GRUPPO", 30);

            TableColumn c3 = c.AddString("EMAIL", 255);
                        c3.Comment = "indirizzo di posta elettronica";

			
			// add keys
			var k = s.Keys;
			
			k.AddPrimary("ID_GRUPPO", "ID_GRUPPO");
            // The unique key on GRUPPO prevents two groups from sharing the same non-null name, in
            // addition to the identity key.
            k.AddUnique("GRUPPO", "GRUPPO");

			return s;
		}
    }

}
