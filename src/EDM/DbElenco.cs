/*
 * Wraps the DB_ELENCO table as a recordset of archive and dossier rows, with a row type that
 * exposes each column as a typed property. Opening an instance narrows the query: archive lists
 * are limited by the current user's permission filter, and every list is limited by the dossier
 * flag that matches the instance's Type. GetItem loads one row by serial and replaces its
 * documents path with the local or remote one. ToTree and GetTree hang the loaded archives under
 * their areas, drop areas left without archives, and cache the result per user. Saves are logged
 * per row and then make the configuration invalidate its users.
 */
using System;
using System.Data;
using System.Drawing;

using ValroVex;
using ValroVex.Data;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
	/// <summary>
	/// EDM <see cref="DbElenco"/> recordset (tabella db elenco archivi).
	/// </summary>
	public sealed class DbElenco : EDMRecordset<DbElenco, DbElencoRecord>
	{
		/// <summary>
		/// Nome tabella (nome recordset).
		/// </summary>
		public const String _TABLE_ = "DB_ELENCO";

		public const String VersionKey = "@Version";
		public const String TimeKey = "@Time";
		public const Int32 CurrentVersion = 1001;

		/// <summary>
		/// Permission set handed to the user's DbElencoFilter in OnOpening, so a change only
		/// affects the next open.
		/// </summary>
		AuthArchiviPerms m_perms;

		//

		/// <summary>
		/// Inizializza l'istanza.
		/// </summary>
		/// <param name="config"></param>
		/// <param name="type"></param>
		public DbElenco(EDMConfig config = null, DbElencoType type = DbElencoType.Archivi)
			: base(config, _TABLE_)
		{
			// GetItem relies on this: OpenRowById searches SYS_SERIALE, so the id passed there
			// must be an archive serial.
			IdColumn = DbElencoRecord._SYS_SERIALE_;
			DescColumn = DbElencoRecord._ARCHIVIO_;
			// Type cannot change after construction; OnOpening derives the SYS_DOSSIER filter from
			// it and ToTree refuses any type other than Archivi.
			Type = type;
		}
		/// <summary>
		/// Inizializza l'istanza.
		/// </summary>
		/// <param name="type"></param>
		public DbElenco(DbElencoType type)
			: this(null, type)
		{
		}

		public DbElencoType Type { get; }

		public AuthArchiviPerms Permissions
		{
			get { return m_perms; }
			set
			{
				// The new value is stored only when _ClosedOnlyException returns true; otherwise
				// the assignment is dropped and m_perms keeps its old value.
				if (_ClosedOnlyException((Any)nameof(Permissions)))
					m_perms = value;
			}
		}

		/// <summary>
		/// Ottiene i dati dell'archivio (o fascicolo) specificato.
		/// </summary>
		/// <param name="config"></param>
		/// <param name="seriale"></param>
		/// <param name="type"></param>
		public static DbElencoRecord GetItem(EDMConfig config, String seriale, DbElencoType type = DbElencoType.Archivi)
		{
			// Any exception raised inside, including the two argument checks below, reaches the
			// catch, goes to Fault.Catch and makes the method return null, so callers must test
			// for null.
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (var elenco = new DbElenco(config, type))
				{
					// A null or blank serial is trimmed to the "" fallback, so the single length
					// test rejects both before any query runs.
					seriale = seriale.ValidTrimmedString("");
					if (seriale.Length == 0)
						throw new ArgumentException($"Il seriale {(type == DbElencoType.Archivi ? "dell'archivio" : "del fascicolo")} non è stato specificato");

					elenco.OpenRowById(seriale);
					// The open succeeded but matched no row, so an unknown serial is reported the
					// same way as a missing one.
					if (elenco.IsEmpty)
						throw new ArgumentException($"Seriale '{seriale}' non trovato");

					// The row is copied because the recordset is disposed when the using block
					// ends, and the returned record must outlive it.
					var _item = elenco.Row.Copy();
					var _remote = config.IsRemote;
					// A local configuration, or a remote one whose record is flagged as not
					// remote, takes the documents path from DbElencoPC.GetPath. Otherwise the
					// stored path is converted with ToRemote and the configuration's RemoteId.
					if (!_remote || _item.SysIsNotRemote)
					{
						var _path = DbElencoPC.GetPath(config, seriale);
						// On a local configuration an unset workstation path leaves the stored
						// SysPathDocs in place. On a remote configuration the result is assigned
						// even when unset, clearing the stored path.
						if (_path.IsSet || _remote)
							_item.SysPathDocs = _path;
					}
					else
						_item.SysPathDocs = _item.SysPathDocs.ToRemote(config.RemoteId);

					return _item;
				}
			}
			catch (Exception ex) { Fault.Catch(ex); return null; }
		}

		// Rimuove le aree senza archivi.
		internal static Boolean RemoveEmptyAree(ItemData data)
		{
			// A null node or a leaf returns false, so archive leaves are always kept. Only
			// branches (areas) can be reported as removable.
			if (data == null || !data.IsBranch)
				return false;

			var _count = data.Count;
			// A branch with no children at all counts as empty, and its parent removes it.
			if (_count == 0)
				return true;

			var _empty = true;
			// The loop runs backwards so that RemoveAt does not shift the indexes of children not
			// yet visited.
			for (var _i = _count - 1; _i >= 0; _i--)
			{
				if (RemoveEmptyAree(data[_i]))
					data.RemoveAt(_i);
				else
					_empty = false;
			}

			// Returns true only if every child was removed. Example: an area holding one empty
			// sub-area and one archive loses the sub-area, keeps the archive and returns false.
			return _empty;
		}

		/// <summary>
		/// Ottiene l'albero aree/archivi.
		/// </summary>
		/// <param name="area"></param>
		public ItemData ToTree(Guid area = default(Guid))
		{
			// A disposed instance, or one opened for dossiers, gives no tree.
			if (IsDisposed || Type != DbElencoType.Archivi)
				return null;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (var _aree = new Aree(Config))
				{
					// Areas are sorted by name before the tree is built, so sibling areas come out
					// in AREA order.
					_aree.Sort = "AREA";
					_aree.Open();

					var _tree = _aree.ToTree(area);
					// When no area is given, archives whose GuidArea matches no branch are
					// attached to the root. When an area is given, _root is null and such archives
					// are left out.
					var _root = area.IsEmpty() ? _tree : null;
					// Only the rows this instance already holds are placed, so it must be opened
					// first, and the OnOpening filters decide which archives appear.
					foreach (DbElencoRecord _item in this)
					{
						// The search covers nested branches only, so an archive is matched against
						// areas and never against other archives.
						var _node = _tree.Find(_item.GuidArea, ItemDataOptions.Branch | ItemDataOptions.Nested) ?? _root;
						if (_node != null)
							_node.Add(_item.SysSeriale, _item.Archivio);
					}

					// The return value is ignored, so the root itself is never removed; an empty
					// result is still a tree, not null.
					RemoveEmptyAree(_tree);
					return _tree;
				}
			}
			catch (Exception ex) { Fault.Catch(ex); return null; }
		}

		/// <summary>
		/// Ottiene l'albero aree/archivi dell'utente (in cache).
		/// </summary>
		/// <param name="config"></param>
		/// <param name="user"></param>
		/// <param name="area"></param>
		public static IItemData GetTree(EDMConfig config, IAuthUser user = null, Guid area = default(Guid))
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// Any exception from this check or from building the tree lands in the catch
					// and yields null.
					config.NotExistsException();
					// Without an explicit user the logged-in user is used; if nobody is logged in
					// there is no tree.
					if (user == null)
					{
						if (!config.IsLogin)
							return null;
						user = config.User;
					}

					// Each area gets its own cache entry per user. Example: area g gives the key
					// "Elenco_g", and the default Guid gives plain "Elenco".
					var _key = "Elenco";
					if (!area.IsEmpty())
						_key += $"_{area}";

					// The factory builds the tree for this cache entry. The value lives in the
					// user's cache, so it stays until that cache is cleared.
					return user.Cache.InitValue<ItemData>(_key, () =>
					{
						using (var elenco = new DbElenco(config, DbElencoType.Archivi))
						{
							// Sorting by archive name before Open means ToTree adds the archives
							// to each area in alphabetical order.
							elenco.Sort = DbElencoRecord._ARCHIVIO_;
							// User must be set before Open, because OnOpening builds the
							// permission filter from it. Without a user it would select no rows.
							elenco.User = user;
							elenco.Open();
							return elenco.ToTree(area);
						}
					});
				}
			}
			catch (Exception ex) { Fault.Catch(ex); return null; }
		}
		/// <inheritdoc cref="GetTree(EDMConfig, IAuthUser, Guid)"/>
		public static IItemData GetTree(IAuthUser user = null, Guid area = default(Guid))
		{
			// Same as the overload above, using EDMConfig.Current as the configuration.
			return GetTree(EDMConfig.Current, user, area);
		}

		/// <summary>
		/// Converte il valore (area o seriale) in <see cref="Any"/>.
		/// </summary>
		/// <param name="value"></param>
		public static Any ParseDataValue(String value)
		{
			// Invalid text becomes null here and ends as Any.Null, which FindData treats as "not
			// found".
			value = value.ValidString(null);
			if (value != null)
				return (ObjectExtensions.TryConvertByType(value, typeof(Guid), null) ?? value).ToAny(null);
			return Any.Null;
		}
		/// <summary>
		/// Cerca il nodo (area o archivio) nell'albero.
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="value"></param>
		public static IItemData FindData(IItemData tree, String value)
		{
			if (tree == null)
				return null;

			var _value = ParseDataValue(value);
			if (_value.IsNull)
				return null;

			// A Guid searches branches (areas) and a string searches leaves (archives).
			// IncludeSelf lets the node passed as the tree match too.
			var _options = ItemDataOptions.Nested | ItemDataOptions.IncludeSelf | (_value.IsGuid ? ItemDataOptions.Branch : ItemDataOptions.Leaf);
			return tree.Find(_value, _options);
		}

		public static Image CustomIcon(ItemIconType type, Boolean large)
		{
			// Only leaf nodes (archives) get a custom image; every other node type gets null.
			if (type != ItemIconType.Leaf)
				return null;

			// large selects the PNGx24 resource, otherwise the PNGx16 one.
			return large
				? Quamezo.PNGx24.folder_cabinet_black
				: Quamezo.PNGx16.folder_cabinet_black;
		}

		protected override void OnOpening(TaskControl tc)
		{
			// No filters are added when IsOpenRow is set, so the single-row open in GetItem is not
			// limited by user permissions or by the dossier flag.
			if (!IsOpenRow)
			{
				var _dossier = Type == DbElencoType.Fascicoli;
				// The permission filter applies only to archive lists, and not when UserLess is
				// set.
				if (!_dossier && !UserLess)
				{
					var _user = User;
					// With a user, their DbElencoFilter is ANDed with any existing filter. Without
					// a user the whole filter is replaced by QueryCondition.ForNoRows.
					m_filter = _user != null
						? QueryExpression.Concat(_user.DbElencoFilter(m_perms), m_filter, QueryJunction.And)
						: (String)QueryCondition.ForNoRows;
				}

				// The dossier condition is always ANDed in: SYS_DOSSIER must equal true for
				// Fascicoli and false for Archivi, so one instance never mixes the two.
				m_filter = QueryExpression.Concat(
					(String)new QueryCondition(null).SetColumn(DbElencoRecord._SYS_DOSSIER_, QueryOperator.Equal, (Any)_dossier, default(Any), null),
					m_filter,
					QueryJunction.And);
			}

			// The base call comes last so that it sees the finished m_filter.
			base.OnOpening(tc);
		}

		protected override void OnOpen(TaskControl tc)
		{
			if (HasLayout)
			{
				// The layout is rebuilt on each open: only ARCHIVIO (matched case-insensitively)
				// stays visible and fills the width, and every other column is hidden.
				Layout.Clear();
				foreach (DataColumn _col in Columns)
				{
					if (!_col.ColumnName.EqualsNoCase(DbElencoRecord._ARCHIVIO_))
						Layout[_col].IsVisible = false;
					else
						Layout[_col].WidthType = ColumnLayoutWidthType.Fill;
				}
			}

			base.OnOpen(tc);
		}

		protected override void OnLog(DbElencoRecord record, DataRowState state)
		{
			// Builds the log text from the record's archive name, paired with the operation chosen
			// below.
			void _Log(AlbenixLogOperation _operation, String _action)
			{
				Config.Log(_operation, $"{_action} archivio '{record.Archivio}'");
			}

			// Only added, modified and deleted rows are logged; any other row state writes
			// nothing.
			switch (state)
			{
				case DataRowState.Added:
					_Log(AlbenixLogOperation.Create, "Creato");
					return;
				case DataRowState.Modified:
					_Log(AlbenixLogOperation.Update, "Modificato");
					return;
				case DataRowState.Deleted:
					_Log(AlbenixLogOperation.Delete, "Eliminato");
					return;
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			// Users are invalidated only after the base update has finished.
			Config.InvalidateUsers();
		}
	}

	//--------------------------------------------------------------------------------------------------------------------------------------------

	/// <summary>
	/// EDM <see cref="DbElenco"/> <see cref="DataRow"/>.
	/// </summary>
	public sealed class DbElencoRecord : EDMRecord<DbElenco, DbElencoRecord>
	{
		/// <summary>
		/// These constants are the column names passed to GetValue and SetValue; each must match
		/// the table column exactly.
		/// </summary>
		public const String _SYS_SERIALE_ = "SYS_SERIALE";
		public const String _GUID_Area_ = "GUID_Area";
		public const String _ID_AREA_ = "ID_AREA";
		public const String _ID_CLASSE_ = "ID_CLASSE";
		public const String _ID_UTENTE_ = "ID_UTENTE";
		public const String _CREAZIONE_ = "CREAZIONE";
		public const String _ARCHIVIO_ = "ARCHIVIO";
		public const String _SYS_DOSSIER_ = "SYS_DOSSIER";
		public const String _SYS_AUTOUPD_ = "SYS_AUTOUPD";
		public const String _SYS_VERSIONE_ = "SYS_VERSIONE";
		public const String _SYS_PATH_DOCS_ = "SYS_PATH_DOCS";
		public const String _SYS_READONLY_ = "SYS_READONLY";
		public const String _SYS_LOCKED_ = "SYS_LOCKED";
		public const String _SYS_LOCKED_NOTE_ = "SYS_LOCKED_NOTE";
		public const String _SYS_PROPERTY_ = "SYS_PROPERTY";
		public const String _SYS_AIPA_RESTRICT_ = "SYS_AIPA_RESTRICT";
		public const String _SYS_AIPA_USER_ID_ = "SYS_AIPA_USER_ID";
		public const String _SYS_AIPA_GUID_USER_ = "SYS_AIPA_GUID_USER";
		public const String _SYS_AIPA_SIGN_ALL_FILES_ = "SYS_AIPA_SIGN_ALL_FILES";
		public const String _SYS_AIPA_FILES_OK_ = "SYS_AIPA_FILES_OK";
		public const String _SYS_AIPA_FILES_KO_ = "SYS_AIPA_FILES_KO";
		public const String _SYS_AIPA_LOCATION_ = "SYS_AIPA_LOCATION";
		public const String _SYS_INDEX_DESCR_ = "SYS_INDEX_DESCR";
		public const String _SYS_DB_SECRET_ = "SYS_DB_SECRET";
		public const String _SYS_USER_SECRET_ = "SYS_USER_SECRET";
		public const String _SYS_AUTONOTIFY_SECRET_ = "SYS_AUTONOTIFY_SECRET";
		public const String _SYS_QUERY_ = "SYS_QUERY";
		public const String _SYS_FIRMA_CONT_ = "SYS_FIRMA_CONT";
		public const String _SYS_FILTRO_INT_ = "SYS_FILTRO_INT";
		public const String _MAIL_DA_ = "MAIL_DA";
		public const String _MAIL_DA_ADDR_ = "MAIL_DA_ADDR";
		public const String _MAIL_A_ = "MAIL_A";
		public const String _MAIL_A_ADDR_ = "MAIL_A_ADDR";
		public const String _MAIL_OGGETTO_ = "MAIL_OGGETTO";
		public const String _MAIL_DATA_ = "MAIL_DATA";
		public const String _MAIL_CC_ = "MAIL_CC";
		public const String _MAIL_PROTO_DATA_ = "MAIL_PROTO_DATA";
		public const String _MAIL_RIFERIMENTO_ = "MAIL_RIFERIMENTO";
		public const String _MAIL_I_R_ = "MAIL_I_R";
		public const String _SYS_WEB_ = "SYS_WEB";
		public const String _ANNUALE_ = "ANNUALE";
		public const String _ANNO_ = "ANNO";
		public const String _PIVA_ = "PIVA";
		public const String _CODFIS_ = "CODFIS";
		public const String _TIPO_ARCH_ = "TIPO_ARCH";
		public const String _SEZIONALE_ = "SEZIONALE";
		public const String _SYS_REGISTRO_ = "SYS_REGISTRO";
		public const String _SYS_RESPCONS_ = "SYS_RESPCONS";
		public const String _SYS_CODLUOGO_ = "SYS_CODLUOGO";
		public const String _SYS_INTTRASM_ = "SYS_INTTRASM";
		public const String _SYS_IMPEGNONUM_ = "SYS_IMPEGNONUM";
		public const String _SYS_IMPEGNODATA_ = "SYS_IMPEGNODATA";
		public const String _SYS_IMPSOGGETTOOBBL_ = "SYS_IMPSOGGETTOOBBL";
		public const String _FLAG_RESPLOOKUP_ = "FLAG_RESPLOOKUP";
		public const String _PROTOCOLLO_ = "PROTOCOLLO";
		public const String _ANNO_SUCC_ = "ANNO_SUCC";
		public const String _SERIALE_SUCC_ = "SERIALE_SUCC";
		public const String _FLAG_CAPTIDOC_ = "FLAG_CAPTIDOC";
		public const String _ID_CAPTIDOC_ = "ID_CAPTIDOC";
		public const String _SYS_OID_ = "SYS_OID";
		public const String _SYS_ISNOTREMOTE_ = "SYS_ISNOTREMOTE";
		public const String _SYS_AUTOPROTO_GROUP_ = "SYS_AUTOPROTO_GROUP";

		//

		public String SysSeriale
		{
			get { return (String)GetValue(_SYS_SERIALE_); }
			set { SetValue(_SYS_SERIALE_, value); }
		}
		/// <summary>
		/// ToTree uses this value to choose the area branch the archive hangs under.
		/// </summary>
		public Guid GuidArea
		{
			get { return (Guid)GetValue(_GUID_Area_); }
			set { SetValue(_GUID_Area_, value); }
		}
		public Int32 IdClasse
		{
			get { return (Int32)GetValue(_ID_CLASSE_); }
			set { SetValue(_ID_CLASSE_, value); }
		}
		public Int32 IdUtente
		{
			get { return (Int32)GetValue(_ID_UTENTE_); }
			set { SetValue(_ID_UTENTE_, value); }
		}
		public DateTime Creazione
		{
			get { return (DateTime)GetValue(_CREAZIONE_); }
			set { SetValue(_CREAZIONE_, value); }
		}
		/// <summary>
		/// Used as the tree node text, in the log messages and as the only visible layout column.
		/// </summary>
		public String Archivio
		{
			get { return (String)GetValue(_ARCHIVIO_); }
			set { SetValue(_ARCHIVIO_, value); }
		}
		/// <summary>
		/// OnOpening filters on this column to keep archives and dossiers apart.
		/// </summary>
		public Boolean SysDossier
		{
			get { return (Boolean)GetValue(_SYS_DOSSIER_); }
			set { SetValue(_SYS_DOSSIER_, value); }
		}
		public Boolean SysAutoUpd
		{
			get { return (Boolean)GetValue(_SYS_AUTOUPD_); }
			set { SetValue(_SYS_AUTOUPD_, value); }
		}
		public Int32 SysVersione
		{
			get { return (Int32)GetValue(_SYS_VERSIONE_); }
			set { SetValue(_SYS_VERSIONE_, value); }
		}
		/// <summary>
		/// GetItem may replace this value with a workstation path or a remote path before returning
		/// the record.
		/// </summary>
		public PathItem SysPathDocs
		{
			get { return (PathItem)GetValue(_SYS_PATH_DOCS_); }
			set { SetValue(_SYS_PATH_DOCS_, value); }
		}
		public Boolean SysReadonly
		{
			get { return (Boolean)GetValue(_SYS_READONLY_); }
			set { SetValue(_SYS_READONLY_, value); }
		}
		public Boolean SysLocked
		{
			get { return (Boolean)GetValue(_SYS_LOCKED_); }
			set { SetValue(_SYS_LOCKED_, value); }
		}
		public String SysLockedNote
		{
			get { return (String)GetValue(_SYS_LOCKED_NOTE_); }
			set { SetValue(_SYS_LOCKED_NOTE_, value); }
		}
		public String SysProperty
		{
			get { return (String)GetValue(_SYS_PROPERTY_); }
			set { SetValue(_SYS_PROPERTY_, value); }
		}
		public Boolean SysAipaRestrict
		{
			get { return (Boolean)GetValue(_SYS_AIPA_RESTRICT_); }
			set { SetValue(_SYS_AIPA_RESTRICT_, value); }
		}
		public Int32 SysAipaUserId
		{
			get { return (Int32)GetValue(_SYS_AIPA_USER_ID_); }
			set { SetValue(_SYS_AIPA_USER_ID_, value); }
		}
		public Guid SysAipaGUIDUser
		{
			get { return (Guid)GetValue(_SYS_AIPA_GUID_USER_); }
			set { SetValue(_SYS_AIPA_GUID_USER_, value); }
		}
		public Boolean SysAipaSignAllFiles
		{
			get { return (Boolean)GetValue(_SYS_AIPA_SIGN_ALL_FILES_); }
			set { SetValue(_SYS_AIPA_SIGN_ALL_FILES_, value); }
		}
		public String SysAipaFilesOk
		{
			get { return (String)GetValue(_SYS_AIPA_FILES_OK_); }
			set { SetValue(_SYS_AIPA_FILES_OK_, value); }
		}
		public String SysAipaFilesKo
		{
			get { return (String)GetValue(_SYS_AIPA_FILES_KO_); }
			set { SetValue(_SYS_AIPA_FILES_KO_, value); }
		}
		public Int32 SysAipaLocation
		{
			get { return (Int32)GetValue(_SYS_AIPA_LOCATION_); }
			set { SetValue(_SYS_AIPA_LOCATION_, value); }
		}
		public String SysIndexDescr
		{
			get { return (String)GetValue(_SYS_INDEX_DESCR_); }
			set { SetValue(_SYS_INDEX_DESCR_, value); }
		}
		public Boolean SysDbSecret
		{
			get { return (Boolean)GetValue(_SYS_DB_SECRET_); }
			set { SetValue(_SYS_DB_SECRET_, value); }
		}
		public Boolean SysUserSecret
		{
			get { return (Boolean)GetValue(_SYS_USER_SECRET_); }
			set { SetValue(_SYS_USER_SECRET_, value); }
		}
		public Boolean SysAutonotifySecret
		{
			get { return (Boolean)GetValue(_SYS_AUTONOTIFY_SECRET_); }
			set { SetValue(_SYS_AUTONOTIFY_SECRET_, value); }
		}
		public Boolean SysQuery
		{
			get { return (Boolean)GetValue(_SYS_QUERY_); }
			set { SetValue(_SYS_QUERY_, value); }
		}
		public Boolean SysFirmaCont
		{
			get { return (Boolean)GetValue(_SYS_FIRMA_CONT_); }
			set { SetValue(_SYS_FIRMA_CONT_, value); }
		}
		public Boolean SysFiltroInt
		{
			get { return (Boolean)GetValue(_SYS_FILTRO_INT_); }
			set { SetValue(_SYS_FILTRO_INT_, value); }
		}
		public String MailDa
		{
			get { return (String)GetValue(_MAIL_DA_); }
			set { SetValue(_MAIL_DA_, value); }
		}
		public String MailDaAddr
		{
			get { return (String)GetValue(_MAIL_DA_ADDR_); }
			set { SetValue(_MAIL_DA_ADDR_, value); }
		}
		public String MailA
		{
			get { return (String)GetValue(_MAIL_A_); }
			set { SetValue(_MAIL_A_, value); }
		}
		public String MailAAddr
		{
			get { return (String)GetValue(_MAIL_A_ADDR_); }
			set { SetValue(_MAIL_A_ADDR_, value); }
		}
		public String MailOggetto
		{
			get { return (String)GetValue(_MAIL_OGGETTO_); }
			set { SetValue(_MAIL_OGGETTO_, value); }
		}
		public String MailData
		{
			get { return (String)GetValue(_MAIL_DATA_); }
			set { SetValue(_MAIL_DATA_, value); }
		}
		public String MailCC
		{
			get { return (String)GetValue(_MAIL_CC_); }
			set { SetValue(_MAIL_CC_, value); }
		}
		public String MailProtoData
		{
			get { return (String)GetValue(_MAIL_PROTO_DATA_); }
			set { SetValue(_MAIL_PROTO_DATA_, value); }
		}
		public String MailRiferimento
		{
			get { return (String)GetValue(_MAIL_RIFERIMENTO_); }
			set { SetValue(_MAIL_RIFERIMENTO_, value); }
		}
		public String MailIR
		{
			get { return (String)GetValue(_MAIL_I_R_); }
			set { SetValue(_MAIL_I_R_, value); }
		}
		public Boolean SysWeb
		{
			get { return (Boolean)GetValue(_SYS_WEB_); }
			set { SetValue(_SYS_WEB_, value); }
		}
		public Boolean Annuale
		{
			get { return (Boolean)GetValue(_ANNUALE_); }
			set { SetValue(_ANNUALE_, value); }
		}
		public Int16 Anno
		{
			get { return (Int16)GetValue(_ANNO_); }
			set { SetValue(_ANNO_, value); }
		}
		public String PIVA
		{
			get { return (String)GetValue(_PIVA_); }
			set { SetValue(_PIVA_, value); }
		}
		public String CodFis
		{
			get { return (String)GetValue(_CODFIS_); }
			set { SetValue(_CODFIS_, value); }
		}
		public Int32 TipoArch
		{
			get { return (Int32)GetValue(_TIPO_ARCH_); }
			set { SetValue(_TIPO_ARCH_, value); }
		}
		public Int32 Sezionale
		{
			get { return (Int32)GetValue(_SEZIONALE_); }
			set { SetValue(_SEZIONALE_, value); }
		}
		public Int32 SysRegistro
		{
			get { return (Int32)GetValue(_SYS_REGISTRO_); }
			set { SetValue(_SYS_REGISTRO_, value); }
		}
		public Int32 SysRespCons
		{
			get { return (Int32)GetValue(_SYS_RESPCONS_); }
			set { SetValue(_SYS_RESPCONS_, value); }
		}
		public Int32 SysCodLuogo
		{
			get { return (Int32)GetValue(_SYS_CODLUOGO_); }
			set { SetValue(_SYS_CODLUOGO_, value); }
		}
		public Int32 SysIntTrasm
		{
			get { return (Int32)GetValue(_SYS_INTTRASM_); }
			set { SetValue(_SYS_INTTRASM_, value); }
		}
		public Int32 SysImpegnoNum
		{
			get { return (Int32)GetValue(_SYS_IMPEGNONUM_); }
			set { SetValue(_SYS_IMPEGNONUM_, value); }
		}
		public DateTime SysImpegnoData
		{
			get { return (DateTime)GetValue(_SYS_IMPEGNODATA_); }
			set { SetValue(_SYS_IMPEGNODATA_, value); }
		}
		public Int32 SysImpSoggettoObbl
		{
			get { return (Int32)GetValue(_SYS_IMPSOGGETTOOBBL_); }
			set { SetValue(_SYS_IMPSOGGETTOOBBL_, value); }
		}
		public Boolean FlagRespLookup
		{
			get { return (Boolean)GetValue(_FLAG_RESPLOOKUP_); }
			set { SetValue(_FLAG_RESPLOOKUP_, value); }
		}
		public Boolean Protocollo
		{
			get { return (Boolean)GetValue(_PROTOCOLLO_); }
			set { SetValue(_PROTOCOLLO_, value); }
		}
		public Int16 AnnoSucc
		{
			get { return (Int16)GetValue(_ANNO_SUCC_); }
			set { SetValue(_ANNO_SUCC_, value); }
		}
		public String SerialeSucc
		{
			get { return (String)GetValue(_SERIALE_SUCC_); }
			set { SetValue(_SERIALE_SUCC_, value); }
		}
		public Boolean FlagCaptidoc
		{
			get { return (Boolean)GetValue(_FLAG_CAPTIDOC_); }
			set { SetValue(_FLAG_CAPTIDOC_, value); }
		}
		public String IdCaptidoc
		{
			get { return (String)GetValue(_ID_CAPTIDOC_); }
			set { SetValue(_ID_CAPTIDOC_, value); }
		}
		public String SysOid
		{
			get { return (String)GetValue(_SYS_OID_); }
			set { SetValue(_SYS_OID_, value); }
		}
		/// <summary>
		/// GetItem reads this: when set, a remote configuration still uses the DbElencoPC path.
		/// </summary>
		public Boolean SysIsNotRemote
		{
			get { return (Boolean)GetValue(_SYS_ISNOTREMOTE_); }
			set { SetValue(_SYS_ISNOTREMOTE_, value); }
		}
		public String SysAutoprotoGroup
		{
			get { return (String)GetValue(_SYS_AUTOPROTO_GROUP_); }
			set { SetValue(_SYS_AUTOPROTO_GROUP_, value); }
		}
	}
}
