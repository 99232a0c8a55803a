/*
 * Declares the per-format view of an icon, its exception codes and its sort options. An
 * IIconFormat reports width, height and bit count, can be saved to a stream or to a file, and can
 * build an Icon; each IconSetExceptionCode value carries an Italian message through EnumString.
 */
namespace ValroVex.OS {
	using System;
	using System.Drawing;
	using System.IO;
	using System.Runtime;
	using System.Runtime.ConstrainedExecution;
	using Forms = System.Windows.Forms;

	internal interface IIconFormat {
		int Width { get; }
		int Height { get; }
		int BitCount { get; }
		bool Save(Stream stream);
		bool Save(PathItem file, PathOverwrite overwrite = PathOverwrite.Allow);
		Icon CreateIcon();
	}

	public enum IconSetExceptionCode {
		[EnumString("Header dell'icona non valido")]
		InvalidHeader,
		[EnumString("Formato dell'icona non valido")]
		InvalidFormat,
		[EnumString("Caricamento libreria fallito")]
		LoadLibraryFailed,
		[EnumString("Risorsa non trovata")]
		ResourceNotFound,
		[EnumString("Caricamento risorsa fallito")]
		LoadResourceFailed,
		[EnumString("Caricamento icona fallito")]
		LoadFailed,
		[EnumString("L'icona non continene nessun formato")]
		EmptyIcon,
		[EnumString("Salvataggio icona fallito")]
		SaveFailed,
		[EnumString("Creazione icona fallita")]
		CreationFailed
	}

	/// <summary>
	/// The sort flags combine, so AscendingBitCount | AscendingSize (0x03) asks for both orders,
	/// and Default is zero.
	/// </summary>
	[Flags]
	internal enum IconSetSort : uint {
		Default = 0x00,
		AscendingBitCount = 0x01,
		AscendingSize = 0x02
	}
}
