namespace ValroVex.DigiDoc
{
    /// <summary>
    /// The invoice fields that PdfTextEngine.GetResult finds in a PDF.
    /// </summary>
    internal class PdfTextEngineResult
    {
        public PdfTextEngineResultDocumento Documento;
        public PdfTextEngineResultMittente Mittente;
        public PdfTextEngineResultDestinatario Destinatario;
        public PdfTextEngineResultTotali Totali;
    }

    internal class PdfTextEngineResultDocumento
    {
        public Value Tipo;
        public Value Anno;
        public Value Data;
        public Value Numero;
        public Value Serie;
    }

    internal class PdfTextEngineResultMittente
    {
        public Value Partita_Iva;
        public Value Codice_Fiscale;
    }

    internal class PdfTextEngineResultDestinatario
    {
        public Value Partita_Iva;
        public Value Codice_Fiscale;
    }

    /// <summary>
    /// Totale_Da_Pagare, Omaggi, Abbuono and Acconto stay null when the PDF has none.
    /// </summary>
    internal class PdfTextEngineResultTotali
    {
        public Value Imponibile;
        public Value Imposta;
        public Value Totale;
        public Value Totale_Da_Pagare;
        public Value Omaggi;
        public Value Abbuono;
        public Value Acconto;
    }

    /// <summary>
    /// A text found in the PDF with its 1-based page and its box in page units (Y grows upward).
    /// </summary>
    internal class Value
    {
        public string Text;
        public int Page;
        public float Top;
        public float Left;
        public float Bottom;
        public float Right;
    }
}
