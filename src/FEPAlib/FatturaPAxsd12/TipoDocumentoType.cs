namespace ValroVex.FEPAlib.FatturaPAxsd12
{
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Only the v1.2 codes: a v1.2.1 code such as TD16 fails here, so ReadFile goes on to the
    /// v1.2.1 model.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TipoDocumentoType {
        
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
