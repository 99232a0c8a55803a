using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// Reads the words of a PDF with their boxes (PdfPig) and groups them into pages and rows for
    /// PdfTextEngine. Coordinates are PDF points, with Y growing upward from the bottom of the page.
    /// </summary>
    internal class PdfText
    {
        /// <summary>
        /// The last PDF read by TextExtract: WriteWordsToPdf draws over its pages.
        /// </summary>
        private byte[] _fileBytes;

        public DataTable TextExtract(string fileName)
        {
            return TextExtract(File.ReadAllBytes(fileName));
        }

        /// <summary>
        /// One row per word. A page without words gives one row with an empty Text, so that the
        /// page is still counted.
        /// </summary>
        public DataTable TextExtract(byte[] fileBytes)
        {
            DataTable tokens = new DataTable("Tokens");
            tokens.Columns.Add("Page", typeof(int));
            tokens.Columns.Add("PageWidth", typeof(float));
            tokens.Columns.Add("PageHeight", typeof(float));
            tokens.Columns.Add("Text", typeof(string));
            tokens.Columns.Add("Left", typeof(float));
            tokens.Columns.Add("Top", typeof(float));
            tokens.Columns.Add("Right", typeof(float));
            tokens.Columns.Add("Bottom", typeof(float));
            tokens.Columns.Add("FontName", typeof(string));
            tokens.Columns.Add("FontSize", typeof(float));
            tokens.Columns.Add("CharacterSpacing", typeof(float));

            _fileBytes = fileBytes;
            using (PdfDocument pdf = PdfDocument.Open(fileBytes))
            {
                foreach (Page page in pdf.GetPages())
                {
                    int count = 0;
                    foreach (Word word in page.GetWords())
                    {
                        if (string.IsNullOrWhiteSpace(word.Text)) continue;
                        PdfRectangle box = word.BoundingBox;
                        Letter first = word.Letters.FirstOrDefault();
                        // The mean advance of the word's characters: IsNearOf uses it to tell the
                        // space between two words of a label from the gap between two columns.
                        float spacing = (float)(box.Width / Math.Max(1, word.Letters.Count));
                        tokens.Rows.Add(page.Number, (float)page.Width, (float)page.Height, word.Text,
                            (float)box.Left, (float)box.Top, (float)box.Right, (float)box.Bottom,
                            word.FontName ?? first?.FontName ?? "", (float)(first?.PointSize ?? 0), spacing);
                        count++;
                    }
                    if (count == 0)
                    {
                        tokens.Rows.Add(page.Number, (float)page.Width, (float)page.Height, "", 0F, 0F, 0F, 0F, "", 0F, 0F);
                    }
                }
            }
            return tokens;
        }

        /// <summary>
        /// Builds the pages, their rows (top to bottom) and the words of each row (left to right).
        /// A word joins the row above when its vertical centre lies within the first word of that
        /// row. Pages are numbered from 1, rows, words and chunks from 0 within the page.
        /// </summary>
        public PdfTextDocument ToPdfTextDocument(DataTable tokens)
        {
            PdfTextDocument doc = new PdfTextDocument();
            foreach (IGrouping<int, DataRow> pageRows in tokens.Rows.Cast<DataRow>().GroupBy(r => (int)r["Page"]).OrderBy(g => g.Key))
            {
                DataRow first = pageRows.First();
                PdfTextPage page = new PdfTextPage
                {
                    PageNumber = pageRows.Key,
                    PageWidth = (float)first["PageWidth"],
                    PageHeight = (float)first["PageHeight"]
                };
                doc.Pages.Add(page);

                List<PdfTextWord> words = new List<PdfTextWord>();
                foreach (DataRow r in pageRows)
                {
                    string text = (string)r["Text"];
                    if (text.Length == 0) continue;
                    PdfTextWord word = new PdfTextWord
                    {
                        Text = text,
                        PageNumber = page.PageNumber,
                        PageWidth = page.PageWidth,
                        PageHeight = page.PageHeight,
                        FontName = (string)r["FontName"],
                        FontSize = (float)r["FontSize"],
                        CharacterSpacing = (float)r["CharacterSpacing"]
                    };
                    word.SetRect((float)r["Left"], (float)r["Top"], (float)r["Right"], (float)r["Bottom"]);
                    word.Zone = ZoneOf(word);
                    words.Add(word);
                }

                PdfTextRow row = null;
                PdfTextWord rowFirst = null;
                foreach (PdfTextWord word in words.OrderByDescending(w => w.Top).ThenBy(w => w.Left))
                {
                    if (row == null || word.CenterY > rowFirst.Top || word.CenterY < rowFirst.Bottom)
                    {
                        row = new PdfTextRow { PageNumber = page.PageNumber, RowNumber = page.Rows.Count };
                        page.Rows.Add(row);
                        rowFirst = word;
                    }
                    word.RowNumber = row.RowNumber;
                    word.RowParent = row;
                    row.Words.Add(word);
                }

                int wordNumber = 0;
                int chunkNumber = -1;
                foreach (PdfTextRow r in page.Rows)
                {
                    r.Words.Sort((a, b) => a.Left.CompareTo(b.Left));
                    PdfTextWord previous = null;
                    foreach (PdfTextWord word in r.Words)
                    {
                        // A new chunk starts at each row and after a gap wider than one character.
                        if (previous == null || word.Left - previous.Right > previous.CharacterSpacing) chunkNumber++;
                        word.ChunkNumber = chunkNumber;
                        word.WordNumber = wordNumber++;
                        doc.Words.Add(word);
                        previous = word;
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// The page is cut in three bands (top, middle, bottom) and two halves (left Sx, right Dx),
        /// by the centre of the word. A word whose centre is outside the page has no zone.
        /// </summary>
        private static PdfTextZone ZoneOf(PdfTextWord word)
        {
            float x = word.CenterX, y = word.CenterY;
            if (x < 0 || x > word.PageWidth || y < 0 || y > word.PageHeight) return PdfTextZone.Unknow;
            bool sx = x < word.PageWidth / 2;
            if (y > word.PageHeight * 2 / 3) return sx ? PdfTextZone.TopSx : PdfTextZone.TopDx;
            if (y > word.PageHeight / 3) return sx ? PdfTextZone.MiddleSx : PdfTextZone.MiddleDx;
            return sx ? PdfTextZone.BottomSx : PdfTextZone.BottomDx;
        }

        /// <summary>
        /// Writes a copy of the PDF last read, with the words drawn over it: their boxes
        /// (drawWords), their types (drawTypes), the boxes of the rows (drawRows) and lines to the
        /// words on their right and above (drawLinks). Without a PDF read, blank pages of the
        /// document's sizes are used.
        /// </summary>
        public void WriteWordsToPdf(string filePdf, PdfTextDocument doc, bool drawWords, bool drawTypes, bool drawRows, bool drawLinks)
        {
            PdfDocument source = _fileBytes != null ? PdfDocument.Open(_fileBytes) : null;
            try
            {
                using (PdfDocumentBuilder builder = new PdfDocumentBuilder())
                {
                    PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
                    foreach (PdfTextPage page in doc.Pages)
                    {
                        PdfPageBuilder pb;
                        if (source != null)
                        {
                            pb = builder.AddPage(source, page.PageNumber);
                            pb.NewContentStreamAfter();
                        }
                        else
                        {
                            pb = builder.AddPage(page.PageWidth, page.PageHeight);
                        }
                        List<PdfTextWord> words = doc.Words.Where(w => w.PageNumber == page.PageNumber).ToList();
                        foreach (PdfTextWord word in words)
                        {
                            if (drawWords)
                            {
                                pb.SetStrokeColor(255, 0, 0);
                                pb.DrawRectangle(new PdfPoint(word.Left, word.Bottom), word.Width, word.Height, 0.5);
                            }
                            if (drawTypes && word.Type != PdfTextType.Unknow)
                            {
                                pb.SetTextAndFillColor(0, 0, 255);
                                pb.AddText(word.Type.ToString(), 4, new PdfPoint(word.Left, word.Top + 1), font);
                            }
                            if (drawLinks)
                            {
                                pb.SetStrokeColor(0, 160, 0);
                                if (word.WordToRight != null)
                                    pb.DrawLine(new PdfPoint(word.CenterX, word.CenterY), new PdfPoint(word.WordToRight.CenterX, word.WordToRight.CenterY), 0.3);
                                if (word.WordToTop != null)
                                    pb.DrawLine(new PdfPoint(word.CenterX, word.CenterY), new PdfPoint(word.WordToTop.CenterX, word.WordToTop.CenterY), 0.3);
                            }
                        }
                        if (drawRows)
                        {
                            pb.SetStrokeColor(255, 160, 0);
                            foreach (IGrouping<int, PdfTextWord> row in words.GroupBy(w => w.RowNumber))
                            {
                                float left = row.Min(w => w.Left), right = row.Max(w => w.Right);
                                float top = row.Max(w => w.Top), bottom = row.Min(w => w.Bottom);
                                pb.DrawRectangle(new PdfPoint(left - 1, bottom - 1), right - left + 2, top - bottom + 2, 0.5);
                            }
                        }
                        pb.ResetColor();
                    }
                    File.WriteAllBytes(filePdf, builder.Build());
                }
            }
            finally
            {
                source?.Dispose();
            }
        }
    }
}
