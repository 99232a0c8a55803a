/*
 * Declares a COM-visible pairing of Path with LocalPath, moved between by Pull and Push; Push
 * defaults to PathOverwrite.Allow.
 */
namespace ValroVex.OS {
	using System.IO;
	using System.Runtime;
	using System.Runtime.InteropServices;

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComLocalFilePath {
		void Dispose();
		string Path { get; }
		string LocalPath { get; }
		bool Pull();
		bool Push(PathOverwrite overwrite = PathOverwrite.Allow);
	}
}
