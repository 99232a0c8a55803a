using System;
using System.Diagnostics.CodeAnalysis;
using SmartAssembly.Attributes;

namespace ValroVex
{
	/// <summary>
	/// Tipo di un campo di un enum
	/// </summary>
	[AttributeUsage( AttributeTargets.Field ), Smart, ObfuscationByInheritance]
	sealed class EnumTypeAttribute : Attribute
	{
		/// <summary>
		/// Ottiene il tipo del campo specificato
		/// </summary>
		/// <param name="item">Campo</param>
		/// <returns>Tipo</returns>
		public static Type TypeOf<T>( T item )
		{
			// Null when the field has no EnumTypeAttribute.
			return EnumAttribute<EnumTypeAttribute>.FirstOf( item )?.Type;
		}

		/// <summary>
		/// Restituisce il primo item avente il tipo specificato
		/// </summary>
		/// <param name="type">Tipo</param>
		/// <param name="defItem">Elemento di default qualora la ricerca non abbia esito positivo</param>
		public static T FirstItemWithType<T>( Type type, T defItem = default(T) )
		{
			// Types are compared with ==; the first matching field wins, otherwise defItem is
			// returned.
			return EnumAttribute<EnumTypeAttribute>.FirstItemWith( _attr => _attr.Type == type, defItem );
		}

		/// <summary>
		/// Cosruttore
		/// </summary>
		/// <param name="type">Tipo dell'enum associato</param>
		public EnumTypeAttribute( Type type ) { Type = type; }

		/// <summary>
		/// Tipo
		/// </summary>
		public Type Type { get; private set; }
	}
}
