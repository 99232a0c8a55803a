/*
 * Builds in-memory descriptions of database tables: system options, personal and company records,
 * the place tables (areas, regions, provinces, municipalities, postal codes), nations, and the
 * tables linked to records. Each method creates a new TableSchema, fills its columns, then its
 * keys, and then any relations or triggers, and returns it. The methods share no state, so they
 * can be called in any order and any number of times. The optional name only renames the table
 * being built; relations and trigger SQL refer to other tables by fixed strings, so those
 * references stay unchanged.
 */
using System;
using System.Linq;

using ValroVex.DB;
using ValroVex.Data;

namespace ValroVex.EDM
{
	internal static partial class AMSystemSchema
	{
		/// <summary>
		/// Opzioni di sistema
		/// </summary>
		public static TableSchema AmsystemSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// A null name falls back to the fixed table name. The same pattern in every method
			// lets a caller build the same layout under another name.
			TableSchema r = new TableSchema(name ?? "AMSYSTEM");
			columns = r.Columns;
			// The identity column is the surrogate key. The primary key declared at the end of the
			// method is built on this column.
			columns.AddIdentity("IDRec", QueryValueType.Int);
			columns.AddDateTime("SCHEMA_TIME", TableColumnDateTime.Default).Comment = "Momento di creazione dello schema";
			// Unlike the other columns in this method, the flag carries a rule that involves other
			// applications. LOCKED_NOTE is the free-text reason shown alongside it.
			columns.AddBool("LOCKED").Comment = "Se true impedisce a tutti gli applicativi di aprire gli archivi";
			columns.AddString("LOCKED_NOTE", 255).Comment = "Motivo del bloccaggio per es. manutenzione";
			columns.AddString("DESCRIZIONE", 255).Comment = "Descrizione database";
			columns.AddString("PARAMETRI", 255).Comment = "Matricola database";
			columns.AddString("CHECK", TableColumnSize.Variable, 0).Comment = "Informazioni sul controllo di versione db e versione applicativi";
			columns.AddDateTime("CAPTIDOC_DATA_SYNC", TableColumnDateTime.Default).Comment = "Timestamp ultimo aggiornamento stato da CaptiDoc";
			columns.AddDateTime("CAPTIDOC_DATA_SYNC_VAL", TableColumnDateTime.Default).Comment = "Timestamp ultimo aggiornamento valori da CaptiDoc";

			// The primary key is added after all columns. It names IDRec by string, so that column
			// must already be in the collection under exactly that name.
			r.Keys.AddPrimary("PrimaryKey", "IDRec");

			return r;
		}

