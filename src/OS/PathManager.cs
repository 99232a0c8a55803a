using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;

using ValroVex.Interop;
using ValroVex.Remote;

namespace ValroVex.OS
{
	/// <summary>
	/// Servizio del file system: le operazioni sui percorsi di <see cref="PathItem"/>.
	/// </summary>
	/// <remarks>
	/// Local paths are worked on the disk. A remote path ("remote:id;path") is sent, in its local
	/// form, to the service method of the same name on the server registered as "id" through
	/// <see cref="RemoteClient"/>; <see cref="AttachToService"/> gives the server those methods.
	/// Copies between two machines go through a <see cref="LocalFilePath"/>.
	/// </remarks>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	internal sealed class PathManager : IComPathManager
	{
		#region Native

		const uint MOVEFILE_REPLACE_EXISTING = 0x01;
		const uint MOVEFILE_DELAY_UNTIL_REBOOT = 0x04;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, uint dwFlags);
		#endregion
		#region Helper

		static TResult _Invoke<TArgs, TResult>(PathItem path, ServiceMethodHandler handler, TArgs args)
		{
			return RemoteClient.Invoke<TArgs, TResult>(path.RemoteId, handler, args);
		}

		static void _LocalOnly(PathItem path)
		{
			if (path.IsRemote)
				throw new NotSupportedException("Operazione non disponibile per il percorso remoto '" + path + "'");
		}

		static void _CheckSet(PathItem path)
		{
			if (!path.IsSet)
				throw new ArgumentException("Percorso non specificato");
		}

		static bool _Exists(string path, PathItemKind kind)
		{
			switch (kind)
			{
				case PathItemKind.File: return File.Exists(path);
				case PathItemKind.Directory: return Directory.Exists(path);
				default: return File.Exists(path) || Directory.Exists(path);
			}
		}

		static void _CheckExists(PathItem path, PathItemKind kind)
		{
			if (!_Exists(path, kind)) _NotFound(path, kind);
		}

		static void _NotFound(PathItem path, PathItemKind kind)
		{
			if (kind == PathItemKind.Directory)
				throw new DirectoryNotFoundException("Cartella '" + path + "' non trovata");
			throw new FileNotFoundException("File '" + path + "' non trovato", path);
		}
		#endregion
		#region Remote

		/// <summary>Converte il percorso nel percorso remoto indicato, o in quello locale se l'identificativo è vuoto.</summary>
		public static PathItem Remote(PathItem path, string remoteId)
		{
			return path.ToRemote(remoteId);
		}

		/// <summary>Registra nel servizio remoto i metodi che eseguono le operazioni sui percorsi remoti.</summary>
		public static void AttachToService(IRemoteService service)
		{
			if (service == null) return;
			service.AttachMethod(_PathExists);
			service.AttachMethod(_DirectoryHasSub);
			service.AttachMethod(_GetPathAttributes);
			service.AttachMethod(_SetPathAttributes);
			service.AttachMethod(_CreateDirectory);
			service.AttachMethod(_MoveDirectory);
			service.AttachMethod(_PathDelete);
			service.AttachMethod(_GetFileHash);
			service.AttachMethod(_IsFileInUse);
			service.AttachMethod(_CopyFile);
			service.AttachMethod(_PathSearch);
			service.AttachMethod(_GetPathInfo);
			service.AttachMethod(_EnableLockByFile);
			service.AttachMethod(_DisableLockByFile);
			service.AttachMethod(_GetLockByFileContent);
			service.AttachMethod(_PullFile);
			service.AttachMethod(_PushFile);
		}

		[ServiceMethod("PathExists")]
		static void _PathExists(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemotePathExistsArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(Exists(args.Path, args.Kind));
		}

		[ServiceMethod("DirectoryHasSub")]
		static void _DirectoryHasSub(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteDirectoryHasSubArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(HasSub(args.Path, args.Kinds));
		}

		[ServiceMethod("GetPathAttributes")]
		static void _GetPathAttributes(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteGetPathAttributesArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(GetAttributesOf(args.Path, args.Kind));
		}

		[ServiceMethod("SetPathAttributes")]
		static void _SetPathAttributes(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteSetPathAttributesArgs>();
			method.ValidatePath(args.Path, true);
			method.SerializeResult(SetAttributesOf(args.Path, args.Kind, args.Attributes));
		}

		[ServiceMethod("CreateDirectory")]
		static void _CreateDirectory(IServiceMethod method)
		{
			var path = method.DeserializeArgs<PathItem>();
			method.ValidatePath(path, true);
			method.SerializeResult(CreateDirectory(path));
		}

		[ServiceMethod("MoveDirectory")]
		static void _MoveDirectory(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteMoveDirectoryArgs>();
			method.ValidatePath(args.Source, true);
			method.ValidatePath(args.Destination, true);
			method.SerializeResult(MoveDirectory(args.Source, args.Destination));
		}

