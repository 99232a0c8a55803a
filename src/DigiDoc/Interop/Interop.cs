/*
 * Declares three dual COM interfaces: a root object that hands out the signing, PDF and RTF
 * helpers, and the two document helpers themselves. The Spool methods take a target file only when
 * a document is created. So the implementing object must keep the open document between calls: a
 * SpoolCreate method opens it, the append and write calls fill it, and SpoolClose releases it. The
 * other methods take their files as arguments and stand alone.
 */
using System.Runtime.InteropServices;

namespace ValroVex.DigiDoc.Interop
{
    /// <summary>
    /// Dual, so clients can bind late through IDispatch or early through the vtable, and member
    /// order is also the vtable layout.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IComDigiDoc
    {
        ValroVex.DigitalSign.Interop.IComDigitalSign DigitalSign { get; }
        IComPdfUtil PdfUtil { get; }
        IComRtfUtil RtfUtil { get; }

        bool VerificaMarcaToPdf(string filePdf, ValroVex.DigitalSign.VerificaMarcaEsito verificaMarcaEsito);
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IComPdfUtil
    {
        /// <summary>
        /// PDF_A defaults to true here, but CreateNew and CreateNewFromImage give it no default, so
        /// callers must pass it there.
        /// </summary>
        bool SpoolCreateEmpty(string sFilePDFnew, bool PDF_A = true);
        bool SpoolCreateNew(string sFilePDFnew, float OrizontalSizeMillimeter, float VerticalSizeMillimeter, bool PDF_A = true);
        bool SpoolCreateFromTemplate(string sFilePDFnew, string sFilePDFtemplate);
        bool SpoolCreateFromImage(string sFilePDFnew, string sFileImage, bool PDF_A = true);
        bool SpoolAppendPage(float OrizontalSizeMillimeter, float VerticalSizeMillimeter);
        bool SpoolAppendPageFromTemplate(string sFilePDFtemplate);
        bool SpoolAppendFilePdf(string sPDFtoappend);
        bool SpoolAppendFileImage(string sFileImage);
        bool SpoolTextWrite(float fX, float fY, float fCPI, float fInterline, string sTesto, string sFontName, bool bBOLD, bool bITALIC);
        bool SpoolBarCodeWrite(float fX, float fY, string sTesto, string sDescr, float nHeight, bool bFooter);
        bool SpoolClose();

        bool CreateNew(string sFilePDFnew, float OrizontalSizeMillimeter, float VerticalSizeMillimeter, bool PDF_A);
        bool CreateNewFromImage(string sFilePDF, string sFileImage, bool PDF_A);
        int PagesCount(string sFilePDF);
        bool VerificaPdfA1(string filePdf);
        int CercaTesto(string sFilePdf, string sTesto, bool bIgnoreCase);
        string EstraiTesto(string sFilePdf);
        bool CreaDaXML(string sFileXML, string sFileXSL, string sFileOutput);
        bool SmartCopyDoc(string filePdfIN, string filePdfOUT);
        PdfPageProp PageSize(string sFilePDF, int nPage);
        PdfPageProp[] PageSizeAll(string sFilePDF);
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IComRtfUtil
    {
        /// <summary>
        /// OpenRtf loads a file. FieldMerge returns nothing and takes only a field name and text,
        /// so it works on the document OpenRtf loaded.
        /// </summary>
        bool OpenRtf(string fileRTF);
        bool CreateBarcode(string sTesto, string sDescr, float nHeight);
        void FieldMerge(string sFieldName, string sText);
        bool SpoolFromFile(string fileRTFDest, float HorizontalSizeMillimeter, float VerticalSizeMillimeter, bool WithChapters);
        bool SpoolCreateNew(string fileRTF, float HorizontalSizeMillimeter, float VerticalSizeMillimeter);
        bool SpoolCreateNewWithChapters(string fileRTF, float HorizontalSizeMillimeter, float VerticalSizeMillimeter);
        bool SpoolAppendPage();
        bool SpoolAppendPageToChapter();
        bool SpoolAddChapter();
        bool SpoolAddText(FontType fontType, FontStyle fontStyle, float fontSize, string testo);
        bool SpoolAddTextToChapter(FontType fontType, FontStyle fontStyle, float fontSize, string testo);
        bool SpoolAddBarcode(string sTesto, string sDescr, float nHeight, bool bFooter);
        bool SpoolAddParagraph(FontType fontType, FontStyle fontStyle, float fontSize, string testo);
        bool SpoolAddParagraphToChapter(FontType fontType, FontStyle fontStyle, float fontSize, string testo);
        bool SpoolToPDF(string fileRTF, string filePDF);
        bool SpoolClose();
    }
}
