using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.OS;
using ValroVex.Threading;
using SmartAssembly.Attributes;

namespace ValroVex
{
	/// <summary>
	/// Base classe per i temi
	/// </summary>
	[Serializable, Smart, ObfuscationByInheritance]
	public sealed class ThemeBase :
		NamedItem,
		IXmlSerializable
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		public ThemeBase( ) :
			base( "" )
		{
			// These defaults stay in effect for any colour element missing from a loaded file,
			// because ReadXml assigns only the elements it reads.
			Header     = Color.FromArgb( 166, 199,  20 );
			HeaderText = Color.White;
			Required   = Color.FromArgb( 204,   7,  30 );
			Invalid    = Color.FromArgb( 234, 188, 100 );
			Information = Color.FromArgb( 129, 174, 55 );
			Warning = Color.FromArgb( 255, 128, 0 );
			Error = Color.FromArgb( 204, 7, 30 );
		}

		/// <summary>
		/// Identificatore del tema
		/// </summary>
		public string Identifier { get { return Name.ToIdentifier( ); } }

		/// <summary>
		/// Colori
		/// </summary>
		public Color Header { get; set; }
		public Color HeaderText { get; set; }
		public Color Required { get; set; }
		public Color Invalid { get; set; }
		public Color Information { get; set; }
		public Color Warning { get; set; }
		public Color Error { get; set; }

		/// <summary>
		/// Immette i dati relativi al tema permesso
		/// </summary>
		/// <param name="allowed">Tema permesso</param>
		/// <returns>Oggetto corrente</returns>
		public ThemeBase Allow( ThemeBaseAllowed allowed )
		{
			// A null argument or a null interface name leaves the allowed list untouched and still
			// returns this for chaining.
			if(allowed?.InterfaceName == null) return this;
			// Entries are keyed by the identifier form of the interface name, so a later entry
			// whose name maps to the same identifier replaces the earlier one.
			var name = allowed.InterfaceName.ToIdentifier( );
			// An empty selection list withdraws the interface, so its entry is removed rather than
			// kept with no selections.
			if(allowed.SelectionsNames.Length == 0)
				m_allowed.Remove( name );
			else
				m_allowed[name] = allowed;
			return this;
		}

		/// <summary>
		/// Immette i dati relativi al tema permesso
		/// </summary>
		/// <param name="interfaceName">Interfaccia</param>
		/// <param name="selectionsNames">Selezioni</param>
		/// <returns>Oggetto corrente</returns>
		public ThemeBase Allow( string interfaceName, params string[] selectionsNames )
		{
			return Allow( new ThemeBaseAllowed( interfaceName, selectionsNames ) );
		}

		/// <summary>
		/// Elenco delle interfacce e delle selezioni permesse
		/// </summary>
		public ThemeBaseAllowed[] Allowed
		{
			// Sorted case-insensitively by interface name on every read, so WriteXml emits Allowed
			// elements in the same order whatever the insertion order was.
			get { return m_allowed.Values.ToSortedArray( ( _a, _b ) => _a.InterfaceName.CompareNoCaseTo( _b.InterfaceName ) ); }
		}

		/// <summary>
		/// Array delle interfacce consentite
		/// </summary>
		public ThemeInterface[] GetAllowedInterfaces( )
		{
			var list = new List<ThemeInterface>( );
			foreach(var it in Allowed)
			{
				// Names with no matching interface in ThemeManager.Interfaces are skipped, so the
				// result can be shorter than Allowed.
				var item = ThemeManager.Interfaces[it.InterfaceName];
				if(item.Is( ))
					list.Add( item );
			}
			return list.ToArray( );
		}

		/// <summary>
		/// Array delle selezioni consentite per l'interfaccia specificata
		/// </summary>
		public ThemeSelection[] GetAllowedSelections( string interfaceName )
		{
			// A null or blank name yields an empty array rather than an exception.
			interfaceName = interfaceName.ValidTrimmedString( null );
			if(interfaceName == null) return new ThemeSelection[0];
			ThemeBaseAllowed allowed;
			// Looked up with the same identifier key that Allow stores under, so any spelling
			// mapping to that identifier finds the entry.
			if(!m_allowed.TryGetValue( interfaceName.ToIdentifier( ), out allowed )) return new ThemeSelection[0];
			var list = new List<ThemeSelection>( );
			foreach(var it in allowed.SelectionsNames)
			{
				// Selection names unknown to ThemeManager.Selections are left out without error.
				var item = ThemeManager.Selections[it];
				if(item.Is( ))
				{
					list.Add( item );
				}
			}
			return list.ToArray( );
		}

