namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TipoCessionePrestazioneType {
        
        /// <remarks/>
        [EnumString("SC - sconto")]
        SC,
        
        /// <remarks/>
        [EnumString("PR - premio")]
        PR,
        
        /// <remarks/>
        [EnumString("AB - abbuono")]
        AB,
        
        /// <remarks/>
        [EnumString("AC - spese accessorie")]
        AC,
    }
}
