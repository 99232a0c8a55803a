namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}Art73Type'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum Art73Type
    {
        [EnumString("SI")]
        SI,
    }
}
