using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}SoggettoEmittenteType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum SoggettoEmittenteType
    {

        /// <summary>
        /// Corresponds to the XSD enumeration value 'CC'.
        /// </summary>
        [EnumString("CC - cessionario / committente")]
        CC,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'TZ'.
        /// </summary>
        [EnumString("TZ - terzo")]
        TZ,
    }
}