		[ServiceMethod("PathDelete")]
		static void _PathDelete(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemotePathDeleteArgs>();
			method.ValidatePath(args.Path, true);
			method.SerializeResult(Delete(args.Path, args.Kind, args.Forced, args.Tree));
		}

		/// <summary>
		/// The hash travels as Base64 text.
		/// </summary>
		[ServiceMethod("GetFileHash")]
		static void _GetFileHash(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteGetFileHashArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(GetFileHashOf(args.Path, args.Type)?.ToBase64());
		}

		[ServiceMethod("IsFileInUse")]
		static void _IsFileInUse(IServiceMethod method)
		{
			var path = method.DeserializeArgs<PathItem>();
			method.ValidatePath(path);
			method.SerializeResult(IsFileInUse(path));
		}

		[ServiceMethod("CopyFile")]
		static void _CopyFile(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteCopyFileArgs>();
			method.ValidatePath(args.Source, args.Move);
			method.ValidatePath(args.Destination, true);
			method.SerializeResult(CopyFile(args.Source, args.Destination, args.Overwrite, args.Move, false));
		}

		[ServiceMethod("PathSearch")]
		static void _PathSearch(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemotePathSearchArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(SearchInfoIn(args.Path, args.Patterns, args.Kinds, args.Recursive));
		}

		[ServiceMethod("GetPathInfo")]
		static void _GetPathInfo(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteGetPathInfoArgs>();
			method.ValidatePath(args.Path);
			method.SerializeResult(GetInfoOf(args.Path, args.UTC));
		}

		[ServiceMethod("EnableLockByFile")]
		static void _EnableLockByFile(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteEnableLockByFileArgs>();
			method.ValidatePath(args.Path, true);
			method.SerializeResult(EnableLockByFile(args.Path, args.Content) != null);
		}

		[ServiceMethod("DisableLockByFile")]
		static void _DisableLockByFile(IServiceMethod method)
		{
			var path = method.DeserializeArgs<PathItem>();
			method.ValidatePath(path, true);
			_LockByFile found;
			lock (s_locks)
				found = s_locks.FirstOrDefault(_lock => _lock.Path.Equals(path));
			found?.Dispose();
			method.SerializeResult(found != null);
		}

		[ServiceMethod("GetLockByFileContent")]
		static void _GetLockByFileContent(IServiceMethod method)
		{
			var path = method.DeserializeArgs<PathItem>();
			method.ValidatePath(path);
			method.SerializeResult(GetLockByFileContent(path));
		}

		[ServiceMethod("PullFile")]
		static void _PullFile(IServiceMethod method)
		{
			var path = method.DeserializeArgs<PathItem>();
			method.ValidatePath(path);
			method.WriteResponseStream(path, RemoteContentType.Stream, path.Name());
		}

		[ServiceMethod("PushFile")]
		static void _PushFile(IServiceMethod method)
		{
			var args = method.DeserializeArgs<RemoteCopyFileArgs>();
			var path = args.Destination;
			method.ValidatePath(path, true);
			method.SerializeResult(method.ReadRequestStream(ref path, args.Overwrite));
		}

