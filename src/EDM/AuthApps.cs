/*
 * Defines an authorization rule over application modules. It lists the modules by title as
 * attribute values and turns a chosen set of modules into a single "Modulo In titles" condition.
 * It can also read that condition back as the set of modules it allows. Select writes the
 * condition and OnCollectElements is its reader, so both must agree on the title list format.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ValroVex.Data;

namespace ValroVex.EDM
{
sealed class AuthApps : AuthDefinition<AuthApps, AuthAppsAttr>
{
	public AuthApps() : base(AuthDefType.Apps)
	{
	}

	#region Overrides and events

	/// <summary>
	/// Whatever attribute is asked for, each value uses the module title as both key and label, so
	/// conditions compare titles rather than module objects.
	/// </summary>
	protected override IItemData OnLoadAttributeValues(EDMConfig config, AuthAppsAttr attribute)
	{
		var data = ItemData.NewBranch();
		foreach (var pars in EDMCore.EnumerateModules())
			data.Add(pars.Title, pars.Title);
		return data;
	}

	protected override System.Drawing.Image OnCustomIcon(AuthAppsAttr attribute, ItemIconType type, bool large)
	{
		return null;
	}

	#endregion

	/// <summary>
	/// A null argument leaves the definition cleared, with no condition. Only enumerated modules
	/// are counted, and each one is removed from `all` once matched, so a duplicate in the input is
	/// ignored. The condition is added only when some modules are chosen and some are left out.
	/// Example: with A, B and C known, selecting A and C adds a condition on their titles, while
	/// selecting A, B and C leaves `all` empty and adds nothing.
	/// </summary>
	public void Select(IEnumerable<EDMModule> modules = null)
	{
		Clear();
		if (modules == null)
			return;
		var all = new List<EDMModule>();
		foreach (var pars in EDMCore.EnumerateModules())
			all.Add(pars.Module);
		var titles = new ParamCollection();
		foreach (var module in modules)
			if (all.Contains(module))
			{
				all.Remove(module);
				titles.Add(EDMCore.ParamsOf(module).Title);
			}
		if (titles.Count > 0 && all.Count > 0)
			Add(NewCondition().Set(AuthAppsAttr.Modulo, QueryOperator.In, titles.ToString()));
	}

	protected override IItemData OnCollectElements(EDMConfig config, AuthDefCollect collect)
	{
		var data = ItemData.NewBranch();
		// Only a definition holding exactly one condition can be read as a title list.
		var first = (Count == 1 ? this[0] as IAuthCondition<AuthAppsAttr> : null);
		if (collect == AuthDefCollect.Defined && first != null && first.Attribute == AuthAppsAttr.Modulo &&
			first.Operator == QueryOperator.In)
		{
			// The stored value is split on commas, and each part is matched case-insensitively
			// against module titles.
			var titles = ((string)first.B).Split(',');
			foreach (var pars in EDMCore.EnumerateModules())
			{
				// The Contains check stops a module that is enumerated more than once from being
				// added twice.
				if (!data.Contains(pars.Module))
					if (Array.Exists(titles, _title => _title.EqualsNoCase(pars.Title)))
						data.Add(pars.Module, pars.Title);
			}
		}
		else
		{
			// For All, or for any definition not in the single "Modulo In" shape, every module is
			// returned.
			foreach (var pars in EDMCore.EnumerateModules())
				data.Add(pars.Module, pars.Title);
		}
		return data;
	}
}
}
