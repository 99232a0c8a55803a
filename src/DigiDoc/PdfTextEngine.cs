/*
 * Extracts positioned words from a PDF, classifies them with regular expressions, links each word
 * to its neighbours on the page, and then reads invoice fields out of that word graph: document
 * type, date, number, totals, and the VAT numbers and tax codes of sender and recipient. A caller
 * first runs one of the LoadPdf overloads, which fill the shared _pdfText, _tokens and
 * _pdfTextDocument fields. GetResult then needs _pdfTextDocument to be set and dispatches on the
 * engine type fixed in the constructor. For invoices, WordsAnalize first links and types the
 * words, merging runs of nearby words into single labelled words. GetInvoiceResult then looks
 * through the typed words for values whose left or upper neighbours match a label pattern. Each
 * value found keeps its text together with the page and rectangle of the word it came from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// Holds one loaded document at a time; each call to LoadPdf replaces the extractor, the token
    /// table and the word model of the previous load.
    /// </summary>
    internal class PdfTextEngine
    {
        /// <summary>
        /// Selects which extraction GetResult and SetWordType run; it is set only in a constructor
        /// and cannot change afterwards.
        /// </summary>
        private readonly PdfTextEngineType _pdfTextEngineType = PdfTextEngineType.Undefined;
        /// <summary>
        /// Word-level model of the loaded PDF, built from _tokens; it is null until a load
        /// completes, and each load resets it to null first, so after a failed load GetResult
        /// throws instead of reading an older document.
        /// </summary>
        private PdfTextDocument _pdfTextDocument;
        /// <summary>
        /// Raw token table returned by TextExtract, from which ToPdfTextDocument builds the word
        /// model.
        /// </summary>
        private DataTable _tokens;
        /// <summary>
        /// Extractor that produced the current document; WriteDebugPdf reuses it to draw the word
        /// areas of that same document.
        /// </summary>
        private PdfText _pdfText;

        /// <summary>
        /// An engine built this way has no extraction type, so GetResult throws after loading; only
        /// WriteDebugPdf is usable with it.
        /// </summary>
        public PdfTextEngine()
        {
            _pdfTextEngineType = PdfTextEngineType.Undefined;
        }

        /// <summary>
        /// Passing an explicit type decides which extraction GetResult runs; by C# overload rules,
        /// a call with no argument binds to the parameterless constructor and yields Undefined.
        /// </summary>
        public PdfTextEngine(PdfTextEngineType pdfTextEngineType = PdfTextEngineType.Invoice)
        {
            _pdfTextEngineType = pdfTextEngineType;
        }

        /// <summary>
        /// Builds the word model from in-memory PDF bytes in two steps: TextExtract turns the bytes
        /// into a token table, then ToPdfTextDocument groups the tokens into pages and words. Any
        /// exception raised inside is handed to Fault.Catch instead of being rethrown by this
        /// method.
        /// </summary>
        public void LoadPdf(byte[] fileBytes)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // Cleared before extraction so that an exception in either step leaves no
                    // document from an earlier load behind.
                    _pdfTextDocument = null;
                    // A fresh extractor per load carries no state from a previous file into this
                    // one.
                    _pdfText = new PdfText();
                    _tokens = _pdfText.TextExtract(fileBytes);
                    // Assigned only after both steps have returned, so a half-built document is
                    // never stored.
                    _pdfTextDocument = _pdfText.ToPdfTextDocument(_tokens);
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Same two-step sequence and error handling as the byte overload, but TextExtract reads
        /// the PDF from the given file path.
        /// </summary>
        public void LoadPdf(string fileName)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    _pdfTextDocument = null;
                    _pdfText = new PdfText();
                    _tokens = _pdfText.TextExtract(fileName);
                    _pdfTextDocument = _pdfText.ToPdfTextDocument(_tokens);
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Needs a completed load; Invoice is the only type with an extraction, Undefined throws,
        /// and any other enum value reaches the final null return.
        /// </summary>
        public PdfTextEngineResult GetResult()
        {
            if (_pdfTextDocument == null)
                throw new PdfTextEngineException("Invalid document.");

            switch (_pdfTextEngineType)
            {
                case PdfTextEngineType.Invoice:
                    return GetInvoiceResult();
                case PdfTextEngineType.Undefined:
                    throw new PdfTextEngineException("Engine type not defined.");
            }
            return null;
        }

        /// <summary>
        /// Fills a result section by section. Each section filters the typed words by type and page
        /// zone, orders them in reading order, and accepts a candidate whose neighbours match a
        /// label regex. For dates, numbers and the grand total, a looser local regex is tried in a
        /// second pass when the first pass found nothing. The method first runs WordsAnalize, which
        /// rewrites the shared document's words in place: it merges, removes and renumbers them.
        /// </summary>
        private PdfTextEngineResult GetInvoiceResult()
        {
            // Every field except the lazily created totals starts as an empty Value with page and
            // rectangle zero, so later code can test Text.Length without null checks; empty text
            // means not found.
            var result = new PdfTextEngineResult();
            result.Documento = new PdfTextEngineResultDocumento();
            result.Documento.Tipo = ValueNew();
            result.Documento.Anno = ValueNew();
            result.Documento.Data = ValueNew();
            result.Documento.Numero = ValueNew();
            result.Documento.Serie = ValueNew();
            result.Mittente = new PdfTextEngineResultMittente();
            result.Mittente.Partita_Iva = ValueNew();
            result.Mittente.Codice_Fiscale = ValueNew();
            result.Destinatario = new PdfTextEngineResultDestinatario();
            result.Destinatario.Partita_Iva = ValueNew();
            result.Destinatario.Codice_Fiscale = ValueNew();
            result.Totali = new PdfTextEngineResultTotali();
            result.Totali.Imponibile = ValueNew();
            result.Totali.Imposta = ValueNew();
            result.Totali.Totale = ValueNew();
            // Compiled, case-insensitive options shared by the local fallback label patterns built
            // further down.
            var regexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase;
            var counter = 0;
            // Word types, IsDocType flags, merged labels and the WordToLeft/Top/Right links must
            // all be in place before the searches below, which read nothing else.
            WordsAnalize(_pdfTextDocument, PdfTextEngineType.Invoice);
            // Reused for each section's candidate list; each section reassigns it from the
            // document's words.
            List<PdfTextWord> words;
            //Type Doc
            words = _pdfTextDocument.Words
                        .Where(w => w.IsDocType == true && (w.ZoneTop || w.ZoneMiddle))
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            // Candidates are words flagged as document-type text in the top or middle zone, in
            // page, row and word order; with none, Tipo keeps its empty text.
            if (!words.Any())
            {
                result.Documento.Tipo.Text = "";
            }
            // Only the first candidate is used: its text is extended with up to two right-hand
            // neighbours, normalised when a known pattern matches, stored, and then the loop
            // breaks.
            var docType = "";
            foreach (var word in words)
            {
                docType = word.Text;
                if (word.WordToRight != null)
                {
                    if (word.WordToRight.IsDocType)
                    {
                        docType += " " + word.WordToRight.Text;
                    }
                    // Given words A, B, C in a row where C is flagged: if B is not flagged it is
                    // added here so the phrase reads 'A B C'; if B is flagged it was already added
                    // above and is not repeated.
                    if (word.WordToRight.WordToRight != null && word.WordToRight.WordToRight.IsDocType)
                    {
                        if (!word.WordToRight.IsDocType)
                            docType += " " + word.WordToRight.Text;
                        docType += " " + word.WordToRight.WordToRight.Text;
                    }
                }
                // Three known kinds are rewritten to fixed Italian labels; any other phrase is
                // kept as built and only upper-cased.
                if (PdfTextRexType.Doc_Fattura.Matches(docType).Count > 0)
                {
                    docType = "FATTURA";
                }
                else if (PdfTextRexType.Doc_Nota_Cred.Matches(docType).Count > 0)
                {
                    docType = "NOTA DI ACCREDITO";
                }
                else if (PdfTextRexType.Doc_Nota_Deb.Matches(docType).Count > 0)
                {
                    docType = "NOTA DI ADDEBITO";
                }
                result.Documento.Tipo.Text = docType.ToUpper();
                // The position comes from the first word alone, even when neighbour texts were
                // appended.
                result.Documento.Tipo.Page = word.PageNumber;
                result.Documento.Tipo.Top = word.Top;
                result.Documento.Tipo.Left = word.Left;
                result.Documento.Tipo.Bottom = word.Bottom;
                result.Documento.Tipo.Right = word.Right;
                break;
            }
            //Date Doc
            words = _pdfTextDocument.Words
                        .Where(w => (w.Type == PdfTextType.Date || w.Type == PdfTextType.MonthName) && (w.ZoneTop || w.ZoneMiddle))
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            // Date candidates are full dates or month names in the top or middle zone; when there
            // is exactly one candidate, it is accepted without any label.
            counter = words.Count();
            // Looser fallback label that must be the whole word: fattura, invoice, data or date,
            // del, emessa, documento, or a comma, optionally followed by one whitespace and a
            // colon.
            var rexLabel = new Regex(@"^((fattura|invoice|dat[ae]|del|emessa|documento|[,])[\s]?[:]?)$", regexOptions);
            foreach (var word in words)
            {
                // A month name alone is not a date; TryParseDateFromMonth needs a day on its left
                // and a year on its right, and on success widens the word's rectangle to cover
                // them.
                if (word.Type == PdfTextType.MonthName)
                {
                    DateTime dtTmp;
                    if (TryParseDateFromMonth(word, out dtTmp))
                    {
                        // Accepted when a Label_Date match is found walking left from the word
                        // above or from the word directly left, or when this is the only
                        // candidate.
                        if (FindWordSx(word.WordToTop, ref PdfTextRexType.Label_Date) || FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_Date) || (counter == 1))
                        {
                            // Stored as day/month/year without zero padding, so day 5 of month 3
                            // is written '5/3/' followed by the four-digit year.
                            ValueSet(result.Documento.Data, String.Format("{0}/{1}/{2}", dtTmp.Day, dtTmp.Month, dtTmp.Year), word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                            break;
                        }
                    }
                }
                else if (FindWordSx(word.WordToTop, ref PdfTextRexType.Label_Date) || FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_Date) || (counter == 1))
                {
                    DateTime dtTmp;
                    // DateTime.TryParse uses the current culture, so whether '05/03' reads as
                    // day-first or month-first depends on the machine's settings.
                    if (DateTime.TryParse(word.Text, out dtTmp))
                    {
                        ValueSet(result.Documento.Data, String.Format("{0}/{1}/{2}", dtTmp.Day, dtTmp.Month, dtTmp.Year), word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                        break;
                    }
                }
            }
            // Runs only when the first pass stored nothing; it uses the same candidates with the
            // looser local label, and a lone candidate is no longer accepted without a label.
            if (result.Documento.Data.Text.Length < 1)
            {
                foreach (var word in words)
                {
                    if (word.Type == PdfTextType.MonthName)
                    {
                        DateTime dtTmp;
                        if (TryParseDateFromMonth(word, out dtTmp))
                        {
                            if (FindWordSx(word.WordToTop, ref rexLabel) || FindWordSx(word.WordToLeft, ref rexLabel))
                            {
                                ValueSet(result.Documento.Data, String.Format("{0}/{1}/{2}", dtTmp.Day, dtTmp.Month, dtTmp.Year), word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                                break;
                            }
                        }
                    }
                    else if (FindWordSx(word.WordToTop, ref rexLabel) || FindWordSx(word.WordToLeft, ref rexLabel))
                    {
                        DateTime dtTmp;
                        if (DateTime.TryParse(word.Text, out dtTmp))
                        {
                            ValueSet(result.Documento.Data, String.Format("{0}/{1}/{2}", dtTmp.Day, dtTmp.Month, dtTmp.Year), word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                            break;
                        }
                    }
                }
            }
            #region Number Doc
            // Fallback number label as a whole word: n, nr, numero, number, num, document,
            // documento or doc, optionally ending in a dot or a degree sign.
            rexLabel = new Regex(@"^(n|nr|numero|number|num|document[o]?|doc)[.°]?$", regexOptions);
            // A 'pag' label to the left marks a page number, so any candidate with one somewhere
            // leftwards in its row is skipped in both passes.
            var rexPagLabel = new Regex(@"^(pag[.]?[\s]?)$", regexOptions);
            // Number candidates can be document numbers, plain or dirty numbers, or VAT-shaped
            // numbers from any zone; any text containing a comma, such as '12,50', is excluded.
            words = _pdfTextDocument.Words
                        .Where(w => (w.Type == PdfTextType.DocNum || w.Type == PdfTextType.Number || w.Type == PdfTextType.NumberDirty || w.Type == PdfTextType.VatNumber) && !w.Text.Contains(","))
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();

            bool findWordLeftTop, findWordTopLeft;
            foreach (var word in words)
            {
                findWordLeftTop = false;
                findWordTopLeft = false;
                // The label above is checked first: the word directly above may match Label_DocNum
                // by itself, or a match may be found walking left from it. Only when both fail
                // does the word immediately to the left count.
                if (!FindWordSx(word.WordToLeft, ref rexPagLabel))
                {
                    if (word.WordToTop != null)
                    {
                        if (PdfTextRexType.Label_DocNum.Matches(word.WordToTop.Text).Count > 0)
                            findWordLeftTop = true;
                        else
                            findWordLeftTop = FindWordSx(word.WordToTop, ref PdfTextRexType.Label_DocNum);
                    }
                    if (!findWordLeftTop)
                    {
                        if (word.WordToLeft != null)
                        {
                            findWordTopLeft = PdfTextRexType.Label_DocNum.Matches(word.WordToLeft.Text).Count > 0;
                        }
                    }
                    if (findWordLeftTop || findWordTopLeft)
                    {
                        // The first accepted candidate in page, row and word order wins.
                        ValueSet(result.Documento.Numero, word.Text, word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                        break;
                    }
                }
            }
            // The fallback pass uses the local regex and checks only the direct upper and left
            // neighbours, without walking left.
            if (result.Documento.Numero.Text.Length < 1)
            {
                foreach (var word in words)
                {
                    findWordLeftTop = false;
                    findWordTopLeft = false;
                    if (!FindWordSx(word.WordToLeft, ref rexPagLabel))
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLeftTop = rexLabel.Matches(word.WordToTop.Text).Count > 0;
                        }
                        if (!findWordLeftTop)
                        {
                            if (word.WordToLeft != null)
                            {
                                findWordTopLeft = rexLabel.Matches(word.WordToLeft.Text).Count > 0;
                            }
                        }
                        if (findWordLeftTop || findWordTopLeft)
                        {
                            ValueSet(result.Documento.Numero, word.Text, word.PageNumber, word.Top, word.Left, word.Bottom, word.Right);
                            break;
                        }
                    }
                }
            }
            #endregion
            #region Totali
            // Amount candidates are words typed Number; each totals section below rebuilds the
            // same ordered list before its own search.
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            bool findWordL, findWordLT, findWordLTL;
            //Totale
            double totaleDoc = double.MinValue;
            // Both start at the smallest double, so the first labelled amount that parses always
            // replaces it. Among all labelled amounts the largest is kept: of two that parse to
            // 100 and 122, the one parsing to 122 is stored.
            double valueDouble = double.MinValue;
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                // Only numbers with a comma are treated as amounts; whether the comma parses as a
                // decimal separator depends on the current culture used by double.TryParse.
                if (word.Text.Contains(","))
                {
                    // Label search order: walk left from the amount along its row, then check the
                    // word directly above for type Label_TotDoc, then the word left of that upper
                    // word.
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_TotDoc);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_TotDoc);
                        }
                        if (!findWordLT)
                        {
                            if (word.WordToTop?.WordToLeft != null)
                            {
                                findWordLTL = (word.WordToTop.WordToLeft.Type == PdfTextType.Label_TotDoc);
                            }
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        // The comparison is strictly greater, so of two equal amounts the first in
                        // reading order keeps its position.
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > totaleDoc)
                            {
                                totaleDoc = valueDouble;
                                ValueSet(
                                    result.Totali.Totale,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            // The fallback accepts a plain 'tot', 'tot.', 'total' or 'totale', optionally followed
            // by a space and a colon, walking left from the amount or from the word above.
            // totaleDoc is still double.MinValue here, because the first pass updates it only
            // together with storing a value.
            if (result.Totali.Totale.Text.Length < 1)
            {
                rexLabel = new Regex(@"^((tot[.]?|total[e]?)[\s]?[:]?)$", regexOptions);
                foreach (var word in words)
                {
                    findWordL = false;
                    findWordLT = false;
                    findWordLTL = false;
                    if (word.Text.Contains(","))
                    {
                        findWordL = FindWordSx(word.WordToLeft, ref rexLabel);
                        if (!findWordL)
                        {
                            findWordLT = FindWordSx(word.WordToTop, ref rexLabel);
                        }
                        if (findWordL || findWordLT || findWordLTL)
                        {
                            if (double.TryParse(word.Text, out valueDouble))
                            {
                                if (valueDouble > totaleDoc)
                                {
                                    totaleDoc = valueDouble;
                                    ValueSet(
                                        result.Totali.Totale,
                                        word.Text, word.PageNumber,
                                        word.Top, word.Left,
                                        word.Bottom, word.Right
                                    );
                                }
                            }
                        }
                    }
                }
            }
            //Totale Imponibile
            double imponibileDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Taxable amount: same three-step label search as the total, using
            // Label_TotImponibile, and the largest labelled amount wins.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_TotImponibile);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_TotImponibile);
                        }
                        if (!findWordLT)
                        {
                            if (word.WordToTop?.WordToLeft != null)
                            {
                                findWordLTL = (word.WordToTop.WordToLeft.Type == PdfTextType.Label_TotImponibile);
                            }
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > imponibileDoc)
                            {
                                imponibileDoc = valueDouble;
                                ValueSet(
                                    result.Totali.Imponibile,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            //Totale Imposta
            double impostaDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Tax amount: the Label_TotImposta label is found walking left, or must be the type of
            // the word directly above; the above-left word is not checked in this section.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_TotImposta);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_TotImposta);
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > impostaDoc)
                            {
                                impostaDoc = valueDouble;
                                ValueSet(
                                    result.Totali.Imposta,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            //Totale da Pagare
            double pagareDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Amount due: the Value is created only when a labelled amount parses, so
            // Totale_Da_Pagare stays null when no Label_TotPagare amount exists.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_TotPagare);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_TotPagare);
                        }
                        if (!findWordLT)
                        {
                            if (word.WordToTop?.WordToLeft != null)
                            {
                                findWordLTL = (word.WordToTop.WordToLeft.Type == PdfTextType.Label_TotPagare);
                            }
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > pagareDoc)
                            {
                                pagareDoc = valueDouble;
                                if (result.Totali.Totale_Da_Pagare == null)
                                    result.Totali.Totale_Da_Pagare = new Value();
                                ValueSet(
                                    result.Totali.Totale_Da_Pagare,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            //Totale Omaggi
            double omaggiDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Free-goods amount: a Label_Omaggi label on the left or directly above; Omaggi stays
            // null when none is found.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_Omaggi);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_Omaggi);
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > omaggiDoc)
                            {
                                omaggiDoc = valueDouble;
                                if (result.Totali.Omaggi == null)
                                    result.Totali.Omaggi = new Value();
                                ValueSet(
                                    result.Totali.Omaggi,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            //Totale Abbuoni
            double abbuoniDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Discount amount: a Label_Abbuono label on the left or directly above, largest value
            // kept; Abbuono stays null when none is found.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_Abbuono);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_Abbuono);
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > abbuoniDoc)
                            {
                                abbuoniDoc = valueDouble;
                                if (result.Totali.Abbuono == null)
                                    result.Totali.Abbuono = new Value();
                                ValueSet(
                                    result.Totali.Abbuono,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            //Totale Acconti
            double accontoDoc = double.MinValue;
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.Number)
                        .OrderBy(w => w.PageNumber)
                        .ThenBy(w => w.RowNumber)
                        .ThenBy(w => w.WordNumber)
                        .ToList();
            counter = words.Count();
            // Advance payment amount: a Label_Acconto label on the left or directly above, largest
            // value kept; Acconto stays null when none is found.
            foreach (var word in words)
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                if (word.Text.Contains(","))
                {
                    findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_Acconto);
                    if (!findWordL)
                    {
                        if (word.WordToTop != null)
                        {
                            findWordLT = (word.WordToTop.Type == PdfTextType.Label_Acconto);
                        }
                    }
                    if (findWordL || findWordLT || findWordLTL)
                    {
                        if (double.TryParse(word.Text, out valueDouble))
                        {
                            if (valueDouble > accontoDoc)
                            {
                                accontoDoc = valueDouble;
                                if (result.Totali.Acconto == null)
                                    result.Totali.Acconto = new Value();
                                ValueSet(
                                    result.Totali.Acconto,
                                    word.Text, word.PageNumber,
                                    word.Top, word.Left,
                                    word.Bottom, word.Right
                                );
                            }
                        }
                    }
                }
            }
            #endregion
            #region PIVA
            // Sender VAT candidates come from the top or bottom zone, ordered by Top descending
            // and then by Left, not in row order.
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.VatNumber && (w.ZoneTop || w.ZoneBottom))
                        .OrderByDescending(w => w.Top)
                        .ThenBy(w => w.Left)
                        .ToList();
            counter = words.Count();
            var listPIVA = new List<string>();
            foreach (var word in words.Where(word => !listPIVA.Contains(word.Text)))
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                // Non-strict walk: other labels between the value and a Label_PI match do not stop
                // the leftward search.
                findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_PI, false);
                if (!findWordL)
                {
                    if (word.WordToTop != null)
                    {
                        findWordLT = (word.WordToTop.Type == PdfTextType.Label_PI);
                    }
                }
                if (findWordL || findWordLT || findWordLTL)
                {
                    // The first labelled match fills the sender field, and later matches overwrite
                    // it only when they lie in the bottom zone. The result is the last bottom-zone
                    // match in this ordering or, when there is none, the first top-zone match.
                    if (
                        result.Mittente.Partita_Iva.Text.Length == 0 ||
                        word.ZoneBottom
                    )
                    {
                        ValueSet(
                            result.Mittente.Partita_Iva,
                            word.Text, word.PageNumber,
                            word.Top, word.Left,
                            word.Bottom, word.Right
                        );
                    }
                }
            }
            #endregion
            #region CodFisc
            // Sender tax code candidates use the same zones and ordering as the sender VAT number.
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.TaxCode && (w.ZoneTop || w.ZoneBottom))
                        .OrderByDescending(w => w.Top)
                        .ThenBy(w => w.Left)
                        .ToList();
            counter = words.Count();
            var listCF = new List<string>();
            // Words whose text equals the sender VAT number, as found or with spaces removed, are
            // excluded from the tax-code search.
            listCF.Add(result.Mittente.Partita_Iva.Text);
            listCF.Add(result.Mittente.Partita_Iva.Text.Replace(" ", ""));
            foreach (var word in words.Where(word => !listCF.Contains(word.Text)))
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                // Strict walk: a non-matching label word met on the way left ends the search for
                // this candidate.
                findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_CF);
                if (!findWordL)
                {
                    if (word.WordToTop != null)
                    {
                        findWordLT = (word.WordToTop.Type == PdfTextType.Label_CF);
                    }
                }
                // Same choice as for the sender VAT number: the first match is stored, and only
                // bottom-zone matches replace it.
                if (findWordL || findWordLT || findWordLTL)
                {
                    if (
                        result.Mittente.Codice_Fiscale.Text.Length == 0 ||
                        word.ZoneBottom
                    )
                    {
                        ValueSet(
                            result.Mittente.Codice_Fiscale,
                            word.Text, word.PageNumber,
                            word.Top, word.Left,
                            word.Bottom, word.Right
                        );
                    }
                }
            }
            #endregion
            #region PIVA Destinatario
            // Recipient VAT candidates come only from the half-top zone, ordered by Top descending
            // and then by Left.
            words = _pdfTextDocument.Words
                        .Where(w => w.Type == PdfTextType.VatNumber && w.ZoneHalfTop)
                        .OrderByDescending(w => w.Top)
                        .ThenBy(w => w.Left)
                        .ToList();
            counter = words.Count();
            listPIVA = new List<string>();
            // The sender's VAT number is excluded in both spacing forms, so the same number is not
            // assigned to both parties.
            listPIVA.Add(result.Mittente.Partita_Iva.Text);
            listPIVA.Add(result.Mittente.Partita_Iva.Text.Replace(" ", ""));
            foreach (var word in words.Where(word => !listPIVA.Contains(word.Text)))
            {
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                // The label search is non-strict here as well and also checks the word left of the
                // upper neighbour; the first match is stored and the loop breaks.
                findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_PI, false);
                if (!findWordL)
                {
                    if (word.WordToTop != null)
                    {
                        findWordLT = (word.WordToTop.Type == PdfTextType.Label_PI);
                    }
                    if (!findWordLT)
                    {
                        if (word.WordToTop?.WordToLeft != null)
                        {
                            findWordLTL = (word.WordToTop.WordToLeft.Type == PdfTextType.Label_PI);
                        }
                    }
                }
                if (findWordL || findWordLT || findWordLTL)
                {
                    if (
                        result.Destinatario.Partita_Iva.Text.Length == 0
                    )
                    {
                        ValueSet(
                            result.Destinatario.Partita_Iva,
                            word.Text, word.PageNumber,
                            word.Top, word.Left,
                            word.Bottom, word.Right
                        );
                        break;
                    }
                }
            }
            #endregion
            #region CodFisc Destinatario
            // The recipient tax code may also come from a VAT-typed word in the half-top zone,
            // since a tax code can be written in that form.
            words = _pdfTextDocument.Words
                        .Where(w => (w.Type == PdfTextType.TaxCode || w.Type == PdfTextType.VatNumber) && w.ZoneHalfTop)
                        .OrderByDescending(w => w.Top)
                        .ThenBy(w => w.Left)
                        .ToList();
            counter = words.Count();
            listCF = new List<string>();
            // The exclusion list starts with the sender's tax code and VAT number and the
            // recipient's VAT number, each raw and without spaces.
            listCF.Add(result.Mittente.Codice_Fiscale.Text);
            listCF.Add(result.Mittente.Codice_Fiscale.Text.Replace(" ", ""));
            listCF.Add(result.Mittente.Partita_Iva.Text);
            listCF.Add(result.Mittente.Partita_Iva.Text.Replace(" ", ""));
            listCF.Add(result.Destinatario.Partita_Iva.Text);
            listCF.Add(result.Destinatario.Partita_Iva.Text.Replace(" ", ""));
            foreach (var word in words.Where(word => !listCF.Contains(word.Text)))
            {
                // The Where filter runs lazily for each element, so adding each visited text here
                // causes later words with the same text to be skipped.
                listCF.Add(word.Text);
                findWordL = false;
                findWordLT = false;
                findWordLTL = false;
                findWordL = FindWordSx(word.WordToLeft, ref PdfTextRexType.Label_CF);
                if (!findWordL)
                {
                    if (word.WordToTop != null)
                    {
                        findWordLT = (word.WordToTop.Type == PdfTextType.Label_CF);
                    }
                }
                if (findWordL || findWordLT || findWordLTL)
                {
                    // The first labelled match is stored, and later matches leave it unchanged.
                    if (
                        result.Destinatario.Codice_Fiscale.Text.Length == 0
                    )
                    {
                        ValueSet(
                            result.Destinatario.Codice_Fiscale,
                            word.Text, word.PageNumber,
                            word.Top, word.Left,
                            word.Bottom, word.Right
                        );
                    }
                }
            }
            #endregion
            // Spaces are removed only now, after the exclusion lists above have compared both
            // spaced and unspaced forms.
            result.Mittente.Partita_Iva.Text = result.Mittente.Partita_Iva.Text.Replace(" ", "");
            result.Mittente.Codice_Fiscale.Text = result.Mittente.Codice_Fiscale.Text.Replace(" ", "");
            result.Destinatario.Partita_Iva.Text = result.Destinatario.Partita_Iva.Text.Replace(" ", "");
            result.Destinatario.Codice_Fiscale.Text = result.Destinatario.Codice_Fiscale.Text.Replace(" ", "");

            return result;
        }

        /// <summary>
        /// With no arguments this gives empty text, page zero and a zero rectangle, which the
        /// result uses to mean not found.
        /// </summary>
        private Value ValueNew(string text = "", int page = 0, float top = 0, float left = 0, float bottom = 0, float right = 0)
        {
            return new Value
            {
                Text = text,
                Page = page,
                Top = top,
                Left = left,
                Bottom = bottom,
                Right = right
            };
        }

        /// <summary>
        /// Overwrites all six members in place, so the Value objects already attached to the result
        /// keep their identity.
        /// </summary>
        private void ValueSet(Value v, string text, int page, float top, float left, float bottom, float right)
        {
            v.Text = text;
            v.Page = page;
            v.Top = top;
            v.Left = left;
            v.Bottom = bottom;
            v.Right = right;
        }

        /// <summary>
        /// Walks left along the row starting from word, returning true at the first word whose text
        /// matches regex. A null word or the row start gives false. In strict mode the walk also
        /// stops with false when the next word to the left is a label that does not match, so an
        /// unrelated label between blocks the search. Example: for 'Totale', 'EUR', '100,00', a
        /// walk starting from 'EUR' tests 'EUR' and then 'Totale'. The regex passed by reference is
        /// only read.
        /// </summary>
        private static bool FindWordSx(PdfTextWord word, ref Regex regex, bool strict = true)
        {
            while (true)
            {
                var counter = 0;
                if (word == null)
                {
                    return false;
                }
                counter = regex.Matches(word.Text).Count;
                if (counter > 0)
                {
                    return true;
                }
                if (word.WordToLeft == null)
                {
                    return false;
                }
                if (strict)
                {
                    counter = regex.Matches(word.WordToLeft.Text).Count;
                    if (word.WordToLeft.IsLabel && counter < 1)
                    {
                        return false;
                    }
                }
                word = word.WordToLeft;
            }
        }

        /// <summary>
        /// Builds a date around a month-name word from a Number-typed day one or two words to its
        /// left and a Number-typed year one or two words to its right; the nearer word is
        /// preferred. Any exception is swallowed and the method returns false.
        /// </summary>
        private bool TryParseDateFromMonth(PdfTextWord wordMonth, out DateTime date)
        {
            var result = false;
            date = DateTime.MinValue;
            var vDay = 0;
            var vMonth = 0;
            var vYear = 0;
            var vLeft = wordMonth.Left;
            var vRigth = wordMonth.Right;
            PdfTextWord wordDay = null;
            PdfTextWord wordDay2 = null;
            PdfTextWord wordYear = null;
            PdfTextWord wordYear2 = null;
            try
            {
                if (wordMonth.WordToLeft != null)
                {
                    wordDay = wordMonth.WordToLeft;
                }
                if (wordDay?.WordToLeft != null)
                {
                    wordDay2 = wordDay.WordToLeft;
                }
                if (wordMonth.WordToRight != null)
                {
                    wordYear = wordMonth.WordToRight;
                }
                if (wordYear?.WordToRight != null)
                {
                    wordYear2 = wordYear.WordToRight;
                }
                // Month index taken from the name; the range check below rejects anything outside
                // 1 to 12.
                vMonth = PdfTextRexType.MonthNumber(wordMonth.Text);
                if (wordDay != null && wordDay.Type == PdfTextType.Number)
                {
                    // A failed int.TryParse leaves vDay at 0, which the range check below then
                    // rejects.
                    int.TryParse(wordDay.Text, out vDay);
                    vLeft = wordDay.Left;
                }
                else if (wordDay != null && wordDay.Type != PdfTextType.Number && wordDay2 != null && wordDay2.Type == PdfTextType.Number)
                {
                    int.TryParse(wordDay2.Text, out vDay);
                    vLeft = wordDay2.Left;
                }
                if (wordYear != null && wordYear.Type == PdfTextType.Number)
                {
                    int.TryParse(wordYear.Text, out vYear);
                    vRigth = wordYear.Right;
                }
                else if (wordYear != null && wordYear.Type != PdfTextType.Number && wordYear2 != null && wordYear2.Type == PdfTextType.Number)
                {
                    int.TryParse(wordYear2.Text, out vYear);
                    vRigth = wordYear2.Right;
                }
                if (vDay > 0 && vDay < 32)
                {
                    if (vMonth > 0 && vMonth < 13)
                    {
                        // The year must be above 2000, so a two-digit year such as 21 is rejected.
                        // Invariant-culture parsing with d/M/yyyy also rejects impossible days,
                        // such as day 31 with month 2.
                        if (vYear > 2000)
                        {
                            result = DateTime.TryParseExact(String.Format("{0}/{1}/{2}", vDay, vMonth, vYear), "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
                            if (result)
                            {
                                // The month word's rectangle is widened to run from the day word's
                                // left edge to the year word's right edge, so the stored position
                                // covers the whole date.
                                wordMonth.SetRect(vLeft, wordMonth.Top, vRigth, wordMonth.Bottom);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Dispatches classification by engine type; for Undefined, words keep their current type.
        /// </summary>
        private void SetWordType(PdfTextWord word, PdfTextEngineType engineType)
        {
            switch (engineType)
            {
                case PdfTextEngineType.Invoice:
                    SetWordTypeInvoice(word);
                    return;
                case PdfTextEngineType.Undefined:
                    return;
            }
        }

        /// <summary>
        /// Gives an unknown, unflagged word one type, trying patterns in priority order. The
        /// multi-word value and amount labels go first through WordsMatches, which may merge up to
        /// four right neighbours into this word, and any hit ends the method. Next, the doc-type,
        /// phone and goods-total patterns may merge words without typing them. After that, the
        /// IsDocType flag, the field labels and finally the single-word value patterns are tried;
        /// the first match sets Type and Match.
        /// </summary>
        private void SetWordTypeInvoice(PdfTextWord word)
        {
            var result = false;
            // A word that is already typed keeps its type, and a flagged word has already been
            // absorbed into a word to its left.
            if (word.Type != PdfTextType.Unknow)
            {
                return;
            }
            if (word.IsFlagged)
            {
                return;
            }
            result = WordsMatches(word, ref PdfTextRexType.VatNumber, PdfTextType.VatNumber);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.TaxCode, PdfTextType.TaxCode);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_TotPagare, PdfTextType.Label_TotPagare);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_SpeseVarie, PdfTextType.Label_SpeseVarie);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_SpeseImballo, PdfTextType.Label_SpeseImballo);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_SpeseIncasso, PdfTextType.Label_SpeseIncasso);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_SpeseTrasporto, PdfTextType.Label_SpeseTrasporto);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_SpeseBolli, PdfTextType.Label_SpeseBolli);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Omaggi, PdfTextType.Label_Omaggi);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Abbuono, PdfTextType.Label_Abbuono);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Acconto, PdfTextType.Label_Acconto);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Ritenuta, PdfTextType.Label_Ritenuta);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Misc, PdfTextType.Label_Misc);
            if (result)
                return;
            // These three pass Unknow, so a match can merge neighbours into this word while
            // leaving it untyped for the checks below, and they do not end the method.
            result = WordsMatches(word, ref PdfTextRexType.DocType, PdfTextType.Unknow);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_Telefono, PdfTextType.Unknow);
            if (!result)
                result = WordsMatches(word, ref PdfTextRexType.Label_TotMerce, PdfTextType.Unknow);

            // Tested on word.Text after any merge above, so a document-type phrase spread over
            // several words can match.
            var match = PdfTextRexType.DocType.Matches(word.Text);
            if (match.Count > 0)
            {
                word.IsDocType = true;
                word.Match = match[0].Value;
            }
            // Field labels are tried only after the checks above, and the first label that matches
            // ends the method with that label type.
            if (WordsMatches(word, ref PdfTextRexType.Label_PI, PdfTextType.Label_PI))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_CF, PdfTextType.Label_CF))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_Date, PdfTextType.Label_Date))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_DocNum, PdfTextType.Label_DocNum))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_TotImponibile, PdfTextType.Label_TotImponibile))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_TotImposta, PdfTextType.Label_TotImposta))
            {
                return;
            }
            if (WordsMatches(word, ref PdfTextRexType.Label_TotDoc, PdfTextType.Label_TotDoc))
            {
                return;
            }
            //Date
            match = PdfTextRexType.Date.Matches(word.Text);
            // Value patterns are tried in a fixed order and the first match decides, so a text
            // matching both Date and Number is typed Date.
            if (match.Count > 0)
            {
                word.Type = PdfTextType.Date;
                word.Match = match[0].Value;
                return;
            }
            //VatNumber
            match = PdfTextRexType.VatNumber.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.VatNumber;
                word.Match = match[0].Value;
                return;
            }
            //TaxCode
            match = PdfTextRexType.TaxCode.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.TaxCode;
                word.Match = match[0].Value;
                return;
            }
            //Percentage
            match = PdfTextRexType.Percentage.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.Percentage;
                word.Match = match[0].Value;
                return;
            }
            //MonthName
            match = PdfTextRexType.MonthName.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.MonthName;
                word.Match = match[0].Value;
                return;
            }
            //Email
            match = PdfTextRexType.Email.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.Email;
                word.Match = match[0].Value;
                return;
            }
            //Domain
            match = PdfTextRexType.Domain.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.Domain;
                word.Match = match[0].Value;
                return;
            }
            //TelNumber
            match = PdfTextRexType.TelNum.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.TelNumber;
                word.Match = match[0].Value;
                return;
            }
            //Simboli Monete
            match = PdfTextRexType.CurrencySymbol.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.CurrencySymbol;
                word.Match = match[0].Value;
                return;
            }
            //Number
            match = PdfTextRexType.Number.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.Number;
                word.Match = match[0].Value;
                return;
            }
            //NumberDecimalWrong
            match = PdfTextRexType.NumberDecimalWrong.Matches(word.Text);
            if (match.Count > 0)
            {
                // Numbers with a wrong decimal form are rewritten by NumberNormalize and typed as
                // plain numbers, so the amount searches consider them.
                word.Text = PdfTextRexType.NumberNormalize(word.Text);
                word.Type = PdfTextType.Number;
                word.Match = match[0].Value;
                return;
            }
            //NumberDirty
            match = PdfTextRexType.NumberDirty.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.NumberDirty;
                word.Match = match[0].Value;
                return;
            }
            //DocNum
            match = PdfTextRexType.DocNum.Matches(word.Text);
            if (match.Count > 0)
            {
                word.Type = PdfTextType.DocNum;
                word.Match = match[0].Value;
                return;
            }
        }

        /// <summary>
        /// Tests regex against the word concatenated without spaces with 4, 3, 2, 1 or 0 right
        /// neighbours, longest run first. Each run needs IsNearOf between consecutive words. On the
        /// first match, every word in the run gets wordType and this word takes the match value.
        /// Its Text gains the neighbours' texts joined by spaces, its Rect gains their rectangles,
        /// and the absorbed words are flagged so WordsAnalize removes them. For example, 'Totale'
        /// 'documento' is tested as 'Totaledocumento'.
        /// </summary>
        private bool WordsMatches(PdfTextWord word, ref Regex regex, PdfTextType wordType)
        {
            var result = false;
            PdfTextWord wordRight1 = null, wordRight2 = null, wordRight3 = null, wordRight4 = null;
            if (word.WordToRight != null)
            {
                wordRight1 = word.WordToRight;
            }
            if (wordRight1?.WordToRight != null)
            {
                wordRight2 = wordRight1.WordToRight;
            }
            if (wordRight2?.WordToRight != null)
            {
                wordRight3 = wordRight2.WordToRight;
            }
            if (wordRight3?.WordToRight != null)
            {
                wordRight4 = wordRight3.WordToRight;
            }

            string text;
            MatchCollection match;
            // Because the longest run is tried first, when both a long and a short run match, the
            // whole long phrase is merged.
            if (word != null && wordRight1 != null && wordRight2 != null && wordRight3 != null && wordRight4 != null && word.IsNearOf(wordRight1) && wordRight1.IsNearOf(wordRight2) && wordRight2.IsNearOf(wordRight3) && wordRight3.IsNearOf(wordRight4))
            {
                text = word.Text + wordRight1.Text + wordRight2.Text + wordRight3.Text + wordRight4.Text;
                match = regex.Matches(text);
                if (match.Count > 0)
                {
                    result = true;
                    word.Type = wordType;
                    wordRight1.Type = wordType;
                    wordRight2.Type = wordType;
                    wordRight3.Type = wordType;
                    wordRight4.Type = wordType;
                    wordRight1.IsFlagged = true;
                    wordRight2.IsFlagged = true;
                    wordRight3.IsFlagged = true;
                    wordRight4.IsFlagged = true;
                    word.Match = match[0].Value;
                    word.Text += " " + wordRight1.Text + " " + wordRight2.Text + " " + wordRight3.Text + " " + wordRight4.Text;
                    word.Rect.Add(wordRight1.Rect);
                    word.Rect.Add(wordRight2.Rect);
                    word.Rect.Add(wordRight3.Rect);
                    word.Rect.Add(wordRight4.Rect);
                    return result;
                }
            }
            if (word != null && wordRight1 != null && wordRight2 != null && wordRight3 != null && word.IsNearOf(wordRight1) && wordRight1.IsNearOf(wordRight2) && wordRight2.IsNearOf(wordRight3))
            {
                text = word.Text + wordRight1.Text + wordRight2.Text + wordRight3.Text;
                match = regex.Matches(text);
                if (match.Count > 0)
                {
                    result = true;
                    word.Type = wordType;
                    wordRight1.Type = wordType;
                    wordRight2.Type = wordType;
                    wordRight3.Type = wordType;
                    wordRight1.IsFlagged = true;
                    wordRight2.IsFlagged = true;
                    wordRight3.IsFlagged = true;
                    word.Match = match[0].Value;
                    word.Text += " " + wordRight1.Text + " " + wordRight2.Text + " " + wordRight3.Text;
                    word.Rect.Add(wordRight1.Rect);
                    word.Rect.Add(wordRight2.Rect);
                    word.Rect.Add(wordRight3.Rect);
                    return result;
                }
            }
            if (word != null && wordRight1 != null && wordRight2 != null && word.IsNearOf(wordRight1) && wordRight1.IsNearOf(wordRight2))
            {
                text = word.Text + wordRight1.Text + wordRight2.Text;
                match = regex.Matches(text);
                if (match.Count > 0)
                {
                    result = true;
                    word.Type = wordType;
                    wordRight1.Type = wordType;
                    wordRight2.Type = wordType;
                    wordRight1.IsFlagged = true;
                    wordRight2.IsFlagged = true;
                    word.Match = match[0].Value;
                    word.Text += " " + wordRight1.Text + " " + wordRight2.Text;
                    word.Rect.Add(wordRight1.Rect);
                    word.Rect.Add(wordRight2.Rect);
                    return result;
                }
            }
            if (word != null && wordRight1 != null && word.IsNearOf(wordRight1))
            {
                text = word.Text + wordRight1.Text;
                match = regex.Matches(text);
                if (match.Count > 0)
                {
                    result = true;
                    word.Type = wordType;
                    wordRight1.Type = wordType;
                    wordRight1.IsFlagged = true;
                    word.Match = match[0].Value;
                    word.Text += " " + wordRight1.Text;
                    word.Rect.Add(wordRight1.Rect);
                    return result;
                }
            }
            // The single-word fallback sets the type and match without flagging or absorbing any
            // neighbour.
            if (word != null)
            {
                text = word.Text;
                match = regex.Matches(text);
                if (match.Count > 0)
                {
                    result = true;
                    word.Type = wordType;
                    word.Match = match[0].Value;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Works in three passes per page. First it links neighbours and classifies every word,
        /// which can merge runs of words into one. Then it removes the flagged words, clears all
        /// links and renumbers the remaining words within each row from 1. Last it rebuilds the
        /// links, so later searches see each merged label as a single neighbour.
        /// </summary>
        private void WordsAnalize(PdfTextDocument doc, PdfTextEngineType engineType)
        {
            List<PdfTextWord> words = doc.Words
                        .OrderBy(word => word.PageNumber)
                        .ThenBy(word => word.RowNumber)
                        .ThenBy(word => word.WordNumber)
                        .ToList();
            List<PdfTextWord> pageWords;
            // Pages are numbered from 1 to Pages.Count; words with any other page number are
            // neither linked nor typed.
            for (var pageNumber = 1; pageNumber <= doc.Pages.Count; pageNumber++)
            {
                pageWords = words.Where(w => w.PageNumber == pageNumber).ToList();
                // onlyH is false, so each word also gets an upper neighbour in this pass, not only
                // left and right links.
                SetCardinalPoints(ref pageWords, false);
                foreach (var word in pageWords)
                {
                    SetWordType(word, engineType);
                }
            }
            doc.Words.RemoveAll(w => w.IsFlagged);
            // The per-page sort by row and word number below is stable, so this Top and Left
            // ordering only breaks ties between equal row and word numbers.
            words = doc.Words
                        .OrderBy(word => word.PageNumber)
                        .ThenByDescending(word => word.Top)
                        .ThenBy(word => word.Left)
                        .ToList();
            for (var pageNumber = 1; pageNumber <= doc.Pages.Count; pageNumber++)
            {
                pageWords = words
                                .Where(w => w.PageNumber == pageNumber)
                                .OrderBy(word => word.RowNumber).ThenBy(word => word.WordNumber)
                                .ToList();
                var lastRow = -1;
                var wordNumber = 0;
                foreach (var word in pageWords)
                {
                    // Links from the first pass may still point to removed words, so every link is
                    // cleared before renumbering.
                    word.WordToLeft = null;
                    word.WordToTop = null;
                    word.WordToRight = null;
                    word.WordToBottom = null;
                    // Numbering restarts at 1 on each new row and closes the gaps left by removed
                    // words: words 1, 2 and 3 with word 2 merged into word 1 become 1 and 2.
                    if (word.RowNumber != lastRow)
                    {
                        lastRow = word.RowNumber;
                        wordNumber = 0;
                    }
                    wordNumber++;
                    word.WordNumber = wordNumber;
                }
            }
            for (var pageNumber = 1; pageNumber <= doc.Pages.Count; pageNumber++)
            {
                // Links are rebuilt from the new numbers, so WordToLeft and WordToRight now skip
                // over absorbed words.
                pageWords = words.Where(w => w.PageNumber == pageNumber).OrderBy(word => word.RowNumber).ThenBy(word => word.WordNumber).ToList();
                SetCardinalPoints(ref pageWords, false);
            }
        }

        /// <summary>
        /// Links each word to its left and right row neighbours by WordNumber, then picks an upper
        /// neighbour among the words whose CenterY is at least this word's Top and whose Left is
        /// less than its Right. A candidate must have more than two characters and lie within 33
        /// units vertically and 100 units horizontally. The candidate with the smallest alignment
        /// distance plus centre-line gap wins. The list passed by reference is not reassigned.
        /// </summary>
        private void SetCardinalPoints(ref List<PdfTextWord> pageWords, bool onlyH)
        {
            foreach (var pageWord in pageWords)
            {
                var wordLeft = pageWords.Where(w => w.RowNumber == pageWord.RowNumber && w.WordNumber == pageWord.WordNumber - 1).ToList();
                // A link is set only when exactly one word has the adjacent number in the row;
                // with none or with duplicates the link keeps its previous value.
                if (wordLeft.Count == 1)
                {
                    pageWord.WordToLeft = wordLeft[0];
                }
                var wordRight = pageWords.Where(w => w.RowNumber == pageWord.RowNumber && w.WordNumber == pageWord.WordNumber + 1).ToList();
                if (wordRight.Count == 1)
                {
                    pageWord.WordToRight = wordRight[0];
                }
                if (onlyH)
                {
                    break;
                }
                // Candidates are taken in Top-descending, then Left order, which decides ties in
                // the distance comparison below.
                var pageWordsTop = pageWords.Where(w => w.CenterY >= pageWord.Top && w.Left < pageWord.Right).OrderByDescending(w => w.Top).ThenBy(w => w.Left).ToList();
                var minDist = float.MaxValue;
                foreach (var pageWordsTopWord in pageWordsTop)
                {
                    // Words of one or two characters are never chosen as upper neighbours.
                    if (pageWordsTopWord.Text.Length <= 2)
                    {
                        continue;
                    }
                    // Skips candidates whose bottom is more than 33 units past this word's top.
                    if (pageWordsTopWord.Bottom - pageWord.Top > 33)
                    {
                        continue;
                    }
                    // A candidate lying wholly left of this word is dropped when the gap between
                    // its right edge and this word's left edge exceeds 100 units.
                    if (pageWordsTopWord.Right < pageWord.Left)
                    {
                        if (pageWord.Left - pageWordsTopWord.Right > 100)
                        {
                            continue;
                        }
                    }
                    if (pageWordsTopWord.Left > pageWord.Right)
                    {
                        if (pageWordsTopWord.Right - pageWord.Left > 100)
                        {
                            continue;
                        }
                    }
                    // The distance is the smaller of the left-to-left and left-to-right measures
                    // plus the absolute centre-line gap; v1 10, v2 40 and v3 12 give 22.
                    var v1 = pageWord.DistanceLeftToLeft(pageWordsTopWord);
                    var v2 = pageWord.DistanceLeftToRight(pageWordsTopWord);
                    var v3 = Math.Abs(pageWord.CenterY - pageWordsTopWord.CenterY);
                    float d;
                    if (v1 < v2)
                    {
                        d = v1;
                    }
                    else
                    {
                        d = v2;
                    }
                    d = d + v3;
                    // Strictly smaller replaces, so on equal distances the earlier candidate in
                    // Top-descending, Left order stays linked.
                    if (d < minDist)
                    {
                        minDist = d;
                        pageWord.WordToTop = pageWordsTopWord;
                    }
                }
            }
        }

        /// <summary>
        /// Scrive su un PDF le aree di controllo delle parole (DEBUG)
        /// </summary>
        /// <param name="filePdf"></param>
        /// <exception cref="PdfTextEngineException"></exception>
        public void WriteDebugPdf(string filePdf)
        {
            // Needs a completed load, because the current document's words are drawn with the same
            // extractor that built them.
            if (_pdfTextDocument == null)
                throw new PdfTextEngineException("Invalid document.");
            if (_pdfText == null)
                throw new PdfTextEngineException("_pdfText is null.");
            _pdfText.WriteWordsToPdf(filePdf, _pdfTextDocument, true, true, false, false);
        }
    }
}
