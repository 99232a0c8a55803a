using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Tabella contenente gli indirizzi degli anagrafici,
    /// per un anagrafico possono essere definiti piu' indirizzi
    /// </summary>
    public sealed class AnagIndirizziRecord : EDMRecord<AnagIndirizzi, AnagIndirizziRecord>
    {
        public AnagIndirizziRecord()
        {
        }

        /// <summary>
        /// Identificativo indirizzo
        /// </summary>
        public int ID_Indirizzo
        {
            // Only the ID read falls back to -1 when the column has no value; the other getters
            // cast GetValue and fall back to the type default (0, null, Guid.Empty).
            get { return GetValue<int>(_ID_Indirizzo_, -1); }
        }
        public const string _ID_Indirizzo_ = "ID_Indirizzo";

        /// <summary>
        /// Identificativo univoco globale
        /// </summary>
        public Guid GUID
        {
            // No setter: the global identifier is only read through this record.
            get { return (Guid)GetValue(_GUID_); }
        }
        public const string _GUID_ = "GUID";

        /// <summary>
        /// Identificativo univoco globale dell'anagrafica
        /// </summary>
        public Guid GUID_Anag
        {
            // GUID_Anag, GUID_Attivita and GUID_Ruolo are stored as separate columns, so one party
            // can hold several addresses, each tagged by activity and role.
            get { return (Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        public const string _GUID_Anag_ = "GUID_Anag";

        /// <summary>
        /// Identificativo univoco globale dell'attivita'
        /// </summary>
        public Guid GUID_Attivita
        {
            get { return (Guid)GetValue(_GUID_Attivita_); }
            set { SetValue(_GUID_Attivita_, value); }
        }
        public const string _GUID_Attivita_ = "GUID_Attivita";

        /// <summary>
        /// Identificativo univoco globale del ruolo
        /// </summary>
        public Guid GUID_Ruolo
        {
            get { return (Guid)GetValue(_GUID_Ruolo_); }
            set { SetValue(_GUID_Ruolo_, value); }
        }
        public const string _GUID_Ruolo_ = "GUID_Ruolo";
        
        /// <summary>
        /// Denominazione dell'indirizzo
        /// </summary>
        public string DenominazioneIndirizzo
        {
            get { return (string)GetValue(_DenominazioneIndirizzo_); }
            set { SetValue(_DenominazioneIndirizzo_, value); }
        }
        public const string _DenominazioneIndirizzo_ = "DenominazioneIndirizzo";

        /// <summary>
        /// Indirizzo: via/piazza
        /// </summary>
        public string Strada
        {
            get { return (string)GetValue(_Strada_); }
            set { SetValue(_Strada_, value); }
        }
        public const string _Strada_ = "Strada";

        /// <summary>
        /// Indirizzo: Nome stradale
        /// </summary>
        public string Via
        {
            get { return (string)GetValue(_Via_); }
            set { SetValue(_Via_, value); }
        }
        public const string _Via_ = "Via";

        /// <summary>
        /// Indirizzo: numer civico
        /// </summary>
        public string NumeroCivico
        {
            get { return (string)GetValue(_NumeroCivico_); }
            set { SetValue(_NumeroCivico_, value); }
        }
        public const string _NumeroCivico_ = "NumeroCivico";

        /// <summary>
        /// Indirizzo: CAP
        /// </summary>
        public string Cap
        {
            get { return (string)GetValue(_Cap_); }
            set { SetValue(_Cap_, value); }
        }
        public const string _Cap_ = "Cap";

        /// <summary>
        /// Codice comune catastale
        /// </summary>
        public string Cod_Comune
        {
            // Provincia is looked up by this land-registry code and caches its result, so changing
            // Cod_Comune after Provincia has been read leaves the old province in place.
            get { return (string)GetValue(_Cod_Comune_); }
            set { SetValue(_Cod_Comune_, value); }
        }
        public const string _Cod_Comune_ = "Cod_Comune";

        /// <summary>
        /// Indirizzo: Comune
        /// </summary>
        public string Comune
        {
            get { return (string)GetValue(_Comune_); }
            set { SetValue(_Comune_, value); }
        }
        public const string _Comune_ = "Comune";

        /// <summary>
        /// Indirizzo: Frazione
        /// </summary>
        public string Frazione
        {
            get { return (string)GetValue(_Frazione_); }
            set { SetValue(_Frazione_, value); }
        }
        public const string _Frazione_ = "Frazione";

        /// <summary>
        /// Note indirizzo
        /// </summary>
        public string Note
        {
            get { return (string)GetValue(_Note_); }
            set { SetValue(_Note_, value); }
        }
        public const string _Note_ = "Note";

        /// <summary>
        /// Telefono
        /// </summary>
        public string Tel
        {
            get { return (string)GetValue(_Tel_); }
            set { SetValue(_Tel_, value); }
        }
        public const string _Tel_ = "Tel";

        /// <summary>
        /// Cellulare
        /// </summary>
        public string Cell
        {
            get { return (string)GetValue(_Cell_); }
            set { SetValue(_Cell_, value); }
        }
        public const string _Cell_ = "Cell";

        /// <summary>
        /// Fax
        /// </summary>
        public string Fax
        {
            get { return (string)GetValue(_Fax_); }
            set { SetValue(_Fax_, value); }
        }
        public const string _Fax_ = "Fax";

        /// <summary>
        /// Codice ufficio per aziende dello stato
        /// </summary>
        public int CodiceFiliale
        {
            // Cast to int through Any, so a missing value reads as 0 here instead of throwing;
            // MatricolaINPS behaves the same way.
            get { return (int)GetValue(_CodiceFiliale_); }
            set { SetValue(_CodiceFiliale_, value); }
        }
        public const string _CodiceFiliale_ = "CodiceFiliale";

        /// <summary>
        /// Codice IPA per aziende di stato
        /// </summary>
        public string CodiceIPA
        {
            get { return (string)GetValue(_CodiceIPA_); }
            set { SetValue(_CodiceIPA_, value); }
        }
        public const string _CodiceIPA_ = "CodiceIPA";

        /// <summary>
        /// Codice AOO per aziende dello stato
        /// </summary>
        public string CodiceAOO
        {
            get { return (string)GetValue(_CodiceAOO_); }
            set { SetValue(_CodiceAOO_, value); }
        }
        public const string _CodiceAOO_ = "CodiceAOO";

        /// <summary>
        /// Matricola INPS
        /// </summary>
        public int MatricolaINPS
        {
            get { return (int)GetValue(_MatricolaINPS_); }
            set { SetValue(_MatricolaINPS_, value); }
        }
        public const string _MatricolaINPS_ = "MatricolaINPS";

        /// <summary>
        /// POSIZIONE INAIL
        /// </summary>
        public string PosINAIL
        {
            get { return (string)GetValue(_PosINAIL_); }
            set { SetValue(_PosINAIL_, value); }
        }
        public const string _PosINAIL_ = "PosINAIL";

        /// <summary>
        /// Cache for Provincia, filled on first read; null means not yet looked up.
        /// </summary>
        private Anag04ProvinceRecord m_provincia;

        /// <summary>
        /// Indirizzo formattato
        /// </summary>
        public string Indirizzo
        {
            get
            {
                // Strada and NumeroCivico are null when blank, so they add no stray space; Via
                // falls back to "" and is always present. Example: Strada "Via", Via "Roma",
                // NumeroCivico "12" gives "Via Roma 12"; with no NumeroCivico it gives "Via Roma".
                string strada = Strada.ValidTrimmedString(null);
                string via = Via.ValidTrimmedString("");
                string cc = NumeroCivico.ValidTrimmedString(null);
                return ((strada == null) ? "" : strada + " ") +
                        via +
                        ((cc == null) ? "" : " " + cc);
            }
        }

        /// <summary>
        /// Localita della residenza
        /// </summary>
        public string Localita
        {
            get
            {
                // With no Frazione the result is just the town; otherwise "Frazione di Comune",
                // e.g. "Pila di Gressan".
                string frazione = Frazione.ValidTrimmedString(null);
                string comune = Comune.ValidTrimmedString("");
                return (frazione == null) ? comune : frazione + " di " + comune;
            }
        }

        /// <summary>
        /// Province of the town whose land-registry code equals Cod_Comune, found by joining towns
        /// to provinces. The lookup runs once per record instance and the result is kept even when
        /// empty.
        /// </summary>
        public Anag04ProvinceRecord Provincia
        {
            get
            {
                // Returns the cached result, so later changes to Cod_Comune are not reflected.
                if (m_provincia != null)
                    return m_provincia;
                // Debug tracing for the lookup is scoped to the query; both usings dispose of
                // their objects when the block ends.
                using (Fault.ActionDebug(SeverityLevel.Information))
                using (Anag04Province province = new Anag04Province(Config))
                {
                    // Names are built through Query.FormatName so they are quoted for the
                    // database; the aliases p and c are used in the ON clause and in the filter
                    // column.
                    string tbl_p = Query.FormatName("Anag_04_Province");
                    string p_guid = Query.FormatName(_GUID_);
                    string tbl_c = Query.FormatName("Anag_02_Comuni");
                    string c_provguid = Query.FormatName("GUID_Provincia");
                    province.Source =
                        tbl_p + " AS p" +
                        " INNER JOIN " + tbl_c + " AS c" +
                        " ON p." + p_guid + " = c." + c_provguid;
                    // The code is passed as a condition value, not spliced into the SQL text. The
                    // filter column "c.Cod_Catasto" is written raw because it already carries the
                    // alias.
                    province.Filter = new QueryCondition()
                     .SetColumn("c.Cod_Catasto", QueryOperator.Equal, Cod_Comune);
                    // Copy() detaches the row from the recordset that the using block disposes.
                    // When no row is found, an empty record is cached instead of null, so callers
                    // never get null and the lookup is not repeated.
                    return m_provincia = (province.Open() && !province.IsEmpty) ?
                        // seleziona la provincia del comune
                        province[0].Copy() :
                        // raramente potrebbe succedere che la lista delle province non e' aggiornata
                        // e quindi restituisce una provincia inesistente,
                        // in questo caso restituisce una provincia nulla
                        new Anag04ProvinceRecord();
                }
            }
        }
    }
}
