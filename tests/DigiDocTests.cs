using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using ValroVex.DigiDoc;
using Xunit;

namespace ValroVex.Tests
{
    // Mono can fail to load PdfPig when two test classes load it at once ("Method has zero
    // rva"): the classes that read PDFs run one after the other.
    [Collection("PdfPig")]
    public class DigiDocTests : IDisposable
    {
        readonly TempFolder tmp = new TempFolder();
        string dir => tmp.Path;
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public DigiDocTests()
        {
            // The engine parses dates and amounts with the current culture (Italian invoices).
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            tmp.Dispose();
        }

        /// <summary>
        /// An A4 invoice: sender and recipient at the top, the document type (its parts 150 points
        /// apart), number and date in the middle, the totals at the bottom; then an empty A5 page.
        /// </summary>
        internal static byte[] InvoicePdf(string docType = "FATTURA", string dateLine = "Data documento: 07/03/2023")
        {
            using (var b = new PdfDocumentBuilder())
            {
                var font = b.AddStandard14Font(Standard14Font.Helvetica);
                var page = b.AddPage(595, 842);
                page.AddText("ACME S.r.l.", 12, new PdfPoint(50, 800), font);
                page.AddText("P.IVA 01234567890", 10, new PdfPoint(50, 785), font);
                page.AddText("Spett.le Bianchi Spa", 12, new PdfPoint(330, 800), font);
                page.AddText("P.IVA 09876543210", 10, new PdfPoint(330, 785), font);
                string[] parts = docType.Split('|');
                for (int i = 0; i < parts.Length; i++)
                    page.AddText(parts[i], 12, new PdfPoint(50 + 150 * i, 620), font);
                page.AddText("Numero documento: 123", 10, new PdfPoint(50, 600), font);
                page.AddText(dateLine, 10, new PdfPoint(50, 585), font);
                page.AddText("Consulenza 1.000,00", 10, new PdfPoint(50, 400), font);
                page.AddText("Totale imponibile 1.000,00", 10, new PdfPoint(330, 150), font);
                page.AddText("Totale IVA 220,00", 10, new PdfPoint(330, 135), font);
                page.AddText("Totale documento 1.220,00", 10, new PdfPoint(330, 120), font);
                b.AddPage(420, 595);
                return b.Build();
            }
        }

        [Fact]
        public void PdfTextEngine_ReadsTheInvoiceFields()
        {
            var engine = new PdfTextEngine(PdfTextEngineType.Invoice);
            engine.LoadPdf(InvoicePdf());
            var r = engine.GetResult();
            Assert.Equal("FATTURA", r.Documento.Tipo.Text);
            Assert.Equal("123", r.Documento.Numero.Text);
            Assert.Equal("7/3/2023", r.Documento.Data.Text);
            Assert.Equal(1, r.Documento.Data.Page);
            Assert.Equal("01234567890", r.Mittente.Partita_Iva.Text);
            Assert.Equal("09876543210", r.Destinatario.Partita_Iva.Text);
            Assert.Equal("1.220,00", r.Totali.Totale.Text);
            Assert.Equal("1.000,00", r.Totali.Imponibile.Text);
            Assert.Equal("220,00", r.Totali.Imposta.Text);
            Assert.Null(r.Totali.Acconto);
        }

        [Fact]
        public void PdfTextEngine_DocTypeWordsAndEnglishMonths()
        {
            var engine = new PdfTextEngine(PdfTextEngineType.Invoice);
            engine.LoadPdf(InvoicePdf("Nota di credito", "Data documento: 5 december 2023"));
            var r = engine.GetResult();
            Assert.Equal("NOTA DI ACCREDITO", r.Documento.Tipo.Text);
            Assert.Equal("5/12/2023", r.Documento.Data.Text);

            // Three separate doc-type words: each is taken once.
            engine = new PdfTextEngine(PdfTextEngineType.Invoice);
            engine.LoadPdf(InvoicePdf("Fattura|Invoice|Ricevuta"));
            Assert.Equal("FATTURA INVOICE RICEVUTA", engine.GetResult().Documento.Tipo.Text);
        }

        [Fact]
        public void PdfTextEngine_WithoutDocumentOrType_Throws()
        {
            var engine = new PdfTextEngine(PdfTextEngineType.Invoice);
            engine.LoadPdf(new byte[] { 1, 2, 3 });
            Assert.Throws<PdfTextEngineException>(() => engine.GetResult());

            // A failed load does not leave the previous document in place.
            engine.LoadPdf(InvoicePdf());
            engine.LoadPdf(new byte[] { 1, 2, 3 });
            Assert.Throws<PdfTextEngineException>(() => engine.GetResult());

            var undefined = new PdfTextEngine();
            undefined.LoadPdf(InvoicePdf());
            Assert.Throws<PdfTextEngineException>(() => undefined.GetResult());
        }

