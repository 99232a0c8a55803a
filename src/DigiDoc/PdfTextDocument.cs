/*
 * Builds the plain-text form of a whole document by joining the text of each page in Pages order,
 * with a form-feed character between pages. The Words list is not used in that text.
 */
using System;
using System.Collections.Generic;

namespace ValroVex.DigiDoc
{
    class PdfTextDocument
    {
        public List<PdfTextWord> Words = new List<PdfTextWord>();
        public List<PdfTextPage> Pages = new List<PdfTextPage>();

        public override string ToString()
        {
            string sRet = "";
            foreach(PdfTextPage page in Pages)
            {
                // The separator is added only once text already exists, so nothing comes before
                // the first page. A page whose text is empty adds no separator before the
                // following page.
                if (sRet.Length > 0)
                {
                    sRet += Environment.NewLine;
                    sRet += Environment.NewLine;
                    sRet += "\f"; // Form Feed
                    sRet += Environment.NewLine;
                    sRet += Environment.NewLine;
                }
                sRet += page.ToString();
            }
            return sRet;
        }
    }
}
