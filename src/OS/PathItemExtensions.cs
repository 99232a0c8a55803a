namespace ValroVex.OS {
	/// <summary>
	/// The <see cref="PathManager"/> spelling of the <see cref="PathItem"/> members, for the callers
	/// that use it on a path.
	/// </summary>
	internal static class PathItemExtensions {
		public static PathItem AppendTo(this PathItem path, string element) => PathManager.AppendTo(path, element);

		public static string AppendExtensionTo(this PathItem path, string extension) => PathManager.AppendExtensionTo(path, extension);

		public static string NameOf(this PathItem path, bool extension = true) => path.Name(extension);

		public static string NewExtensionFor(this PathItem path, string extension, bool append = false) => PathManager.NewExtensionFor(path, extension, append);

		public static void InitDestinationFile(this PathItem path, PathOverwrite overwrite) => PathManager.InitDestinationFile(path, overwrite);
	}
}
