/*
 * Declares COM-visible interfaces for reading image metadata: an image manager's GetInfo takes a
 * path and returns an info object, which exposes the file's path details, the page count and an
 * array of per-page width and height records.
 */
namespace ValroVex.IMG {
	using ValroVex.OS;
	using ValroVex.Interop;
	using System.Runtime.InteropServices;
	using System.Security;

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComImageInfo {
		IComPathItemInfo File { get; }
		int Pages { get; }
		IComImagePageInfo[] PagesInfos { get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComImagePageInfo {
		int Width { get; }
		int Height { get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComImageManager {
		IComImageInfo GetInfo(string path, bool pagesInfos = false, bool utc = false);
	}
}
