using System.Linq;
using System.Runtime.InteropServices;
using UglyToad.PdfPig;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// Size of a PDF page in millimetres.
    /// </summary>
    [ComVisible(true)]
    internal class PdfPageProp
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>
    /// PDF inspection on PdfPig: the page count and the page sizes that ImageManager reads. The
    /// rest of IComPdfUtil has no implementation.
    /// </summary>
    internal class PdfUtil
    {
        /// <summary>
        /// PDF points are 1/72 inch.
        /// </summary>
        private const float MillimetersPerPoint = 25.4F / 72F;

        public int PagesCount(string sFilePDF)
        {
            using (PdfDocument pdf = PdfDocument.Open(sFilePDF))
            {
                return pdf.NumberOfPages;
            }
        }

        /// <summary>
        /// One entry per page, in page order.
        /// </summary>
        public PdfPageProp[] PageSizeAll(string sFilePDF)
        {
            using (PdfDocument pdf = PdfDocument.Open(sFilePDF))
            {
                return pdf.GetPages().Select(p => new PdfPageProp
                {
                    Width = (float)p.Width * MillimetersPerPoint,
                    Height = (float)p.Height * MillimetersPerPoint
                }).ToArray();
            }
        }
    }
}
