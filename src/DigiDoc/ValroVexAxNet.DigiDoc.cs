/*
 * Declares the font, text-alignment and text-classification enums used by the PDF and RTF tools,
 * including the page zones and kinds of text recognised on a page.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Reflection.Emit;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// The values act as bits even without [Flags]: BOLD is 1, ITALIC 2, UNDERLINE 4 and STRIKETHRU
    /// 8. BOLDITALIC is 3, the OR of BOLD and ITALIC.
    /// </summary>
    [ComVisible(true)]
    internal enum FontStyle
    {
        NORMAL,
        BOLD,
        ITALIC,
        UNDERLINE = 4,
        STRIKETHRU = 8,
        BOLDITALIC = 3,
    }

    [ComVisible(true)]
    internal enum FontType
    {
        COURIER,
        HELVETICA,
        TIMES_ROMAN,
        SYMBOL,
        ZAPFDINGBATS,
    }

    internal enum PdfTextAlign
    {
        Diagonal,
        Horizontal,
        Vertical,
    }

    internal enum PdfTextEngineType
    {
        Invoice,
        Undefined,
    }

    internal enum PdfTextType
    {
        Email,
        Currency,
        CurrencySymbol,
        Date,
        Domain,
        DocNum,
        Number,
        NumberDirty,
        Percentage,
        VatNumber,
        TaxCode,
        TelNumber,
        MonthName,
        Label_PI,
        Label_CF,
        Label_Date,
        Label_DocNum,
        Label_TotDoc,	//Totale documento
        Label_TotImponibile,
        Label_TotImposta,
        Label_TotPagare,
        Label_SpeseVarie,
        Label_SpeseImballo,
        Label_SpeseIncasso,
        Label_SpeseTrasporto,
        Label_SpeseBolli,
        Label_Omaggi,
        Label_Abbuono,
        Label_Acconto,
        Label_Ritenuta,
        Label_Misc,	//Segnaposti generici
        Unknow,
    }

    internal enum PdfTextZone
    {
        TopSx,
        TopDx,
        MiddleSx,
        MiddleDx,
        BottomSx,
        BottomDx,
        Unknow,
    }
}
