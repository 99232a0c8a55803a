/*
 * Defines the path and configuration vocabulary and the COM-visible path manager. The enums give
 * item kinds, overwrite policy, time selectors and config store kinds; IComPathManager groups
 * remote and local mapping, UNC conversion, string handling of names and extensions, directory and
 * file operations, file locks and searches returning either paths or IComPathItemInfo records.
 * IConfig is a section that also has Load and Save.
 */
namespace ValroVex.OS {
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Web;
	using Interop;

	[ComVisible(true)]
	public enum ConfigKind {
		Xml,
		Registry,
		Ini
	}

	/// <summary>
	/// Files and Directories are separate bits, so Both (0x03) equals Files | Directories and a
	/// mask test for either bit also accepts Both.
	/// </summary>
	[ComVisible(true), Flags]
	public enum PathKinds {
		Files = 0x01,
		Directories = 0x02,
		Both = 0x03
	}

	[ComVisible(true)]
	public enum PathOverwrite {
		None,
		Allow,
		Forced
	}

	[ComVisible(true)]
	public enum PathTimeType {
		Creation,
		LastAccess,
		LastWrite
	}

	[ComVisible(true)]
	public enum PathItemKind {
		File,
		Directory,
		Unknown
	}

	/// <summary>
	/// Category bits sit in the low byte while Sign and TimeStamp sit in the third, so Office |
	/// Sign gives 0x10010 and marks a signed office type. Other is zero, so HasFlag(Other) is true
	/// for every value, and All sets all 32 bits, which is why the base type is uint.
	/// </summary>
	[Flags]
	internal enum FileTypeKinds : uint {
		Other = 0x00,
		System = 0x01,
		Audio = 0x02,
		Video = 0x04,
		Graphic = 0x08,
		Office = 0x10,
		Archive = 0x20,
		Sign = 0x10000,
		TimeStamp = 0x20000,
		All = 0xFFFFFFFF
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComPathItemInfo {
		string Path { get; }
		PathItemKind Kind { get; }
		FileAttributes Attributes { get; }
		DateTime Creation { get; }
		DateTime LastAccess { get; }
		DateTime LastWrite { get; }
		/// <summary>
		/// Currency marshalling sends the size as a COM CY: a 64-bit integer scaled by 10,000. It
		/// therefore keeps four decimal places, and its largest value is about 922 trillion.
		/// </summary>
		decimal FileSize { [return: MarshalAs(UnmanagedType.Currency)] get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComPathManager {
		bool IsRemote(string path);
		string RemoteIdOf(string path);
		string Local(string path);
		string Remote(string path, string remoteId);
		IComLocalFilePath LocalFilePathFor(string path);

		bool IsUNC(string path);
		string UNC(string path);
		string RevertUNC(string path);

		string TrimSeparator(string path);
		string WithSeparator(string path);
		string AppendTo(string path, string element);
		string ParentOf(string path);
		string ParentSubPathOf(string path, string parent);
		string[] Split(string paths);
		string RootOf(string path);
		string NewRootFor(string path, string root);
		string NameOf(string path, bool extension = true);
		string NameOfEx(string path, int extensions);
		string RemoveNameFrom(string path);
		string NewNameFor(string path, string name, bool extension = true);
		string ExtensionOf(string path);
		string ExtensionsOf(string path, int count = -1);
		string[] ExtensionsArrayOf(string path, int count = -1);
		int ExtensionsCountOf(string path);
		string RemoveExtensionFrom(string path, int leave = -1);
		string NewExtensionFor(string path, string extension, bool append = false);
		string AppendExtensionTo(string path, string extension);
		int Compare(string path, string other);
		bool Equals(string path, string other);
		bool IsParentOf(string path, string other);

		bool DirectoryExists(string path);
		bool HasSub(string path, PathKinds kinds = PathKinds.Both);
		FileAttributes GetDirectoryAttributesOf(string path);
		bool SetDirectoryAttributesOf(string path, FileAttributes attributes);
		DateTime GetDirectoryTimeOf(string path, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
		bool SetDirectoryTimeOf(string path, DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
		bool CreateDirectory(string path);
		bool CreateParentDirectoryOf(string path);
		bool MoveDirectory(string source, string destination);
		bool RenameDirectory(string path, string name);
		bool DeleteDirectory(string path, bool forced = false);
		bool DeleteTree(string path, bool forced = false);
		string NewTempPath(string extension = null);

		bool FileExists(string path);
		FileAttributes GetFileAttributesOf(string path);
		bool SetFileAttributesOf(string path, FileAttributes attributes);
		bool Encrypt(string path, bool forced = false);
		bool Decrypt(string path);
		DateTime GetFileTimeOf(string path, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
		bool SetFileTimeOf(string path, DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false);
		/// <summary>
		/// The same Currency marshalling as FileSize, applied here to a method's return value.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Currency)]
		decimal GetFileSizeOf(string path);
		string GetFileHashOf(string path, HashAlgorithmType type);
		bool IsFileInUse(string path);
		bool CopyFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None, bool move = false, bool onReboot = false);
		bool MoveFile(string source, string destination, PathOverwrite overwrite = PathOverwrite.None, bool onReboot = false);
		bool RenameFile(string path, string name, PathOverwrite overwrite = PathOverwrite.None);
		bool BackupFile(string path, string extension = "bak", bool appendext = true);
		bool DeleteFile(string path, bool forced = false);
		/// <summary>
		/// The lock is handed back as an IComDisposable handle for the caller to keep and dispose.
		/// </summary>
		IComDisposable EnableLockByFile(string path, string content = null);
		string GetLockByFileContent(string path);

		/// <summary>
		/// The With variants add a patterns string beside the kinds filter; kinds defaults to Files
		/// and recursive to false, so a call that leaves both out asks only for files at the top
		/// level.
		/// </summary>
		string[] SearchInWith(string path, string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false);
		string[] SearchIn(string path, PathKinds kinds = PathKinds.Files, bool recursive = false);
		IComPathItemInfo[] SearchInfoInWith(string path, string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false);
		IComPathItemInfo[] SearchInfoIn(string path, PathKinds kinds = PathKinds.Files, bool recursive = false);
		IComPathItemInfo GetInfoOf(string path, bool utc = false);
	}

	/// <summary>
	/// IConfig is an IConfigSection that adds Load and Save, so a whole configuration is read and
	/// written as a unit.
	/// </summary>
	public interface IConfig : IConfigSection {
		bool Load();
		bool Save();
	}

	[ComVisible(true)]
	internal enum ConfigRegistryHive {
		LocalMachine,
		CurrentUser
	}
}