		#region Attributi privati
		private readonly Dictionary<string, ThemeBaseAllowed> m_allowed
			= new Dictionary<string, ThemeBaseAllowed>( );
		#endregion
		#region Membri di IXmlSerializable
		XmlSchema IXmlSerializable.GetSchema( )
		{
			return null;
		}

		void IXmlSerializable.ReadXml( XmlReader reader )
		{
			using(var nr = new XmlElementNodeReader( reader ))
			{
				while(nr.NextElement( ))
				{
					nr.ReadElement( _Header, _v => { Header = (Color)_v; } );
					nr.ReadElement( _HeaderText, _v => { HeaderText = (Color)_v; } );
					nr.ReadElement( _Required, _v => { Required = (Color)_v; } );
					nr.ReadElement( _Invalid, _v => { Invalid = (Color)_v; } );
					nr.ReadElement( _Information, _v => { Information = (Color)_v; } );
					nr.ReadElement( _Warning, _v => { Warning = (Color)_v; } );
					nr.ReadElement( _Error, _v => { Error = (Color)_v; } );
					// Each Allowed element goes through Allow, so a repeated interface replaces
					// the earlier entry and one with no selections is discarded.
					nr.DeserializeElement<ThemeBaseAllowed>( _Allowed, _e => { Allow( _e ); } );
				}
			}
		}

		void IXmlSerializable.WriteXml( XmlWriter writer )
		{
			// Element names must match the ones ReadXml looks for; renaming a constant changes the
			// file format, and files written with the old name no longer set that value.
			writer.WriteElement( _Header, Header );
			writer.WriteElement( _HeaderText, HeaderText );
			writer.WriteElement( _Required, Required );
			writer.WriteElement( _Invalid, Invalid );
			writer.WriteElement( _Information, Information );
			writer.WriteElement( _Warning, Warning );
			writer.WriteElement( _Error, Error );
			foreach(var it in Allowed) writer.SerializeElement( _Allowed, it );
		}

		private const string _Header = "Header";
		private const string _HeaderText = "HeaderText";
		private const string _Required = "Required";
		private const string _Invalid = "Invalid";
		private const string _Information = "Information";
		private const string _Warning = "Warning";
		private const string _Error = "Error";
		private const string _Allowed = "Allowed";

		#endregion

		/// <summary>
		/// An explicit name overrides the stored one; null is returned when loading fails.
		/// </summary>
		public static ThemeBase Load( PathItem file, string name = null )
		{
			return ThemeManager.LoadItem<ThemeBase>( file, name );
		}

