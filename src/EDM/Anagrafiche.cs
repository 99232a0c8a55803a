using System;
using System.Xml.Serialization;

namespace ValroVex.EDM
{
    /// <summary>
    /// Radice del file XML delle anagrafiche MMIT letto da AnagManager.AnagImportXml.
    /// </summary>
    [XmlRoot("Anagrafiche")]
    public sealed class Anagrafiche
    {
        Anagrafica[] m_anagrafica = new Anagrafica[0];

        /// <summary>
        /// Never null: a file with no records gives an empty array.
        /// </summary>
        [XmlElement("Anagrafica")]
        public Anagrafica[] Anagrafica
        {
            get { return m_anagrafica; }
            set { m_anagrafica = value ?? new Anagrafica[0]; }
        }
    }

    /// <summary>
    /// Un'anagrafica del file MMIT. Gli elementi assenti restano stringhe vuote, perché
    /// AnagReadMMIT ne legge la lunghezza senza controllarli.
    /// </summary>
    public sealed class Anagrafica
    {
        public string Tipo_Anagrafica = "";
        public string Codice = "";
        public string Cod_R = "";
        public string Cod_P = "";
        public string Denominazione = "";
        public string Alias = "";
        public string Cognome = "";
        public string Nome = "";
        public string Sesso = "";
        public string Data_Nascita = "";
        public string Codice_Fiscale = "";
        public string Partita_iva = "";
        public string ID_Paese = "";
        public string Natura_Giuridica = "";
        public string Email = "";
        public string Pec = "";
        public string Tel = "";
        public string Cell = "";
        public string Fax = "";
        public string Codice_Filiale = "";
        public string Filiale = "";
        public string Codice_IPA = "";
        public string Codice_AOO = "";
        public string Matricola_INPS = "";
        public string Pos_INAIL = "";
        public string CodCondPagamento = "";
        public string CondPagamento = "";
        public string Azie_Denominazione = "";
        public string Azie_Cod_Fisc = "";
        public string Azie_P_Iva = "";

        Indirizzo[] m_indirizzo = new Indirizzo[0];

        /// <summary>
        /// Never null: a record with no addresses gives an empty array.
        /// </summary>
        [XmlElement("Indirizzo")]
        public Indirizzo[] Indirizzo
        {
            get { return m_indirizzo; }
            set { m_indirizzo = value ?? new Indirizzo[0]; }
        }
    }

    /// <summary>
    /// Un indirizzo di un'anagrafica MMIT; tipo vale "residenza", "sede_legale",
    /// "domicilio_fiscale" o il nome di un altro indirizzo.
    /// </summary>
    public sealed class Indirizzo
    {
        [XmlAttribute]
        public string tipo = "";
        public string Via = "";
        public string Numero_Civico = "";
        public string Cap = "";
        public string Comune = "";
        public string Frazione = "";
    }
}
