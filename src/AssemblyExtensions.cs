using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using ValroVex.OS;

namespace ValroVex
{
	/// <summary>
	/// Informazioni sull'assembly
	/// </summary>
	sealed class AssemblyInfo
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="assembly">Assembly</param>
		public AssemblyInfo( Assembly assembly = null )
		{
			// A null assembly leaves every property at its default. Init catches its own
			// exceptions and returns false.
			if(assembly.Is( ))
				using(Fault.ActionNone( ))
					Init( assembly );
		}

		/// <summary>
		/// Percorso dell'immagine esename nel file eseguibile
		/// </summary>
		public PathItem Path { get; private set; }

		/// <summary>
		/// Icona
		/// </summary>
		public Icon Icon
		{
			get
			{
				// The icon is extracted once and cached; only paths with an exe extension, matched
				// case-insensitively, get one, and others give null.
				if(m_icon.Not( ))
				{
					if(Path.Extension( ).EqualsNoCase( _exe ))
					{
						try
						{
							// A failed extraction returns null without caching, so the next read
							// tries again.
							m_icon = Icon.ExtractAssociatedIcon( Path );
							return m_icon;
						}
						catch { return null; }
					}
				}
				return m_icon;
			}
		}

		/// <summary>
		/// Percorso del codice
		/// </summary>
		public PathItem Location { get; private set; }

		/// <summary>
		/// Nome dell'assembly
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Versione dell'assembly
		/// </summary>
		public Version Version { get; private set; }

		/// <summary>
		/// Titolo
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Prodotto che contiene l'assembly
		/// </summary>
		public string Product { get; private set; }

		/// <summary>
		/// Descrizione
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Azienda che possiede l'assembly
		/// </summary>
		public string Company { get; private set; }

		/// <summary>
		/// Copyright dell'assembly
		/// </summary>
		public string Copyright { get; private set; }

		/// <summary>
		/// Versione del file
		/// </summary>
		public Version FileVersion { get; private set; }

		/// <summary>
		/// Data del file
		/// </summary>
		public DateTime FileDate { get; private set; }

		/// <summary>
		/// Ottiene le informazioni dell'assembly
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <returns>True se assembly corretto</returns>
		public bool Init( Assembly assembly )
		{
			try
			{
				using(Fault.ActionThrow( ))
				{
					if(assembly.IsNull( ))
						throw new ArgumentException( "Assembly non specificato" );
					// Path is built from CodeBase, a URI, while Location is the path of the loaded
					// file; the two can differ, for example with shadow copying.
					Path = PathItem.FromUri( assembly.CodeBase );
					// Cleared so a second Init on another assembly does not keep the previous
					// icon.
					m_icon = null;
					Location = assembly.Location;
					var nm = assembly.GetName( );
					Name = nm.Name;
					Version = (Version)nm.Version.Clone( );
					var titleAttr = assembly.GetCustomAttribute<AssemblyTitleAttribute>( );
					Title = titleAttr.Is( ) ? titleAttr.Title : "";
					var productAttr = assembly.GetCustomAttribute<AssemblyProductAttribute>( );
					Product = productAttr.Is( ) ? productAttr.Product : "";
					var descriptionAttr = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>( );
					Description = descriptionAttr.Is( ) ? descriptionAttr.Description : "";
					var companyAttr = assembly.GetCustomAttribute<AssemblyCompanyAttribute>( );
					Company = companyAttr.Is( ) ? companyAttr.Company : "Example Software Ltd.";
					var copyrightAttr = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>( );
					Copyright = copyrightAttr.Is( ) ? copyrightAttr.Copyright : "Copyright © Example Software Ltd.";
					var fileVersionAttr = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>( );
					// Without the attribute the version is 0.0.0.0. A version string that Version
					// cannot parse throws, and Init then returns false with the earlier properties
					// already set.
					FileVersion = new Version( fileVersionAttr.Is( ) ? fileVersionAttr.Version : "0.0.0.0" );
					using(Fault.ActionNone( ))
						FileDate = Path.GetFileTime( PathTimeType.LastWrite );
					return true;
				}
			}
			catch(Exception e)
			{
				e.Catch( );
				return false;
			}
		}

		#region Attributi privati e costanti
		private const string _exe = "exe";
		private Icon m_icon;
		#endregion
	}

	/// <summary>
	/// Extensions della classe  Assembly
	/// </summary>
	static class AssemblyExtensions
	{
		/// <summary>
		/// Ottiene l'elenco di attributi custom
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <param name="inherit">Se true ottiene anche gli attributi ereditati dei base type. Serve per esempio per ottenere Description o Browsable
		/// se l'item deriva da un'altra classe senza specificare attributi</param>
		/// <typeparam name="T">Tipo di attributo da ottenere</typeparam>
		public static T[] GetCustomAttributes<T>( this Assembly assembly, bool inherit = false ) where T : Attribute
		{
			if(assembly.Not( )) return new T[0];
			// GetCustomAttributes(Type, bool) returns an array of the requested attribute type, so
			// the cast holds; any reflection failure gives an empty array.
			try { return (T[])assembly.GetCustomAttributes( typeof( T ), inherit ); }
			catch { return new T[0]; }
		}

		/// <summary>
		/// Ottiene un attributo custom
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <param name="inherit">Se true ottiene anche gli attributi ereditati dei base type. Serve per esempio per ottenere Description o Browsable
		/// se l'item deriva da un'altra classe senza specificare attributi</param>
		/// <typeparam name="T">Tipo di attributo da ottenere</typeparam>
		public static T GetCustomAttribute<T>( this Assembly assembly, bool inherit = false ) where T : Attribute
		{
			var attribs = assembly.GetCustomAttributes<T>( inherit );
			// The first attribute found, or null when there is none.
			return attribs.Length > 0 ? attribs[0] : null;
		}
	}
}
