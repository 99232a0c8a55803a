/*
 * Models one filter condition of the form A operator B, with C as the upper bound for range
 * operators, and renders it as SQL syntax or as descriptive text. The setters copy operands into
 * the three QueryParam slots and then call FixByDataType, which converts the data values to one
 * type and validates the operator for that type. Parsing reads an operand, an operator and an
 * operand, then folds the two-part forms that ToString writes for range and null-or-empty
 * operators back into single operators. This lets syntax-view output parse back to the same
 * operator.
 */
using System;
using System.Data;

namespace ValroVex.Data
{
  public sealed class QueryCondition : Query, IQueryExpressionItem
  {
    /// <summary>
    /// Shared condition comparing the custom texts 1 and 0 for equality, which never holds;
    /// FromValues falls back to it after a failure.
    /// </summary>
    public static readonly QueryCondition ForNoRows = new QueryCondition().SetCustom("1", QueryOperator.Equal, "0");


    // ctor, dtor -----------------------------------------------------------

    public QueryCondition(QueryCondition condition = null)
    {
      Set(condition);
    }


    // public properties ----------------------------------------------------

    public QueryParam A { get; } = new QueryParam();
    public QueryParam B { get; } = new QueryParam();
    public QueryParam C { get; } = new QueryParam();

    bool IQueryExpressionItem.IsExpression
    {
      get { return false; }
    }
    /// <summary>
    /// True for operators that render as two joined comparisons, so a containing expression
    /// brackets them.
    /// </summary>
    public bool IsComplex
    {
      get { return HasBetweenOperator || HasNullOrEmptyOperator; }
    }

    public QueryJunction Junction { get; set; }
    public QueryOperator Operator { get; set; }

    public bool HasLikeOperator
    {
      get { return IsLikeOperator(Operator); }
    }
    public bool HasBetweenOperator
    {
      get { return IsBetweenOperator(Operator); }
    }
    public bool HasNullOperator
    {
      get { return IsNullOperator(Operator); }
    }
    public bool HasNullOrEmptyOperator
    {
      get { return IsNullOrEmptyOperator(Operator); }
    }
    public bool HasInOperator
    {
      get { return IsInOperator(Operator); }
    }


    /// <summary>
    /// Takes the type from the argument, or else from the first of A, B and C that is a data value,
    /// since only data-value params report a type. Enums are treated as int. A is converted before
    /// the operator is validated against the type, and B and C follow. Returns null and changes
    /// nothing when no type is found, for example when all three params are column names or custom
    /// text.
    /// </summary>
    public Type FixByDataType(Type type = null)
    {
      if (type == null) type = A.DataValueType ?? B.DataValueType ?? C.DataValueType;
      if (type == null) return null;

      if (type.IsEnum) type = typeof(int);

      A.ConvertDataValueTo(type);
      Operator = ValidOperatorFor(type, Operator);
      B.ConvertDataValueTo(type);
      C.ConvertDataValueTo(type);

      return type;
    }
    public bool IsUsingRecordset(Rowset rs)
    {
      return A.IsColumnOf(rs) || B.IsColumnOf(rs) || C.IsColumnOf(rs);
    }
    /// <summary>
    /// Each param that names a column of rs becomes an object name. The first match in A, B, C
    /// order gives the column whose DataType drives FixByDataType. Returns null when no param
    /// matches.
    /// </summary>
    public Type FixByRecordset(Rowset rs)
    {
      int i = -1;

      void _FixColumn(QueryParam _p)
      {
        int j = _p.FixColumnByRecordset(rs);

        if (j >= 0 && i < 0) i = j;
      }

      _FixColumn(A);
      _FixColumn(B);
      _FixColumn(C);

      return i < 0 ? null : FixByDataType(rs.Columns[i].DataType);
    }
    /// <summary>
    /// A null a becomes empty custom text, while a null b or c becomes an empty data value. The
    /// type fix runs last, so an explicit type overrides the one inferred from the params.
    /// </summary>
    public QueryCondition Set(QueryParam a = null, QueryOperator op = QueryOperator.Equal, QueryParam b = null, QueryParam c = null, Type type = null)
    {
      if (a != null) A.Set(a);
      else A.SetCustom("");

      Operator = op;
      B.Set(b);
      C.Set(c);

      FixByDataType(type);

      return this;
    }
    /// <summary>
    /// A null condition resets to an And junction and empty params. The junction is copied here
    /// because the four-argument Set leaves it untouched.
    /// </summary>
    public QueryCondition Set(QueryCondition condition)
    {
      if (condition == null)
      {
        Junction = QueryJunction.And;
        return Set();
      }

      Junction = condition.Junction;

      return Set(condition.A, condition.Operator, condition.B, condition.C);
    }
    public override void Clear()
    {
      Junction = QueryJunction.And;
      Set();
    }
    public QueryCondition Clone() { return new QueryCondition(this); }
    IQueryExpressionItem IQueryExpressionItem.Clone() { return Clone(); }


