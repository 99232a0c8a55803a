namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TipoRitenutaType {
        
        /// <remarks/>
        [EnumString("RT01 - ritenuta pers. fisiche")]
        RT01,
        
        /// <remarks/>
        [EnumString("RT02 - ritenuta pers. giuridiche")]
        RT02,
    }
}
