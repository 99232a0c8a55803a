namespace ValroVex.FEPAlib.FatturaPAxsd121
{
    using System;
    using System.Runtime.InteropServices;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    // The invoice model of schema v1.2.1, with only the parts FatturaPA reads. Only the root element
    // is in the invoice namespace, its children are unqualified; XmlSerializer skips the elements
    // that are not declared here.

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [XmlRoot("FatturaElettronica", Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", IsNullable = false)]
    [ComVisible(false)]
    public class FatturaElettronicaType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public FatturaElettronicaHeaderType FatturaElettronicaHeader { get; set; }

        [XmlElement("FatturaElettronicaBody", Form = XmlSchemaForm.Unqualified)]
        public FatturaElettronicaBodyType[] FatturaElettronicaBody { get; set; }

        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public SignatureType Signature { get; set; }

        [XmlAttribute]
        public FormatoTrasmissioneType versione { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class FatturaElettronicaHeaderType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DatiTrasmissioneType DatiTrasmissione { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public CedentePrestatoreType CedentePrestatore { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public CessionarioCommittenteType CessionarioCommittente { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class DatiTrasmissioneType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public IdFiscaleType IdTrasmittente { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ProgressivoInvio { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public FormatoTrasmissioneType FormatoTrasmissione { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string CodiceDestinatario { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string PECDestinatario { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class IdFiscaleType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string IdPaese { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string IdCodice { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class CedentePrestatoreType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DatiAnagraficiType DatiAnagrafici { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class CessionarioCommittenteType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DatiAnagraficiType DatiAnagrafici { get; set; }
    }

    /// <summary>
    /// The part that seller and buyer share: the seller's also holds the tax regime and the
    /// register data, which are not read.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class DatiAnagraficiType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public IdFiscaleType IdFiscaleIVA { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string CodiceFiscale { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public AnagraficaType Anagrafica { get; set; }
    }

    /// <summary>
    /// Denominazione, or Nome and Cognome: Items holds the texts and ItemsElementName, at the same
    /// index, the element each came from.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class AnagraficaType
    {
        [XmlElement("Cognome", typeof(string), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("Denominazione", typeof(string), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("Nome", typeof(string), Form = XmlSchemaForm.Unqualified)]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items { get; set; }

        [XmlElement("ItemsElementName")]
        [XmlIgnore]
        public ItemsChoiceType3[] ItemsElementName { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class FatturaElettronicaBodyType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DatiGeneraliType DatiGenerali { get; set; }

        [XmlElement("Allegati", Form = XmlSchemaForm.Unqualified)]
        public AllegatiType[] Allegati { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class DatiGeneraliType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public DatiGeneraliDocumentoType DatiGeneraliDocumento { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class DatiGeneraliDocumentoType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public TipoDocumentoType TipoDocumento { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, DataType = "date")]
        public DateTime Data { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Numero { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public decimal ImportoTotaleDocumento { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [ComVisible(false)]
    public class AllegatiType
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string NomeAttachment { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string DescrizioneAttachment { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified, DataType = "base64Binary")]
        public byte[] Attachment { get; set; }
    }

    /// <summary>
    /// The XML-DSig enveloped signature: only its value is read, to tell a signed file.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class SignatureType
    {
        public SignatureValueType SignatureValue { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    [ComVisible(false)]
    public class SignatureValueType
    {
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }

    /// <summary>
    /// Used both for DatiTrasmissione/FormatoTrasmissione and for the versione attribute of the
    /// root: FPA12 for a public administration, FPR12 for private parties.
    /// </summary>
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2")]
    [Serializable]
    [ComVisible(false)]
    public enum FormatoTrasmissioneType
    {
        FPA12,
        FPR12,
    }

    /// <summary>
    /// Names the element each AnagraficaType.Items entry came from. The leading ':' is the empty
    /// namespace of the unqualified child elements.
    /// </summary>
    [XmlType(Namespace = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", IncludeInSchema = false)]
    [Serializable]
    [ComVisible(false)]
    public enum ItemsChoiceType3
    {
        [XmlEnum(":Cognome")]
        Cognome,
        [XmlEnum(":Denominazione")]
        Denominazione,
        [XmlEnum(":Nome")]
        Nome,
    }
}
