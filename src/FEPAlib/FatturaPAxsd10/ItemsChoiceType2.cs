using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.w3.org/2000/09/xmldsig#}ItemsChoiceType2'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema=false, Namespace="http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public enum ItemsChoiceType2
    {

        /// <summary>
        /// Corresponds to the XSD enumeration value '##any'.
        /// </summary>
        [XmlEnum("##any:")]
        Item,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'KeyName'.
        /// </summary>
        KeyName,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'KeyValue'.
        /// </summary>
        KeyValue,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'MgmtData'.
        /// </summary>
        MgmtData,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'PGPData'.
        /// </summary>
        PGPData,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'RetrievalMethod'.
        /// </summary>
        RetrievalMethod,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'SPKIData'.
        /// </summary>
        SPKIData,

        /// <summary>
        /// Corresponds to the XSD enumeration value 'X509Data'.
        /// </summary>
        X509Data,
    }
}
