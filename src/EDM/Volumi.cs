using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;

using ValroVex;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
	/// <summary>
	/// EDM <see cref="Volumi"/> recordset (tabella db archivi volumi).
	/// </summary>
	internal sealed class Volumi : EDMRecordset<Volumi, VolumiRecord>
	{
		/// <summary>
		/// Nome tabella (nome recordset).
		/// </summary>
		public const String _TABLE_ = "VOLUMI";

		//

		/// <summary>
		/// Inizializza l'istanza.
		/// </summary>
		/// <param name="config"></param>
		public Volumi(EDMConfig config = null)
			: base(config, _TABLE_)
		{
			// Volumes are looked up by disk id, which IdCheck also compares with the id file on
			// the disk.
			IdColumn = VolumiRecord._SYS_CAT_DISCO_;
			DescColumn = VolumiRecord._SYS_CAT_DESCR_;
		}

		/// <summary>
		/// Ottiene i dati di tutti i volumi.
		/// </summary>
		/// <param name="config"></param>
		public static VolumiRecord[] GetVolumi(EDMConfig config)
		{
			// Errors are silenced by ActionNone; a failed open leaves no rows, giving an empty array.
			using (Fault.ActionNone())
			using (var volumi = new Volumi(config))
			{
				volumi.Open();
				return volumi.ToArray();
			}
		}
		/// <summary>
		/// Ottiene i dati del volume specificato.
		/// </summary>
		/// <param name="config"></param>
		/// <param name="id"></param>
		public static VolumiRecord GetVolume(EDMConfig config, String id)
		{
			// Returns null when the id is not found. The row is copied so it outlives the
			// recordset.
			using (Fault.ActionNone())
			using (var volumi = new Volumi(config))
				return volumi.OpenRowById(id) && !volumi.IsEmpty
					? volumi.Row.Copy()
					: null;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------------------------------

	/// <summary>
	/// EDM <see cref="Volumi"/> <see cref="DataRow"/>.
	/// </summary>
	internal sealed class VolumiRecord : EDMRecord<Volumi, VolumiRecord>
	{
		public const String _SYS_CAT_DISCO_ = "SYS_CAT_DISCO";
		public const String _SYS_CAT_PATH_ = "SYS_CAT_PATH";
		public const String _SYS_CAT_DESCR_ = "SYS_CAT_DESCR";
		public const String _SYS_CAT_SIZE_ = "SYS_CAT_SIZE";
		public const String _SYS_CAT_FREE_ = "SYS_CAT_FREE";
		public const String _FLAG_PATH_ERR_ = "FLAG_PATH_ERR";

		// DiskID.
		const String s_fileId = "AMCat.id";
		/// <summary>
		/// Name written in the id file and checked together with SysCatDisco.
		/// </summary>
		const String s_nomeId = "ArchiMaster Cat ID";
		// ConfigIni.
		const String s_ini = "AMPath.ini";
		// AMPath.ini.
		const String s_iniArchivio = "Archivio";
		/// <summary>
		/// Key read from the section named after the seriale in AMPath.ini.
		/// </summary>
		const String s_iniPath = "Path";

		//

		public String SysCatDisco
		{
			get { return (String)GetValue(_SYS_CAT_DISCO_); }
			set { SetValue(_SYS_CAT_DISCO_, value); }
		}
		public PathItem SysCatPath
		{
			get { return (PathItem)GetValue(_SYS_CAT_PATH_); }
			set { SetValue(_SYS_CAT_PATH_, value); }
		}
		public String SysCatDescr
		{
			get { return (String)GetValue(_SYS_CAT_DESCR_); }
			set { SetValue(_SYS_CAT_DESCR_, value); }
		}
		public Double SysCatSize
		{
			get { return (Double)GetValue(_SYS_CAT_SIZE_); }
			set { SetValue(_SYS_CAT_SIZE_, value); }
		}
		public Double SysCatFree
		{
			get { return (Double)GetValue(_SYS_CAT_FREE_); }
			set { SetValue(_SYS_CAT_FREE_, value); }
		}
		public Boolean FlagPathErr
		{
			get { return (Boolean)GetValue(_FLAG_PATH_ERR_); }
			set { SetValue(_FLAG_PATH_ERR_, value); }
		}

		// Controlli disco e percorso.
		public Boolean IdCheck(PathItem path)
		{
			// Returns false on any failure, including a missing or mismatched id file. The fault
			// is caught and reported with the path.
			Boolean _res = true;
			try
			{
				var _id = new DiskID
				{
					Nome = s_nomeId,
					Id = SysCatDisco
				};

				//
				if (!_id.CheckFile(path.Append(s_fileId)))
					throw new ArgumentException($"Percorso del disco '{SysCatDisco}' non valido");
			}
			catch (Exception ex) { _res = false; Fault.Catch(ex, path); }

			return _res;
		}
		public PathItem GetPath(String seriale = null)
		{
			var _path = PathItem.Empty;
			using (Fault.ActionNone())
			{
				// SYS_CAT_PATH.
				var _pca = VolumiPc.GetVolumePc(Config, this);
				// The workstation path is tried first, then the volume's own path. Each is used
				// only if its id file matches this disk.
				if (_pca != null && IdCheck(_pca.SysCatPath))
					_path = _pca.SysCatPath;
				else if (IdCheck(SysCatPath))
					_path = SysCatPath;

				// Percorsi relativi alla radice del disco.
				seriale = seriale.ValidTrimmedString("");
				// Without a verified disk path or a seriale the path is returned as is, possibly
				// empty.
				if (_path.IsSet && seriale.Length > 0)
				{
					var _ini = new ConfigIni();
					if (_ini.LoadFrom(_path.Append(s_ini)))
					{
						// A Path entry in the archive's section is relative to the disk root. For
						// example, root X plus Path "Arc1" gives X appended with "Arc1". A missing
						// entry keeps the root.
						var _relPath = (PathItem)_ini.Section(seriale).GetValue(s_iniPath);
						if (_relPath.IsSet)
							_path = _path.Append((String)_relPath);
					}
				}
			}

			return _path;
		}
	}
}
