/*
 * Builds the in-memory table layouts the anagraphic manager works with and fills a per-type
 * summary from loaded data. RowsetInit gives an empty Rowset with the full anagraphic column set,
 * and StatsInit gives the three-column summary layout. StatsCompute reads a Rowset shaped like
 * RowsetInit's output and rewrites Stats from it. A list of table names, a table of street-type
 * words and two small private classes for address and locality data support the address search.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Windows.Forms;
using ValroVex.Data;

namespace ValroVex.EDM
{
    internal sealed partial class AnagManager : IDisposable, IComAnagManager
    {
        #region Rowset Super
        /// <summary>
        /// Twenty-one rows of two strings: a table name, then a second value. Only SYS_TATD has a
        /// non-empty second value, ID_TIPODOC; every other row leaves it empty.
        /// </summary>
        private static readonly string[,] s_sTables =
        {
            { "Anag_07_Nazioni", "" },
            { "Anag_06_AreeGeografiche", "" },
            { "Anag_05_Regioni", "" },
            { "Anag_04_Province", "" },
            { "Anag_02_Comuni", "" },
            { "Anag_03_Cap", "" },
            { "Anag_RuoliTipi", "" },
            { "Anag_Ruoli", "" },
            { "Anag_Liquidazione", "" },
            { "Anag_Procedure", "" },
            { "Anag_NaturaGiuridica", "" },
            { "Anag_RegimeFiscale", "" },
            { "SYS_TIPO_ARC", "" },
            { "SYS_TIPO_DOC_F", "" },
            { "SYS_TATD", "ID_TIPODOC" },
            { "SYS_TIPO_DOC_TRIB", "" },
            { "FISCO_TIPOCONT", "" },
            { "FISCO_BOLLI_TARIFFE", "" },
            { "FISCO_SEZIONALI", "" },
            { "SYS_CCT_TIPO", "" },
            { "SYS_XML_CAMPI", "" }
        };
        #endregion
        #region Rowset Detail
        /// <summary>
        /// Returns a new Rowset over a fresh, empty DataTable that holds only the column schema and
        /// no rows. Each call builds a separate instance, so callers can fill or change one without
        /// touching another. StatsCompute expects input with at least the TipoAnagrafica and
        /// Azie_Denominazione columns defined here.
        /// </summary>
        public static Rowset RowsetInit()
        {
            Rowset rowset = new Rowset(new DataTable());
            rowset.Columns.Add("ID", typeof(int));
            // Typed as the AnagTipo enum. StatsCompute reads it with AnagUndef as the fallback, so
            // a row with no type is counted under AnagUndef.
            rowset.Columns.Add("TipoAnagrafica", typeof(AnagTipo));

            // Only the three Azie_ columns get a caption here. Azie_Denominazione is also the
            // second grouping key in StatsCompute, where it becomes AnagMaster.
            rowset.Columns.Add("Azie_Denominazione", typeof(string)).Caption = "Ditta principale - Denominazione";
            rowset.Columns.Add("Azie_Cod_Fisc", typeof(string)).Caption = "Ditta principale - Cod.fiscale";
            rowset.Columns.Add("Azie_P_Iva", typeof(string)).Caption = "Ditta principale - P.IVA";
            rowset.Columns.Add("ContribuenteCodDitta", typeof(string));
            rowset.Columns.Add("CodRedditi", typeof(string));
            rowset.Columns.Add("CodPaghe", typeof(string));
            rowset.Columns.Add("CodCapti", typeof(string));
            rowset.Columns.Add("CodClifor", typeof(string));
            rowset.Columns.Add("DipMatricola", typeof(int));
            rowset.Columns.Add("DipAzienda", typeof(string));
            rowset.Columns.Add("DipFiliale", typeof(int));
            rowset.Columns.Add("CodTrasmInt", typeof(int));
            rowset.Columns.Add("IDPaese", typeof(int));
            rowset.Columns.Add("PIva", typeof(string));
            rowset.Columns.Add("CodFisc", typeof(string));
            rowset.Columns.Add("CodEstero", typeof(string));
            // Natura giuridica appears twice in this layout, as a Guid here and as an int in
            // NaturaGiuridica below. The two columns are independent, and nothing here keeps them
            // consistent.
            rowset.Columns.Add("GUID_NaturaGiuridica", typeof(Guid));
            rowset.Columns.Add("Denominazione", typeof(string));
            rowset.Columns.Add("Cognome", typeof(string));
            rowset.Columns.Add("Nome", typeof(string));
            rowset.Columns.Add("Alias", typeof(string));
            rowset.Columns.Add("FlagPF", typeof(bool));
            rowset.Columns.Add("Sesso", typeof(string));
            rowset.Columns.Add("DataNascita", typeof(DateTime));
            rowset.Columns.Add("CodComuneNascita", typeof(string));
            rowset.Columns.Add("NaturaGiuridica", typeof(int));
            rowset.Columns.Add("Ridotta", typeof(bool));
            rowset.Columns.Add("Email", typeof(string));
            rowset.Columns.Add("EmailPEC", typeof(string));
            rowset.Columns.Add("EmailPEC_1", typeof(string));
            rowset.Columns.Add("Dominio", typeof(string));
            rowset.Columns.Add("Tel", typeof(string));
            rowset.Columns.Add("Cell", typeof(string));
            rowset.Columns.Add("Fax", typeof(string));
            rowset.Columns.Add("Note", typeof(string));
            rowset.Columns.Add("Congelata", typeof(bool));
            rowset.Columns.Add("Disattivata", typeof(bool));
            rowset.Columns.Add("RegimeFiscale", typeof(int));
            rowset.Columns.Add("LiquidazioneIVA", typeof(int));
            // The Res columns use eight suffixes in a fixed order: Strada, Via, NumeroCivico, Cap,
            // CodComune, Comune, Frazione, Estero. The Leg, Fisc and Filiale groups below repeat
            // the same suffixes in the same order, so a change to one group should be made to all
            // four.
            rowset.Columns.Add("ResStrada", typeof(string));
            rowset.Columns.Add("ResVia", typeof(string));
            rowset.Columns.Add("ResNumeroCivico", typeof(string));
            rowset.Columns.Add("ResCap", typeof(string));
            rowset.Columns.Add("ResCodComune", typeof(string));
            rowset.Columns.Add("ResComune", typeof(string));
            rowset.Columns.Add("ResFrazione", typeof(string));
            rowset.Columns.Add("ResEstero", typeof(bool));
            rowset.Columns.Add("LegStrada", typeof(string));
            rowset.Columns.Add("LegVia", typeof(string));
            rowset.Columns.Add("LegNumeroCivico", typeof(string));
            rowset.Columns.Add("LegCap", typeof(string));
            rowset.Columns.Add("LegCodComune", typeof(string));
            rowset.Columns.Add("LegComune", typeof(string));
            rowset.Columns.Add("LegFrazione", typeof(string));
            rowset.Columns.Add("LegEstero", typeof(bool));
            rowset.Columns.Add("FiscStrada", typeof(string));
            rowset.Columns.Add("FiscVia", typeof(string));
            rowset.Columns.Add("FiscNumeroCivico", typeof(string));
            rowset.Columns.Add("FiscCap", typeof(string));
            rowset.Columns.Add("FiscCodComune", typeof(string));
            rowset.Columns.Add("FiscComune", typeof(string));
            rowset.Columns.Add("FiscFrazione", typeof(string));
            rowset.Columns.Add("FiscEstero", typeof(bool));
            rowset.Columns.Add("FilialeStrada", typeof(string));
            rowset.Columns.Add("FilialeVia", typeof(string));
            rowset.Columns.Add("FilialeNumeroCivico", typeof(string));
            rowset.Columns.Add("FilialeCap", typeof(string));
            rowset.Columns.Add("FilialeCodComune", typeof(string));
            rowset.Columns.Add("FilialeComune", typeof(string));
            rowset.Columns.Add("FilialeFrazione", typeof(string));
            rowset.Columns.Add("FilialeEstero", typeof(bool));
            // The Rappresentante columns do not follow the four address groups. They use Indirizzo
            // where those use Via, add Provincia and two birth-place columns, and have no
            // CodComune or Estero.
            rowset.Columns.Add("RappresentanteCodFisc", typeof(string));
            rowset.Columns.Add("RappresentanteCognome", typeof(string));
            rowset.Columns.Add("RappresentanteNome", typeof(string));
            rowset.Columns.Add("RappresentanteStrada", typeof(string));
            rowset.Columns.Add("RappresentanteIndirizzo", typeof(string));
            rowset.Columns.Add("RappresentanteNumeroCivico", typeof(string));
            rowset.Columns.Add("RappresentanteCAP", typeof(string));
            rowset.Columns.Add("RappresentanteComune", typeof(string));
            rowset.Columns.Add("RappresentanteFrazione", typeof(string));
            rowset.Columns.Add("RappresentanteProvincia", typeof(string));
            rowset.Columns.Add("RappresentanteNascitaComune", typeof(string));
            rowset.Columns.Add("RappresentanteNascitaProvincia", typeof(string));
            rowset.Columns.Add("AttivitaDescrizione", typeof(string));
            rowset.Columns.Add("CodiceFiliale", typeof(string));
            rowset.Columns.Add("DenominazioneIndirizzo", typeof(string));
            rowset.Columns.Add("Dal", typeof(DateTime));
            rowset.Columns.Add("Al", typeof(DateTime));
            rowset.Columns.Add("CodiceIPA", typeof(string)); //  Codice IPA
            rowset.Columns.Add("CodiceAOO", typeof(string));  //  Codice AOO
            rowset.Columns.Add("MatricolaINPS", typeof(string));  //  MatricolaINPS
            rowset.Columns.Add("PosINAIL", typeof(string));  //  Pos INAIL
            rowset.Columns.Add("CodCondPagamento", typeof(string));  //  Codice del pagamento preferenziale
            rowset.Columns.Add("CondPagamento", typeof(string));  //  Pagamento preferenziale
            // The int code for the contribuente sits apart from the string ContribuenteCodDitta
            // near the top of the layout.
            rowset.Columns.Add("ContribuenteCodice", typeof(int));  //  ID del Contribuente

            return rowset;
        }
        /// <summary>
        /// Rewrites Stats with one row per distinct pair of anagraphic type and Azie_Denominazione,
        /// plus the count of input rows in that pair. It groups through LINQ over rsAnag, using an
        /// anonymous type as the key, so two rows fall in the same group only when both values are
        /// equal. An empty rsAnag leaves Stats with no rows.
        /// </summary>
        private void StatsCompute(Rowset rsAnag)
        {
            // Clearing first stops counts from an earlier call from building up alongside the new
            // ones.
            Stats.Clear();
            var q = from row in rsAnag.AsEnumerable()
                group row by new
                {
                    // A missing type falls back to AnagUndef, but the master name is read with no
                    // default. Rows without a name therefore group on whatever GetValue returns
                    // for that case.
                    TipoAnagrafica = row.GetValue("TipoAnagrafica", AnagTipo.AnagUndef),
                    AnagMaster = row.GetValue("Azie_Denominazione")
                }
                into grp
                select new
                {
                    TipoAnagrafica = grp.Key.TipoAnagrafica,
                    AnagMaster = grp.Key.AnagMaster,
                    Count = grp.Count()
                };

            // Example: three input rows, two of one type with master "A" and one of the same type
            // with master "B", give two Stats rows with counts 2 and 1.
            foreach (var rec in q)
            {
                DataRow drStats = Stats.NewRow();
                drStats.SetValue("TipoAnagrafica", rec.TipoAnagrafica);
                drStats.SetValue("AnagMaster", rec.AnagMaster);
                drStats.SetValue("Count", rec.Count);
                Stats.Add(drStats);
            }
            // Update is called once, after every group row has been added.
            Stats.Update();
        }
        /// <summary>
        /// The three column names here must match the names StatsCompute writes with SetValue.
        /// AnagMaster holds the Azie_Denominazione value.
        /// </summary>
        private static Rowset StatsInit()
        {
            Rowset rowset = new Rowset(new DataTable());
            rowset.Columns.Add("TipoAnagrafica", typeof(AnagTipo));
            rowset.Columns.Add("Count", typeof(int));
            rowset.Columns.Add("AnagMaster", typeof(string));
            return rowset;
        }
        #endregion

        #region Variabili private e funzioni private per la Ricerca Indirizzo
        /// <summary>
        /// A single-element array holding a period, kept static so every use shares one instance.
        /// </summary>
        private static readonly char[] dots = { '.' };
        /// <summary>
        /// Tax code (codice fiscale) positions that omocodia may turn from digits into letters;
        /// ParseCFNascita and ParseCFOmocodia check them. They do not index STRADA_CONV.
        /// </summary>
        private static readonly int[] nReplaceIdx = { 6, 7, 9, 10, 12, 13, 14 };

        #region Tipi staici
        /// <summary>
        /// Street-type words, each tagged with its index. Some words occur twice (CORSO, LARGO,
        /// PIAZZA, PIAZZALE, STRADA, VIA, VIALE), so an index, not the word, tells the entries
        /// apart. Inserting an entry shifts every later index; nReplaceIdx is not affected, as it
        /// indexes tax codes.
        /// </summary>
        public static readonly string[] STRADA_CONV = {
            /*   0 */ "AVENIDA",
            /*   1 */ "AVENUE",
            /*   2 */ "BASTIONE",
            /*   3 */ "BASTIONI",
            /*   4 */ "BELVEDERE",
            /*   5 */ "BORGO",
            /*   6 */ "BOULEVARD",
            /*   7 */ "CORSO",
            /*   8 */ "CA'",
            /*   9 */ "CALATA",
            /*  10 */ "CALLE",
            /*  11 */ "CONTRADA",
            /*  12 */ "CORSO",
            /*  13 */ "LARGO",
            /*  14 */ "LARGO",
            /*  15 */ "LUNGO",
            /*  16 */ "LUNGARNO",
            /*  17 */ "LUNGOLAGO",
            /*  18 */ "LUNGOMARE",
            /*  19 */ "LUNGOTEVERE",
            /*  20 */ "MOLO",
            /*  21 */ "PIAZZALE",
            /*  22 */ "PIAZZA",
            /*  23 */ "PIAZZA",
            /*  24 */ "PIAZZA",
            /*  25 */ "PIAZZALE",
            /*  26 */ "PIAZZETTA",
            /*  27 */ "PRA",
            /*  28 */ "RIONE",
            /*  29 */ "RIVIERA",
            /*  30 */ "ROUTE",
            /*  31 */ "RUA",
            /*  32 */ "RUE",
            /*  33 */ "SALITA",
            /*  34 */ "SCALA",
            /*  35 */ "SCALI",
            /*  36 */ "SCALO",
            /*  37 */ "SPIAGGIA",
            /*  38 */ "STRADA",
            /*  39 */ "STRADA",
            /*  40 */ "STRADELLA",
            /*  41 */ "STRADELLO",
            /*  42 */ "STRADONE",
            /*  43 */ "STRASSE",
            /*  44 */ "STREET",
            /*  45 */ "TRAVERSA",
            /*  46 */ "VIA",
            /*  47 */ "VIALE",
            /*  48 */ "VIA",
            /*  49 */ "VIALE",
            /*  50 */ "VICOLO",
            /*  51 */ "VIOTTOLO",
        };
        #endregion

        #region Classi private
        /// <summary>
        /// A plain address holder. Its Strada, Via, NumeroCivico, Cap, Comune and Frazione fields
        /// follow the suffixes of the address column groups in RowsetInit, and IdProg and
        /// Denominazione sit alongside them. Its properties do no checking, so any value, null
        /// included, is stored as given.
        /// </summary>
        private class IndirizzoGen
        {
            public int IdProg { get; set; }
            public string Denominazione { get; set; }
            public string Strada { get; set; }
            public string Via { get; set; }
            public string NumeroCivico { get; set; }
            public string Cap { get; set; }
            public string Comune { get; set; }
            public string Frazione { get; set; }
        }
        /// <summary>
        /// A plain holder for a locality: a cadastral code, a municipality name and a hamlet name,
        /// stored without checking.
        /// </summary>
        private class LocalitaInfo
        {
            public string CodCatasto { get; set; }
            public string NomeComune { get; set; }
            public string NomeFrazione { get; set; }
        }
        #endregion
        #endregion
    }
}
