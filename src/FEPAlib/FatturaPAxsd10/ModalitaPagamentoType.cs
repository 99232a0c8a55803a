namespace ValroVex.FEPAlib.FatturaPAxsd10
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// This representation type represents the XSD schema type '{http://www.fatturapa.gov.it/sdi/fatturapa/v1.0}ModalitaPagamentoType'.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(Namespace="http://www.fatturapa.gov.it/sdi/fatturapa/v1.0")]
    [ComVisible(false)]
    public enum ModalitaPagamentoType
    {
        [EnumString("MP01 - contanti")]
        MP01,
        [EnumString("MP02 - assegno")]
        MP02,
        [EnumString("MP03 - assegno circolare")]
        MP03,
        [EnumString("MP04 - contanti presso Tesoreria")]
        MP04,
        [EnumString("MP05 - bonifico")]
        MP05,
        [EnumString("MP06 - vaglia cambiario")]
        MP06,
        [EnumString("MP07 - bollettino bancario")]
        MP07,
        [EnumString("MP08 - carta di credito")]
        MP08,
        [EnumString("MP09 - RID")]
        MP09,
        [EnumString("MP10 - RID utenze")]
        MP10,
        [EnumString("MP11 - RID veloce")]
        MP11,
        [EnumString("MP12 - RIBA")]
        MP12,
        [EnumString("MP13 - MAV")]
        MP13,
        [EnumString("MP14 - quietanza erario")]
        MP14,
        [EnumString("MP15 - giroconto su conti di contabilità speciale")]
        MP15,
        [EnumString("MP16 - domiciliazione bancaria")]
        MP16,
        [EnumString("MP17 - domiciliazione postale")]
        MP17,
    }
}
