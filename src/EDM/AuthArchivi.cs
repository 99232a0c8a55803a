/*
 * Defines an authorization rule over archives. It gives each attribute its pick list: the area
 * tree, the archives, the archive types, or tax codes taken from active registry rows.
 * OnToElementsFilter widens an Area condition to the area and all of its sub-areas by walking Aree
 * recursively in SubAreaFilter. OnCollectElements lists either all archives or, for Defined, only
 * those that pass ToElementsFilter. Two static caches hold the records columns and attributes,
 * built from enum metadata on first read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using ValroVex.Data;

namespace ValroVex.EDM
{
sealed class AuthArchivi : AuthDefinition<AuthArchivi, AuthArchiviAttr>
{
	public AuthArchivi() : base(AuthDefType.Archivi)
	{
	}

	#region Overrides and events

	protected override IItemData OnLoadAttributeValues(EDMConfig config, AuthArchiviAttr attribute)
	{
		var data = ItemData.NewBranch();
		switch (attribute)
		{
		// Areas are loaded with GUID, name and parent GUID, sorted by name, and returned through
		// ToTree rather than the flat data branch.
		case AuthArchiviAttr.Area:
			{
				using (var db = new Aree(config))
				{
					var prm = new ParamCollection();
					prm.Add(Query.FormatName("GUID"));
					prm.Add(Query.FormatName("AREA"));
					prm.Add(Query.FormatName("GUID_Parent"));
					db.SourceParams = (string)prm;
					db.Sort = "AREA";
					db.Open();
					return db.ToTree();
				}
			}

		case AuthArchiviAttr.Archivio:
			// The values for Archivio are the full archive list, the same list OnCollectElements
			// gives for All.
			return OnCollectElements(config, AuthDefCollect.All);

		case AuthArchiviAttr.Tipo:
			{
				using (var db = new SysTipoArc(config))
				{
					db.Sequential = true;
					db.Sort = "DESCRIZIONE";
					db.Open();
					while (db.MoveNext())
					{
						var rec = db.Row;
						// Each archive type is keyed by its ID and labelled with its description.
						data.Add(rec.IdTipoarc, rec.Descrizione);
					}
				}
			}
			break;

		// PIva and CodFisc share one query over registry rows whose Disattivata is not true. is_pi
		// picks which column becomes the key, with Alias as the label, and rows whose chosen value
		// is empty are skipped.
		case AuthArchiviAttr.PIva:
		case AuthArchiviAttr.CodFisc:
			{
				using (var db = new Anag01Anagrafica(config))
				{
					db.Sequential = true;
					var prm = new ParamCollection();
					prm.Add(Query.FormatName("PIva"));
					prm.Add(Query.FormatName("CodFisc"));
					prm.Add(Query.FormatName("Alias"));
					db.SourceParams = (string)prm;
					var criteria = new QueryExpression();
					criteria.Add(new QueryCondition().SetColumn("Disattivata", QueryOperator.NotEqual, true));
					db.Filter = (string)criteria;
					db.Open();
					bool is_pi = (attribute == AuthArchiviAttr.PIva);
					while (db.MoveNext())
					{
						var rec = db.Row;
						Any value = (is_pi ? rec.PIVA : rec.CodFisc);
						if (!value.IsEmpty)
							data.Add(value, rec.Alias);
					}
				}
			}
			break;
		}
		return data;
	}

	protected override System.Drawing.Image OnCustomIcon(AuthArchiviAttr attribute, ItemIconType type, bool large)
	{
		// Only Area and Archivio take the DbElenco icon; every other attribute returns null.
		switch (attribute)
		{
		case AuthArchiviAttr.Area:
		case AuthArchiviAttr.Archivio:
			return DbElenco.CustomIcon(type, large);
		}
		return null;
	}

	/// <summary>
	/// Works depth-first. For each child of parentGuid it appends a condition on the child's GUID,
	/// using the same column, operator and type and joined by junction, then recurses into that
	/// child. The walk stops at areas that have no children.
	/// </summary>
	void SubAreaFilter(QueryExpression filter, Aree aree, Guid parentGuid, QueryJunction junction, string column,
		QueryOperator op, Type type)
	{
		foreach (var child in aree.SelectChildren(parentGuid))
		{
			filter.Add(junction, new QueryCondition().SetColumn(column, op, child.Guid, Any.Null, type));
			SubAreaFilter(filter, aree, child.Guid, junction, column, op, type);
		}
	}

	protected override IQueryExpressionItem OnToElementsFilter(EDMConfig config, IAuthCondition<AuthArchiviAttr> condition)
	{
		var filter = base.OnToElementsFilter(config, condition);
		if (condition.Attribute != AuthArchiviAttr.Area)
			return filter;
		// The widened set is wrapped in a new expression that carries the condition's own
		// junction, so it joins the rest of the definition as a single unit.
		var expr = new QueryExpression();
		expr.Junction = condition.Junction;
		expr.Add(filter);
		using (var aree = new Aree(config))
		{
			aree.Open();
			// Equal joins the conditions with Or, meaning "this area or any sub-area"; other
			// operators join with And. Example: area A has children B and C, and B has child D.
			// Equal A becomes A or B or D or C, while NotEqual A requires the column to differ
			// from all four.
			QueryJunction junction = (condition.Operator == QueryOperator.Equal ? QueryJunction.Or : QueryJunction.And);
			// condition.B must hold the area's GUID, because it is cast to Guid here.
			SubAreaFilter(expr, aree, (Guid)condition.B, junction, condition.Params.Column,
				condition.Operator, condition.Params.DataType);
		}
		return expr;
	}

	protected override IItemData OnCollectElements(EDMConfig config, AuthDefCollect collect)
	{
		using (var db = new DbElenco(config, DbElencoType.Archivi))
		{
			db.Sequential = true;
			db.UserLess = true; // Activate query without user permissions where clause
			var prm = new ParamCollection();
			prm.Add(Query.FormatName("SYS_SERIALE"));
			prm.Add(Query.FormatName("ARCHIVIO"));
			prm.Add(Query.FormatName("GUID_Area"));
			db.SourceParams = (string)prm;
			// With Defined, only archives that pass the definition's own filter are listed; All
			// leaves the query unfiltered.
			if (collect == AuthDefCollect.Defined)
				db.Filter = (string)ToElementsFilter();
			db.Sort = "ARCHIVIO";
			db.Open();
			return db.ToTree();
		}
	}

	#endregion

	/// <summary>
	/// Built on the first read of RecordsColumns and returned unchanged afterwards.
	/// </summary>
	static IAuthParams[] s_columns = null;

	public static IAuthParams[] RecordsColumns
	{
		get
		{
			if (s_columns != null)
				return s_columns;
			var pars = new List<IAuthParams>();
			foreach (var code in EnumExtensions.EnumerateValues<AuthRecordsColumn>())
				pars.Add(AuthParamsAttribute.ParamsOf(code));
			// The parameters are sorted case-insensitively by Name.
			pars.Sort((_a, _b) => _a.Name.CompareNoCaseTo(_b.Name));
			return s_columns = pars.ToArray();
		}
	}

	static IItemData s_attrs = null;

	public static IItemData RecordsAttributes
	{
		get
		{
			if (s_attrs != null)
				return s_attrs;
			var data = ItemData.NewBranch();
			// Unknown is left out. Each entry is keyed by its column and labelled with its
			// description, which falls back to Name.
			foreach (var attr in EnumExtensions.EnumerateValues<AuthRecordsAttr>())
				if (attr != AuthRecordsAttr.Unknown)
				{
					var pars = AuthParamsAttribute.ParamsOf(attr);
					data.Add(pars.Column, pars.Description);
				}
			data.Sort(false);
			return s_attrs = data;
		}
	}

	/// <summary>
	/// The name is trimmed, and only a name that passes HasAngleBrackets is looked up, by
	/// case-insensitive match against AuthParams names. Any other name, or one with no match,
	/// returns Unknown.
	/// </summary>
	public static AuthRecordsAttr RecordsAttribute(string name)
	{
		name = name.ValidTrimmedString(null);
		if (name.HasAngleBrackets())
			return AuthParamsAttribute.FirstItemWithName(name, AuthRecordsAttr.Unknown);
		return AuthRecordsAttr.Unknown;
	}
}
}
