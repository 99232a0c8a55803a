namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}CondizioniPagamentoType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum CondizioniPagamentoType
    {
        [EnumString("TP01 - pagamento a rate")]
        TP01,
        [EnumString("TP02 - pagamento completo")]
        TP02,
        [EnumString("TP03 - anticipo")]
        TP03,
    }
}
