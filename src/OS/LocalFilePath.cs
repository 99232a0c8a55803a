using System;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
	/// <summary>
	/// Copia di lavoro locale di un file, che può essere remoto.
	/// </summary>
	/// <remarks>
	/// A local file is its own working copy: Pull and Push do nothing. A remote file is worked on
	/// through a temporary file with the same extension: Pull copies the remote file there, Push
	/// copies it back, and Dispose deletes it.
	/// </remarks>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IComLocalFilePath))]
	[ComVisible(true)]
	internal sealed class LocalFilePath : IComLocalFilePath, IDisposable
	{
		public LocalFilePath(PathItem path)
		{
			Path = path;
			LocalPath = path.IsRemote ? PathManager.NewTempPath(path.Extension()) : path;
		}

		public static implicit operator LocalFilePath(PathItem path)
		{
			return new LocalFilePath(path);
		}

		/// <summary>
		/// Il percorso della copia locale, da usare per leggere e scrivere il file
		/// </summary>
		public static implicit operator string(LocalFilePath path)
		{
			return path?.LocalPath ?? PathItem.Empty;
		}

		/// <summary>
		/// Il percorso del file
		/// </summary>
		public PathItem Path { get; }
		string IComLocalFilePath.Path => Path;

		/// <summary>
		/// Il percorso della copia locale
		/// </summary>
		public PathItem LocalPath { get; }
		string IComLocalFilePath.LocalPath => LocalPath;

		/// <summary>
		/// Aggiorna la copia locale dal file.
		/// </summary>
		/// <returns>false se il file remoto non esiste o la copia fallisce.</returns>
		/// <remarks>When the remote file is missing nothing is copied, so reading the local copy
		/// fails as reading a missing local file does.</remarks>
		public bool Pull()
		{
			if (!Path.IsRemote) return true;
			return Path.FileExists() && PathManager.PullFile(Path, LocalPath);
		}

		/// <summary>
		/// Aggiorna il file dalla copia locale.
		/// </summary>
		public bool Push(PathOverwrite overwrite = PathOverwrite.Allow)
		{
			if (!Path.IsRemote) return true;
			return PathManager.PushFile(LocalPath, Path, overwrite);
		}

		public void Dispose()
		{
			if (Path.IsRemote)
				using (Fault.ActionNone())
					LocalPath.DeleteFile(true);
		}
	}
}
