namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum SoggettoEmittenteType {
        
        /// <remarks/>
        [EnumString("CC - cessionario / committente")]
        CC,
        
        /// <remarks/>
        [EnumString("TZ - terzo")]
        TZ,
    }
}
