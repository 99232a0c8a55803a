using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.Native;
using SmartAssembly.Attributes;

namespace ValroVex.OS {
	/// <summary>Describes a path of a file or a directory. Supports local path and UNC/remote path.</summary>
	[Serializable]
	[DoNotObfuscateType]
	[DoNotPruneType]
	public partial struct PathItem: IComparable<PathItem>, IComparable, IEquatable<PathItem>, IXmlSerializable, ISerializable {
		#region Native

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct UNIVERSAL_NAME_INFO {
			public unsafe char* lpUniversalName;
		}
		enum NAME_INFO_LEVEL: int {
			UNIVERSAL = 0x1,
		}
		[DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern unsafe API.ERROR WNetGetUniversalName(char* lpLocalPath, NAME_INFO_LEVEL dwInfoLevel, void* lpBuffer, uint* lpBufferSize);
		#endregion
		#region Constructors

		/// <summary>Initializes a new instance of the structure.</summary>
		/// <param name="path">Initial path.</param>
		public PathItem(string path) {
			// Clearing the whole struct first is required: a struct constructor must assign every
			// field before Init, an instance method, may run.
			this = default(PathItem);
			Init(path);
		}
		#endregion
		#region Serialization

		const string _Path = "Path";

		/// <summary>
		/// The stored "Path" value is decrypted back to the path string; it must match the
		/// encryption used in GetObjectData.
		/// </summary>
		PathItem(SerializationInfo info, StreamingContext context): this((string)Any.DecryptValue((Any)info.GetString(_Path))) {
		}
		XmlSchema IXmlSerializable.GetSchema() {
			return null;
		}
		void IXmlSerializable.ReadXml(XmlReader reader) {
			Init(reader.ReadElementString());
		}
		void IXmlSerializable.WriteXml(XmlWriter writer) {
			writer.WriteValue(m_value);
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			// The path is stored encrypted, so serialized data does not carry it in plain text.
			info.AddValue(_Path, (string)Any.EncryptValue((Any)m_value, DataEncrypt.Default));
		}
		#endregion
		#region Path Conversion

		/// <summary>Returns a path that represents the pointed file or directory.</summary>
		/// <param name="uri"><see cref="Uri"/> that contains the included local path.</param>
		/// <returns>The parsed value.</returns>
		public static PathItem FromUri(Uri uri) {
			// A null Uri yields an unset path instead of throwing.
			return new PathItem(uri?.LocalPath);
		}
		/// <summary>Returns a path that represents the pointed file or directory.</summary>
		/// <param name="uri"><see cref="Uri"/> that contains the included local path.</param>
		/// <returns>The parsed value.</returns>
		public static PathItem FromUri(string uri) {
			return FromUri(new Uri(uri));
		}
		/// <summary>Returns a path that represents the pointed file or directory.</summary>
		/// <param name="uri"><see cref="Uri"/> that contains the included local path.</param>
		/// <returns>The parsed value.</returns>
		public static implicit operator PathItem(Uri uri) {
			return FromUri(uri);
		}
		#endregion
		#region Content

		const string _Default = "";

		/// <summary>Char used as separator of filetype extensions.</summary>
		public const char Dot = '.';

		/// <summary>Prefix of the remote paths.</summary>
		public const string RemotePrefix = "remote:";

		/// <summary>Default company name used for the data folders.</summary>
		public const string Company = "Contoso";

		string m_value;
		bool? m_isRemote;
		string m_remoteId;
		string m_local;
		bool? m_isUNC;
		string m_UNC;
		string m_localUNC;
		string m_checkable;

		void Init(string path) {
			// A blank or whitespace-only input is treated as unset (IsSet false). Every derived
			// value is cleared so it is recomputed from the new path.
			m_value = path.ValidTrimmedString(null);
			m_isRemote = null;
			m_remoteId = null;
			m_local = null;
			m_isUNC = null;
			m_UNC = null;
			m_localUNC = null;
			m_checkable = null;
		}
		/// <summary>Gets a value indicating whether this instance is already set a value or not.</summary>
		public bool IsSet {
			get { return m_value != null; }
		}
		/// <summary>Length of the path in characters, or 0 if not set. Includes remote information if set.</summary>
		public int Length {
			get { return m_value?.Length ?? 0; }
		}
		/// <summary>Returns the path instance if set, the alternative path value otherwise.</summary>
		/// <param name="alternative">The alternative path value, that could be empty.</param>
		public PathItem ValidPath(PathItem alternative) {
			if (!IsSet) return alternative;
			return this;
		}
		string _Valid {
			get { return m_value ?? _Default; }
		}
		/// <summary>Returns the internal path formatted for display.</summary>
		public override string ToString() {
			return _Valid;
		}
		/// <summary>Converts a string to a PathItem.</summary>
		/// <param name="path">The string to convert.</param>
		public static implicit operator PathItem(string path) {
			return new PathItem(path);
		}
		/// <summary>Converts a PathItem to a string.</summary>
		/// <param name="path">The path to convert.</param>
		public static implicit operator string(PathItem path) {
			return path._Valid;
		}
		#endregion
		#region Remote

		/// <summary>Gets a value indicating whether this instance refers to a remote path or not.</summary>
		public bool IsRemote {
			// Remote paths are recognised only by the "remote:" prefix, compared ignoring case;
			// the result is cached until Init runs again.
			get { return (m_isRemote ?? (m_isRemote = _Valid.StartsWith(RemotePrefix, StringComparison.OrdinalIgnoreCase))).Value; }
		}
		/// <summary>Gets the identifier of the remote path if this instance refers to a remote path, the empty string otherwise.</summary>
		public string RemoteId {
			get {
				if (m_remoteId != null) return m_remoteId;
				// Caching "" before the checks means an unset or local path is computed once and
				// then served from the cache.
				m_remoteId = "";
				if (!IsSet || !IsRemote) return m_remoteId;
				var path = _Valid;
				// The identifier lies between the prefix and the first ';'. E.g.
				// "remote:srv1;c:\a" gives "srv1"; with no ';', or with ';' right after the
				// prefix, the identifier stays empty.
				var cut = path.IndexOf(';');
				var pfx = RemotePrefix.Length;
				if (cut > pfx) m_remoteId = path.Substring(pfx, cut - pfx);
				return m_remoteId;
			}
		}
		#endregion
		#region Local

		string _Local() {
			if (m_local != null) return m_local;
			m_local = _Valid;
			if (!IsSet || !IsRemote) return m_local;
			var path = _Valid;
			var cut = path.IndexOf(';');
			// With no ';', everything after the prefix counts as the local part. E.g.
			// "remote:c:\a" gives "c:\a" and "remote:srv1;c:\a" gives "c:\a".
			m_local = path.Substring(cut >= 0 ? cut + 1 : RemotePrefix.Length);
			return m_local;
		}
		/// <summary>Converts this instance to a local path.</summary>
		public PathItem ToLocal() {
			return _Local();
		}
		#endregion
		#region Remote

		string _Remote(string remoteId) {
			// The result depends on remoteId, so it is computed on each call and not cached.
			if (!IsSet) return _Valid;
			var path = _Local();
			remoteId = remoteId.ValidTrimmedString(null);
			// The identifier goes through ToIdentifier before it is placed between the prefix and
			// ';', so the stored id can differ from the argument. A null or blank id gives the
			// plain local path.
			return remoteId == null ? path : RemotePrefix + remoteId.ToIdentifier(IdentifierFlags.NumericStart) + ';' + path;
		}
		/// <summary>Converts this instance to a remote path using the given remote identifier.</summary>
		/// <param name="remoteId">The remote identifier to come out as a remote path, or an empty or <b>null</b> string to generate a local path that is equivalent to <see cref="ToLocal"/>.</param>
		public PathItem ToRemote(string remoteId) {
			return _Remote(remoteId);
		}
		#endregion
		#region UNC

		/// <summary>Gets a value indicating whether this instance refers to an UNC path or not.</summary>
		public bool IsUNC {
			// UNC detection looks at the local part, so "remote:x;\\srv\share" also counts as UNC.
			get { return (m_isUNC ?? (m_isUNC = _Local().StartsWith(@"\\"))).Value; }
		}
		/// <summary>Converts this instance to an UNC path if it refers a local path. The remote path is not converted.</summary>
		public PathItem ToUNC() {
			return _UNC();
		}
		string _RevertUNC() {
			if (m_localUNC != null) return m_localUNC;
			m_localUNC = _Valid;
			// Remote paths are never reverted, and neither are non-UNC paths; the cache then holds
			// the value unchanged.
			if (!IsSet || !IsUNC || IsRemote) return m_localUNC;
			var path = _Valid;
			try {
				// Dropping the leading "\\" gives e.g. "\\host\share\a\b" ->
				// ["host","share","a","b"].
				var elems = path.Substring(2/*\\*/).Split('\\');
				var len = elems.Length;
				// should be \\machine\share[\...] only
				if (len < 2) return m_localUNC;
				var machine = elems[0];
				// localhost or machine name are OK
				if (!machine.EqualsNoCase("localhost") && !machine.EqualsNoCase(AppCore.MachineInfo.Name)) return m_localUNC;
				var scope = new ManagementScope($@"\\{machine}\root\cimv2");
				// path can be cut too! like \\machine\share\subpath\...
				var shareName = elems[1].Replace(@"\", @"\\").Replace("'", @"\'");
				var shareQuery = new SelectQuery($"SELECT * FROM Win32_Share WHERE NAME = '{shareName}'");
				var search = new ManagementObjectSearcher(scope, shareQuery);
				string share = null;
				// Only the first matching share is used; if none matches, share stays null and the
				// path is kept.
				foreach (ManagementObject obj in search.Get()) {
					share = obj["path"]?.ToString();
					break;
				}
				// The rest of the path is appended to the share's local folder. E.g. share
				// "d:\data" with "\\host\s\x\y" gives "d:\data\x\y".
				m_localUNC = share == null ? path : len == 2 ? share : share + @"\" + String.Join(@"\", elems, 2, len - 2);
			}
			catch(Exception ex) {
				// Any WMI failure is swallowed, so m_localUNC keeps the unchanged path set above.
				Fault.CatchAndDebug(ex);
			}
			return m_localUNC;
		}
		/// <summary>Converts this instance to a local path if it refers an UNC path. The remote path is not converted.</summary>
		public PathItem RevertUNC() {
			return _RevertUNC();
		}
		#endregion
		#region Separator

		string _TrimSep(string path) {
			return path.TrimEnd(DirectorySeparator);
		}
		/// <summary>Returns this path without the final directory separator character, if it is set. See <see cref="DirectorySeparator"/>.</summary>
		public PathItem TrimSeparator() {
			return _TrimSep(_Valid);
		}
		string _WithSep(string path) {
			path = _TrimSep(path);
			if (path.Length > 0) path += DirectorySeparator;
			return path;
		}
		/// <summary>Returns this path with the final directory separator character, if it is set. See <see cref="DirectorySeparator"/>.</summary>
		public PathItem WithSeparator() {
			return _WithSep(_Valid);
		}
		#endregion
		#region Append

		/// <summary>Returns the current path with a new element appended as subpath.</summary>
		/// <param name="element">The new element to append to the path.</param>
		public PathItem Append(string element) {
			// A null or blank element returns this path unchanged.
			if (element.IsNullOrEmpty(true)) return this;
			try {
				var remoteId = RemoteId;
				var path = _Local();
				// The combine runs on the local part and the remote id is put back afterwards, so
				// "remote:" never reaches Path.Combine. Invalid characters make it throw, which
				// returns Empty.
				return PathManager.Remote(System.IO.Path.Combine(_WithSep(path), element.Trim()), remoteId);
			}
			catch {
				return Empty;
			}
		}
		#endregion
		#region Hierarchy

		/// <summary>Gets this path without the subpath or file component.</summary>
		/// <remarks>E.g.: "c:\a\b\c" -> "c:\a\b"</remarks>
		public PathItem Parent() {
			if (!IsSet) return Empty;
			try {
				var remoteId = RemoteId;
				var path = _TrimSep(_Local());
				// The trailing separator is trimmed first so that "c:\a\b\" gives "c:\a" and not
				// "c:\a\b".
				if (path.Length > 0) path = _TrimSep(System.IO.Path.GetDirectoryName(path));
				return PathManager.Remote(path, remoteId);
			}
			catch {
				return Empty;
			}
		}
		/// <summary>Gets the subpath of the current path without the definition <paramref name="parent"/> path subpath.</summary>
		/// <param name="parent">The definition parent subpath.</param>
		public PathItem ParentSubPath(PathItem parent) {
			// Adding the separator stops "c:\ab" from being cut by parent "c:\a".
			if (parent.IsSet) parent = parent.WithSeparator();
			var path = _Valid;
			if (!IsSet || !parent.IsSet) return path;
			var refpath = parent._Valid;
			// This compares the raw values, remote prefix included, so a remote path only matches
			// a parent with the same prefix.
			return path.StartsWith(refpath, StringComparison.OrdinalIgnoreCase) ? path.Substring(refpath.Length) : path;
		}
		/// <summary>Gets the root element of this path without the final directory separator character, or the empty string if root element does not exist or can not be determined.</summary>
		/// <returns>E.g.: "c:\a\b\c.txt" -> "c:".</returns>
		public string Root() {
			try {
				return _TrimSep(System.IO.Path.GetPathRoot(_Local()));
			}
			catch {
				return _Default;
			}
		}
		/// <summary>Replaces the root part of this object with the root of <paramref name="root"/>.</summary>
		public PathItem NewRoot(string root) {
			try {
				var remoteId = RemoteId;
				var path = _Local();
				int rootLength = Root().Length;
				// The old root is removed. E.g. "c:\a\b" with root "c:" gives "\a\b", then "a\b"
				// below.
				if (rootLength > 0) path = rootLength < path.Length ? path.Substring(rootLength) : _Default;
				if (path.Length > 0 && path[0] == DirectorySeparator) path = path.Substring(1);
				// E.g. NewRoot("d:\x") on "c:\a\b" gives "d:\a\b".
				path = System.IO.Path.Combine(_WithSep(new PathItem(root).Root()), path);
				return PathManager.Remote(path, remoteId);
			}
			catch {
				return Empty;
			}
		}
		#endregion
		#region Name

		/// <summary>Gets the name of the last element of this path without separators.</summary>
		/// <param name="extension">Include the last filetype extension.</param>
		/// <returns>E.g.: "c:/a/b/c.ext" -> "c.ext", or "c" if <paramref name="extension"/> is false.</returns>
		public string Name(bool extension = true) {
			if (!IsSet) return _Default;
			try {
				// The trailing separator is trimmed so a folder path like "c:\a\b\" still has the
				// name "b".
				var path = _TrimSep(_Local());
				return extension ? System.IO.Path.GetFileName(path) : System.IO.Path.GetFileNameWithoutExtension(path);
			}
			catch {
				return _Default;
			}
		}
		/// <summary>Gets the name of the last element of this path keeping only the first <paramref name="extensions"/> filetype extensions.</summary>
		/// <param name="extensions">The count of extensions to keep; negative values count as zero.</param>
		public string Name(int extensions) {
			var name = Name();
			if (extensions < 0) extensions = 0;
			int dot = -1;
			do {
				// This walks forward to the (extensions+1)th dot. E.g. "a.b.c.d" with 1 cuts at
				// the second dot and gives "a.b"; with 0 it gives "a".
				dot = name.IndexOf(Dot, dot + 1);
				// When there are fewer dots than requested, dot ends below zero and the whole
				// name is kept.
				if (--extensions < 0 || dot < 0) break;
			} while (true);
			return dot < 0 ? name : name.Remove(dot);
		}
		/// <summary>Gets the parent path of this path without the last element serving as a filename with filetype extension. Does the same as <see cref="Parent"/>.</summary>
		public PathItem RemoveName() {
			return Parent();
		}
		/// <summary>Replaces the name of the last element of this path.</summary>
		/// <param name="name">The new name to replace to the old one, if <see cref="String.IsNullOrEmpty(System.String)">null or empty</see> returns <see cref="Parent"/>.</param>
		/// <param name="extension">If false, the new name gets the current filetype extension.</param>
		public PathItem NewName(string name, bool extension = true) {
			var parent = RemoveName();
			name = name.ValidTrimmedString(null);
			if (name == null) return parent;
			// The old extension is copied onto the new name; an empty extension leaves the name
			// unchanged.
			if (!extension) name = (string)new PathItem(name).NewExtension(Extension());
			return parent.Append(name);
		}
		/// <summary>Fixes the destination file path if it refers a folder, the origin path must be a file (see <see cref="FileExists"/>).</summary>
		/// <example><code>var a_txt = new PathItem(@"c:\a.txt");
		///string cb = @"c:\b";
		///var dest = a_txt.FixDestinationFile(cb); // becomes: @"c:\b\a.txt"</code></example>
		public PathItem FixDestinationFile(PathItem destination) {
			// An existing destination folder gets this file's name appended. Otherwise the
			// destination's parent is created so the later copy can succeed.
			if (destination.DirectoryExists()) destination = destination.Append(Name());
			else destination.CreateParentDirectory();
			return destination;
		}
		#endregion
		#region Extension

		/// <summary>Gets the only last element extension of this path, if any.</summary>
		/// <returns>E.g.: "c:/a/b.cde" -> "cde", "c:/a/b.xyz.cde" -> "cde", "c:/a/b" -> "", "c:/a/bcde/" -> "".</returns>
		public string Extension() {
			if (!IsSet) return _Default;
			try {
				var ext = System.IO.Path.GetExtension(_Local());
				// Path.GetExtension includes the dot, which is dropped here: ".cde" -> "cde".
				if (ext.Length > 0) ext = ext.Substring(1);
				return ext;
			}
			catch {
				return _Default;
			}
		}
		/// <summary>Gets the name filetype extensions of this path, if any.</summary>
		/// <param name="count">The count of the last extensions to return, zero to return none, or a negative value to return all of them.</param>
		/// <example><code>Hello.1.2.3.cs // this path has 4 extensions</code></example>
		public string Extensions(int count = -1) {
			string extensions = _Default;
			if (IsSet && count != 0) {
				var name = Name();
				int search = -1;
				if (count > 0) {
					var dot = name.Length;
					do {
						// This scans backward for the count-th dot from the end. E.g.
						// "Hello.1.2.3.cs" with 2 gives "3.cs". If there are too few dots, the
						// result starts after the first dot.
						if ((dot = name.LastIndexOf(Dot, dot - 1)) >= 0) search = dot;
						if (--count <= 0) break;
					} while (dot > 0);
				}
				else search = name.IndexOf(Dot);
				if (search >= 0) extensions = name.Substring(search + 1);
			}
			return extensions;
		}
		/// <summary>Gets the name filetype extensions of this path as an array.</summary>
		/// <param name="count"><inheritdoc cref="Extensions(int)" select="param[@name = 'count']"/></param>
		public string[] ExtensionsArray(int count = -1) {
			// With no extension the result is {""}, so ExtensionsCount is 1, never 0.
			return Extensions(count).Split(new char[]{Dot});
		}
		/// <summary>Gets the count of the elements returned by <see cref="ExtensionsArray"/>.</summary>
		public int ExtensionsCount {
			get { return ExtensionsArray().Length; }
		}
		/// <summary>Gets this path keeping at most the given count of filetype extensions.</summary>
		/// <param name="leave">The extensions count to leave in the returned name - see <see cref="Name(int)"/>, or a negative value to remove the last extension only.</param>
		public PathItem RemoveExtension(int leave = -1) {
			return NewName(leave >= 0 ? Name(leave) : Name(false));
		}
		/// <summary>Get this path with a new filetype extension without modifying the other elements.</summary>
		/// <param name="extension">The new filetype extension to replace. Surrounding spaces will be removed. If this argument is <see cref="String.IsNullOrEmpty(System.String)">null or empty</see> no operation will be applied (empty objects will remain empty).</param>
		/// <param name="append">If true, the extension is appended instead of replacing the last one.</param>
		public PathItem NewExtension(string extension, bool append = false) {
			extension = extension.ValidTrimmedString(null);
			if (extension == null) return this;
			try {
				var remoteId = RemoteId;
				// Trailing dots are stripped so that "a." does not give "a..txt". With append, a
				// dot is added so ChangeExtension adds on instead of replacing: "a.b" ->
				// "a.b.txt".
				var path = _Local().TrimEnd('.');
				if (append) path += Dot;
				path = System.IO.Path.ChangeExtension(path, extension.Trim()).TrimEnd('.');
				return PathManager.Remote(path, remoteId);
			}
			catch {
				return Empty;
			}
		}
		/// <summary>Appends a new filetype extension to this path without modifying the other elements.</summary>
		/// <param name="extension"><inheritdoc cref="NewExtension(System.String, System.Boolean)" select="param[@name = 'extension']"/>.</param>
		public PathItem AppendExtension(string extension) {
			return NewExtension(extension, true);
		}
		#endregion
		#region Check

		string _Checkable {
			// UNC paths are reverted to local ones and local paths are turned into UNC before
			// upper-casing and trimming. The aim is that both spellings of one location compare
			// and hash alike. The key is cached per instance.
			get { return m_checkable ?? (m_checkable = _TrimSep(IsUNC ? _RevertUNC() : _UNC()).ToUpper()); }
		}
		/// <summary>Gets the hash code of this instance.</summary>
		/// <returns>A <see cref="Int32"/> value that identifies the hash of this instance.</returns>
		public override int GetHashCode() {
			return _Checkable.GetHashCode();
		}
		/// <summary>Compares two PathItem instances.</summary>
		/// <param name="other">Object to compare this instance to.</param>
		/// <returns>A negative number if this instance is less than the other object, or zero if they are equal, or a positive number if this instance is greater than the other object.</returns>
		/// <remarks>Paths are equal if their UNC counterparts are identical comparing them ordinal case insensitive.</remarks>
		public int CompareTo(PathItem other) {
			// An ordinal compare of the upper-cased keys is in effect case-insensitive. Equality,
			// hashing and the operators must all go through _Checkable so they stay consistent.
			return String.CompareOrdinal(_Checkable, other._Checkable);
		}
		/// <summary>Compares two PathItem instances or a PathItem instance to a generic object (boxing PathItem instance).</summary>
		/// <param name="obj">PathItem or object to compare this instance to.</param>
		/// <returns>A negative number if this instance is less than the other object, or zero if they are equal, or a positive number if this instance is greater than the other object.</returns>
		/// <remarks>Paths are equal if their normalized UNC counterparts are identical comparing them ordinal case insensitive.</remarks>
		public int CompareTo(object obj) {
			return Any.TypedCompare(this, obj);
		}
		/// <summary>Determines whether another PathItem is equal to this instance.</summary>
		/// <param name="other">The object to compare this instance to.</param>
		/// <returns>True if this instance is equal to the other object, false otherwise.</returns>
		public bool Equals(PathItem other) {
			return CompareTo(other) == 0;
		}
		/// <summary>Determines whether an object refers to the current PathItem.</summary>
		/// <param name="obj">The object to compare with this instance.</param>
		/// <returns>True if this instance is equal to the other object, false otherwise.</returns>
		public override bool Equals(object obj) {
			return CompareTo(obj) == 0;
		}
		/// <summary>Determines whether two PathItem values are equal.</summary>
		/// <param name="pathx">A structure to compare with <paramref name="pathy"/>.</param>
		/// <param name="pathy">A structure to compare with <paramref name="pathx"/>.</param>
		/// <returns><b>true</b> if two <b>PathItem</b> values are equal; otherwise, <b>false</b>.</returns>
		public static bool operator ==(PathItem pathx, PathItem pathy) {
			return Any.Compare(pathx, pathy, AnyNumericCompare.ByValue) == 0;
		}
		/// <summary>Determines whether two PathItem values are different.</summary>
		/// <param name="pathx">A structure to compare with <paramref name="pathy"/>.</param>
		/// <param name="pathy">A structure to compare with <paramref name="pathx"/>.</param>
		/// <returns><b>true</b> if two <b>PathItem</b> values are different; otherwise, <b>false</b>.</returns>
		public static bool operator !=(PathItem pathx, PathItem pathy) {
			return Any.Compare(pathx, pathy, AnyNumericCompare.ByValue) != 0;
		}
		/// <summary>Determines whether the first given PathItem instance is greater than the second one.</summary>
		/// <param name="pathx">A PathItem instance to compare with <paramref name="pathy"/>.</param>
		/// <param name="pathy">A PathItem instance to compare with <paramref name="pathx"/>.</param>
		/// <returns><b>true</b> if <paramref name="pathx"/> PathItem instance is greater than <paramref name="pathy"/> one; otherwise, <b>false</b>.</returns>
		public static bool operator >(PathItem pathx, PathItem pathy) {
			return Any.Compare(pathx, pathy, AnyNumericCompare.ByValue) > 0;
		}
		/// <summary>Determines whether the first given PathItem instance is less than the second one.</summary>
		/// <param name="pathx">A PathItem instance to compare with <paramref name="pathy"/>.</param>
		/// <param name="pathy">A PathItem instance to compare with <paramref name="pathx"/>.</param>
		/// <returns><b>true</b> if <paramref name="pathx"/> PathItem instance is less than <paramref name="pathy"/> one; otherwise, <b>false</b>.</returns>
		public static bool operator <(PathItem pathx, PathItem pathy) {
			return Any.Compare(pathx, pathy, AnyNumericCompare.ByValue) < 0;
		}
		/// <summary>Checks if this path is a parent of the given one.</summary>
		/// <param name="other">Path to check with.</param>
		/// <returns>True if this instance is a parent of the given <paramref name="other"/> one, false otherwise.</returns>
		public bool IsParentOf(PathItem other) {
			var parent = _Checkable;
			var path = other._Checkable;
			if (!path.StartsWith(parent, StringComparison.OrdinalIgnoreCase)) return false;
			// Requiring a separator at the match boundary keeps "C:\A" from counting as a parent
			// of "C:\AB". An empty parent is a parent of everything, and a path counts as its own
			// parent.
			return parent.Length == 0 || path.Length == parent.Length || path[parent.Length] == DirectorySeparator;
		}
		#endregion
		#region Directory

		/// <summary>Determines whether this instance refers an existing directory or not.</summary>
		public bool DirectoryExists() {
			return PathManager.Exists(this, PathItemKind.Directory);
		}
		/// <summary>Determines whether this instance refers an existing directory containing at least one other directory or file, or not.</summary>
		/// <param name="kinds">A set of flags to tell which kind of path to search.</param>
		public bool HasSub(PathKinds kinds = PathKinds.Both) {
			return PathManager.HasSub(this, kinds);
		}
		/// <summary>Gets the file system attributes of this instance if it refers to an existing local directory.</summary>
		public FileAttributes GetDirectoryAttributes() {
			return PathManager.GetAttributesOf(this, PathItemKind.Directory);
		}
		/// <summary>Sets the file system attributes of this instance if it refers to an existing local directory using the given ones.</summary>
		/// <param name="attributes">Attributes to set.</param>
		public bool SetDirectoryAttributes(FileAttributes attributes) {
			return PathManager.SetAttributesOf(this, PathItemKind.Directory, attributes);
		}
		/// <summary>Gets the security of this instance if it refers to an existing local directory, which contains information about file rights and auditings.</summary>
		/// <param name="sections">One or more flags specifying what section of the security object to get.</param>
		public DirectorySecurity GetDirectoryACL(AccessControlSections sections = AccessControlSections.All) {
			return PathManager.GetDirectoryACLOf(this, sections);
		}
		/// <summary>Sets the security of this instance if it refers to an existing local directory, which contains information about file rights and auditings, using the given ones.</summary>
		/// <param name="acl">The object which contains information about local file rights and auditings.</param>
		public bool SetDirectoryACL(DirectorySecurity acl) {
			return PathManager.SetDirectoryACLOf(this, acl);
		}
		/// <summary>Gets the last access/read, write or creation time of this instance if it refers to an existing directory.</summary>
		/// <param name="type">An optional value to choose the information to retrive.</param>
		/// <param name="utc">Indicates if the value has to be represented as UTC (universal time coordinated, GMT) instead of local time zone bias.</param>
		public DateTime GetDirectoryTime(PathTimeType type = PathTimeType.LastWrite, bool utc = false) {
			return PathManager.GetTimeOf(this, PathItemKind.Directory, type, utc);
		}
		/// <summary>Sets the last access/read, write or creation time of this instance if it refers to an existing local directory.</summary>
		/// <param name="time">Time to set.</param>
		/// <param name="type">An optional value to choose the information to update.</param>
		/// <param name="utc">Indicates whether <paramref name="time"/> is a UTC (universal time coordinated, GMT) value.</param>
		public bool SetDirectoryTime(DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false) {
			return PathManager.SetTimeOf(this, PathItemKind.Directory, time, type, utc);
		}
		/// <summary>Creates this instance as a directory.</summary>
		/// <returns>True if directory has been created now or was already existing.</returns>
		public bool CreateDirectory() {
			return PathManager.CreateDirectory(this);
		}
		/// <summary>Creates the parent directory of this instance.</summary>
		/// <returns>True if directory has been created now of was already existing.</returns>
		public bool CreateParentDirectory() {
			return PathManager.CreateParentDirectoryOf(this);
		}
		/// <summary>Moves the directory at this path to the given destination.</summary>
		public bool MoveDirectoryTo(PathItem destination) {
			return PathManager.MoveDirectory(this, destination);
		}
		/// <summary>Renames with the given one the directory at this path.</summary>
		public bool RenameDirectoryTo(string name) {
			return PathManager.RenameDirectory(this, name);
		}
		/// <summary>Deletes the directory at this path.</summary>
		/// <param name="forced"><inheritdoc cref="PathManager.Delete(PathItem, PathItemKind, Boolean, Boolean)" select="param[@name = 'forced']"/></param>
		public bool DeleteDirectory(bool forced = false) {
			return PathManager.Delete(this, PathItemKind.Directory, forced, false);
		}
		/// <summary>Deletes the directory at this path with all its content.</summary>
		/// <param name="forced"><inheritdoc cref="PathManager.Delete(PathItem, PathItemKind, Boolean, Boolean)" select="param[@name = 'forced']"/></param>
		public bool DeleteTree(bool forced = false) {
			return PathManager.Delete(this, PathItemKind.Directory, forced, true);
		}
		#endregion
		#region File

		/// <summary>Determines whether this instance refers an existing file or not.</summary>
		public bool FileExists() {
			return PathManager.Exists(this, PathItemKind.File);
		}
		/// <summary>Gets the file system attributes of this instance if it refers to an existing local file.</summary>
		public FileAttributes GetFileAttributes() {
			return PathManager.GetAttributesOf(this, PathItemKind.File);
		}
		/// <summary>Sets the file system attributes of this instance if it refers to an existing local file using the given ones.</summary>
		/// <param name="attributes">Attributes to set.</param>
		public bool SetFileAttributes(FileAttributes attributes) {
			return PathManager.SetAttributesOf(this, PathItemKind.File, attributes);
		}
		/// <summary>Encrypts this instance if it refers an existing local file.</summary>
		/// <param name="forced"><inheritdoc cref="PathManager.Encrypt" select="param[@name = 'forced']"/></param>
		public bool Encrypt(bool forced = false) {
			return PathManager.Encrypt(this, forced);
		}
		/// <summary>Decrypts (reverts encryption) this instance if it refers an existing local file.</summary>
		public bool Decrypt() {
			return PathManager.Decrypt(this);
		}
		/// <summary>Gets the security of this instance if it refers to an existing local file, which contains information about file rights and auditings.</summary>
		/// <param name="sections">One or more flags specifying what section of the security object to get.</param>
		public FileSecurity GetFileACL(AccessControlSections sections = AccessControlSections.All) {
			return PathManager.GetFileACLOf(this, sections);
		}
		/// <summary>Sets the security of this instance if it refers to an existing local file, which contains information about file rights and auditings, using the given ones.</summary>
		/// <param name="acl">The object which contains information about local file rights and auditings.</param>
		public bool SetFileACL(FileSecurity acl) {
			return PathManager.SetFileACLOf(this, acl);
		}
		/// <summary>Gets the last access/read, write or creation time of this instance if it refers to an existing file.</summary>
		/// <param name="type">An optional value to choose the information to retrive.</param>
		/// <param name="utc">Indicates if the value has to be represented as UTC (universal time coordinated, GMT) instead of local time zone bias.</param>
		public DateTime GetFileTime(PathTimeType type = PathTimeType.LastWrite, bool utc = false) {
			return PathManager.GetTimeOf(this, PathItemKind.File, type, utc);
		}
		/// <summary>Sets the last access/read, write or creation time of this instance if it refers to an existing local file.</summary>
		/// <param name="time">Time to set.</param>
		/// <param name="type">An optional value to choose the information to update.</param>
		/// <param name="utc">Indicates whether <paramref name="time"/> is a UTC (universal time coordinated, GMT) value.</param>
		public bool SetFileTime(DateTime time, PathTimeType type = PathTimeType.LastWrite, bool utc = false) {
			return PathManager.SetTimeOf(this, PathItemKind.File, time, type, utc);
		}
		/// <summary>Gets the size, in bytes, of the pointed file.</summary>
		public long GetFileSize() {
			return PathManager.GetFileSizeOf(this);
		}
		/// <summary>Provides version information for a file on local filesystem.</summary>
		/// <returns>Null if file not exists or not accessible, or an instance of <see cref="FileVersionInfo"/>.</returns>
		public FileVersionInfo GetFileVersionInfo() {
			return PathManager.GetFileVersionInfoOf(this);
		}
		/// <summary>Gets a <see cref="BinaryData"/> instance with the result of the Hash algorithm applied to the pointed file.</summary>
		/// <returns>Null if file not exists or not accessible, or an instance of <see cref="BinaryData"/>.</returns>
		public BinaryData GetFileHash(HashAlgorithmType type) {
			return PathManager.GetFileHashOf(this, type);
		}
		/// <summary>Determines whether the pointed file is currently in use by someone.</summary>
		public bool IsFileInUse() {
			return PathManager.IsFileInUse(this);
		}
		/// <summary>Copies the pointed file to a new path.</summary>
		/// <param name="destination">The destination file path.</param>
		/// <param name="move">The copy will became a move.</param>
		/// <param name="onReboot">The copy/move operation will be performed on next reboot.</param>
		public bool CopyFileTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.None, bool move = false, bool onReboot = false) {
			return PathManager.CopyFile(this, destination, overwrite, move, onReboot);
		}
		/// <summary>Moves the pointed file to a new path.</summary>
		/// <param name="destination">The destination file path.</param>
		/// <param name="onReboot">The move operation will be performed on next reboot.</param>
		public bool MoveFileTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.None, bool onReboot = false) {
			return PathManager.MoveFile(this, destination, overwrite, onReboot);
		}
		/// <summary>Renames with the given one the file at this path.</summary>
		public bool RenameFileTo(string name, PathOverwrite overwrite = PathOverwrite.None) {
			return PathManager.RenameFile(this, name, overwrite);
		}
		/// <summary>Backs up the file at this path under a backup name.</summary>
		/// <param name="extension">The backup extension.</param>
		/// <param name="appendext">Indicates whether the extension is appended to the current name.</param>
		/// <returns>True if the file has been backed up, false otherwise.</returns>
		public bool BackupFile(string extension = "bak", bool appendext = true) {
			return PathManager.BackupFile(this, extension, appendext);
		}
		/// <summary>Deletes the file at this path.</summary>
		/// <param name="forced">Removes forcibly even the files with the hidden and read-only attributes.</param>
		public bool DeleteFile(bool forced = false) {
			return PathManager.Delete(this, PathItemKind.File, forced, false);
		}
		/// <summary>Enables the lock of this file path.</summary>
		/// <param name="content">The string content to write in the lock file.</param>
		/// <returns>Null if some error occured or disabled, an instance otherwise.</returns>
		public IDisposable EnableLockByFile(string content) {
			return PathManager.EnableLockByFile(this, content);
		}
		/// <summary>Gets the lock file path content, the empty string if not existing or if some errors occur.</summary>
		public string GetLockByFileContent() {
			return PathManager.GetLockByFileContent(this);
		}
		#endregion
		#region Search

