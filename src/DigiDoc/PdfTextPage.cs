/*
 * Holds one page's rows and size, and renders the page as the text of each row in Rows order, one
 * row per line.
 */
using System;
using System.Collections.Generic;

namespace ValroVex.DigiDoc
{
    class PdfTextPage
    {
        public List<PdfTextRow> Rows = new List<PdfTextRow>();
        public int PageNumber;
        public float PageHeight;
        public float PageWidth;

        public override string ToString()
        {
            string sRet = "";
            foreach(PdfTextRow row in Rows)
            {
                // A row that renders as empty text adds no line break before the next row, so
                // leading empty rows disappear from the output.
                if (sRet.Length > 0)
                {
                    sRet += Environment.NewLine;
                }
                sRet += row.ToString();
            }
            return sRet;
        }
    }
}
