namespace ValroVex.FEPAlib.FatturaPAxsd11
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum CondizioniPagamentoType {

        /// <remarks/>
        [EnumString("TP01 - pagamento a rate")]
        TP01,

        /// <remarks/>
        [EnumString("TP02 - pagamento completo")]
        TP02,

        /// <remarks/>
        [EnumString("TP03 - anticipo")]
        TP03,
    }
}