		public bool Save( PathItem directory, string name = null )
		{
			return ThemeManager.SaveItem<ThemeBase>( this, directory, name );
		}
	}

	[Serializable, Smart, ObfuscationByInheritance]
	public sealed class ThemeSelection :
		NamedItem,
		IXmlSerializable
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		public ThemeSelection( ) :
			base( "" )
		{
			Normal   = Color.FromArgb( 152, 173,  43 );
			Selected = Color.FromArgb( 202, 213, 112 );
			Active   = Color.FromArgb( 228, 237, 175 );
			Special  = Color.FromArgb( 103, 122,  35 );
		}

		/// <summary>
		/// Identificatore del tema
		/// </summary>
		public string Identifier { get { return Name.ToIdentifier( ); } }

		/// <summary>
		/// Colori
		/// </summary>
		public Color Normal { get; set; }
		public Color Selected { get; set; }
		public Color Active { get; set; }
		public Color Special { get; set; }

		#region Membri di IXmlSerializable
		XmlSchema IXmlSerializable.GetSchema( )
		{
			return null;
		}

		void IXmlSerializable.ReadXml( XmlReader reader )
		{
			using(var nr = new XmlElementNodeReader( reader ))
			{
				while(nr.NextElement( ))
				{
					nr.ReadElement( _Normal, _v => { Normal = (Color)_v; } );
					nr.ReadElement( _Selected, _v => { Selected = (Color)_v; } );
					nr.ReadElement( _Active, _v => { Active = (Color)_v; } );
					nr.ReadElement( _Special, _v => { Special = (Color)_v; } );
				}
			}
		}

		void IXmlSerializable.WriteXml( XmlWriter writer )
		{
			writer.WriteElement( _Normal, Normal );
			writer.WriteElement( _Selected, Selected );
			writer.WriteElement( _Active, Active );
			writer.WriteElement( _Special, Special );
		}

		private const string _Normal = "Normal";
		private const string _Selected = "Selected";
		private const string _Active = "Active";
		private const string _Special = "Special";
		#endregion

		public static ThemeSelection Load( PathItem file, string name = null )
		{
			return ThemeManager.LoadItem<ThemeSelection>( file, name );
		}

		public bool Save( PathItem directory, string name = null )
		{
			return ThemeManager.SaveItem<ThemeSelection>( this, directory, name );
		}
	}

	[Serializable, Smart, ObfuscationByInheritance]
	public sealed class ThemeInterface :
		NamedItem,
		IXmlSerializable
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		public ThemeInterface( ) :
			base( "" )
		{
			// BaseColor is the only stored colour; To derives lighter shades from it.
			BaseColor = Color.FromArgb( 65, 67, 70 );
		}

		/// <summary>
		/// Identificatore del tema
		/// </summary>
		public string Identifier
		{
			get { return Name.ToIdentifier( ); }
		}

		/// <summary>
		/// Colori
		/// </summary>
		public Color BaseColor { get; set; }

		/// <summary>
		/// Colore differente da quello base ma simile che va da 0 a 200
		/// </summary>
		public Color To( int percent )
		{
			// percent goes straight to BlendWith with white as the other colour; no range check is
			// made here.
			return BaseColor.BlendWith( Color.White, percent );
		}

		#region Membri di IXmlSerializable
		XmlSchema IXmlSerializable.GetSchema( )
		{
			return null;
		}

		void IXmlSerializable.ReadXml( XmlReader reader )
		{
			using(var nr = new XmlElementNodeReader( reader ))
			{
				while(nr.NextElement( ))
				{
					nr.ReadElement( _BaseColor, _v => { BaseColor = (Color)_v; } );
				}
			}
		}

		void IXmlSerializable.WriteXml( XmlWriter writer )
		{
			writer.WriteElement( _BaseColor, BaseColor );
		}

		private const string _BaseColor = "BaseColor";
		#endregion

		public static ThemeInterface Load( PathItem file, string name = null )
		{
			return ThemeManager.LoadItem<ThemeInterface>( file, name );
		}

		public bool Save( PathItem directory, string name = null )
		{
			return ThemeManager.SaveItem<ThemeInterface>( this, directory, name );
		}
	}


	/// <summary>
	/// Gestore dei temi
	/// </summary>
	static class ThemeManager
	{
		#region Proprietà statiche
		/// <summary>
		/// Elenco basi disponibili
		/// </summary>
		public static NamedCollection<ThemeBase> Bases { get; private set; }
		/// <summary>
		/// Elenco interfacce disponibili
		/// </summary>
		public static NamedCollection<ThemeInterface> Interfaces { get; private set; }
		/// <summary>
		/// Elenco selezioni disponibili
		/// </summary>
		public static NamedCollection<ThemeSelection> Selections { get; private set; }
		/// <summary>
		/// Elenco temi disponibili
		/// </summary>
		public static IEnumerable<Theme> Enumerator { get { return new ThemesEnumerator( ); } }
		/// <summary>
		/// Nome predefinito del tema
		/// </summary>
		public static string DefaultThemeName { get { return s_defaultThemeName; } set { s_defaultThemeName = value.ValidTrimmedString( ); } }
		#endregion
		#region Eventi statici
		/// <summary>
		/// Evento che viene generato quando il tema cambia
		/// </summary>
		public static event EventHandler ThemeChanged;
		/// <summary>
		/// Evento che viene generato al termine del refresh dei controlli
		/// </summary>
		internal static event EventHandler UIThemeChanged;
		#endregion
		#region Metodi statici
		/// <summary>
		/// Costruttore statico
		/// </summary>
		static ThemeManager( )
		{
			Bases = new NamedCollection<ThemeBase>( );
			Interfaces = new NamedCollection<ThemeInterface>( );
			Selections = new NamedCollection<ThemeSelection>( );
		}

		/// <summary>
		/// Aggiorna la GUI in accordo con il tema in esecuzione
		/// </summary>
		public static void RefreshUI( )
		{
			// Raised only when the application thread has a UI, so setting the theme without a UI
			// touches no controls.
			if(AppThread.HasUI) Fault.Try( UIThemeChanged );
		}

		/// <summary>
		/// Tema in esecuzione
		/// </summary>
		public static Theme Theme
		{
			get
			{
				// Read from session data under s_current; when nothing is set there, a new Theme
				// is built from DefaultThemeName on every read.
				var value = AppSession.Data[s_current].To<Theme>( );
				return value.IsSet ? value : new Theme( DefaultThemeName );
			}
			set
			{
				// An equal value skips the store and both notifications. Otherwise the value is
				// stored before ThemeChanged and the UI refresh, so handlers already read the new
				// theme.
				if(value == Theme) return;
				AppSession.Data[s_current] = value;
				Fault.Try( ThemeChanged );
				RefreshUI( );
			}
		}

		/// <summary>
		/// Nome del tema in esecuzione
		/// </summary>
		public static string ThemeName { get { return Theme.Name; } set { Theme = new Theme( value ); } }

		/// <summary>
		/// Carica il tema
		/// </summary>
		/// <param name="file">File da cui effettuare il caricamento</param>
		/// <param name="name">Nome</param>
		/// <typeparam name="T">Tipo di tema da caricare</typeparam>
		internal static T LoadItem<T>( PathItem file, string name = null ) where T : NamedItem
		{
			// Non generare eccezioni, altrimenti il designer si pianta (principalmente le ImageList)
			try
			{
				using(Fault.ActionThrow( ))
				using(var fs = new FileStream( file, FileMode.Open, FileAccess.Read ))
				{
					var item = fs.Deserialize<T>( );
					// A non-blank name wins; otherwise the name falls back to file.Name( false ).
					item.Name = name.ValidTrimmedString( file.Name( false ) );
					return item;
				}
			}
			catch(Exception e)
			{
				// Any failure, such as a missing file or invalid XML, is reported through Catch
				// and turned into a null result.
				e.Catch( );
				return null;
			}
		}

		/// <summary>
		/// Carica gli elementi
		/// </summary>
		/// <param name="items">Elenco degli elementi</param>
		/// <param name="directory">Directory</param>
		/// <typeparam name="T">Tipo degli elementi</typeparam>
		private static void LoadItems<T>( NamedCollection<T> items, PathItem directory ) where T : NamedItem
		{
			// The collection is emptied first, so a folder with no .xml files leaves it empty.
			items.Clear( );
			foreach(var file in directory.Search( "*.xml", PathKinds.Files ))
			{
				var item = LoadItem<T>( file );
				if(item != null)
					items.Add( item );
			}
		}

		/// <summary>
		/// Carica i temi dalla directory specificata
		/// </summary>
		/// <param name="directory">Directory in cui effettuare il caricamento</param>
		/// <returns>True se l'operazione ha avuto esito positivo</returns>
		public static bool Load( PathItem directory )
		{
			// Non generare eccezioni, altrimenti il designer si pianta (principalmente le ImageList)
			try
			{
				using(Fault.ActionThrow( ))
				{
					// Each kind lives in its own subfolder, using the same names Save writes to.
					// If a later step throws, collections already reloaded keep their new contents
					// and the method returns false.
					LoadItems<ThemeBase>( Bases, directory.Append( s_bases ) );
					LoadItems<ThemeInterface>( Interfaces, directory.Append( s_interfaces ) );
					LoadItems<ThemeSelection>( Selections, directory.Append( s_selections ) );
					return true;
				}
			}
			catch(Exception e)
			{
				e.Catch( );
				return false;
			}
		}

		/// <summary>
		/// Salva un elemento del tema
		/// </summary>
		/// <param name="item">Elemento del tem</param>
		/// <param name="directory">Directory</param>
		/// <param name="name">Nome dell'elemento</param>
		/// <typeparam name="T">Tipo di elemento</typeparam>
		internal static bool SaveItem<T>( T item, PathItem directory, string name = null ) where T : NamedItem
		{
			// A null item returns false without raising anything.
			if(item.IsNull( )) return false;
			try
			{
				// Falls back to the item's own Name; an empty result is rejected by the throw
				// below and reported as false.
				name = name.ValidTrimmedString( item.Name );
				if(name.Length == 0)
					throw new ArgumentException( "Nome dell'elemento non specificato" );
				using(Fault.ActionThrow( ))
				{
					var file = directory.Append( name );
					// The xml extension is always applied, and FileMode.Create replaces an
					// existing file of the same name.
					using(var stream = new FileStream( file.NewExtension( "xml" ), FileMode.Create ))
						return stream.Serialize( item, null );
				}
			}
			catch(Exception e)
			{
				e.Catch( directory );
				return false;
			}
		}

		/// <summary>
		/// Salva l'elenco degli elementi
		/// </summary>
		/// <param name="items">Elenco degli elementi</param>
		/// <param name="directory">Directory destinazione</param>
		/// <typeparam name="T">Tipo elementi dell'elenco</typeparam>
		private static void SaveItems<T>( NamedCollection<T> items, PathItem directory ) where T : NamedItem
		{
			// The folder is created before any file is opened. A failing item makes only its own
			// SaveItem return false, and the loop goes on.
			directory.CreateDirectory( );
			foreach(var item in items)
				SaveItem( item, directory );
		}

		/// <summary>
		/// Salva il tema
		/// </summary>
		/// <param name="directory">Directory destinazione</param>
		/// <returns>True se l'operazione ha successo</returns>
		public static bool Save( PathItem directory )
		{
			try
			{
				using(Fault.ActionThrow( ))
				{
					// SaveItems ignores the SaveItem results, so true here means no exception
					// escaped, not that every file was written.
					SaveItems<ThemeBase>( Bases, directory.Append( s_bases ) );
					SaveItems<ThemeInterface>( Interfaces, directory.Append( s_interfaces ) );
					SaveItems<ThemeSelection>( Selections, directory.Append( s_selections ) );
					return true;
				}
			}
			catch(Exception e)
			{
				e.Catch( );
				return false;
			}
		}

		/// <summary>
		/// Applica i temi a tutti i file compresi nella directory template e nei file indicati
		/// </summary>
		/// <param name="themes">Elenco dei temi da utilizzare</param>
		/// <param name="templatesDirectory">Directory template</param>
		/// <param name="templates">Elenco dei template. Se non specificato viene effettuata una ricerca nella directory
		/// specificata</param>
		/// <param name="destination">Directory di destinazione</param>
		/// <param name="overwrite">Se abilitata sovrascrive i file esistenti</param>
		/// <returns>True se l'operazione ha avuto successo</returns>
		public static bool ApplyToTemplates( IEnumerable<Theme> themes, PathItem templatesDirectory, PathItemCollection templates, PathItem destination, PathOverwrite overwrite = PathOverwrite.None )
		{
			try
			{
				using(Fault.ActionThrow( ))
				using(var tc = new TaskControl( "Creazione temi" ))
				{
					// Checks run inside the try, so bad arguments are reported and give false
					// instead of reaching the caller as exceptions.
					if(themes == null) throw new ArgumentNullException( "themes", "Temi non specificati" );
					if(!templatesDirectory.IsSet) throw new ArgumentException( "Percorso dei template non specificato" );
					if(!destination.IsSet) throw new ArgumentException( "Percorso destinazione non specificato" );
					// Output into the templates folder itself is refused, since the per-theme
					// folders and their deletion below would then sit among the sources.
					if(templatesDirectory == destination) throw new InvalidOperationException( "Il percorso dei template è uguale a quello destinazione" );
					if(templates == null)
						using(tc.Override( "Ricerca template" ))
							templates = templatesDirectory.Search( PathKinds.Files );
					// Materialised once so the total is known before progress starts.
					var items = new List<Theme>( themes );
					tc.Begin( items.Count );
					var n = 0;
					foreach(var item in items) // I temi
					{
						using(new TaskControl( )) // Creazione Tema
						{
							// Each theme gets its own folder, destination/<theme name>.
							var directory = destination.Append( item.Name );
							// Any mode other than None removes the theme folder before it is
							// regenerated; Forced is passed on to DeleteTree.
							if(overwrite != PathOverwrite.None)
								using(Fault.ActionNone( ))
									directory.DeleteTree( overwrite == PathOverwrite.Forced );
							directory.CreateDirectory( );
							foreach(var file in templates)
							{
								// The path relative to the templates folder is kept, then passed
								// through ApplyToText with { and } as delimiters so placeholders
								// in folder and file names are replaced per theme.
								var dest = directory.Append( file.ParentSubPath( templatesDirectory ) );
								dest = (PathItem)item.ApplyToText( dest, "{", "}" );
								dest.CreateParentDirectory( );
								// Only css files get theme substitution; every other file is
								// copied unchanged with the same overwrite mode.
								if(dest.Extension( ).Equals( "css" ))
									item.ApplyToTemplate( file, dest, overwrite );
								else
									file.CopyFileTo( dest, overwrite );
							}
						}
						// Progress and the cancellation check come after a theme is complete, so a
						// cancel takes effect between themes.
						tc.Update( ++n );
						tc.CanceledException( );
					}
				}
				return true;
			}
			catch(Exception e)
			{
				e.Catch( );
				return false;
			}
		}

		/// <summary>
		/// Applica tutti i temi alla directory template specificata
		/// </summary>
		public static bool ApplyToTemplates( IEnumerable<Theme> themes, PathItem templatesDirectory, PathItem destination, PathOverwrite overwrite = PathOverwrite.None )
		{
			return ApplyToTemplates( themes, templatesDirectory, null, destination, overwrite );
		}

		/// <summary>
		/// Applica tutti i temi alla directory template specificata
		/// </summary>
		public static bool ApplyToTemplates( PathItem templatesDirectory, PathItemCollection templates, PathItem destination, PathOverwrite overwrite = PathOverwrite.None )
		{
			return ApplyToTemplates( Enumerator, templatesDirectory, templates, destination, overwrite );
		}

		/// <summary>
		/// Applica tutti i temi alla directory template specificata
		/// </summary>
		public static bool ApplyToTemplates( PathItem templatesDirectory, PathItem destination, PathOverwrite overwrite = PathOverwrite.None )
		{
			return ApplyToTemplates( Enumerator, templatesDirectory, null, destination, overwrite );
		}

		#endregion
		#region Tipi innestati
		/// <summary>
		/// Enumeratore per l'array dei temi permessi
		/// </summary>
		private class ThemesEnumerator : IEnumerable<Theme>
		{
			/// <summary>
			/// Enumeratore
			/// </summary>
			public IEnumerator<Theme> GetEnumerator( )
			{
				// One Theme instance is reselected in place and yielded as a copy (Theme is a struct)
				// for each combination, so a kept value does not change on the next step. Loops run over AllowedBases,
				// AllowedInterfaces and AllowedSelections as they stand after each Select call;
				// with 2, 3 and 2 entries this yields 12 times.
				var theme = new Theme( );
				for(var tb = 0; tb < theme.AllowedBases.Length; tb++)
				{
					theme.SelectBase( tb );
					for(var ti = 0; ti < theme.AllowedInterfaces.Length; ti++)
					{
						theme.SelectInterface( ti );
						for(var ts = 0; ts < theme.AllowedSelections.Length; ts++)
						{
							theme.SelectSelection( ts );
							yield return theme;
						}
					}
				}
			}

			/// <summary>
			/// Enumeratore
			/// </summary>
			IEnumerator IEnumerable.GetEnumerator( ) { return GetEnumerator( ); }
		} 
		#endregion
		#region Attributi privati e costanti
		/// <summary>
		/// Session key for the current theme; the folder names below are shared by Load and Save.
		/// </summary>
		private const string s_current = "ThemeManager_Current";
		private const string s_bases = "Bases";
		private const string s_interfaces = "Interfaces";
		private const string s_selections = "Selections";
		private static string s_defaultThemeName;
		#endregion
	}
}
