using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using SmartAssembly.Attributes;

namespace ValroVex
{
	/// <summary>
	/// Attributo per le stringhe che accompagnano gli enum
	/// </summary>
	[AttributeUsage( AttributeTargets.Field, AllowMultiple = true ), Smart, ObfuscationByInheritance]
	sealed class EnumStringAttribute : Attribute
	{
		#region Metodi statici
		/// <summary>
		/// Ottiene l'array di EnumStringAttribute del campo specificato dell'enum
		/// </summary>
		/// <param name="item">Campo dell'enum</param>
		/// <returns>Array di EnumStringAttribute</returns>
		public static EnumStringAttribute[] AllOf<T>( T item )
		{
			return EnumAttribute<EnumStringAttribute>.AllOf( item );
		}

		/// <summary>
		/// Ottiene l'array di stringhe del campo specificato dell'enum
		/// </summary>
		/// <param name="item">Campo dell'enum</param>
		/// <returns>Array di stringhe</returns>
		public static string[] StringsOf<T>( T item )
		{
			var result = new List<string>( );
			foreach(var attr in AllOf( item ))
				result.Add( attr.Value );
			return result.ToArray( );
		}

		/// <summary>
		/// Ottiene la prima stringa del campo specificato dell'enum
		/// </summary>
		/// <param name="item">Campo dell'enum</param>
		/// <returns>Stringa</returns>
		public static string FirstStringOf<T>( T item, string defValue = null )
		{
			var attr = EnumAttribute<EnumStringAttribute>.FirstOf( item );
			return attr.Is( ) ? attr.Value : defValue;
		}

		/// <summary>
		/// Ottiene la prima stringa del campo specificato dell'enum avente l'identificativo specificato
		/// </summary>
		/// <param name="item">Campo dell'enum</param>
		/// <param name="id">Identificativo. Se non specificato ottiene quello senza identificativo</param>
		/// <returns>Stringa</returns>
		public static string FirstStringByIdOf<T>( T item, object id, string defValue = null )
		{
			// A null id also matches attributes whose Id is null, since object.Equals(null, null)
			// is true.
			var attr = EnumAttribute<EnumStringAttribute>.FirstOf( item, _attr => object.Equals( _attr.Id, id ) );
			return attr.Is( ) ? attr.Value : defValue;
		}

		/// <summary>
		/// Ottiene il primo elemento dell'enum la cui stringa è stata specificata
		/// </summary>
		/// <param name="value">Stringa</param>
		/// <param name="defItem">Elemento di default qualora la ricerca non abbia esito positivo</param>
		/// <param name="ignoreCase">True per ignorare il case</param>
		public static T FirstItemWithString<T>( string value, T defItem, bool ignoreCase = false )
		{
			// string.Compare uses the current culture; ignoreCase makes the match
			// case-insensitive.
			return EnumAttribute<EnumStringAttribute>.FirstItemWith( _attr => string.Compare( _attr.Value, value, ignoreCase ) == 0, defItem );
		}

		#endregion
		#region Membri di classe
		/// <summary>
		/// Cosruttore
		/// </summary>
		/// <param name="value">Valore della stringa</param>
		public EnumStringAttribute( string value ) { Id = null; m_value = value; }

		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="resourcesType">Tipo delle risorse</param>
		/// <param name="key">Chiave della stringa nelle risorse</param>
		public EnumStringAttribute( Type resourcesType, object key ) : this( null ) { m_resourcesType = resourcesType; m_key = key.ToAny( ); }

		/// <summary>
		/// Identificatore
		/// </summary>
		public object Id { get; set; }

		/// <summary>
		/// Valore base
		/// </summary>
		public string Value
		{
			get
			{
				// Without a resources type the literal string from the constructor is returned.
				if(m_resourcesType.Not( ))
					return m_value;
				var resourcesName = m_resourcesType.FullName;
				var assembly = m_resourcesType.Assembly;
				var key = (string)m_key;
				// Enum keys are prefixed with their type name, so Mode.Fast is looked up as
				// "Mode_Fast".
				if(m_key.IsEnum) key = m_key.Type.Name + "_" + (string)m_key;
				try
				{
					// A new ResourceManager is built on every read, and GetString resolves against
					// the current UI culture at that moment.
					var rm = new ResourceManager( resourcesName, assembly );
					// A missing resource returns the key itself, so untranslated captions stay
					// visible; an exception returns null instead.
					return rm.GetString( key ) ?? key;
				}
				catch(Exception e)
				{
					e.CatchAndDebug( assembly.GetName( ).Name, resourcesName, AppCore.UICulture.Name, key );
					return null;
				}
			}
		}
		#endregion
		#region Attributi privati e costanti
		readonly string m_value;
		readonly Type m_resourcesType;
		readonly Any m_key;
		#endregion
	}
}