		/// <summary>
		/// Anagrafica principale
		/// </summary>
		public static TableSchema Anag01AnagraficaSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// The trigger SQL below names Anag_01_Anagrafica directly. If a different name is
			// passed here, the triggers still target the default table.
			TableSchema r = new TableSchema(name ?? "Anag_01_Anagrafica");
			columns = r.Columns;
			columns.AddIdentity("ID_Anag", QueryValueType.Int);
			// GUID must be non-null but gets no NewGuid default here, unlike most GUID columns in
			// this class. Every insert must therefore supply it. The triggers below rely on it to
			// match rows in inserted and deleted.
			columns.AddGuid("GUID").IsNullable = false;
			// The column object is kept in a local so both Default and Comment can be set on it.
			// The empty-string default keeps the FillAlias trigger from concatenating or copying a
			// null for company records.
			TableColumn denominazione = columns.AddString("Denominazione", 255);
			denominazione.Default = "";
			denominazione.Comment = "Ragione Sociale";
			columns.AddString("Cognome", 255).Default = "";
			columns.AddString("Nome", 255).Default = "";
			// Alias has no default. The FillAlias trigger computes it only when the inserted value
			// is null or empty, so a value typed by the user is kept.
			columns.AddString("Alias", 255).Comment = "Cognome + Nome / Ragione sociale / Cognome + nome modificati dall'utente";
			columns.AddString("PIva", 20).Default = "";
			columns.AddString("CodFisc", 20).Default = "";
			columns.AddString("CodiceEstero", 20);
			columns.AddInt("ID_Paese");
			// FlagPF chooses the Alias source in FillAlias. The value 0 takes Denominazione, and
			// any other value, null included, takes Cognome and Nome.
			columns.AddBool("FlagPF");
			columns.AddString("Sesso", 1).Default = "";
			columns.AddDateTime("DataNascita", TableColumnDateTime.Default);
			columns.AddString("CodComuneNascita", 4);
			columns.AddString("EmailPEC", 128).Default = "";
			columns.AddString("EmailPECNome", 128);
			columns.AddString("Email", 128).Default = "";
			columns.AddString("EmailNome", 128);
			columns.AddString("Dominio", 255);
			columns.AddString("Tel", 20);
			columns.AddString("Cell", 20);
			columns.AddString("Fax", 20);
			columns.AddInt("ID_Titolo");
			columns.AddInt("NaturaGiuridica");
			// The comment text embeds CR/LF and tabs so that it reads as two lines. The flag only
			// documents the rule; nothing in this schema enforces that PIva or CodFisc be filled.
			columns.AddBool("Ridotta").Comment = "0 = L'anagrafica deve avere codice fiscale oppure partita IVA compilati (completa).\r\n\t\t\t\t1 = L'anagrafica può non avere né codice fiscale né partita IVA (ridotta).";
			columns.AddString("Note", TableColumnSize.Variable, 0);
			columns.AddBool("Congelata");
			columns.AddBool("Disattivata");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_01_Anagrafica", "ID_Anag");
			keys.AddUnique("IX_Anag_01_Anagrafica", "GUID");
			// The key takes a comma-separated column list, giving one composite, non-unique index
			// with PIva first. Lookups by PIva, or by PIva with CodFisc, can use it; lookups by
			// CodFisc alone match only its second column.
			keys.AddIndex("IX_Anag_01_Anagrafica_PIVA_CFIS", "PIva,CodFisc");
			
			// ********************* INIZIO CODICE TRIGGERS *********************
			TableTriggerCollection triggers = r.Triggers;

			#region Delete
			// Immette il comando di creazione del trigger di cancellazione.
			TableTrigger createDeleteTrigger = triggers.Add("Delete");
			// Because the trigger runs instead of the delete, the rows are not removed unless the
			// trigger body deletes them itself. The final DELETE inside the SQL does that.
			createDeleteTrigger.InsteadOf = true;
			createDeleteTrigger.Operation = TableTriggerOperation.Delete;
			// The trigger does nothing when deleted is empty. Otherwise it first removes the
			// Anag_AnagCP rows whose GUID_AnagFor points at a deleted record, a column that has no
			// declared relation in AnagAnagcpSchema. It then deletes the records themselves,
			// matched by GUID. The link rows go first so that nothing is left pointing at a
			// removed record.
			createDeleteTrigger.CommandText = "BEGIN\r\n" +
				"\t\t\t\t\r\n" +
				"\t\t\t\t\t-- Se l'insieme dei record che sarebbero cancellati e' vuoto, non fa niente.\r\n" +
				"\t\t\t\t\tIF EXISTS(SELECT 1 FROM deleted)\r\n" +
				"\t\t\t\t\tBEGIN\r\n" +
				"\t\t\t\t\t\t-- SET NOCOUNT ON added to prevent extra result sets from\r\n" +
				"\t\t\t\t\t\t-- interfering with SELECT statements.\r\n" +
				"\t\t\t\t\t\tSET NOCOUNT ON;\r\n" +
				"\t\t\t\t\r\n" +
				"\t\t\t\t\t\t-- Eliminazione dalla tabella cross dei record che stabiliscono i legami\r\n" +
				"\t\t\t\t\t\t-- dei fornitori eliminati con le ditte principali.\r\n" +
				"\t\t\t\t\t\tDELETE FROM Anag_AnagCP\r\n" +
				"\t\t\t\t\t\tFROM Anag_AnagCP INNER JOIN deleted\r\n" +
				"\t\t\t\t\t\t\tON Anag_AnagCP.GUID_AnagFor = deleted.[GUID]\r\n" +
				"\t\t\t\t\r\n" +
				"\t\t\t\t\t\t-- Eliminazione dei record dei fornitori dalla tabella anagrafiche.\r\n" +
				"\t\t\t\t\t\tDELETE FROM Anag_01_Anagrafica\r\n" +
				"\t\t\t\t\t\tFROM Anag_01_Anagrafica INNER JOIN deleted\r\n" +
				"\t\t\t\t\t\t\tON Anag_01_Anagrafica.[GUID] = deleted.[GUID]\r\n" +
				"\t\t\t\t\tEND\r\n" +
				"\t\t\t\tEND";
			#endregion

