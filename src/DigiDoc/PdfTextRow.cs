using System.Collections.Generic;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// One text line on a page; Words are ordered left to right.
    /// </summary>
    class PdfTextRow
    {
        public List<PdfTextWord> Words = new List<PdfTextWord>();
        public int PageNumber;
        public int RowNumber;
        public int ColNumber;

        /// <summary>
        /// Joins word texts with single spaces in list order; an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string sRow = "";
            foreach(PdfTextWord word in Words)
            {
                if (sRow.Length > 0) { sRow += " "; }
                sRow += word.Text;
            }
            return sRow;
        }
    }
}
