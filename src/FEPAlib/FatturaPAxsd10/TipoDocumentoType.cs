namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}TipoDocumentoType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum TipoDocumentoType
    {
        [EnumString("TD01 - fattura")]
        TD01,
        [EnumString("TD02 - acconto/anticipo su fattura")]
        TD02,
        [EnumString("TD03 - acconto/anticipo su parcella")]
        TD03,
        [EnumString("TD04 - nota di credito")]
        TD04,
        [EnumString("TD05 - nota di debito")]
        TD05,
        [EnumString("TD06 - parcella")]
        TD06,
    }
}
