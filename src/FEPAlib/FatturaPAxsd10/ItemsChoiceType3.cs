namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}ItemsChoiceType3'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(IncludeInSchema=false, Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum ItemsChoiceType3
    {

        /// <summary>
        /// Corresponds to the XSD enumeration value ':Cognome'.
        /// </summary>
        [XmlEnum(":Cognome")]
        Cognome,

        /// <summary>
        /// Corresponds to the XSD enumeration value ':Denominazione'.
        /// </summary>
        [XmlEnum(":Denominazione")]
        Denominazione,

        /// <summary>
        /// Corresponds to the XSD enumeration value ':Nome'.
        /// </summary>
        [XmlEnum(":Nome")]
        Nome,
    }
}
