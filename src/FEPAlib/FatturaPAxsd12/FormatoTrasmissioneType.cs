namespace ValroVex.FEPAlib.FatturaPAxsd12
{
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Used both for DatiTrasmissione/FormatoTrasmissione and for the versione attribute of the
    /// root: FPA12 for a public administration, FPR12 for private parties.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [System.SerializableAttribute()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum FormatoTrasmissioneType {
        
        [EnumString("FPA12 - fattura verso PA")]
        FPA12,
        
        [EnumString("FPR12 - fattura verso privati")]
        FPR12,
    }
}
