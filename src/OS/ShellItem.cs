using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
	/// <summary>
	/// Elemento della shell: una cartella speciale (<see cref="ShellItems"/>) oppure un file o una
	/// cartella del file system.
	/// </summary>
	/// <remarks>
	/// The namespace is built on the file system, so it works wherever System.IO does: the Desktop
	/// holds Computer, Network and the desktop folder content; Computer holds the drives; a folder
	/// holds its folders and files. Known folders resolve through their KNOWNFOLDERID on Windows and
	/// through their CSIDL codes (Environment.GetFolderPath) everywhere. Names and icons come from
	/// the shell on Windows, from the path and the system icons elsewhere.
	/// </remarks>
	internal sealed class ShellItem : IComparable<ShellItem>, IEquatable<ShellItem>
	{
		#region Native

		const uint KF_FLAG_CREATE = 0x00008000;

		const uint SHGFI_ICON = 0x000000100;
		const uint SHGFI_DISPLAYNAME = 0x000000200;
		const uint SHGFI_TYPENAME = 0x000000400;
		const uint SHGFI_SYSICONINDEX = 0x000004000;
		const uint SHGFI_SELECTED = 0x000010000;
		const uint SHGFI_LARGEICON = 0x000000000;
		const uint SHGFI_SMALLICON = 0x000000001;
		const uint SHGFI_OPENICON = 0x000000002;
		const uint SHGFI_PIDL = 0x000000008;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll")]
		static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);

		[DllImport("shell32.dll")]
		static extern int SHGetKnownFolderIDList([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppidl);

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		static extern bool DestroyIcon(IntPtr hIcon);

		static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// The default profile is addressed with the token -1.
		/// </summary>
		static IntPtr UserToken(ShellItemUser user)
		{
			return user == ShellItemUser.Default ? new IntPtr(-1) : IntPtr.Zero;
		}
		#endregion
		#region Costruttori

		readonly ShellItems? m_folder;
		readonly ShellItemUser m_user;
		readonly PathItem m_path;
		IEnumerator<ShellItem> m_enum;

		/// <summary>
		/// Crea l'elemento di una cartella speciale
		/// </summary>
		/// <param name="folder">La cartella speciale</param>
		/// <param name="user">Il profilo utente della cartella</param>
		public ShellItem(ShellItems folder, ShellItemUser user)
		{
			m_folder = folder;
			m_user = user;
			m_path = FolderPath(folder, user);
		}

		/// <summary>
		/// Crea l'elemento di un percorso del file system
		/// </summary>
		ShellItem(PathItem path)
		{
			m_folder = null;
			m_user = ShellItemUser.Current;
			m_path = path;
		}

		/// <summary>
		/// The known folder id is tried first on Windows, then each CSIDL code of the folder in
		/// turn. Only an existing folder is taken; the folder is created when the system lets a
		/// missing known folder be created, as Windows does for its profile folders.
		/// </summary>
		static PathItem FolderPath(ShellItems folder, ShellItemUser user)
		{
			if (IsWindows)
				try
				{
					IntPtr ptr;
					if (SHGetKnownFolderPath(EnumGuidAttribute.GuidOf(folder), KF_FLAG_CREATE, UserToken(user), out ptr) == 0)
					{
						string path = Marshal.PtrToStringUni(ptr);
						Marshal.FreeCoTaskMem(ptr);
						if (Directory.Exists(path)) return path;
					}
				}
				catch
				{
				}
			foreach (var value in EnumAttribute<EnumValueAttribute>.AllOf(folder))
				try
				{
					// Codes that Environment.SpecialFolder does not define (virtual folders) throw
					// or give "", and the next code is tried.
					// Mono gives the path without creating it, so it is created here.
					string path = Environment.GetFolderPath((Environment.SpecialFolder)(int)(ShellItemIDs)value.Value, Environment.SpecialFolderOption.Create);
					if (path.Length > 0 && Directory.CreateDirectory(path).Exists) return path;
				}
				catch
				{
				}
			return PathItem.Empty;
		}

		/// <summary>
		/// Un percorso non impostato non ha elemento corrispondente
		/// </summary>
		public static implicit operator ShellItem(PathItem path)
		{
			return path.IsSet ? new ShellItem(path) : null;
		}

		public static implicit operator ShellItem(ShellItems folder)
		{
			return new ShellItem(folder, ShellItemUser.Current);
		}

		/// <summary>
		/// Le cartelle virtuali (es. Computer) e l'elemento nullo danno un percorso non impostato
		/// </summary>
		public static implicit operator PathItem(ShellItem item)
		{
			return item?.m_path ?? PathItem.Empty;
		}
		#endregion
		#region Tipo

		bool IsFolder(ShellItems folder)
		{
			return m_folder == folder;
		}

		/// <summary>
		/// Desktop, Computer and Network are containers of their own; any other special folder
		/// without a path is a virtual folder with no content.
		/// </summary>
		bool IsVirtual
		{
			get { return IsFolder(ShellItems.ComputerFolder) || IsFolder(ShellItems.NetworkFolder) || (m_folder.HasValue && !m_path.IsSet); }
		}

		bool IsDirectory
		{
			get { return m_path.IsSet && Directory.Exists(m_path); }
		}

		bool IsContainer
		{
			get { return IsFolder(ShellItems.Desktop) || IsFolder(ShellItems.ComputerFolder) || IsFolder(ShellItems.NetworkFolder) || IsDirectory; }
		}

		/// <summary>
		/// The drive or share root of the path, e.g. "C:\" or "\\server\share".
		/// </summary>
		bool IsRoot
		{
			get {
				if (!m_path.IsSet || m_folder.HasValue) return false;
				try
				{
					string root = Path.GetPathRoot(m_path);
					return root.Length > 0 && new PathItem(root).Equals(m_path);
				}
				catch
				{
					return false;
				}
			}
		}
		#endregion
		#region Informazioni

		bool _FileInfo(uint flags, ref SHFILEINFO info)
		{
			if (!IsWindows) return false;
			try
			{
				uint size = (uint)Marshal.SizeOf(typeof(SHFILEINFO));
				if (m_path.IsSet)
					return SHGetFileInfo((string)m_path, 0, ref info, size, flags) != IntPtr.Zero;
				if (!m_folder.HasValue)
					return false;
				IntPtr pidl;
				if (SHGetKnownFolderIDList(EnumGuidAttribute.GuidOf(m_folder.Value), 0, UserToken(m_user), out pidl) != 0)
					return false;
				try
				{
					return SHGetFileInfo(pidl, 0, ref info, size, flags | SHGFI_PIDL) != IntPtr.Zero;
				}
				finally
				{
					Marshal.FreeCoTaskMem(pidl);
				}
			}
			catch
			{
				return false;
			}
		}

		ShellItemDescID DescID()
		{
			if (IsFolder(ShellItems.Desktop)) return ShellItemDescID.Desktop;
			if (IsVirtual) return ShellItemDescID.RootRegItem;
			if (IsRoot)
			{
				if (m_path.IsUNC) return ShellItemDescID.NetShare;
				try
				{
					switch (new DriveInfo(m_path).DriveType)
					{
						case DriveType.Removable: return ShellItemDescID.ComputerRemovable;
						case DriveType.Network: return ShellItemDescID.ComputerNetDrive;
						case DriveType.CDRom: return ShellItemDescID.ComputerCDROM;
						case DriveType.Ram: return ShellItemDescID.ComputerRAMDisk;
						case DriveType.Fixed: return ShellItemDescID.ComputerFixed;
					}
				}
				catch
				{
				}
				return ShellItemDescID.ComputerOther;
			}
			if (IsDirectory) return ShellItemDescID.FSDirectory;
			return File.Exists(m_path) ? ShellItemDescID.FSFile : ShellItemDescID.FSOther;
		}

		/// <summary>
		/// Restituisce le informazioni dell'elemento
		/// </summary>
		public ShellItemInfo GetInfo()
		{
			var info = new ShellItemInfo();
			info.DescID = DescID();
			info.DescIDName = EnumStringAttribute.FirstStringOf(info.DescID);
			var sfi = new SHFILEINFO();
			if (_FileInfo(SHGFI_DISPLAYNAME | SHGFI_TYPENAME, ref sfi))
			{
				info.DisplayName = sfi.szDisplayName;
				info.TypeName = sfi.szTypeName;
				return info;
			}
			// Without the shell the name is the last path element, the whole root for a drive or
			// a share, and the member name for a virtual folder.
			info.DisplayName = m_path.IsSet ? m_path.Name().ValidString(m_path) : m_folder.ToString();
			info.TypeName = info.DescIDName;
			return info;
		}
		#endregion
		#region Icone

		static uint IconFlags(ShellItemIcons icon)
		{
			uint flags = icon.HasFlag(ShellItemIcons.Large) ? SHGFI_LARGEICON : SHGFI_SMALLICON;
			if (icon.HasFlag(ShellItemIcons.Open)) flags |= SHGFI_OPENICON;
			if (icon.HasFlag(ShellItemIcons.Selected)) flags |= SHGFI_SELECTED;
			return flags;
		}

		/// <summary>
		/// Restituisce l'icona dell'elemento
		/// </summary>
		/// <param name="icon">Dimensione e stato dell'icona</param>
		public Icon GetIcon(ShellItemIcons icon)
		{
			var sfi = new SHFILEINFO();
			if (_FileInfo(SHGFI_ICON | IconFlags(icon), ref sfi) && sfi.hIcon != IntPtr.Zero)
				try
				{
					// The shell handle is copied into a managed icon and then released.
					return (Icon)Icon.FromHandle(sfi.hIcon).Clone();
				}
				finally
				{
					DestroyIcon(sfi.hIcon);
				}
			int size = icon.HasFlag(ShellItemIcons.Large) ? 32 : 16;
			return new Icon(IsContainer || IsVirtual ? SystemIcons.WinLogo : SystemIcons.Application, size, size);
		}

		/// <summary>
		/// Restituisce l'indice dell'icona nella lista di sistema, o -1 se non disponibile
		/// </summary>
		/// <param name="icon">Dimensione e stato dell'icona</param>
		/// <remarks>Without the shell the index tells containers (0) from files (1), the only
		/// icons that <see cref="GetIcon"/> then tells apart.</remarks>
		public int GetIconId(ShellItemIcons icon)
		{
			var sfi = new SHFILEINFO();
			if (_FileInfo(SHGFI_SYSICONINDEX | IconFlags(icon), ref sfi))
				return sfi.iIcon;
			return IsContainer || IsVirtual ? 0 : 1;
		}
		#endregion
		#region Contenuto

		/// <summary>
		/// Indica se l'elemento contiene delle cartelle
		/// </summary>
		public bool HasContent()
		{
			if (IsFolder(ShellItems.Desktop) || IsFolder(ShellItems.ComputerFolder)) return true;
			try
			{
				using (var e = Directory.EnumerateDirectories(m_path).GetEnumerator())
					return e.MoveNext();
			}
			catch
			{
				return false;
			}
		}

		List<ShellItem> Children(ShellItemEnums flags)
		{
			var items = new List<ShellItem>();
			bool folders = flags.HasFlag(ShellItemEnums.Folders);
			if (IsFolder(ShellItems.Desktop) && folders)
			{
				items.Add(new ShellItem(ShellItems.ComputerFolder, m_user));
				items.Add(new ShellItem(ShellItems.NetworkFolder, m_user));
			}
			else if (IsFolder(ShellItems.ComputerFolder))
			{
				if (folders)
					foreach (string drive in Directory.GetLogicalDrives())
						items.Add(new ShellItem(drive));
				return items;
			}
			if (!IsDirectory) return items;
			// Hidden and system entries are listed only on request; on Unix a leading dot marks a
			// hidden entry.
			var skip = (flags.HasFlag(ShellItemEnums.IncludeHidden) ? 0 : FileAttributes.Hidden) | (flags.HasFlag(ShellItemEnums.IncludeSystem) ? 0 : FileAttributes.System);
			var dir = new DirectoryInfo(m_path);
			if (folders)
				foreach (var sub in dir.EnumerateDirectories())
					if ((sub.Attributes & skip) == 0) items.Add(new ShellItem(sub.FullName));
			if (flags.HasFlag(ShellItemEnums.NonFolders))
				foreach (var file in dir.EnumerateFiles())
					if ((file.Attributes & skip) == 0) items.Add(new ShellItem(file.FullName));
			return items;
		}

		/// <summary>
		/// Avvia l'enumerazione del contenuto dell'elemento
		/// </summary>
		/// <param name="flags">Tipi di elementi da enumerare</param>
		/// <returns>false se l'elemento non ha contenuto enumerabile o se la lettura fallisce</returns>
		public bool EnumObjects(ShellItemEnums flags)
		{
			EnumRelease();
			if (!IsContainer) return false;
			try
			{
				m_enum = Children(flags).GetEnumerator();
				return true;
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, m_path);
				return false;
			}
		}

		/// <summary>
		/// Restituisce il prossimo elemento enumerato, null al termine
		/// </summary>
		public ShellItem EnumNext()
		{
			return m_enum != null && m_enum.MoveNext() ? m_enum.Current : null;
		}

		/// <summary>
		/// Termina l'enumerazione
		/// </summary>
		public void EnumRelease()
		{
			m_enum = null;
		}
		#endregion
		#region Gerarchia

		/// <summary>
		/// Indica se l'elemento è uguale all'elemento specificato o vi è contenuto
		/// </summary>
		public bool IsContainedIn(ShellItem ancestor)
		{
			if (ancestor == null) return false;
			if (Equals(ancestor) || ancestor.IsFolder(ShellItems.Desktop)) return true;
			if (!m_path.IsSet) return false;
			if (ancestor.IsFolder(ShellItems.NetworkFolder)) return m_path.IsUNC;
			if (ancestor.IsFolder(ShellItems.ComputerFolder)) return !m_path.IsUNC && Path.IsPathRooted(m_path);
			return ancestor.m_path.IsSet && !ancestor.IsVirtual && ancestor.m_path.IsParentOf(m_path);
		}

		ShellItem FirstChildOf(PathItem parent)
		{
			string sub = m_path.ParentSubPath(parent);
			int cut = sub.IndexOf(PathItem.DirectorySeparator);
			return cut < 0 ? this : new ShellItem(parent.Append(sub.Substring(0, cut)));
		}

		/// <summary>
		/// Restituisce l'elemento figlio diretto di <paramref name="ancestor"/> che contiene questo
		/// elemento (o questo stesso elemento), null se non vi è contenuto
		/// </summary>
		public ShellItem GetFirstParent(ShellItem ancestor)
		{
			if (!IsContainedIn(ancestor) || Equals(ancestor)) return null;
			if (ancestor.IsFolder(ShellItems.Desktop))
			{
				if (!m_path.IsSet) return this;
				PathItem desktop = ancestor.m_path;
				if (desktop.IsSet && desktop.IsParentOf(m_path)) return FirstChildOf(desktop);
				return new ShellItem(m_path.IsUNC ? ShellItems.NetworkFolder : ShellItems.ComputerFolder, m_user);
			}
			if (ancestor.IsFolder(ShellItems.ComputerFolder) || ancestor.IsFolder(ShellItems.NetworkFolder))
			{
				var root = new ShellItem(Path.GetPathRoot(m_path));
				return root.Equals(this) ? this : root;
			}
			return FirstChildOf(ancestor.m_path);
		}
		#endregion
		#region Confronto

		/// <summary>
		/// Two items with a path are equal when the paths are; otherwise they are equal when they
		/// stand for the same special folder.
		/// </summary>
		public bool Equals(ShellItem other)
		{
			if (other == null) return false;
			if (m_path.IsSet && other.m_path.IsSet) return m_path.Equals(other.m_path);
			return m_folder.HasValue && m_folder == other.m_folder;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ShellItem);
		}

		public override int GetHashCode()
		{
			return m_path.IsSet ? m_path.GetHashCode() : m_folder.GetHashCode();
		}

		/// <summary>
		/// Virtual folders come first, in the order of <see cref="ShellItems"/>, then paths.
		/// </summary>
		public int CompareTo(ShellItem other)
		{
			if (other == null) return 1;
			int order = m_path.IsSet.CompareTo(other.m_path.IsSet);
			if (order != 0) return order;
			return m_path.IsSet ? m_path.CompareTo(other.m_path) : Nullable.Compare(m_folder, other.m_folder);
		}

		public override string ToString()
		{
			return m_path.IsSet ? (string)m_path : m_folder.ToString();
		}
		#endregion
	}
}
