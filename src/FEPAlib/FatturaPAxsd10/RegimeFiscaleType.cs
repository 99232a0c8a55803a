namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}RegimeFiscaleType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum RegimeFiscaleType
    {
        [EnumString("RF01 - Ordinario")]
        RF01,
        [EnumString("RF02 - Contribuenti minimi (art.1, c.96-117, L. 244/07)")]
        RF02,
        [EnumString("RF03 - Nuove iniziative produttive (art.13, L. 388/00)")]
        RF03,
        [EnumString("RF04 - Agricoltura e attività connesse e pesca (artt.34 e 34-bis, DPR 633/72)")]
        RF04,
        [EnumString("RF05 - Vendita sali e tabacchi (art.74, c.1, DPR. 633/72)")]
        RF05,
        [EnumString("RF06 - Commercio fiammiferi (art.74, c.1, DPR 633/72)")]
        RF06,
        [EnumString("RF07 - Editoria (art.74, c.1, DPR 633/72)")]
        RF07,
        [EnumString("RF08 - Gestione servizi telefonia pubblica (art.74, c.1, DPR 633/72)")]
        RF08,
        [EnumString("RF09 - Rivendita documenti di trasporto pubblico e di sosta (art.74, c.1, DPR 633/72)")]
        RF09,
        [EnumString("RF10 - Intrattenimenti, giochi e altre attività di cui alla tariffa allegata al DPR 640/72 (art.74, c.6, DPR 633/72)")]
        RF10,
        [EnumString("RF11 - Agenzie viaggi e turismo (art.74-ter, DPR 633/72)")]
        RF11,
        [EnumString("RF12 - Agriturismo (art.5, c.2, L. 413/91)")]
        RF12,
        [EnumString("RF13 - Vendite a domicilio (art.25-bis, c.6, DPR 600/73)")]
        RF13,
        [EnumString("RF14 - Rivendita beni usati, oggetti d’arte, d’antiquariato o da collezione (art.36, DL 41/95)")]
        RF14,
        [EnumString("RF15 - Agenzie di vendite all’asta di oggetti d’arte, antiquariato o da collezione (art.40-bis, DL 41/95)")]
        RF15,
        [EnumString("RF16 - IVA per cassa P.A. (art.6, c.5, DPR 633/72)")]
        RF16,
        [EnumString("RF17 - IVA per cassa soggetti con vol. d’affari inferiore ad euro 200.000 (art.7, DL 185/2008)")]
        RF17,
        [EnumString("RF18 - Altro")]
        RF18,
    }
}