    /// <summary>
    /// For In operators B keeps the raw list text as custom, because the list is rendered unquoted;
    /// for every other operator B is a data value.
    /// </summary>
    public QueryCondition SetColumn(string name, QueryOperator op, Any b = default(Any), Any c = default(Any), Type type = null)
    {
      return Set(new QueryParam().SetObjectName(name), op,
        new QueryParam().Set(IsInOperator(op) ? QueryParamType.Custom : QueryParamType.DataValue, b),
        new QueryParam().SetDataValue(c),
        type);
    }
    /// <summary>
    /// A null column gives an empty name and no type, so the type is inferred from b and c instead.
    /// </summary>
    public QueryCondition SetColumn(DataColumn dc, QueryOperator op, Any b = default(Any), Any c = default(Any))
    {
      var hasColumn = dc != null;

      return SetColumn(hasColumn ? dc.ColumnName : "", op, b, c, hasColumn ? dc.DataType : null);
    }
    public QueryCondition SetCustom(string a = "", QueryOperator op = QueryOperator.Equal, string b = "", string c = "")
    {
      return Set(new QueryParam().SetCustom(a), op, new QueryParam().SetCustom(b), new QueryParam().SetCustom(c));
    }

    /// <summary>
    /// Besides parsing B, turns LIKE patterns back into the specific operators. With Like, "%abc%"
    /// becomes Contain, "abc%" becomes Start and "%abc" becomes End, each with B set to abc;
    /// NotLike maps to the Not forms. A pattern with no % at either end stays Like. The bracket
    /// escapes that ToString adds are undone after the % signs are trimmed.
    /// </summary>
    private void ParseB(string value)
    {
      if (HasInOperator)
      {
        // The list text is stored without its outer round brackets; ToString adds them back.
        B.SetCustom(value.TrimRoundBrackets());
      }
      else
      {
        B.Parse(value);

        if (!HasLikeOperator) return;

        value = (string)B.Value;
        int n = value.Length;

        if (n == 0) return;

        bool begin = value[0] == '%', end = value[n - 1] == '%';

        if (!begin && !end) return;

        var inverse = Operator == QueryOperator.NotLike;

        if (begin & end) Operator = inverse ? QueryOperator.NotContain : QueryOperator.Contain;
        else if (end) Operator = inverse ? QueryOperator.NotStart : QueryOperator.Start;
        else Operator = inverse ? QueryOperator.NotEnd : QueryOperator.End;

        B.Value = value.Trim('%').Replace("[[]", "[").Replace("[%]", "%").Replace("[_]", "_");
      }
    }