			#region FillAlias
			// Immette il comando di creazione del trigger che compila l'alias.
			TableTrigger fillAliasTrigger = triggers.Add("FillAlias");
			// The trigger is flagged for both Insert and Update with a bitwise OR, and it is not
			// an INSTEAD OF trigger. It runs after the row is written and then corrects Alias in
			// place.
			fillAliasTrigger.Operation = TableTriggerOperation.Insert | TableTriggerOperation.Update;
			// The trigger rewrites Alias only for rows whose new Alias is null or empty. With
			// FlagPF 0 it copies Denominazione. With FlagPF 1, Cognome "A" and Nome "B", it gives
			// "A B", cut to 255 characters. If the update fires the trigger again, the Alias is
			// now filled, so the WHERE clause selects no rows.
			fillAliasTrigger.CommandText = "BEGIN\r\n" +
				"\t\t\t\t\t-- SET NOCOUNT ON added to prevent extra result sets from\r\n" +
				"\t\t\t\t\t-- interfering with SELECT statements.\r\n" +
				"\t\t\t\t\tSET NOCOUNT ON;\r\n" +
				"\t\t\t\t\r\n" +
				"\t\t\t\t    -- Insert statements for trigger here\r\n" +
				"\t\t\t\t\r\n" +
				"\t\t\t\t\tupdate Anag_01_Anagrafica\r\n" +
				"\t\t\t\t\tset Alias = case ANAG.FlagPF when 0 then ANAG.Denominazione else LEFT(ANAG.Cognome + ' ' + ANAG.Nome, 255) end\r\n" +
				"\t\t\t\t\tfrom Anag_01_Anagrafica ANAG inner join inserted INS on ANAG.[GUID] = INS.[GUID]\r\n" +
				"\t\t\t\t\twhere coalesce(INS.Alias, '') = ''\r\n" +
				"\t\t\t\tEND";
			#endregion
			// ********************* FINE CODICE TRIGGERS ***********************

