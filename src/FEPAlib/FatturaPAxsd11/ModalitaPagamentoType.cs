namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ModalitaPagamentoType {
        
        /// <remarks/>
        [EnumString("MP01 - contanti")]
        MP01,
        
        /// <remarks/>
        [EnumString("MP02 - assegno")]
        MP02,
        
        /// <remarks/>
        [EnumString("MP03 - assegno circolare")]
        MP03,
        
        /// <remarks/>
        [EnumString("MP04 - contanti presso Tesoreria")]
        MP04,
        
        /// <remarks/>
        [EnumString("MP05 - bonifico")]
        MP05,
        
        /// <remarks/>
        [EnumString("MP06 - vaglia cambiario")]
        MP06,
        
        /// <remarks/>
        [EnumString("MP07 - bollettino bancario")]
        MP07,
        
        /// <remarks/>
        [EnumString("MP08 - carta di pagamento")]
        MP08,
        
        /// <remarks/>
        [EnumString("MP09 - RID")]
        MP09,
        
        /// <remarks/>
        [EnumString("MP10 - RID utenze")]
        MP10,
        
        /// <remarks/>
        [EnumString("MP11 - RID veloce")]
        MP11,
        
        /// <remarks/>
        [EnumString("MP12 - RIBA")]
        MP12,
        
        /// <remarks/>
        [EnumString("MP13 - MAV")]
        MP13,
        
        /// <remarks/>
        [EnumString("MP14 - quietanza erario")]
        MP14,
        
        /// <remarks/>
        [EnumString("MP15 - giroconto su conti di contabilità speciale")]
        MP15,
        
        /// <remarks/>
        [EnumString("MP16 - domiciliazione bancaria")]
        MP16,
        
        /// <remarks/>
        [EnumString("MP17 - domiciliazione postale")]
        MP17,
        
        /// <remarks/>
        [EnumString("MP18 - bollettino di c/c postale")]
        MP18,
        
        /// <remarks/>
        [EnumString("MP19 - SEPA Direct Debit")]
        MP19,
        
        /// <remarks/>
        [EnumString("MP20 - SEPA Direct Debit CORE")]
        MP20,
        
        /// <remarks/>
        [EnumString("MP21 - SEPA Direct Debit B2B")]
        MP21,
    }
}
