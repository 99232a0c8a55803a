/*
 * An attribute on enum fields that describes an authorization parameter: its display name,
 * database column, data type and allowed query operators. ParamsOf reads the attribute back for an
 * enum value, making one up when the field has none, and FirstItemWithName finds the enum value
 * whose parameter Name matches.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
[AttributeUsage(AttributeTargets.Field)]
sealed class AuthParamsAttribute : Attribute, IAuthParams
{
	string m_desc;

	public AuthParamsAttribute(string name, string column, Type dataType,
		QueryOperator[] operators = null)
	{
		// A blank name becomes "<unknown>", a blank column falls back to Name, and missing
		// operators default to Equal and NotEqual.
		Name = name.ValidTrimmedString("<unknown>");
		Column = column.ValidTrimmedString(Name);
		DataType = dataType;
		Operators = operators ?? new QueryOperator[] { QueryOperator.Equal, QueryOperator.NotEqual };
	}

	public AuthParamsAttribute(string name, Type dataType, QueryOperator[] operators = null) :
		this(name, null, dataType, operators) { }

	public AuthParamsAttribute() : this(null, null, null) { }

	public string Name { get; private set; }

	public string Description
	{
		// When unset, or set to a blank string, the description falls back to Name.
		get { return m_desc ?? Name; }
		set { m_desc = value.ValidTrimmedString(null); }
	}

	public string Column { get; private set; }

	public Type DataType { get; private set; }

	public QueryOperator[] Operators { get; private set; }

	public bool IsCustom { get; set; }

	public bool Skip { get; set; }

	/// <summary>
	/// If a field has no attribute, a new one is made on each call. It is named from the value's
	/// Any conversion, typed Any, and marked IsCustom.
	/// </summary>
	public static AuthParamsAttribute ParamsOf<T>(T item) where T : struct, IConvertible
	{
		AuthParamsAttribute attr = EnumAttribute<AuthParamsAttribute>.FirstOf(item);
		if (attr == null)
		{
			attr = new AuthParamsAttribute((string)item.ToAny(), null, typeof(Any));
			attr.IsCustom = true;
		}
		return attr;
	}

	public static T FirstItemWithName<T>(string name, T defItem) where T : struct, IConvertible
	{
		// Names are compared case-insensitively, and defItem is returned when nothing matches.
		return EnumAttribute<AuthParamsAttribute>.FirstItemWith(_attr => _attr.Name.EqualsNoCase(name), defItem);
	}
}
}