		/// <summary>Searches directories and/or files of this instance if it refers to an existing local directory on local filesystem.</summary>
		/// <param name="patterns">Chars pattern to fit during search iteration. Must be contained in search criteria, e.g.: *.txt;app*.*</param>
		/// <param name="kinds">A set of flags to tell which kind of path to search.</param>
		/// <param name="recursive">Indicates if seraching has to be performed recursively or not.</param>
		public PathItemCollection Search(string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false) {
			return PathManager.SearchIn(this, patterns, kinds, recursive);
		}
		/// <summary>Searches directories and/or files of this instance if it refers to an existing local directory on local filesystem.</summary>
		/// <param name="kinds">A set of flags to tell which kind of path to search.</param>
		/// <param name="recursive">Indicates if seraching has to be performed recursively or not.</param>
		public PathItemCollection Search(PathKinds kinds = PathKinds.Files, bool recursive = false) {
			return PathManager.SearchIn(this, kinds, recursive);
		}
		/// <summary>Searches directories and/or files of this instance if it refers to an existing local directory on local filesystem.</summary>
		/// <param name="patterns">Chars pattern to fit during search iteration. Must be contained in search criteria, e.g.: *.txt;app*.*</param>
		/// <param name="kinds">A set of flags to tell which kind of path to search.</param>
		/// <param name="recursive">Indicates if seraching has to be performed recursively or not.</param>
		public PathItemInfo[] SearchInfo(string patterns, PathKinds kinds = PathKinds.Files, bool recursive = false) {
			return PathManager.SearchInfoIn(this, patterns, kinds, recursive);
		}
		/// <summary>Searches directories and/or files of this instance if it refers to an existing local directory on local filesystem.</summary>
		/// <param name="kinds">A set of flags to tell which kind of path to search.</param>
		/// <param name="recursive">Indicates if seraching has to be performed recursively or not.</param>
		public PathItemInfo[] SearchInfo(PathKinds kinds = PathKinds.Files, bool recursive = false) {
			return PathManager.SearchInfoIn(this, kinds, recursive);
		}
		#endregion
		#region Info

