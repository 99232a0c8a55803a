/*
 * Declares a COM-visible PDF extractor contract: it opens a file by path, reports a page count,
 * holds text and graphics alpha-bit and X/Y resolution settings, and extracts one page by index in
 * a chosen pixel format before Close or Dispose.
 */
namespace ValroVex.IMG {
	using ValroVex.OS;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	internal enum PdfPixelFormat {
		Automatic, Grayscale, Monochrome, Default
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface _IComPdfExtractor {
		void Dispose();

		bool Open(string path);

		bool IsOpen { get; }

		int Count { get; }

		int TextAlphaBits { get; set; }

		int GraphicsAlphaBits { get; set; }

		int XResolution { get; set; }

		int YResolution { get; set; }

		object Extract(int index, PdfPixelFormat pf = PdfPixelFormat.Automatic);

		void Close();
	}
}
