/*
 * Defines two flag sets for shell items: attribute bits with grouping masks, and options selecting
 * which children an enumeration returns. The attributes use a uint base so HasSubFolder and All
 * can hold the top bit.
 */
namespace ValroVex.OS {
	using System;
	using System.ComponentModel;

	[Flags]
	internal enum ShellItemAttributes : uint {
		CanCopy = 0x00000001,
		CanMove = 0x00000002,
		CanLink = 0x00000004,
		Storage = 0x00000008,
		CanRename = 0x00000010,
		CanDelete = 0x00000020,
		HasPropSheet = 0x00000040,
		DropTarget = 0x00000100,
		/// <summary>
		/// CapabilityMask (0x177) is the OR of CanCopy, CanMove, CanLink, CanRename, CanDelete,
		/// HasPropSheet and DropTarget, and leaves out Storage (0x8).
		/// </summary>
		CapabilityMask = 0x00000177,
		System = 0x00001000,
		Encrypted = 0x00002000,
		IsSlow = 0x00004000,
		Ghosted = 0x00008000,
		Link = 0x00010000,
		Share = 0x00020000,
		ReadOnly = 0x00040000,
		Hidden = 0x00080000,
		NonEnumerated = 0x00100000,
		NewContent = 0x00200000,
		Stream = 0x00400000,
		StorageAncestor = 0x00800000,
		Validate = 0x01000000,
		Removable = 0x02000000,
		Compressed = 0x04000000,
		Browsable = 0x08000000,
		FileSysAncestor = 0x10000000,
		Folder = 0x20000000,
		FileSystem = 0x40000000,
		/// <summary>
		/// StorageCapMask is Storage | Link | ReadOnly | Stream | StorageAncestor | FileSysAncestor
		/// | Folder | FileSystem: 0x8 + 0x10000 + 0x40000 + 0xC00000 + 0x70000000.
		/// </summary>
		StorageCapMask = 0x70C50008,
		HasSubFolder = 0x80000000,
		/// <summary>
		/// PKEYSFGAOMask is IsSlow | ReadOnly | Validate | HasSubFolder: 0x4000 + 0x40000 +
		/// 0x1000000 + 0x80000000.
		/// </summary>
		PKEYSFGAOMask = 0x81044000,
		All = 0xFFFFFFFF
	}

	[Flags]
	internal enum ShellItemEnums {
		Children = 0x10,
		EnableAsync = 0x8000,
		Enumerable = 0x1000,
		FastItems = 0x2000,
		FlatList = 0x4000,
		Folders = 0x20,
		IncludeHidden = 0x80,
		IncludeSystem = 0x10000,
		InitOnFirstNext = 0x100,
		NetPrinters = 0x200,
		NonFolders = 0x40,
		Shareable = 0x400,
		Storage = 0x800,
		IncludeZippedFolders = 0x80000
	}
}