        [Fact]
        public void PdfText_GroupsWordsInRowsAndZones_AndWritesTheDebugPdf()
        {
            var text = new PdfText();
            var doc = text.ToPdfTextDocument(text.TextExtract(InvoicePdf()));
            Assert.Equal(2, doc.Pages.Count);
            Assert.Empty(doc.Pages[1].Rows);
            Assert.Equal("ACME S.r.l. Spett.le Bianchi Spa", doc.Pages[0].Rows[0].ToString());
            var total = doc.Words.Single(w => w.Text == "1.220,00");
            Assert.Equal(PdfTextZone.BottomDx, total.Zone);
            Assert.Equal(1, total.PageNumber);
            Assert.True(total.Left > 330 && total.Top > total.Bottom);
            Assert.Same(doc.Pages[0].Rows.Last(), total.RowParent);

            var engine = new PdfTextEngine(PdfTextEngineType.Invoice);
            engine.LoadPdf(InvoicePdf());
            engine.GetResult();
            string debug = Path.Combine(dir, "debug.pdf");
            engine.WriteDebugPdf(debug);
            using (var pdf = PdfDocument.Open(debug))
            {
                Assert.Equal(2, pdf.NumberOfPages);
                var words = pdf.GetPage(1).GetWords().Select(w => w.Text).ToList();
                Assert.Contains("Label_TotDoc", words);
                Assert.Contains("ACME", words);
            }
        }

        [Fact]
        public void PdfUtil_GivesPageCountAndSizesInMillimetres()
        {
            string path = Path.Combine(dir, "two.pdf");
            File.WriteAllBytes(path, InvoicePdf());
            var util = new PdfUtil();
            Assert.Equal(2, util.PagesCount(path));
            var sizes = util.PageSizeAll(path);
            Assert.Equal(2, sizes.Length);
            Assert.Equal(209.9, sizes[0].Width, 1);
            Assert.Equal(297.0, sizes[0].Height, 1);
            Assert.Equal(148.2, sizes[1].Width, 1);
        }

        [Fact]
        public void BmpUtil_OCRCleaner_RemovesNoiseAndKeepsText()
        {
            using (var bmp = new BmpUtil(64, 48))
            {
                bmp.SetArea(10, 10, 30, 25, true);  // a glyph-sized blob
                bmp.SetPixel(50, 40, true);         // an isolated dot
                bmp.SetPixel(1, 1, true);           // byte 0 of the bitmap
                Assert.Equal(21 * 16 + 2, bmp.GetPixelCount());

                bmp.DoOCRcleaner();
                Assert.False(bmp.GetPixel(50, 40));
                Assert.True(bmp.GetPixel(20, 18));
            }
        }

        [Fact]
        public void BmpUtil_24bpp_KeepsTheWholeImageAndMeasuresTheBackground()
        {
            // 12 pixels of 3 bytes fill the row: no padding bytes enter the average.
            using (var src = new Bitmap(12, 8, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(src)) g.Clear(Color.FromArgb(175, 175, 175));
                src.SetPixel(11, 7, Color.Red);
                using (var bmp = new BmpUtil(src))
                {
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixelColor(12, 8).ToArgb());
                    using (var copy = bmp.ConvertPixelFormat(PixelFormat.Format24bppRgb))
                        Assert.Equal(new Size(12, 8), copy.Size);
                    Assert.Equal(50, bmp.CalcBackground());
                }
            }
            // One pixel of 3 bytes in a row of 4: the byte after the last whole triple is not read.
            using (var src = new Bitmap(1, 1, PixelFormat.Format24bppRgb))
            using (var bmp = new BmpUtil(src))
                Assert.Equal(1, bmp.GetPixelCount());
        }

        [Fact]
        public void BmpUtil_InvertArea_InvertsEveryByteOfTheAreaUpToTheEdges()
        {
            using (var bmp = new BmpUtil(16, 8))
            {
                // Pixels 7 to 10 span the first two bytes of each row.
                bmp.InvertArea(new Rectangle(7, 2, 4, 2));
                Assert.True(bmp.GetPixel(10, 2));
                // An area reaching the right and bottom edges.
                bmp.InvertArea(new Rectangle(9, 6, 8, 3));
                Assert.True(bmp.GetPixel(16, 8));
            }
        }
    }
}
