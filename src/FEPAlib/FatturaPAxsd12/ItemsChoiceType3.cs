namespace ValroVex.FEPAlib.FatturaPAxsd12
{
    using System.Xml.Serialization;


    /// <summary>
    /// Names the element each AnagraficaType.Items entry came from. The leading ':' is the empty
    /// namespace of the unqualified child elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", IncludeInSchema=false)]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ItemsChoiceType3 {
        
        [System.Xml.Serialization.XmlEnumAttribute(":Cognome")]
        Cognome,
        
        [System.Xml.Serialization.XmlEnumAttribute(":Denominazione")]
        Denominazione,
        
        [System.Xml.Serialization.XmlEnumAttribute(":Nome")]
        Nome,
    }
}
