namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}NaturaType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum NaturaType
    {
        [EnumString("N1 - escluse ex art. 15")]
        N1,
        [EnumString("N2 - non soggette")]
        N2,
        [EnumString("N3 - non imponibili")]
        N3,
        [EnumString("N4 - esenti")]
        N4,
        [EnumString("N5 - regime del margine")]
        N5,
    }
}