		/// <summary>
		/// Copia il file remoto nel file locale indicato.
		/// </summary>
		internal static bool PullFile(PathItem remote, PathItem local)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					var method = RemoteClient.NewMethod(remote.RemoteId, _PullFile);
					if (method == null) return false;
					// The session is opened before the arguments are serialized, since RSA needs its keys.
					using var session = method.Manager.IsActive ? null : method.Manager.AutoSession();
					bool read = false;
					method.SerializeArgs(remote.ToLocal());
					method.OnResponse = _response => read = method.ReadResponseStream(_response, ref local, PathOverwrite.Allow);
					return method.Invoke() && read;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, remote);
				return false;
			}
		}

		/// <summary>
		/// Copia il file locale nel file remoto indicato.
		/// </summary>
		internal static bool PushFile(PathItem local, PathItem remote, PathOverwrite overwrite)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					var method = RemoteClient.NewMethod(remote.RemoteId, _PushFile);
					if (method == null) return false;
					using var session = method.Manager.IsActive ? null : method.Manager.AutoSession();
					method.SerializeArgs(new RemoteCopyFileArgs { Destination = remote.ToLocal(), Overwrite = overwrite });
					method.OnRequest = _request => method.WriteRequestStream(local, _request, RemoteContentType.Stream);
					return method.Invoke() && method.DeserializeResult<bool>();
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, remote);
				return false;
			}
		}
		#endregion
		#region Percorsi

		public static PathItem AppendTo(PathItem path, string element)
		{
			return path.Append(element);
		}

		public static PathItem AppendExtensionTo(PathItem path, string extension)
		{
			return path.AppendExtension(extension);
		}

		public static string ExtensionOf(PathItem path)
		{
			return path.Extension();
		}

		public static string ExtensionsOf(PathItem path, int count = -1)
		{
			return path.Extensions(count);
		}

		public static PathItem NewExtensionFor(PathItem path, string extension, bool append = false)
		{
			return path.NewExtension(extension, append);
		}

		/// <summary>Restituisce un nuovo percorso di file nella cartella temporanea.</summary>
		/// <param name="extension">L'estensione del file, o null per nessuna.</param>
		public static PathItem NewTempPath(string extension = null)
		{
			return PathItem.Temp.Append(Guid.NewGuid().ToString("N")).NewExtension(extension);
		}

		/// <summary>
		/// Prepara la destinazione di un file che sarà creato: se il file esiste lo rifiuta con
		/// <see cref="PathOverwrite.None"/> e ne toglie gli attributi di sola lettura con
		/// <see cref="PathOverwrite.Forced"/>, se non esiste ne crea la cartella.
		/// </summary>
		/// <exception cref="IOException">Il file esiste e la sovrascrittura non è consentita.</exception>
		public static void InitDestinationFile(PathItem file, PathOverwrite overwrite)
		{
			_CheckSet(file);
			if (!Exists(file, PathItemKind.File))
			{
				CreateParentDirectoryOf(file);
				return;
			}
			if (overwrite == PathOverwrite.None)
				throw new IOException("Il file '" + file + "' esiste già");
			if (overwrite == PathOverwrite.Forced)
				SetAttributesOf(file, PathItemKind.File, FileAttributes.Normal);
		}
		#endregion
		#region Esistenza e attributi

		public static bool Exists(PathItem path, PathItemKind kind)
		{
			if (!path.IsSet) return false;
			try
			{
				if (path.IsRemote)
					return _Invoke<RemotePathExistsArgs, bool>(path, _PathExists, new RemotePathExistsArgs { Path = path.ToLocal(), Kind = kind });
				return _Exists(path, kind);
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		public static bool HasSub(PathItem path, PathKinds kinds)
		{
			if (!path.IsSet) return false;
			try
			{
				if (path.IsRemote)
					return _Invoke<RemoteDirectoryHasSubArgs, bool>(path, _DirectoryHasSub, new RemoteDirectoryHasSubArgs { Path = path.ToLocal(), Kinds = kinds });
				if (!Directory.Exists(path)) return false;
				if (kinds.HasFlag(PathKinds.Directories) && Directory.EnumerateDirectories(path).Any()) return true;
				return kinds.HasFlag(PathKinds.Files) && Directory.EnumerateFiles(path).Any();
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		/// <summary>Restituisce gli attributi del percorso, 0 se non esiste o in caso di errore.</summary>
		public static FileAttributes GetAttributesOf(PathItem path, PathItemKind kind)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return _Invoke<RemoteGetPathAttributesArgs, FileAttributes>(path, _GetPathAttributes, new RemoteGetPathAttributesArgs { Path = path.ToLocal(), Kind = kind });
					_CheckExists(path, kind);
					return File.GetAttributes(path);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return 0;
			}
		}

		public static bool SetAttributesOf(PathItem path, PathItemKind kind, FileAttributes attributes)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return _Invoke<RemoteSetPathAttributesArgs, bool>(path, _SetPathAttributes, new RemoteSetPathAttributesArgs { Path = path.ToLocal(), Kind = kind, Attributes = attributes });
					_CheckExists(path, kind);
					File.SetAttributes(path, attributes);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}
		#endregion
		#region Sicurezza

		public static DirectorySecurity GetDirectoryACLOf(PathItem path, AccessControlSections sections)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.Directory);
					return Directory.GetAccessControl(path, sections);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}

		public static bool SetDirectoryACLOf(PathItem path, DirectorySecurity acl)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.Directory);
					Directory.SetAccessControl(path, acl);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		public static FileSecurity GetFileACLOf(PathItem path, AccessControlSections sections)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.File);
					return File.GetAccessControl(path, sections);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}

		public static bool SetFileACLOf(PathItem path, FileSecurity acl)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.File);
					File.SetAccessControl(path, acl);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		/// <summary>Cifra il file con EFS.</summary>
		/// <param name="forced">Toglie prima l'attributo di sola lettura, che impedisce la cifratura.</param>
		public static bool Encrypt(PathItem path, bool forced)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.File);
					if (forced) File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
					File.Encrypt(path);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		public static bool Decrypt(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.File);
					File.Decrypt(path);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}
		#endregion
		#region Date

		static DateTime _Time(PathItemInfo info, PathTimeType type)
		{
			switch (type)
			{
				case PathTimeType.Creation: return info.Creation;
				case PathTimeType.LastAccess: return info.LastAccess;
				default: return info.LastWrite;
			}
		}

		/// <summary>Restituisce la data indicata del percorso, <see cref="DateTime.MinValue"/> se non esiste o in caso di errore.</summary>
		public static DateTime GetTimeOf(PathItem path, PathItemKind kind, PathTimeType type, bool utc)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					PathItemInfo info = GetInfoOf(path, utc);
					if (info == null) return DateTime.MinValue;
					if (info.Kind != kind) _NotFound(path, kind);
					return _Time(info, type);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return DateTime.MinValue;
			}
		}

		public static bool SetTimeOf(PathItem path, PathItemKind kind, DateTime time, PathTimeType type, bool utc)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, kind);
					// Directory accepts files too, so one set of calls serves both kinds.
					if (!utc) time = time.ToUniversalTime();
					switch (type)
					{
						case PathTimeType.Creation: Directory.SetCreationTimeUtc(path, time); break;
						case PathTimeType.LastAccess: Directory.SetLastAccessTimeUtc(path, time); break;
						default: Directory.SetLastWriteTimeUtc(path, time); break;
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}
		#endregion
		#region Cartelle

		/// <returns>true se la cartella è stata creata o esisteva già.</returns>
		public static bool CreateDirectory(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return _Invoke<PathItem, bool>(path, _CreateDirectory, path.ToLocal());
					Directory.CreateDirectory(path);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		/// <returns>true se la cartella è stata creata o esisteva già, o se il percorso non ha cartella.</returns>
		public static bool CreateParentDirectoryOf(PathItem path)
		{
			var parent = path.Parent();
			return !parent.IsSet || CreateDirectory(parent);
		}

		public static bool MoveDirectory(PathItem source, PathItem destination)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(source);
					_CheckSet(destination);
					if (source.IsRemote || destination.IsRemote)
					{
						if (!source.RemoteId.EqualsNoCase(destination.RemoteId))
							throw new NotSupportedException("Spostamento di cartelle tra computer diversi non consentito");
						return _Invoke<RemoteMoveDirectoryArgs, bool>(source, _MoveDirectory, new RemoteMoveDirectoryArgs { Source = source.ToLocal(), Destination = destination.ToLocal() });
					}
					Directory.Move(source.TrimSeparator(), destination.TrimSeparator());
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, source, destination);
				return false;
			}
		}

		public static bool RenameDirectory(PathItem path, string name)
		{
			return MoveDirectory(path, path.TrimSeparator().NewName(name));
		}

		/// <summary>Cancella il file o la cartella.</summary>
		/// <param name="forced">Cancella anche i file di sola lettura, nascosti o di sistema.</param>
		/// <param name="tree">Cancella la cartella con tutto il suo contenuto.</param>
		/// <returns>true se il percorso è stato cancellato o non esisteva.</returns>
		public static bool Delete(PathItem path, PathItemKind kind, bool forced, bool tree)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return _Invoke<RemotePathDeleteArgs, bool>(path, _PathDelete, new RemotePathDeleteArgs { Path = path.ToLocal(), Kind = kind, Forced = forced, Tree = tree });
					if (kind != PathItemKind.Directory && File.Exists(path))
					{
						if (forced) File.SetAttributes(path, FileAttributes.Normal);
						File.Delete(path);
					}
					else if (kind != PathItemKind.File && Directory.Exists(path))
					{
						if (forced)
							foreach (var entry in new DirectoryInfo(path).EnumerateFileSystemInfos("*", tree ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Prepend(new DirectoryInfo(path)))
								entry.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
						Directory.Delete(path, tree);
					}
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}
		#endregion
		#region File

		/// <summary>Restituisce la dimensione del file, -1 se non esiste o in caso di errore.</summary>
		public static long GetFileSizeOf(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
					{
						PathItemInfo info = GetInfoOf(path, true);
						if (info?.Kind != PathItemKind.File) _NotFound(path, PathItemKind.File);
						return info.FileSize;
					}
					return new FileInfo(path).Length;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return -1;
			}
		}

		public static FileVersionInfo GetFileVersionInfoOf(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_LocalOnly(path);
					_CheckExists(path, PathItemKind.File);
					return FileVersionInfo.GetVersionInfo(path);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}

		public static BinaryData GetFileHashOf(PathItem path, HashAlgorithmType type)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
					{
						string hash = _Invoke<RemoteGetFileHashArgs, string>(path, _GetFileHash, new RemoteGetFileHashArgs { Path = path.ToLocal(), Type = type });
						return hash == null ? null : new BinaryData(hash);
					}
					using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
						return stream.ComputeHash(type);
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}

		/// <summary>Indica se il file esiste ed è aperto da qualcuno, cioè non può essere aperto in modo esclusivo.</summary>
		public static bool IsFileInUse(PathItem path)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return _Invoke<PathItem, bool>(path, _IsFileInUse, path.ToLocal());
					if (!File.Exists(path)) return false;
					try
					{
						using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
							return false;
					}
					catch (IOException)
					{
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return false;
			}
		}

		/// <summary>
		/// Windows performs the move at the next start; a copy is first made beside the destination
		/// and that copy is moved.
		/// </summary>
		static void _OnReboot(PathItem source, PathItem destination, PathOverwrite overwrite, bool move)
		{
			string from = source;
			if (!move)
			{
				from = destination.AppendExtension(Guid.NewGuid().ToString("N"));
				File.Copy(source, from);
			}
			if (!MoveFileEx(from, destination, MOVEFILE_DELAY_UNTIL_REBOOT | (overwrite != PathOverwrite.None ? MOVEFILE_REPLACE_EXISTING : 0)))
				throw new System.ComponentModel.Win32Exception();
		}

		/// <summary>Copia o sposta un file.</summary>
		/// <param name="overwrite">Un file di destinazione esistente è rifiutato con <see cref="PathOverwrite.None"/>, sostituito con <see cref="PathOverwrite.Allow"/>, sostituito anche se di sola lettura con <see cref="PathOverwrite.Forced"/>.</param>
		/// <param name="move">Sposta il file invece di copiarlo.</param>
		/// <param name="onReboot">Esegue l'operazione al prossimo riavvio (Windows, solo percorsi locali).</param>
		public static bool CopyFile(PathItem source, PathItem destination, PathOverwrite overwrite, bool move, bool onReboot)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(source);
					_CheckSet(destination);
					if (source.IsRemote || destination.IsRemote)
					{
						if (onReboot) _LocalOnly(source.IsRemote ? source : destination);
						if (source.IsRemote && source.RemoteId.EqualsNoCase(destination.RemoteId))
							return _Invoke<RemoteCopyFileArgs, bool>(source, _CopyFile, new RemoteCopyFileArgs { Source = source.ToLocal(), Destination = destination.ToLocal(), Overwrite = overwrite, Move = move });
						// Between two machines the file goes through local copies: the source is
						// pulled, copied onto the destination copy, and that is pushed.
						using (LocalFilePath from = source)
						using (LocalFilePath to = destination)
						{
							if (!destination.IsRemote) InitDestinationFile(destination, overwrite);
							if (!from.Pull()) _NotFound(source, PathItemKind.File);
							if (from.LocalPath != to.LocalPath) File.Copy(from.LocalPath, to.LocalPath, true);
							if (!to.Push(overwrite)) return false;
						}
						return !move || Delete(source, PathItemKind.File, overwrite == PathOverwrite.Forced, false);
					}
					_CheckExists(source, PathItemKind.File);
					InitDestinationFile(destination, overwrite);
					if (onReboot)
						_OnReboot(source, destination, overwrite, move);
					else if (move)
					{
						if (File.Exists(destination)) File.Delete(destination);
						File.Move(source, destination);
					}
					else
						File.Copy(source, destination, true);
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, source, destination);
				return false;
			}
		}

		public static bool MoveFile(PathItem source, PathItem destination, PathOverwrite overwrite, bool onReboot)
		{
			return CopyFile(source, destination, overwrite, true, onReboot);
		}

		public static bool RenameFile(PathItem path, string name, PathOverwrite overwrite)
		{
			return MoveFile(path, path.NewName(name), overwrite, false);
		}

		/// <summary>Copia il file con il nome di backup, sostituendo un backup precedente.</summary>
		/// <param name="extension">L'estensione di backup.</param>
		/// <param name="appendext">Aggiunge l'estensione invece di sostituire l'ultima.</param>
		public static bool BackupFile(PathItem path, string extension, bool appendext)
		{
			return CopyFile(path, path.NewExtension(extension, appendext), PathOverwrite.Allow, false, false);
		}
		#endregion
		#region Lock files

		static readonly List<_LockByFile> s_locks = new List<_LockByFile>();

		/// <summary>
		/// A lock file stays open, readable by others, until it is disposed; then it is deleted.
		/// A remote lock is held by the server until this client disposes it.
		/// </summary>
		sealed class _LockByFile : IDisposable
		{
			readonly FileStream m_stream;

			public _LockByFile(PathItem path, string content)
			{
				Path = path;
				if (path.IsRemote)
				{
					if (!_Invoke<RemoteEnableLockByFileArgs, bool>(path, _EnableLockByFile, new RemoteEnableLockByFileArgs { Path = path.ToLocal(), Content = content }))
						throw new IOException("Impossibile bloccare il file '" + path + "'");
					return;
				}
				CreateParentDirectoryOf(path);
				m_stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read | FileShare.Delete);
				var data = Encoding.UTF8.GetBytes(content ?? "");
				m_stream.Write(data, 0, data.Length);
				m_stream.Flush(true);
			}

			public PathItem Path { get; }

			public void Dispose()
			{
				lock (s_locks)
					if (!s_locks.Remove(this)) return;
				if (Path.IsRemote)
				{
					_Invoke<PathItem, bool>(Path, _DisableLockByFile, Path.ToLocal());
					return;
				}
				m_stream.Dispose();
				Fault.Try(() => File.Delete(Path));
			}
		}

		/// <summary>Crea il file di blocco con il contenuto indicato e lo mantiene aperto fino al Dispose del risultato.</summary>
		/// <returns>null in caso di errore.</returns>
		public static IDisposable EnableLockByFile(PathItem path, string content)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					var lockByFile = new _LockByFile(path, content);
					lock (s_locks)
						s_locks.Add(lockByFile);
					return lockByFile;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}

		/// <summary>Restituisce il contenuto del file di blocco, la stringa vuota se non esiste o in caso di errore.</summary>
		public static string GetLockByFileContent(PathItem path)
		{
			try
			{
				if (!path.IsSet) return "";
				if (path.IsRemote)
					return _Invoke<PathItem, string>(path, _GetLockByFileContent, path.ToLocal()) ?? "";
				if (!File.Exists(path)) return "";
				using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				using (var reader = new StreamReader(stream, Encoding.UTF8))
					return reader.ReadToEnd();
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, path);
				return "";
			}
		}

		/// <summary>Rilascia tutti i file di blocco attivati da questo processo.</summary>
		public static void DisableClientLockByFiles()
		{
			_LockByFile[] locks;
			lock (s_locks)
				locks = s_locks.ToArray();
			foreach (var lockByFile in locks)
				Fault.Try(lockByFile.Dispose);
		}
		#endregion
		#region Ricerca

		static IEnumerable<string> _Patterns(string patterns)
		{
			var list = (patterns ?? "").Split(';').Select(_p => _p.Trim()).Where(_p => _p.Length > 0).ToArray();
			return list.Length > 0 ? list : new[] { "*" };
		}

		/// <summary>
		/// Folders come before files; a path matched by more than one pattern is listed once.
		/// </summary>
		static IEnumerable<string> _Search(PathItem path, string patterns, PathKinds kinds, bool recursive)
		{
			var found = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if (!Directory.Exists(path)) return found;
			var list = new List<string>();
			var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			if (kinds.HasFlag(PathKinds.Directories))
				foreach (var pattern in _Patterns(patterns))
					list.AddRange(Directory.EnumerateDirectories(path, pattern, option).Where(found.Add));
			if (kinds.HasFlag(PathKinds.Files))
				foreach (var pattern in _Patterns(patterns))
					list.AddRange(Directory.EnumerateFiles(path, pattern, option).Where(found.Add));
			return list;
		}

		/// <summary>Cerca cartelle e/o file nella cartella; una cartella che non esiste dà un risultato vuoto.</summary>
		/// <param name="patterns">Modelli di nome separati da ';', es. "*.txt;app*.*"; null o vuoto per tutti.</param>
		public static PathItemCollection SearchIn(PathItem path, string patterns, PathKinds kinds, bool recursive)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
						return new PathItemCollection(SearchInfoIn(path, patterns, kinds, recursive).Select(_info => _info.Path));
					return new PathItemCollection(_Search(path, patterns, kinds, recursive));
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return new PathItemCollection();
			}
		}

		public static PathItemCollection SearchIn(PathItem path, PathKinds kinds, bool recursive)
		{
			return SearchIn(path, null, kinds, recursive);
		}

		public static PathItemInfo[] SearchInfoIn(PathItem path, string patterns, PathKinds kinds, bool recursive)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
					{
						var infos = _Invoke<RemotePathSearchArgs, PathItemInfo[]>(path, _PathSearch, new RemotePathSearchArgs { Path = path.ToLocal(), Patterns = patterns, Kinds = kinds, Recursive = recursive }) ?? new PathItemInfo[0];
						foreach (var info in infos) info.Path = info.Path.ToRemote(path.RemoteId);
						return infos;
					}
					return _Search(path, patterns, kinds, recursive).Select(_path => GetInfoOf(_path, false)).ToArray();
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return new PathItemInfo[0];
			}
		}

		public static PathItemInfo[] SearchInfoIn(PathItem path, PathKinds kinds, bool recursive)
		{
			return SearchInfoIn(path, null, kinds, recursive);
		}

		/// <summary>Descrive il percorso; un percorso che non esiste ha il tipo <see cref="PathItemKind.Unknown"/>.</summary>
		/// <returns>null in caso di errore.</returns>
		public static PathItemInfo GetInfoOf(PathItem path, bool utc)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					_CheckSet(path);
					if (path.IsRemote)
					{
						var remote = _Invoke<RemoteGetPathInfoArgs, PathItemInfo>(path, _GetPathInfo, new RemoteGetPathInfoArgs { Path = path.ToLocal(), UTC = utc });
						if (remote != null) remote.Path = remote.Path.ToRemote(path.RemoteId);
						return remote;
					}
					var info = new PathItemInfo { Path = path, Kind = PathItemKind.Unknown };
					FileSystemInfo fsi = File.Exists(path) ? new FileInfo(path) : Directory.Exists(path) ? new DirectoryInfo(path) : (FileSystemInfo)null;
					if (fsi == null) return info;
					info.Kind = fsi is FileInfo ? PathItemKind.File : PathItemKind.Directory;
					info.Attributes = fsi.Attributes;
					info.Creation = utc ? fsi.CreationTimeUtc : fsi.CreationTime;
					info.LastAccess = utc ? fsi.LastAccessTimeUtc : fsi.LastAccessTime;
					info.LastWrite = utc ? fsi.LastWriteTimeUtc : fsi.LastWriteTime;
					info.FileSize = (fsi as FileInfo)?.Length ?? 0;
					return info;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, path);
				return null;
			}
		}
		#endregion
		#region IComPathManager

		bool IComPathManager.IsRemote(string path) => ((PathItem)path).IsRemote;
		string IComPathManager.RemoteIdOf(string path) => ((PathItem)path).RemoteId;
		string IComPathManager.Local(string path) => ((PathItem)path).ToLocal();
		string IComPathManager.Remote(string path, string remoteId) => Remote(path, remoteId);
		IComLocalFilePath IComPathManager.LocalFilePathFor(string path) => new LocalFilePath(path);

		bool IComPathManager.IsUNC(string path) => ((PathItem)path).IsUNC;
		string IComPathManager.UNC(string path) => ((PathItem)path).ToUNC();
		string IComPathManager.RevertUNC(string path) => ((PathItem)path).RevertUNC();

		string IComPathManager.TrimSeparator(string path) => ((PathItem)path).TrimSeparator();
		string IComPathManager.WithSeparator(string path) => ((PathItem)path).WithSeparator();
		string IComPathManager.AppendTo(string path, string element) => AppendTo(path, element);
		string IComPathManager.ParentOf(string path) => ((PathItem)path).Parent();
		string IComPathManager.ParentSubPathOf(string path, string parent) => ((PathItem)path).ParentSubPath(parent);
		string[] IComPathManager.Split(string paths) => (paths ?? "").Split(PathItem.PathSeparator).Select(_p => _p.Trim()).Where(_p => _p.Length > 0).ToArray();
		string IComPathManager.RootOf(string path) => ((PathItem)path).Root();
		string IComPathManager.NewRootFor(string path, string root) => ((PathItem)path).NewRoot(root);
		string IComPathManager.NameOf(string path, bool extension) => ((PathItem)path).Name(extension);
		string IComPathManager.NameOfEx(string path, int extensions) => ((PathItem)path).Name(extensions);
		string IComPathManager.RemoveNameFrom(string path) => ((PathItem)path).RemoveName();
		string IComPathManager.NewNameFor(string path, string name, bool extension) => ((PathItem)path).NewName(name, extension);
		string IComPathManager.ExtensionOf(string path) => ExtensionOf(path);
		string IComPathManager.ExtensionsOf(string path, int count) => ExtensionsOf(path, count);
		string[] IComPathManager.ExtensionsArrayOf(string path, int count) => ((PathItem)path).ExtensionsArray(count);
		int IComPathManager.ExtensionsCountOf(string path) => ((PathItem)path).ExtensionsCount;
		string IComPathManager.RemoveExtensionFrom(string path, int leave) => ((PathItem)path).RemoveExtension(leave);
		string IComPathManager.NewExtensionFor(string path, string extension, bool append) => NewExtensionFor(path, extension, append);
		string IComPathManager.AppendExtensionTo(string path, string extension) => AppendExtensionTo(path, extension);
		int IComPathManager.Compare(string path, string other) => ((PathItem)path).CompareTo((PathItem)other);
		bool IComPathManager.Equals(string path, string other) => ((PathItem)path).Equals((PathItem)other);
		bool IComPathManager.IsParentOf(string path, string other) => ((PathItem)path).IsParentOf(other);

		bool IComPathManager.DirectoryExists(string path)
		{
			using (ComCore.FaultCheck())
				return Exists(path, PathItemKind.Directory);
		}
		bool IComPathManager.HasSub(string path, PathKinds kinds)
		{
			using (ComCore.FaultCheck())
				return HasSub(path, kinds);
		}
		FileAttributes IComPathManager.GetDirectoryAttributesOf(string path)
		{
			using (ComCore.FaultCheck())
				return GetAttributesOf(path, PathItemKind.Directory);
		}
		bool IComPathManager.SetDirectoryAttributesOf(string path, FileAttributes attributes)
		{
			using (ComCore.FaultCheck())
				return SetAttributesOf(path, PathItemKind.Directory, attributes);
		}
		DateTime IComPathManager.GetDirectoryTimeOf(string path, PathTimeType type, bool utc)
		{
			using (ComCore.FaultCheck())
				return GetTimeOf(path, PathItemKind.Directory, type, utc);
		}
		bool IComPathManager.SetDirectoryTimeOf(string path, DateTime time, PathTimeType type, bool utc)
		{
			using (ComCore.FaultCheck())
				return SetTimeOf(path, PathItemKind.Directory, time, type, utc);
		}
		bool IComPathManager.CreateDirectory(string path)
		{
			using (ComCore.FaultCheck())
				return CreateDirectory(path);
		}
		bool IComPathManager.CreateParentDirectoryOf(string path)
		{
			using (ComCore.FaultCheck())
				return CreateParentDirectoryOf(path);
		}
		bool IComPathManager.MoveDirectory(string source, string destination)
		{
			using (ComCore.FaultCheck())
				return MoveDirectory(source, destination);
		}
		bool IComPathManager.RenameDirectory(string path, string name)
		{
			using (ComCore.FaultCheck())
				return RenameDirectory(path, name);
		}
		bool IComPathManager.DeleteDirectory(string path, bool forced)
		{
			using (ComCore.FaultCheck())
				return Delete(path, PathItemKind.Directory, forced, false);
		}
		bool IComPathManager.DeleteTree(string path, bool forced)
		{
			using (ComCore.FaultCheck())
				return Delete(path, PathItemKind.Directory, forced, true);
		}
		string IComPathManager.NewTempPath(string extension) => NewTempPath(extension);

		bool IComPathManager.FileExists(string path)
		{
			using (ComCore.FaultCheck())
				return Exists(path, PathItemKind.File);
		}
		FileAttributes IComPathManager.GetFileAttributesOf(string path)
		{
			using (ComCore.FaultCheck())
				return GetAttributesOf(path, PathItemKind.File);
		}
		bool IComPathManager.SetFileAttributesOf(string path, FileAttributes attributes)
		{
			using (ComCore.FaultCheck())
				return SetAttributesOf(path, PathItemKind.File, attributes);
		}
		bool IComPathManager.Encrypt(string path, bool forced)
		{
			using (ComCore.FaultCheck())
				return Encrypt(path, forced);
		}
		bool IComPathManager.Decrypt(string path)
		{
			using (ComCore.FaultCheck())
				return Decrypt(path);
		}
		DateTime IComPathManager.GetFileTimeOf(string path, PathTimeType type, bool utc)
		{
			using (ComCore.FaultCheck())
				return GetTimeOf(path, PathItemKind.File, type, utc);
		}
		bool IComPathManager.SetFileTimeOf(string path, DateTime time, PathTimeType type, bool utc)
		{
			using (ComCore.FaultCheck())
				return SetTimeOf(path, PathItemKind.File, time, type, utc);
		}
		decimal IComPathManager.GetFileSizeOf(string path)
		{
			using (ComCore.FaultCheck())
				return GetFileSizeOf(path);
		}
		string IComPathManager.GetFileHashOf(string path, HashAlgorithmType type)
		{
			using (ComCore.FaultCheck())
				return BinaryData.Format(GetFileHashOf(path, type));
		}
		bool IComPathManager.IsFileInUse(string path)
		{
			using (ComCore.FaultCheck())
				return IsFileInUse(path);
		}
		bool IComPathManager.CopyFile(string source, string destination, PathOverwrite overwrite, bool move, bool onReboot)
		{
			using (ComCore.FaultCheck())
				return CopyFile(source, destination, overwrite, move, onReboot);
		}
		bool IComPathManager.MoveFile(string source, string destination, PathOverwrite overwrite, bool onReboot)
		{
			using (ComCore.FaultCheck())
				return MoveFile(source, destination, overwrite, onReboot);
		}
		bool IComPathManager.RenameFile(string path, string name, PathOverwrite overwrite)
		{
			using (ComCore.FaultCheck())
				return RenameFile(path, name, overwrite);
		}
		bool IComPathManager.BackupFile(string path, string extension, bool appendext)
		{
			using (ComCore.FaultCheck())
				return BackupFile(path, extension, appendext);
		}
		bool IComPathManager.DeleteFile(string path, bool forced)
		{
			using (ComCore.FaultCheck())
				return Delete(path, PathItemKind.File, forced, false);
		}
		IComDisposable IComPathManager.EnableLockByFile(string path, string content)
		{
			using (ComCore.FaultCheck())
			{
				var lockByFile = EnableLockByFile(path, content);
				return lockByFile == null ? null : ComCore.Disposable(lockByFile);
			}
		}
		string IComPathManager.GetLockByFileContent(string path)
		{
			using (ComCore.FaultCheck())
				return GetLockByFileContent(path);
		}

		string[] IComPathManager.SearchInWith(string path, string patterns, PathKinds kinds, bool recursive)
		{
			using (ComCore.FaultCheck())
				return SearchIn(path, patterns, kinds, recursive).ToStringArray();
		}
		string[] IComPathManager.SearchIn(string path, PathKinds kinds, bool recursive)
		{
			using (ComCore.FaultCheck())
				return SearchIn(path, kinds, recursive).ToStringArray();
		}
		IComPathItemInfo[] IComPathManager.SearchInfoInWith(string path, string patterns, PathKinds kinds, bool recursive)
		{
			using (ComCore.FaultCheck())
				return SearchInfoIn(path, patterns, kinds, recursive);
		}
		IComPathItemInfo[] IComPathManager.SearchInfoIn(string path, PathKinds kinds, bool recursive)
		{
			using (ComCore.FaultCheck())
				return SearchInfoIn(path, kinds, recursive);
		}
		IComPathItemInfo IComPathManager.GetInfoOf(string path, bool utc)
		{
			using (ComCore.FaultCheck())
				return GetInfoOf(path, utc);
		}
		#endregion
	}
}
