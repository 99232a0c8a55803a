/*
 * Declares marker attributes that carry no data except FeatureAttribute, which can record a name.
 * Each AttributeUsage limits where its marker may be written, from methods only up to every
 * target. All of them are sealed, so none can be subclassed. None sets AllowMultiple, so each
 * marker may appear at most once on an element.
 */
using System;

namespace SmartAssembly.Attributes
{
	/// <summary>
	/// Accepted on classes, structs, constructors and methods; its presence on the element is the
	/// only information it gives.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class ShowOriginalExceptionAttribute : Attribute
	{
	}
	/// <summary>
	/// This marker is itself tagged with two markers declared further down, which compiles because
	/// both of those accept every target, classes included.
	/// </summary>
	[HandleProcessCorruptedState]
	[PreserveStack]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field)]
	internal sealed class SaAllowAnyThreadModifyThisFieldAttribute : Attribute
	{
	}
	/// <summary>
	/// Class-only, so placing it on a struct or a method is a compile error.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class UseMarkersToSortCodeInsideClassAttribute : Attribute
	{
	}
	/// <summary>
	/// Limited to methods, unlike the nearby markers that also accept types and constructors.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class HandledExceptionAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class FeatureAttribute : Attribute
	{
		/// <summary>
		/// The parameterless form leaves FeatureName null.
		/// </summary>
		public FeatureAttribute()
		{
		}

		public FeatureAttribute(string featureName)
		{
			FeatureName = featureName;
		}

		/// <summary>
		/// Get-only, so a name can be given only through the string constructor and not as a named
		/// argument.
		/// </summary>
		public string FeatureName { get; }
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class DisableFieldInitializersRemovalAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class MembersGroupNameAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class ResourcesSafeAccessWrapperAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
	internal sealed class VariablesRenamingExclusionAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class MethodsProxyCallAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class NoSAInstrumentationAttribute : Attribute
	{
	}
	/// <summary>
	/// Markers that keep names and members out of obfuscation and pruning; they may be placed on
	/// any kind of member, with or without parentheses.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class DoNotObfuscateAttribute : Attribute
	{
	}
	/// <summary>
	/// AttributeTargets.All lets this marker and the ones after it go on any element, including
	/// assemblies, parameters and return values.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class DoNotObfuscateTypeAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class DoNotPruneAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class DoNotPruneTypeAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class DoNotMangleAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class SmartAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ObfuscationByInheritanceAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class HandleProcessCorruptedStateAttribute : Attribute
	{
	}
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class PreserveStackAttribute : Attribute
	{
	}
}
