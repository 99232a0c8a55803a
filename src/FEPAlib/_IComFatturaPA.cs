using System.Runtime.InteropServices;

namespace ValroVex.FEPAlib
{
    /// <summary>
    /// Interfaccia esposta per accedere alla fattura elettronica PA
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface _IComFatturaPA
    {
        /// <summary>
        /// Versione documento
        /// </summary>
        FatturaPAversione Versione { get; }

        /// <summary>
        /// File originale
        /// </summary>
        string FileCanonicalName { get; }

        /// <summary>
        /// File trasformato
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Formato di trasmissione
        /// </summary>
        string FormatoTrasmissione { get; }

        /// <summary>
        /// Ultimo errore
        /// </summary>
        string LastErr { get; }

        /// <summary>
        /// Uri del file xsl utilizzato
        /// </summary>
        string XslUri { get; }

        /// <summary>
        /// Path del file xsl
        /// </summary>
        string XslFile { get; }

        /// <summary>
        /// Namespace del file xsd
        /// </summary>
        string NamespaceXsd { get; }

        /// <summary>
        /// Estrae la definizione di style da un file xml (.xsl)
        /// </summary>
        /// <param name="sFile">file da elaborare</param>
        /// <returns><c>true</c> se ha successo, <c>false</c> se fallisce</returns>
        bool ExtractStyleDef(string sFile);

        /// <summary>
        /// Legge un file fattura elettronica PA
        /// </summary>
        /// <param name="fileXmlName">path di un file da leggere</param>
        /// <returns><c>true</c> se ha successo, <c>false</c> altrimenti</returns>
        bool ReadFile(string fileXmlName);

        /// <summary>
        /// Verifica se un determinato file xml è firimato p7m oppure no
        /// </summary>
        /// <param name="fileXmlName">path di un file da controllare</param>
        /// <returns><c>true</c> se il file è firimato p7m, <c>false</c> altrimenti</returns>
        bool IsSignedFile(string fileXmlName);

        /// <summary>
        /// Conta la quantità di fatture nel documento
        /// </summary>
        int TotDocumenti { get; }

        /// <summary>
        /// Documento in Lotto
        /// </summary>
        bool IsLottoDocumenti { get; }

        /// <summary>
        /// Tipo documento
        /// </summary>
        string TipoDocumento { get; }

        /// <summary>
        /// Numero documento (fattura)
        /// </summary>
        string Numero { get; }

        /// <summary>
        /// Data documento
        /// </summary>
        string Data { get; }

        /// <summary>
        /// Importo totale documento
        /// </summary>
        string ImportoTotaleDocumento { get; }

        /// <summary>
        /// Id Trasmittente - Id Paese
        /// </summary>
        string IdTrasmittente_IdPaese { get; }

        /// <summary>
        /// Id Trasmittente - Id Codice
        /// </summary>
        string IdTrasmittente_IdCodice { get; }

        /// <summary>
        /// Codice Destinatario
        /// </summary>
        string CodiceDestinatario { get; }

        /// <summary>
        /// Destinatario - Pec
        /// </summary>
        string PecDestinatario { get; }

        /// <summary>
        /// Progressivo di invio
        /// </summary>
        string ProgressivoInvio { get; }

        /// <summary>
        /// Denominazione Cessionario Committente
        /// </summary>
        string Denominazione_CessComm { get; }

        /// <summary>
        /// Nome Cessionario Committente
        /// </summary>
        string Nome_CessComm { get; }

        /// <summary>
        /// Cognome Cessionario Committente
        /// </summary>
        string Cognome_CessComm { get; }

        /// <summary>
        /// CodiceFiscale Cessionario Committente
        /// </summary>
        string CodiceFiscale_CessComm { get; }

        /// <summary>
        /// IdFiscaleIVA IdPaese Cessionario Committente
        /// </summary>
        string IdFiscaleIVA_IdPaese_CessComm { get; }

        /// <summary>
        /// IdFiscaleIVA IdCodice Cessionario Committente
        /// </summary>
        string IdFiscaleIVA_IdCodice_CessComm { get; }

        /// <summary>
        /// Denominazione Cedente Prestatore
        /// </summary>
        string Denominazione_CedePres { get; }

        /// <summary>
        /// Nome Cedente Prestatore
        /// </summary>
        string Nome_CedePres { get; }

        /// <summary>
        /// Cognome Cedente Prestatore
        /// </summary>
        string Cognome_CedePres { get; }

        /// <summary>
        /// CodiceFiscale Cedente Prestatore
        /// </summary>
        string CodiceFiscale_CedePres { get; }

        /// <summary>
        /// IdFiscaleIVA IdPaese Cedente Prestatore
        /// </summary>
        string IdFiscaleIVA_IdPaese_CedePres { get; }

        /// <summary>
        /// IdFiscaleIVA IdCodice Cedente Prestatore
        /// </summary>
        string IdFiscaleIVA_IdCodice_CedePres { get; }

        /// <summary>
        /// Numero Allegati
        /// </summary>
        int AllegatiNum { get; }

        /// <summary>
        /// Nome Attachment
        /// </summary>
        /// <param name="i">Indice di lavoro</param>
        /// <returns>Nome Attachment</returns>
        string AllegatoName(int i);

        /// <summary>
        /// Contenuto Attachment
        /// </summary>
        /// <param name="i">Indice di lavoro</param>
        /// <returns>Contenuto Attachment</returns>
        byte[] AllegatoContent(int i);

        /// <summary>
        /// Estrae le definizioni per costruire il foglio stile
        /// </summary>
        /// <param name="sFile">path dell'xml nel quale sono contenuti gli stili</param>
        /// <param name="sStyleName">nome univoco dello stile, per distinguerlo dagli altri</param>
        /// <returns><c>true</c> me ha successo, <c>false</c> se fallisce</returns>
        bool ExtractStyle(string sFile, string sStyleName);
    }
}
