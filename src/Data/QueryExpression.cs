/*
 * Holds an ordered list of conditions and nested expressions, each carrying the junction that
 * joins it to the item before it, and parses or renders them as a boolean filter. Parsing reads
 * optional AND or OR prefixes, recurses into bracketed blocks and hands other text to
 * QueryCondition. ToString joins the rendered items and brackets those with more than one part.
 * FromValues turns a typed list of values into OR-ed conditions on one column.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValroVex.Data
{
  public sealed class QueryExpression : Query, IQueryExpressionItem, IEnumerable<IQueryExpressionItem>
  {
    private readonly List<IQueryExpressionItem> m_items = new List<IQueryExpressionItem>();



    public QueryExpression(QueryExpression expression = null)
    {
      Set(expression);
    }



    /// <summary>
    /// If either side is blank, the other side is returned trimmed; otherwise both sides are
    /// bracketed around the formatted junction.
    /// </summary>
    public static string Concat(string a, string b, QueryJunction junction = QueryJunction.And)
    {
      a = a.ValidTrimmedString("");
      b = b.ValidTrimmedString("");

      var has_a = a.Length > 0;

      if (!has_a || b.Length <= 0) return has_a ? a : b;

      return "(" + a + ") " + FormatJunction(junction) + " (" + b + ")";
    }
    /// <summary>
    /// Each ";"-separated value becomes an OR-ed condition. Strings use Contain; numbers and dates
    /// use Equal and may also form "#" ranges, so "1#5;7" gives Between 1 and 5 OR Equal 7. Any
    /// failure, including an unsupported type, replaces the result with ForNoRows and reports the
    /// fault with the input text.
    /// </summary>
    public static QueryExpression FromValues(Type type, string name, string values)
    {
      var e = new QueryExpression();

      name = name.ValidTrimmedString("");
      values = values.ValidTrimmedString("");

      if (name.Length <= 0 || values.IsNullOrEmpty()) return e;

      try
      {
        using (Fault.ActionThrow(SeverityLevel.Warning))
        {
          const string
            _sep_1 = ";",
            _sep_n = "#";

          var sp = new StringParser
          {
            SpacesUsage = ParserSpacesUsage.Preserved
          };

          sp.Delimiters.Add(_sep_1);

          var op = QueryOperator.Equal;
          bool use_n_sep = false;
          bool is_date = type == typeof(DateTime);

          switch (Any.GetTypeKind(type))
          {
            case TypeKind.Numeric:
            case TypeKind.DateTime:

              sp.Delimiters.Add(_sep_n);
              use_n_sep = true;

              break;
            case TypeKind.Empty:
            case TypeKind.String:

              op = QueryOperator.Contain;

              break;
            default:

              throw new InvalidOperationException("Funzione non possibile sul tipo '" + type.Name + "'");
          }

          sp.Parse(values);

          bool multi = false;
          Any b = Any.Null;

          while (sp.Next())
          {
            var token = sp.Current;

            if (token.Type != ParserTokenType.Text) continue;

            // A token ended by ";" or by the end of input completes a value; if a range is open,
            // it becomes that range's upper bound.
            if (token.Delimiter == null || token.Delimiter.Text.Equals(_sep_1))
            {
              var o_ = op;
              Any b_ = Any.Null;

              if (multi)
              {
                o_ = QueryOperator.Between;
                b_ = token.Text;

                multi = false;
              }
              else
              {
                b = token.Text;

                // A single date becomes a Between whose bounds are the same value passed through
                // ToDate(false) and ToDate(true).
                if (is_date)
                {
                  o_ = QueryOperator.Between;
                  b_ = b;
                }
              }

              if (use_n_sep)
              {
                b = b.ConvertTo(type);
                b_ = b_.ConvertTo(type);

                if (is_date)
                {
                  b = b.ToDate(false);
                  b_ = b_.ToDate(true);
                }
              }

              e.Or(new QueryCondition().SetColumn(name, o_, b, b_));
            }
            else if (!multi && token.Delimiter.Text.Equals(_sep_n))
            {
              b = token.Text;
              multi = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        e.Clear();
        e.And(QueryCondition.ForNoRows);

        Fault.Catch(ex, values);
      }

      return e;
    }



    // public properties ----------------------------------------------------

    bool IQueryExpressionItem.IsExpression
    {
      get { return true; }
    }
    /// <summary>
    /// A parent's ToString uses this to bracket nested expressions that hold more than one item.
    /// </summary>
    bool IQueryExpressionItem.IsComplex
    {
      get { return Count > 1; }
    }

    public override void Clear()
    {
      Junction = QueryJunction.And;
      m_items.Clear();
    }
    public int Count { get { return m_items.Count; } }
    public QueryJunction Junction { get; set; }



    public IQueryExpressionItem this[int index]
    {
      get { return m_items[index]; }
      // Null assignments are ignored, keeping the list free of nulls.
      set { if (value != null) m_items[index] = value; }
    }
    public void Add(IQueryExpressionItem item)
    {
      if (item != null) m_items.Add(item);
    }
    /// <summary>
    /// The junction is written into the item itself, so an item shared by two expressions carries
    /// the last junction set on it.
    /// </summary>
    public void Add(QueryJunction junction, IQueryExpressionItem item)
    {
      if (item == null) return;

      item.Junction = junction;

      m_items.Add(item);
    }
    public void And(IQueryExpressionItem item) { Add(QueryJunction.And, item); }
    public void Or(IQueryExpressionItem item) { Add(QueryJunction.Or, item); }

    public void RemoveAt(int index) { m_items.RemoveAt(index); }
    public IEnumerator<IQueryExpressionItem> GetEnumerator()
    {
      return m_items.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Copies the junction and clones every item, so later changes to either expression leave the
    /// other untouched.
    /// </summary>
    public void Set(QueryExpression expression = null)
    {
      Clear();

      if (expression == null) return;

      Junction = expression.Junction;

      foreach (IQueryExpressionItem item in expression) Add(item.Clone());
    }
    /// <summary>
    /// Returns true only if every condition matched a column of rs. The non-short-circuit &amp;=
    /// keeps fixing the remaining items after a failure.
    /// </summary>
    public bool FixByRecordset(Rowset rs)
    {
      bool ret = true;

      foreach (IQueryExpressionItem item in m_items)
      {
        ret &= item.IsExpression ? ((QueryExpression)item).FixByRecordset(rs) :
          ((QueryCondition)item).FixByRecordset(rs) != null;
      }

      return ret;
    }
    public QueryExpression Clone() { return new QueryExpression(this); }
    IQueryExpressionItem IQueryExpressionItem.Clone() { return Clone(); }

    /// <summary>
    /// Each round reads an optional AND or OR, defaulting to And, and stops at a reserved word. It
    /// then parses either a bracketed block as a nested expression or a condition from the rewound
    /// position. A block with one item is added unwrapped and an empty block is dropped. The loop
    /// ends at the first item that fails to parse.
    /// </summary>
    protected override void OnParse(StringParser sp)
    {
      QueryJunction j;
      int i;
      bool next;

      do
      {
        j = _Skip(sp, _AND_) ? QueryJunction.And : (_Skip(sp, _OR_) ?
          QueryJunction.Or : QueryJunction.And);

        i = sp.CurrentIndex;

        next = !_IsReserved(sp) && sp.Next();

        if (!next) continue;

        var token = sp.Current;

        if (token.Type == ParserTokenType.Block && token.Delimiter.Text.Equals("("))
        {
          var e = new QueryExpression();

          next = e.Parse(token.BlockInnerText);

          int k = e.Count;

          if (next && k > 0) Add(j, k > 1 ? e : e[0]);
        }
        else
        {
          sp.ReturnTo(i);

          var c = new QueryCondition();

          next = c.Parse(sp);

          if (next) Add(j, c);
        }
      }
      while (next);
    }
    public override string ToString(QueryView view)
    {
      string rt = "";

      foreach (IQueryExpressionItem item in m_items)
      {
        string s = item.ToString(view);

        // An item that renders as empty text is skipped along with its junction, and the junction
        // of the first written item is never output.
        if (s.Length <= 0) continue;

        if (rt.Length > 0) rt += " " + FormatJunction(item.Junction, view) + " ";

        rt += item.IsComplex ? "(" + s + ")" : s;
      }

      return rt;
    }
  }
}