		/// <summary>Describe this instance with its localdisk attributes, times and sizes.</summary>
		/// <param name="utc">Indicates if time has to be represented as UTC (universal time coordinated, GMT) instead of local time zone bias.</param>
		public PathItemInfo GetInfo(bool utc = false) {
			return PathManager.GetInfoOf(this, utc);
		}
		#endregion
		#region Check Directory

		static PathItem CheckDirectory(PathItem path) {
			if (!path.IsSet) return path;
			return path.WithSeparator();
		}
		static PathItem CheckDirectory(ShellItems item) {
			// A shell folder that does not resolve gives an unset path, so the fallbacks below can
			// apply.
			return CheckDirectory((PathItem)new ShellItem(item, ShellItemUser.Current));
		}
		#endregion
		#region Environment Paths

		/// <summary>Gets the path of the pointed <see cref="ShellItems.Windows"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem Windows {
			get { return CheckDirectory(ShellItems.Windows); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.System"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem WindowsSystem {
			get { return CheckDirectory(ShellItems.System); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.SystemX86"/> folder with the terminating directory separator character if exists, or the <see cref="WindowsSystem"/> one.</summary>
		public static PathItem WindowsSystemX86 {
			get {
				var path = CheckDirectory(ShellItems.SystemX86);
				// Used when the x86 folder is missing, e.g. on 32-bit systems.
				if (!path.IsSet) path = WindowsSystem;
				return path;
			}
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFiles"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem ProgramFiles {
			get { return CheckDirectory(ShellItems.ProgramFiles); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFilesX86"/> folder with the terminating directory separator character if exists, or the <see cref="ProgramFiles"/> one.</summary>
		public static PathItem ProgramFilesX86 {
			get {
				var path = CheckDirectory(ShellItems.ProgramFilesX86);
				if (!path.IsSet) path = ProgramFiles;
				return path;
			}
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFilesX64"/> folder with the terminating directory separator character if exists, or the <see cref="ProgramFiles"/> one.</summary>
		public static PathItem ProgramFilesX64 {
			get {
				var path = CheckDirectory(ShellItems.ProgramFilesX64);
				if (!path.IsSet) path = ProgramFiles;
				return path;
			}
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFilesCommon"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem ProgramFilesCommon {
			get { return CheckDirectory(ShellItems.ProgramFilesCommon); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFilesCommonX86"/> folder with the terminating directory separator character if exists, or the <see cref="ProgramFilesCommon"/> one.</summary>
		public static PathItem ProgramFilesCommonX86 {
			get {
				var path = CheckDirectory(ShellItems.ProgramFilesCommonX86);
				if (!path.IsSet) path = ProgramFilesCommon;
				return path;
			}
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramFilesCommonX64"/> folder with the terminating directory separator character if exists, or the <see cref="ProgramFilesCommon"/> one.</summary>
		public static PathItem ProgramFilesCommonX64 {
			get {
				var path = CheckDirectory(ShellItems.ProgramFilesCommonX64);
				if (!path.IsSet) path = ProgramFilesCommon;
				return path;
			}
		}
		/// <summary>Gets the path of the pointed <see cref="System.IO.Path.GetTempPath"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem Temp {
			get { return CheckDirectory(System.IO.Path.GetTempPath()); }
		}

		/// <summary>Gets or sets the path of the pointed <see cref="Environment.CurrentDirectory"/> folder with the terminating directory separator character if exists, or if the path is not set.</summary>
		public static PathItem Current {
			get { return CheckDirectory(System.Environment.CurrentDirectory); }
			set {
				try {
					// Only an existing folder is set; failures are ignored so the getter keeps the
					// old value.
					if (value.DirectoryExists()) System.Environment.CurrentDirectory = (string)value.WithSeparator();
				}
				catch {
					// setting the current directory failed so do nothing
				}
			}
		}
		static string AssemblySubDataPath(string assembly, string company) {
			var name = assembly.ValidTrimmedString(AppCore.MainInfo.Name);
			// A null company uses Company, an empty one drops the company level. E.g. (null, null)
			// gives "Contoso\<main name>".
			return company == null || company.Length > 0 ? (string)PathManager.AppendTo(company.ValidTrimmedString(Company), name) : name;
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.ProgramData"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedData {
			get { return CheckDirectory(ShellItems.ProgramData); }
		}
		/// <summary>Gets the common path of the main assembly data folder.</summary>
		/// <param name="assembly">The assembly name, or <b>null</b> to use the main assembly name.</param>
		/// <param name="company">The company name, <b>null</b> to use <see cref="Company"/>, or empty to use no company subfolder.</param>
		public static PathItem AssemblySharedData(string assembly = null, string company = null) {
			return SharedData.Append(AssemblySubDataPath(assembly, company));
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.PublicDesktop"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedDesktop {
			get { return CheckDirectory(ShellItems.PublicDesktop); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.PublicDocuments"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedDocuments {
			get { return CheckDirectory(ShellItems.PublicDocuments); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.PublicMusic"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedMusic {
			get { return CheckDirectory(ShellItems.PublicMusic); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.PublicPictures"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedPictures {
			get { return CheckDirectory(ShellItems.PublicPictures); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.PublicVideos"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedVideo {
			get { return CheckDirectory(ShellItems.PublicVideos); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.CommonTemplates"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem SharedTemplates {
			get { return CheckDirectory(ShellItems.CommonTemplates); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.RoamingAppData"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserData {
			get { return CheckDirectory(ShellItems.RoamingAppData); }
		}
		/// <summary>Gets the user path of the main assembly data folder.</summary>
		/// <param name="assembly">The assembly name, or <b>null</b> to use the main assembly name.</param>
		/// <param name="company">The company name, <b>null</b> to use <see cref="Company"/>, or empty to use no company subfolder.</param>
		public static PathItem AssemblyUserData(string assembly = null, string company = null) {
			return UserData.Append(AssemblySubDataPath(assembly, company));
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Desktop"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserDesktop {
			get { return CheckDirectory(ShellItems.Desktop); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Documents"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserDocuments {
			get { return CheckDirectory(ShellItems.Documents); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Music"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserMusic {
			get { return CheckDirectory(ShellItems.Music); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Pictures"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserPictures {
			get { return CheckDirectory(ShellItems.Pictures); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Videos"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserVideo {
			get { return CheckDirectory(ShellItems.Videos); }
		}
		/// <summary>Gets the path of the pointed <see cref="ShellItems.Templates"/> folder with the terminating directory separator character if exists.</summary>
		public static PathItem UserTemplates {
			get { return CheckDirectory(ShellItems.Templates); }
		}
		#endregion
		#region Common

		/// <summary>Char used as separator beetween the Volume label character path element of Windows filesystem, that is ':'.</summary>
		public static readonly char VolumeSeparator = System.IO.Path.VolumeSeparatorChar;

		/// <summary>Char used as separator beetween path directory element of Windows filesystem, that is '\'.</summary>
		public static readonly char DirectorySeparator = System.IO.Path.DirectorySeparatorChar;

		/// <summary>Provides a platform-specific separator character used to separate path strings in environment variables.</summary>
		public static readonly char PathSeparator = System.IO.Path.PathSeparator;

		/// <summary>A read-only value to indicate an invalid value of PathInfo.</summary>
		public static readonly PathItem Empty = default(PathItem);
		#endregion
	}
}
