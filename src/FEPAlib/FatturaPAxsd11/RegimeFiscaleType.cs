namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum RegimeFiscaleType {
        
        /// <remarks/>
        [EnumString("RF01 - Ordinario")]
        RF01,
        
        /// <remarks/>
        [EnumString("RF02 - Contribuenti minimi (art.1, c.96-117, L. 244/07)")]
        RF02,
        
        /// <remarks/>
        [EnumString("RF03 - Nuove iniziative produttive (art.13, L. 388/00)")]
        RF03,
        
        /// <remarks/>
        [EnumString("RF04 - Agricoltura e attività connesse e pesca (artt.34 e 34-bis, DPR 633/72)")]
        RF04,
        
        /// <remarks/>
        [EnumString("RF05 - Vendita sali e tabacchi (art.74, c.1, DPR. 633/72)")]
        RF05,
        
        /// <remarks/>
        [EnumString("RF06 - Commercio fiammiferi (art.74, c.1, DPR 633/72)")]
        RF06,
        
        /// <remarks/>
        [EnumString("RF07 - Editoria (art.74, c.1, DPR 633/72)")]
        RF07,
        
        /// <remarks/>
        [EnumString("RF08 - Gestione servizi telefonia pubblica (art.74, c.1, DPR 633/72)")]
        RF08,
        
        /// <remarks/>
        [EnumString("RF09 - Rivendita documenti di trasporto pubblico e di sosta (art.74, c.1, DPR 633/72)")]
        RF09,
        
        /// <remarks/>
        [EnumString("RF10 - Intrattenimenti, giochi e altre attività di cui alla tariffa allegata al DPR 640/72 (art.74, c.6, DPR 633/72)")]
        RF10,
        
        /// <remarks/>
        [EnumString("RF11 - Agenzie viaggi e turismo (art.74-ter, DPR 633/72)")]
        RF11,
        
        /// <remarks/>
        [EnumString("RF12 - Agriturismo (art.5, c.2, L. 413/91)")]
        RF12,
        
        /// <remarks/>
        [EnumString("RF13 - Vendite a domicilio (art.25-bis, c.6, DPR 600/73)")]
        RF13,
        
        /// <remarks/>
        [EnumString("RF14 - Rivendita beni usati, oggetti d’arte, d’antiquariato o da collezione (art.36, DL 41/95)")]
        RF14,
        
        /// <remarks/>
        [EnumString("RF15 - Agenzie di vendite all’asta di oggetti d’arte, antiquariato o da collezione (art.40-bis, DL 41/95)")]
        RF15,
        
        /// <remarks/>
        [EnumString("RF16 - IVA per cassa P.A. (art.6, c.5, DPR 633/72)")]
        RF16,
        
        /// <remarks/>
        [EnumString("RF17 - IVA per cassa (art. 32-bis, D.L. 83/2012)")]
        RF17,
        
        /// <remarks/>
        [EnumString("RF18 - Altro")]
        RF18,
        
        /// <remarks/>
        [EnumString("RF19 - Regime forfettario (art.1, c.54-89, L. 190/2014)")]
        RF19,
    }
}
