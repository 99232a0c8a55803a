namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TipoDocumentoType {
        
        /// <remarks/>
        [EnumString("TD01 - fattura")]
        TD01,
        
        /// <remarks/>
        [EnumString("TD02 - acconto/anticipo su fattura")]
        TD02,
        
        /// <remarks/>
        [EnumString("TD03 - acconto/anticipo su parcella")]
        TD03,
        
        /// <remarks/>
        [EnumString("TD04 - nota di credito")]
        TD04,
        
        /// <remarks/>
        [EnumString("TD05 - nota di debito")]
        TD05,
        
        /// <remarks/>
        [EnumString("TD06 - parcella")]
        TD06,
    }
}