    protected override void OnParse(StringParser sp)
    {
      if (!sp.Next()) return;

      // Only a condition starting at the first token may absorb the trailing null-or-empty
      // comparison, because that match also requires the text to end right after it.
      bool begin = sp.CurrentIndex == 0;

      var partName = "Condizione";

      string rt_a = QueryParam.ParamText(sp);

      Operator = QueryOperator.Equal;

      string rt_b = null, rt_c = null;

      bool any = false;

      // Keeps the first operator, in enum declaration order, whose formatted text _Skip accepts.
      // With no match the operator stays Equal and the error is raised at the end.
      foreach (QueryOperator e in Enum.GetValues(typeof(QueryOperator)))
      {
        any = _Skip(sp, FormatOperator(e));

        if (any)
        {
          Operator = e;
          break;
        }
      }

      if (any)
      {
        if (!HasNullOperator)
        {
          _IncompleteException(sp.Next(), partName);

          rt_b = QueryParam.ParamText(sp);

          // Recognizes the range forms that ToString writes: "a >= b AND a <= c" becomes Between
          // and "a < b OR a > c" becomes NotBetween. The second comparison must repeat the first
          // operand's text; otherwise the parser rewinds to j and the plain operator is kept.
          if (Operator == QueryOperator.GreaterOrEqual || Operator == QueryOperator.Less)
          {
            int j = sp.CurrentIndex;
            bool ge = Operator == QueryOperator.GreaterOrEqual;
            var qo = ge ? QueryOperator.LessOrEqual : QueryOperator.Greater;

            if (_Skip(sp, ge ? _AND_ : _OR_) && sp.Next() && sp.Current.Text.EqualsNoCase(rt_a) &&
              sp.Next() && sp.Current.Text.EqualsNoCase(FormatOperator(qo)))
            {
              _IncompleteException(sp.Next(), partName);
              Operator = ge ? QueryOperator.Between : QueryOperator.NotBetween;
              rt_c = QueryParam.ParamText(sp);
            }
            else
            {
              sp.ReturnTo(j);
            }
          }
          else if (HasBetweenOperator)
          {
            // An explicit BETWEEN needs AND and a third operand.
            _IncompleteException(_Skip(sp, _AND_) && sp.Next(), partName);

            rt_c = QueryParam.ParamText(sp);
          }
        }
        else if (begin)
        {
          // "a IS NULL OR a = FormatValue of an empty string" becomes IsNullOrEmpty, and the IS
          // NOT NULL AND <> form becomes IsNotNullOrEmpty, matching what ToString writes. Anything
          // else rewinds.
          int j = sp.CurrentIndex;
          bool is_not = Operator == QueryOperator.IsNotNull;
          var qj = is_not ? QueryJunction.And : QueryJunction.Or;
          var qo = is_not ? QueryOperator.NotEqual : QueryOperator.Equal;

          if (_Skip(sp, FormatJunction(qj)) && sp.Next() && sp.Current.Text.EqualsNoCase(rt_a) &&
            sp.Next() && sp.Current.Text.EqualsNoCase(FormatOperator(qo)) && sp.Next() &&
            sp.Current.Text.Equals(FormatValue("")) && !sp.Next())
          {
            Operator = is_not ? QueryOperator.IsNotNullOrEmpty : QueryOperator.IsNullOrEmpty;
          }
          else
          {
            sp.ReturnTo(j);
          }
        }
      }

      // The operands are parsed before a missing operator is reported, so A, B and C hold the
      // parsed texts even when the exception follows.
      using (Fault.ActionNone())
      {
        A.Parse(rt_a);
        ParseB(rt_b);
        C.Parse(rt_c);
      }

      _IncompleteException(any, partName);
    }
    /// <summary>
    /// In syntax view, range and null-or-empty operators are expanded into two comparisons;
    /// descriptive view keeps the single operator word.
    /// </summary>
    public override string ToString(QueryView view)
    {
      string a = A.ToString(view);
      var op = Operator;
      string b = B.ToString(view);
      bool descriptive = view == QueryView.Descriptive;

      if (HasBetweenOperator)
      {
        string j = FormatJunction(QueryJunction.And, view);
        string c = C.ToString(view);

        if (descriptive) return SqlConcat(a, FormatOperator(op, view), b, j, c);

        // Between renders as "a >= b AND a <= c". NotBetween renders as "(a < b OR a > c)",
        // bracketed because of the OR.
        bool between = op == QueryOperator.Between;
        var g = between ? QueryOperator.GreaterOrEqual : QueryOperator.Less;
        var le = between ? QueryOperator.LessOrEqual : QueryOperator.Greater;

        string s = SqlConcat(a, FormatOperator(g, QueryView.Syntax), b,
          between ? j : FormatJunction(QueryJunction.Or, QueryView.Syntax), a,
          FormatOperator(le, QueryView.Syntax), c);

        return between ? s : s.AddRoundBrackets();
      }
      else if (HasNullOrEmptyOperator)
      {
        if (descriptive) return SqlConcat(a, FormatOperator(op, view));

        bool is_not = op == QueryOperator.IsNotNullOrEmpty;
        var ej = is_not ? QueryOperator.IsNotNull : QueryOperator.IsNull;
        var j = is_not ? QueryJunction.And : QueryJunction.Or;
        var eb = is_not ? QueryOperator.NotEqual : QueryOperator.Equal;

        return SqlConcat(a, FormatOperator(ej, QueryView.Syntax), FormatJunction(j, QueryView.Syntax), a,
          FormatOperator(eb, QueryView.Syntax), FormatValue("")).AddRoundBrackets();
      }
      else
      {
        // A null data value in B, or a null operator, renders as IS NULL for Equal, the inclusive
        // orderings, the LIKE-type operators and In, and as IS NOT NULL for the rest. A comparison
        // with null therefore never emits "= NULL".
        if (B.IsNullDataValue || HasNullOperator)
        {
          switch (op)
          {
            case QueryOperator.Equal:
            case QueryOperator.GreaterOrEqual:
            case QueryOperator.LessOrEqual:
            case QueryOperator.Like:
            case QueryOperator.Contain:
            case QueryOperator.Start:
            case QueryOperator.End:
            case QueryOperator.IsNull:
            case QueryOperator.In:
              op = QueryOperator.IsNull;

              break;
            default:
              op = QueryOperator.IsNotNull;
              break;
          }

          return SqlConcat(a, FormatOperator(op, view));
        }
        else if (HasLikeOperator && !descriptive)
        {
          // Contain, Start and End become LIKE or NOT LIKE patterns. The value's [, % and _ are
          // escaped in brackets, and % is added at each open end, so Contain with a_b gives
          // %a[_]b%. An empty value with Contain gets a single %.
          bool begin = false, end = false;


          switch (op)
          {
          case QueryOperator.Contain:
          case QueryOperator.NotContain:

            op = op == QueryOperator.Contain ? QueryOperator.Like : QueryOperator.NotLike;
            begin = end = true;
            break;

          case QueryOperator.Start:
          case QueryOperator.NotStart:

            op = op == QueryOperator.Start ? QueryOperator.Like : QueryOperator.NotLike;
            end = true;
            break;

          case QueryOperator.End:
          case QueryOperator.NotEnd:

            op = op == QueryOperator.End ? QueryOperator.Like : QueryOperator.NotLike;
            begin = true;
            break;
          }

          if (begin | end)
          {
            b = (string)B.Value;

            if (b.Length > 0)
            {
              b = b.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
            }
            else if (begin & end) end = false;

            if (begin) b = "%" + b;
            if (end) b = b + '%';

            b = FormatValue(b);
          }
        }
        else if (HasInOperator)
        {
          // In lists always end up wrapped in exactly one pair of round brackets.
          b = B.Value.ToString().TrimRoundBrackets().AddRoundBrackets();
        }

        return SqlConcat(a, FormatOperator(op, view), b);
      }
    }



    /// <summary>
    /// Builds an OR of four conditions that match value as one entry of a separated list in column
    /// name. With value x and the default "," separator, the column equals x, starts with "x,",
    /// contains ",x,", or ends with ",x". An empty expression is returned when name or value
    /// validates to null.
    /// </summary>
    public static QueryExpression ContainsParam(string name, Any param, string separator = null)
    {
      var e = new QueryExpression();

      name = name.ValidTrimmedString(null);
      var value = ((string)param).ValidString(null);

      if (name == null || value == null) return e;

      separator = separator.ValidString(",");

      Action<QueryOperator, string> addCond = (QueryOperator op, string b) =>
      {
        e.Or(new QueryCondition().SetColumn(name, op, b));
      };

      addCond(QueryOperator.Equal, value);
      addCond(QueryOperator.Start, value + separator);
      addCond(QueryOperator.Contain, separator + value + separator);
      addCond(QueryOperator.End, separator + value);

      return e;
    }
  }
}
