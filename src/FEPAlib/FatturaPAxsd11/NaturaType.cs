namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum NaturaType {
        
        /// <remarks/>
        [EnumString("N1 - escluse ex art. 15")]
        N1,
        
        /// <remarks/>
        [EnumString("N2 - non soggette")]
        N2,
        
        /// <remarks/>
        [EnumString("N3 - non imponibili")]
        N3,
        
        /// <remarks/>
        [EnumString("N4 - esenti")]
        N4,
        
        /// <remarks/>
        [EnumString("N5 - regime del margine")]
        N5,
        
        /// <remarks/>
        [EnumString("N6 - inversione contabile (reverse charge)")]
        N6,
    }
}