			return r;
		}

		/// <summary>
		/// Comuni italiani ed esteri
		/// </summary>
		public static TableSchema Anag02ComuniSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Municipalities sit at the bottom of the place hierarchy. GUID_Provincia and
			// GUID_Regione are stored here but declared with no relation, so their values are not
			// checked against the other tables.
			TableSchema r = new TableSchema(name ?? "Anag_02_Comuni");
			columns = r.Columns;
			columns.AddIdentity("ID_Catasto", QueryValueType.Int);
			// The GUID is non-null with a NewGuid default, so inserts may omit it. This same
			// three-line pattern repeats in most of the methods below.
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Provincia");
			columns.AddGuid("GUID_Regione");
			// The four-character cadastral code is required and unique, declared by the keys
			// below. Anag_03_Cap and Anag_01_Anagrafica.CodComuneNascita hold values of the same
			// width.
			columns.AddString("Cod_Catasto", 4).IsNullable = false;
			columns.AddInt("Cod_ISTAT");
			columns.AddString("Denom_ITA", 100);
			columns.AddString("Denom_Estero", 100);
			columns.AddString("Cod_Citta_Metr", 3);
			columns.AddBool("Soppresso");
			columns.AddDateTime("Data_aggiornamento", TableColumnDateTime.Default);
			columns.AddString("Note_variazione", 255);
			// Together with Soppresso, these columns can record the code and name that replace a
			// suppressed municipality.
			columns.AddString("Cod_Catasto_Nuovo", 4);
			columns.AddString("Denom_Nuovo", 100);
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_02_Comuni", "ID_Catasto");
			// Both unique keys are named after the column they cover. The key name is the first
			// argument and the column list is the second.
			keys.AddUnique("Cod_Catasto", "Cod_Catasto");
			keys.AddUnique("GUID", "GUID");

			return r;
		}

		/// <summary>
		/// Cap abbinati ai comuni
		/// </summary>
		public static TableSchema Anag03CapSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Postal codes belong to a municipality, with an optional hamlet and street detail, so
			// one municipality can have many rows.
			TableSchema r = new TableSchema(name ?? "Anag_03_Cap");
			columns = r.Columns;
			columns.AddIdentity("ID_Cap", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			// The required GUID_Comune is the column that the relation at the end joins to
			// Anag_02_Comuni.GUID. Cod_Catasto is also stored here with no relation of its own.
			columns.AddGuid("GUID_Comune").IsNullable = false;
			columns.AddString("Cod_Catasto", 4);
			columns.AddString("Frazione", 50);
			columns.AddString("Frazione_Alt", 50);
			columns.AddString("Indirizzo", 50);
			columns.AddString("Strada", 50);
			columns.AddString("Nota", 50);
			columns.AddString("Cap", 20);
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_03_Cap", "ID_Cap");
			keys.AddUnique("GUID", "GUID");
			// A plain, non-unique index on Cap, because the same code can occur in several rows.
			keys.AddIndex("Cap", "Cap");
			// The mapping string pairs a local column with a target column, separated by a colon.
			// The first action passed is Cascade and the second is NoAction, as in most relations
			// in this class.
			r.Relations.Add("Anag_02_ComuniAnag_03_GUID", "Anag_02_Comuni", "GUID_Comune:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Province italiane e italiane straniere
		/// </summary>
		public static TableSchema Anag04ProvinceSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Provinces hang under a region through the required GUID_Regione. Sigla holds two
			// characters.
			TableSchema r = new TableSchema(name ?? "Anag_04_Province");
			columns = r.Columns;
			columns.AddIdentity("ID_Prov", QueryValueType.Int);
			columns.AddInt("Cod_Provincia");
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Regione").IsNullable = false;
			columns.AddInt("ID_CittaMetr");
			columns.AddString("Provincia", 50);
			columns.AddString("Provincia_Estero", 50);
			columns.AddString("Sigla", 2);
			columns.AddBool("CittaMetr");
			columns.AddBool("Soppressa");
			columns.AddBool("Sistema");

			// Only the primary key is declared here. No unique key on GUID is added, although
			// other tables can point at it.
			r.Keys.AddPrimary("PK_Anag_04_Province", "ID_Prov");
			// The relation points at Anag_05_Regioni by GUID, with Cascade as the first action.
			// This links provinces into the area-region-province chain.
			r.Relations.Add("Anag_04_Province_Anag_04_Province", "Anag_05_Regioni", "GUID_Regione:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			
			return r;
		}

		/// <summary>
		/// Regioni italiane ed italiane straniere
		/// </summary>
		public static TableSchema Anag05RegioniSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Regions are the middle level of the place hierarchy. Each one requires a GUID_Area
			// that points at Anag_06_AreeGeografiche.
			TableSchema r = new TableSchema(name ?? "Anag_05_Regioni");
			columns = r.Columns;
			columns.AddIdentity("ID_Regione", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Area").IsNullable = false;
			columns.AddString("Regione", 50);
			columns.AddString("Regione_Estero", 50);
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_05_Regioni", "ID_Regione");
			keys.AddUnique("GUID", "GUID");
			// The relation joins GUID_Area to the GUID of the area table. That GUID is declared
			// unique in Anag06AreegeograficheSchema.
			r.Relations.Add("Anag_05_Regioni_Anag_06_AreeGeografiche", "Anag_06_AreeGeografiche", "GUID_Area:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Aree geografiche
		/// </summary>
		public static TableSchema Anag06AreegeograficheSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Areas are the top of the place chain and declare no outgoing relation. Area holds at
			// most 20 characters.
			TableSchema r = new TableSchema(name ?? "Anag_06_AreeGeografiche");
			columns = r.Columns;
			columns.AddIdentity("ID_Area", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddString("Area", 20);
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_06_AreeGeografiche", "ID_Area");
			keys.AddUnique("GUID", "GUID");

			return r;
		}

		/// <summary>
		/// Nazioni
		/// </summary>
		public static TableSchema Anag07NazioniSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Nations keep two- and three-character codes beside numeric codes. They declare no
			// relation, and nothing in this class links to them.
			TableSchema r = new TableSchema(name ?? "Anag_07_Nazioni");
			columns = r.Columns;
			columns.AddIdentity("IDNaz", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddString("Nome_stato", 255);
			columns.AddString("Nome_ufficiale", 255);
			columns.AddString("Nome_comune", 255);
			columns.AddString("Nome_italiano", 255);
			columns.AddString("Cod_2", 2);
			columns.AddString("Cod_3", 3);
			columns.AddInt("Cod_ISO3166");
			columns.AddInt("Cod_ISTAT");
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_07_Nazioni", "IDNaz");
			// GUID is made unique under an index name that includes the table name. Some other
			// tables here instead use the bare name "GUID".
			keys.AddUnique("IX_Anag_07_Nazioni_GUID", "GUID");

			return r;
		}

		/// <summary>
		/// Legame tra fornitori e clienti/fornitori principali
		/// </summary>
		public static TableSchema AnagAnagcpSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Link rows join a supplier record (GUID_AnagFor) to a main company record
			// (GUID_AnagDitta), with an optional payment term and role. The delete trigger in
			// Anag01AnagraficaSchema clears rows matched by GUID_AnagFor.
			TableSchema r = new TableSchema(name ?? "Anag_AnagCP");
			columns = r.Columns;
			columns.AddIdentity("ID_AnagCP", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_AnagFor");
			columns.AddGuid("GUID_AnagDitta");
			columns.AddGuid("GUID_CondPag");
			columns.AddGuid("GUID_Ruolo");
			// CondPagamento keeps its own text, so the description shown for a link can differ
			// from the coded one reached through GUID_CondPag.
			columns.AddString("CondPagamento", 255).Comment = "Descrizione della condizione di pagamento. Potrebbe essere diversa da quella codificata nella tabella Anag_CondPagamento (es. lingua diversa).";
			
			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_AnagCP", "ID_AnagCP");
			keys.AddUnique("IX_Anag_AnagCP", "GUID");

			TableRelationCollection relations = r.Relations;
			// Only GUID_AnagDitta is declared as a relation to Anag_01_Anagrafica. GUID_AnagFor is
			// cleaned up by the trigger on that table instead.
			relations.Add("Anag_01_AnagraficaAnag_AnagCP", "Anag_01_Anagrafica", "GUID_AnagDitta:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			relations.Add("Anag_CondPagamentoAnag_AnagCP", "Anag_CondPagamento", "GUID_CondPag:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			relations.Add("Anag_RuoliAnag_AnagCP", "Anag_Ruoli", "GUID_Ruolo:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			
			return r;
		}

		/// <summary>
		/// Legame tra l'anagrafica e la natura giuridica
		/// </summary>
		public static TableSchema AnagAnagraficaextSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Extra fiscal and register data for a record, attached through GUID_Anag.
			TableSchema r = new TableSchema(name ?? "Anag_AnagraficaExt");
			columns = r.Columns;
			columns.AddIdentity("ID_AnagExt", QueryValueType.Int);
			columns.AddGuid("GUID").IsNullable = false;
			TableColumn parentColumn = columns.AddGuid("GUID_Anag");
			parentColumn.IsNullable = false;
			// The comment carries a marker in angle brackets rather than prose, as DescColumn and
			// IdColumn do in other methods. It is kept as written.
			parentColumn.Comment = "<ParentIdColumn>";
			columns.AddGuid("GUID_NaturaGiuridica");
			columns.AddGuid("GUID_RegimeFiscale");
			columns.AddGuid("GUID_LiqIVA");
			// RegimeFiscale is the only required int in this method and has no default, so inserts
			// must supply it.
			columns.AddInt("RegimeFiscale").IsNullable = false;
			columns.AddInt("LiquidazioneIVA");

			columns.AddInt("CCIAAIscrizione");
			columns.AddString("CCIAASede", 50);
			columns.AddInt("CodAlbo");
			columns.AddString("SedeAlbo", 4);
			columns.AddInt("Numero");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_AnagraficaExt", "ID_AnagExt");
			keys.AddUnique("IX_Anag_AnagraficaExt", "GUID");

			r.Relations.Add("Anag_01_AnagraficaAnag_AnagraficaExt", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Ruoli delle anagrafiche
		/// </summary>
		public static TableSchema AnagAnagruoliSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Role assignments link a record (GUID_Anag) to a parent record (GUID_AnagPadre) and
			// to a role, with an optional matricola and a Dal/Al validity span.
			TableSchema r = new TableSchema(name ?? "Anag_AnagRuoli");
			columns = r.Columns;
			columns.AddIdentity("ID_AnagRuolo", QueryValueType.Int);
			// In this table GUID is nullable and has neither a unique key nor a default.
			columns.AddGuid("GUID");
			columns.AddGuid("GUID_Anag");
			columns.AddGuid("GUID_AnagPadre");
			columns.AddGuid("GUID_Ruolo");
			columns.AddInt("DipMatricola");
			columns.AddDateTime("Dal", TableColumnDateTime.Default);
			columns.AddDateTime("Al", TableColumnDateTime.Default);

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_AnagRuoli", "ID_AnagRuolo");
			// Each index below takes its column's name and covers that single column, giving
			// separate non-unique indexes for each lookup column.
			keys.AddIndex("GUID_Anag", "GUID_Anag");
			keys.AddIndex("GUID_AnagPadre", "GUID_AnagPadre");
			keys.AddIndex("GUID_Ruolo", "GUID_Ruolo");

			TableRelationCollection relations = r.Relations;
			relations.Add("Anag_01_AnagraficaAnag_AnagRuoli", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			// GUID_AnagPadre gets an index but no relation. Only GUID_Anag and GUID_Ruolo are
			// declared as relations.
			relations.Add("Anag_AnagRuoli_Anag_AnagRuoli", "Anag_Ruoli", "GUID_Ruolo:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			
			return r;
		}

		/// <summary>
		/// Attivita
		/// </summary>
		public static TableSchema AnagAttivitaSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Activities belong to one record through the required GUID_Anag. Addresses, file
			// paths and document series below hang off them.
			TableSchema r = new TableSchema(name ?? "Anag_Attivita");
			columns = r.Columns;
			columns.AddIdentity("ID_Attivita", QueryValueType.Int);
			columns.AddGuid("GUID").IsNullable = false;
			columns.AddGuid("GUID_Anag").IsNullable = false;
			columns.AddString("Descrizione", 255);
			// The default 0 fills Cod_Attivita when an insert does not set it.
			columns.AddInt("Cod_Attivita").Default = 0;
			
			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_Attivita", "ID_Attivita");
			keys.AddUnique("IX_Anag_Attivita", "GUID");
			keys.AddIndex("GUID_Anag", "GUID_Anag");

			r.Relations.Add("Anag_01_AnagraficaAnag_Attivita", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Sezionali per tipo documento per attività
		/// </summary>
		public static TableSchema AnagAttivitasezioSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Document series are defined per activity and per document type. The number columns
			// appear to cover paper, electronic and FEPA series.
			TableSchema r = new TableSchema(name ?? "Anag_AttivitaSezio");
			columns = r.Columns;
			columns.AddIdentity("ID_AttivitaSezio", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Attivita").IsNullable = false;
			// CodTipoDocF is required and has no default, so each row names its document type.
			columns.AddInt("CodTipoDocF").IsNullable = false;
			columns.AddString("Sez_descr", 50).Comment = "<DescColumn>";
			columns.AddInt("Sez_carta");
			columns.AddInt("Sez_elett");
			columns.AddInt("Sez_fepa");
			
			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_AttivitaSezio", "ID_AttivitaSezio");

			r.Relations.Add("Anag_Attivita_Anag_AnagSezio", "Anag_Attivita", "GUID_Attivita:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Certificatori
		/// </summary>
		public static TableSchema AnagCertSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Signers are tied to a user through the required GUID_User. The incarico dates and
			// the Q/S signature flags describe the assignment.
			TableSchema r = new TableSchema(name ?? "Anag_Cert");
			columns = r.Columns;
			columns.AddIdentity("ID_Cert", QueryValueType.Int);
			columns.AddGuid("GUID").IsNullable = false;
			columns.AddGuid("GUID_User").IsNullable = false;
			columns.AddBool("Responsabile");
			// The string defaults here are empty strings, not null, so unset text reads as ""
			// rather than null.
			columns.AddString("IncaricoAziendale", 100).Default = "";
			columns.AddDateTime("InizioIncarico", TableColumnDateTime.Default);
			columns.AddDateTime("FineIncarico", TableColumnDateTime.Default);
			
			columns.AddBool("FirmaQAbile");
			columns.AddBool("FirmaSAbile");
			columns.AddString("Organizzazione", 100).Default = "";
			columns.AddString("CertQDefault", TableColumnSize.Variable, 0);
			columns.AddString("CertSDefault", TableColumnSize.Variable, 0);
			columns.AddBool("SysInfoOK");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_Cert", "ID_Cert");
			keys.AddUnique("IX_Anag_Cert", "GUID");

			// The relation targets Anag_Users, a table that no method in this class builds.
			r.Relations.Add("Anag_UsersAnag_Cert", "Anag_Users", "GUID_User:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Condizioni di pagamento
		/// </summary>
		public static TableSchema AnagCondpagamentoSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Payment terms optionally belong to a record through GUID_Anag, which has no
			// relation. Anag_AnagCP points here through GUID_CondPag.
			TableSchema r = new TableSchema(name ?? "Anag_CondPagamento");
			columns = r.Columns;
			columns.AddIdentity("IDCond", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Anag");
			columns.AddString("CodCondPagamento", 10);
			columns.AddString("CondPagamento", 255);
			columns.AddBool("Sistema");

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_CondPagamento", "IDCond");
			keys.AddUnique("IX_Anag_CondPagamento", "GUID");

			return r;
		}

		/// <summary>
		/// Indirizzi Email
		/// </summary>
		public static TableSchema AnagEmailSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// A record can have several mail addresses. PEC marks the certified ones, alongside
			// the single Email and EmailPEC columns in Anag_01_Anagrafica.
			TableSchema r = new TableSchema(name ?? "Anag_Email");
			columns = r.Columns;
			columns.AddIdentity("IDEmail", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Anag").IsNullable = false;
			columns.AddString("Email", 128);
			columns.AddString("EmailNome", 128);
			columns.AddBool("PEC");
			columns.AddString("Note", TableColumnSize.Variable, 0);

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_Email", "IDEmail");
			// The unique key on GUID is named GUID_Email.
			keys.AddUnique("GUID_Email", "GUID");

			r.Relations.Add("Anag_01_AnagraficaAnag_Email", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Indirizzi delle anagrafiche
		/// </summary>
		public static TableSchema AnagIndirizziSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// Addresses require both GUID_Anag and GUID_Attivita, so each one belongs to an
			// activity of a record. GUID_Ruolo is optional.
			TableSchema r = new TableSchema(name ?? "Anag_Indirizzi");
			columns = r.Columns;
			columns.AddIdentity("ID_Indirizzo", QueryValueType.Int);
			columns.AddGuid("GUID").IsNullable = false;
			columns.AddGuid("GUID_Anag").IsNullable = false;
			columns.AddGuid("GUID_Attivita").IsNullable = false;
			columns.AddGuid("GUID_Ruolo");
			columns.AddString("DenominazioneIndirizzo", 255);
			columns.AddString("Strada", 20).Default = "";
			columns.AddString("Via", 65).Default = "";
			columns.AddString("NumeroCivico", 10).Default = "";
			// Cap holds at most five characters here, while Anag_03_Cap.Cap holds up to twenty.
			columns.AddString("Cap", 5);
			columns.AddString("Cod_Comune", 4);
			columns.AddString("Comune", 100).Default = "";
			columns.AddString("Frazione", 50);
			columns.AddString("Note", TableColumnSize.Variable, 0).Default = "";
			columns.AddString("Tel", 20);
			columns.AddString("Cell", 20);
			columns.AddString("Fax", 20);
			columns.AddInt("CodiceFiliale");
			columns.AddString("CodiceIPA", 30);
			columns.AddString("CodiceAOO", 30);
			columns.AddInt("MatricolaINPS");
			columns.AddString("PosINAIL", 30);

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_Indirizzi", "ID_Indirizzo");
			// Here GUID gets a plain index rather than a unique key.
			keys.AddIndex("Anag_IndirizziGUID", "GUID");
			keys.AddIndex("GUID_Anag", "GUID_Anag");

			TableRelationCollection relations = r.Relations;
			// This relation to Anag_01_Anagrafica passes NoAction for both actions. The relation
			// to Anag_Attivita on the next line passes Cascade first.
			relations.Add("Anag_01_AnagraficaAnag_Indirizzi", "Anag_01_Anagrafica", "GUID_Anag:GUID", TableRelationAction.NoAction, TableRelationAction.NoAction);
			relations.Add("Anag_AttivitaAnag_Indirizzi", "Anag_Attivita", "GUID_Attivita:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}

		/// <summary>
		/// Liquidazione IVA
		/// </summary>
		public static TableSchema AnagLiquidazioneSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// VAT settlement periods are coded by the required Cod_Liq with a short description.
			// Anag_AnagraficaExt carries LiquidazioneIVA and GUID_LiqIVA for them, with no
			// declared relation.
			TableSchema r = new TableSchema(name ?? "Anag_Liquidazione");
			columns = r.Columns;
			columns.AddIdentity("ID_Liq", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddInt("Cod_Liq").IsNullable = false;
			columns.AddString("Descrizione", 30).Comment = "<DescColumn>";
			columns.AddBool("Sistema");
			TableKeyCollection keys = r.Keys;

			// The key collection is fetched before the blank line and used after it. The primary
			// key is named Anag_Liq, not PK_ plus the table name.
			keys.AddPrimary("Anag_Liq", "ID_Liq");
			keys.AddUnique("GUID", "GUID");

			return r;
		}

		/// <summary>
		/// Natura giuridica
		/// </summary>
		public static TableSchema AnagNaturagiuridicaSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			TableSchema r = new TableSchema(name ?? "Anag_NaturaGiuridica");
			columns = r.Columns;
			// The identifier is a plain required int marked <IdColumn>, not an identity, so
			// inserts must give ID_NatGiuridica explicitly.
			TableColumn idColumn = columns.AddInt("ID_NatGiuridica");
			idColumn.IsNullable = false;
			idColumn.Comment = "<IdColumn>";
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddString("NaturaGiuridica", 200).Comment = "<DescColumn>";
			columns.AddBool("SoggettiResidenti");
			columns.AddBool("Sistema");
			TableKeyCollection keys = r.Keys;

			// The primary key is on the hand-assigned ID. The GUID stays separately unique.
			keys.AddPrimary("Anag_Nat", "ID_NatGiuridica");
			keys.AddUnique("GUID", "GUID");

			return r;
		}

		/// <summary>
		/// Percorsi
		/// </summary>
		public static TableSchema AnagPercorsifileSchema(String name = null)
		{
			// Insieme delle colonne della tabella.
			TableColumnCollection columns;

			// A file path is stored per record, activity and procedure. All three GUIDs are
			// required.
			TableSchema r = new TableSchema(name ?? "Anag_PercorsiFile");
			columns = r.Columns;
			columns.AddIdentity("ID_PercorsoFile", QueryValueType.Int);
			TableColumn guidColumn = columns.AddGuid("GUID");
			guidColumn.IsNullable = false;
			guidColumn.DefaultFunction = QueryFunction.NewGuid;
			columns.AddGuid("GUID_Anag").IsNullable = false;
			columns.AddGuid("GUID_Attivita").IsNullable = false;
			columns.AddGuid("GUID_Procedura").IsNullable = false;
			// Percorso is the only text column, with a variable size.
			columns.AddString("Percorso", TableColumnSize.Variable, 0);

			TableKeyCollection keys = r.Keys;
			keys.AddPrimary("PK_Anag_PercorsiFile", "ID_PercorsoFile");
			keys.AddUnique("GUID", "GUID");

			TableRelationCollection relations = r.Relations;
			// Relations are declared for activity and procedure, both with Cascade as the first
			// action. GUID_Anag has no relation.
			relations.Add("Anag_AttivitaAnag_PercorsiFile", "Anag_Attivita", "GUID_Attivita:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);
			relations.Add("Anag_ProcedureAnag_PercorsiFile", "Anag_Procedure", "GUID_Procedura:GUID", TableRelationAction.Cascade, TableRelationAction.NoAction);

			return r;
		}
	}
}
