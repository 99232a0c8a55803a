/*
 * Represents one condition operand as a data value, an object name or raw custom text, and renders
 * each kind differently. Values go through FormatValue, names through FormatName except in
 * descriptive view, and custom text is written unchanged. Parsing decides the kind from the token
 * text. QueryCondition uses the type and column helpers to align values and column names.
 */
using System;

namespace ValroVex.Data
{
  public sealed class QueryParam : Query
  {
    public QueryParam(QueryParam param = null)
    {
      Set(param);
    }



    public QueryParamType Type { get; private set; }

    public bool IsDataValue
    {
      get { return Type == QueryParamType.DataValue; }
    }
    public bool IsObjectName
    {
      get { return Type == QueryParamType.ObjectName; }
    }
    public bool IsCustom
    {
      get { return Type == QueryParamType.Custom; }
    }

    public Any Value { get; set; }



    public QueryParam Set(QueryParamType type = QueryParamType.DataValue, Any value = default(Any))
    {
      Type = type;

      // Object names are normalized through ParseName as they are stored.
      if (IsObjectName) value = ParseName((string)value);

      this.Value = value;

      return this;
    }
    public QueryParam Set(QueryParam param)
    {
      if (param == null) return Set();

      return Set(param.Type, param.Value);
    }
    public override void Clear() { Set(); }



    public QueryParam SetDataValue(Any value) { return Set(value: value); }

    public System.Type DataValueType
    {
      // Params that are not data values report null; a data value with no typed value counts as
      // string.
      get { return IsDataValue ? (Value.Type ?? typeof(string)) : null; }
    }
    public void ConvertDataValueTo(System.Type type)
    {
      if (IsDataValue) Value = Value.TryConvertTo(type);
    }
    public bool IsNullDataValue
    {
      get { return IsDataValue ? Value.IsDBNull : false; }
    }



    public QueryParam SetObjectName(string name)
    {
      return Set(QueryParamType.ObjectName, name);
    }
    /// <summary>
    /// Data values never match a column, so only names and custom text can be resolved against rs.
    /// </summary>
    private int IndexOfColumnIn(Rowset rs)
    {
      if (rs == null || IsDataValue) return -1;

      return rs.Columns.IndexOf((string)Value);
    }
    public bool IsColumnOf(Rowset rs) { return IndexOfColumnIn(rs) >= 0; }
    public int FixColumnByRecordset(Rowset rs)
    {
      var i = IndexOfColumnIn(rs);

      // Custom text that names a column of rs is promoted to an object name.
      if (i >= 0 && !IsObjectName) SetObjectName((string)Value);

      return i;
    }



    public QueryParam SetCustom(string custom)
    {
      return Set(QueryParamType.Custom, custom);
    }

    /// <summary>
    /// Returns the current token text, first joining a dotted prefix and the part after the dot
    /// into one token. A fence token or a caught error gives null.
    /// </summary>
    public static string ParamText(StringParser sp)
    {
      if (sp == null || sp.Current.Type == ParserTokenType.Fence) return null;

      try
      {
        using (Fault.ActionThrow(SeverityLevel.Warning))
        {
          int i = sp.CurrentIndex;

          if (_Skip(sp, ".")) // object prefix
          {
            _IncompleteException(sp.Next(), "Parametro");
            sp.JoinTo(i);
          }

          return sp.Current.Text;
        }
      }
      catch (Exception ex)
      {
        Fault.Catch(ex);

        return null;
      }
    }
    protected override void OnParse(StringParser sp)
    {
      if (!sp.Next()) return;

      string rt = ParamText(sp);
      if (rt == null) return;

      // Text containing a bracket or a dot is taken as an object name. Otherwise it becomes a data
      // value if ParseValue recognizes it, or else custom text.
      if (rt.IndexOfAny(new[] { '[', ']', '.' }) >= 0)
      {
        SetObjectName(sp.Current.Text);
      }
      else
      {
        var dv = ParseValue(rt);

        if (dv.IsNull) SetCustom(rt);
        else SetDataValue(dv);
      }
    }
    public override string ToString(QueryView view)
    {
      switch (Type)
      {
        case QueryParamType.DataValue: return FormatValue(Value);
        case QueryParamType.ObjectName:
          return view == QueryView.Descriptive ? (string)Value : FormatName((string)Value);
      }

      return (string)Value;
    }
  }
}
