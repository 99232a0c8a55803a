using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}SocioUnicoType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum SocioUnicoType
    {

        /// <summary>
        /// Corresponds to the XSD enumeration value 'SU'.
        /// </summary>
        [EnumString("SU - socio unico")]
        SU,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'SM'.
        /// </summary>
        [EnumString("SM - più soci")]
        SM,
    }
}
