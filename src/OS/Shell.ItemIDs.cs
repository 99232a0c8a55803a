namespace ValroVex.OS {
	using System;

	/// <summary>
	/// The values are the Windows CSIDL codes of the shell folders. Where a code has a member in
	/// Environment.SpecialFolder the two values are the same, so a code can be passed to
	/// Environment.GetFolderPath. MyDocuments is the CSIDL code (0x0C), not SpecialFolder.MyDocuments
	/// (5, which is Personal here).
	/// </summary>
	internal enum ShellItemIDs {
		Desktop = 0x00,
		Internet = 0x01,
		Programs = 0x02,
		Controls = 0x03,
		Printers = 0x04,
		Personal = 0x05,
		Favorites = 0x06,
		Startup = 0x07,
		Recent = 0x08,
		SendTo = 0x09,
		BitBucket = 0x0A,
		StartMenu = 0x0B,
		MyDocuments = 0x0C,
		MyMusic = 0x0D,
		MyVideo = 0x0E,
		DesktopDirectory = 0x10,
		Drives = 0x11,
		Network = 0x12,
		NetHood = 0x13,
		Fonts = 0x14,
		Templates = 0x15,
		CommonStartMenu = 0x16,
		CommonPrograms = 0x17,
		CommonStartup = 0x18,
		CommonDesktopDirectory = 0x19,
		AppData = 0x1A,
		PrintHood = 0x1B,
		LocalAppData = 0x1C,
		AltStartup = 0x1D,
		CommonAltStartup = 0x1E,
		CommonFavorites = 0x1F,
		InternetCache = 0x20,
		Cookies = 0x21,
		History = 0x22,
		CommonAppData = 0x23,
		Windows = 0x24,
		System = 0x25,
		ProgramFiles = 0x26,
		MyPictures = 0x27,
		Profile = 0x28,
		SystemX86 = 0x29,
		ProgramFilesX86 = 0x2A,
		ProgramFilesCommon = 0x2B,
		ProgramFilesCommonX86 = 0x2C,
		CommonTemplates = 0x2D,
		CommonDocuments = 0x2E,
		CommonAdminTools = 0x2F,
		AdminTools = 0x30,
		Connections = 0x31,
		CommonMusic = 0x35,
		CommonPictures = 0x36,
		CommonVideo = 0x37,
		Resources = 0x38,
		ResourcesLocalized = 0x39,
		CommonOEMLinks = 0x3A,
		CDBurnArea = 0x3B,
		ComputersNearMe = 0x3D,
		Profiles = 0x3E
	}

	/// <summary>
	/// The profile whose folders are resolved: the current user, or the default profile that new
	/// users are created from (Windows only; elsewhere it resolves as the current user).
	/// </summary>
	internal enum ShellItemUser {
		Current,
		Default
	}

	/// <summary>
	/// Small is 0, so masking with OpenSelected keeps the small size. Normal is drawn as Small.
	/// </summary>
	[Flags]
	internal enum ShellItemIcons {
		Small = 0x00,
		Normal = 0x01,
		Large = 0x02,
		Open = 0x04,
		Selected = 0x08,
		OpenSelected = Open | Selected
	}

	/// <summary>
	/// Values of the Windows RESOURCETYPE of a network resource.
	/// </summary>
	internal enum ShellItemNetType {
		Any = 0x00
	}

	/// <summary>
	/// Values of the Windows RESOURCEDISPLAYTYPE of a network resource.
	/// </summary>
	internal enum ShellItemNetDisplayType {
		Generic = 0x00
	}
}
