using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.w3.org/2000/09/xmldsig#}ItemsChoiceType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema=false, Namespace="http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public enum ItemsChoiceType
    {

        /// <summary>
        /// Corresponds to the XSD enumeration value '##any'.
        /// </summary>
        [XmlEnum("##any:")]
        Item,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509CRL'.
        /// </summary>
        X509CRL,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509Certificate'.
        /// </summary>
        X509Certificate,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509IssuerSerial'.
        /// </summary>
        X509IssuerSerial,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509SKI'.
        /// </summary>
        X509SKI,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509SubjectName'.
        /// </summary>
        X509SubjectName,
    }
}
