/*
 * Parses and renders a SELECT statement: optional DISTINCT and TOP, a column list, then FROM
 * followed by WHERE, GROUP BY, HAVING and ORDER BY in that fixed order. Each clause is read by its
 * own class from the shared StringParser. Simple builds a SELECT string straight from its parts,
 * without parsing.
 */
namespace ValroVex.Data
{
  sealed class QuerySelect : Query
  {
    // public properties ----------------------------------------------------

    public bool Distinct { get; set; }
    public QueryTop Top { get; set; }
    public ParamCollection Columns { get; private set; } // {csv}
    public QueryFrom From { get; private set; }
    public QueryWhere Where { get; set; }
    public QueryGroupBy GroupBy { get; set; }
    public QueryHaving Having { get; set; }
    public QueryOrderBy OrderBy { get; set; }



    public QuerySelect()
    {
      Clear();
    }



    public static bool Check(StringParser sp)
    {
      return _Check(sp, _SELECT_);
    }
    public static bool Check(string commandText)
    {
      return _Check(commandText, _SELECT_);
    }
    public static QuerySelect CheckAndParse(StringParser sp)
    {
      if (!Check(sp)) return null;

      var q = new QuerySelect();

      q.Parse(sp);

      return q;
    }
    /// <summary>
    /// Builds "SELECT pars FROM source", adding WHERE and ORDER BY parts when given and using "*"
    /// when pars is blank. A source that is already a SELECT is returned unchanged when nothing
    /// else is given; otherwise it is wrapped as a derived table named TempTable. A source with no
    /// space is formatted as a name. A blank source or any failure is reported and yields an empty
    /// string.
    /// </summary>
    public static string Simple(string pars, string source, string filter = null, string sort = null)
    {
      string sql;

      try
      {
        source = source.ValidTrimmedString("");

        if (source.Length == 0) throw new System.ArgumentException("Parametri clausola FROM mancanti");

        pars = pars.ValidTrimmedString(null);

        bool is_sql = Check(source);

        filter = filter.ValidTrimmedString(null);
        sort = sort.ValidTrimmedString(null);

        if (is_sql && pars == null && filter == null && sort == null) return source;

        var m = new ParamCollection(" ");

        m.Add(_SELECT_);
        m.Add(pars.ValidTrimmedString("*"));
        m.Add(_FROM_);
        m.Add(is_sql ? "(" + source + ") AS TempTable" : (source.IndexOf(' ') < 0 ? FormatName(source) : source));

        if (filter != null)
        {
          m.Add(_WHERE_);
          m.Add(filter);
        }
        if (sort != null)
        {
          m.Add(_ORDER_BY_);
          m.Add(sort);
        }

        sql = (string)m;
      }
      catch (System.Exception ex)
      {
        Fault.Catch(ex);

        sql = "";
      }

      return sql;
    }
    public static string SimpleAllColumns(string source, string filter = null, string sort = null)
    {
      return Simple(null, source, filter, sort);
    }
    public override void Clear()
    {
      Distinct = false;
      Top = null;
      Columns = new ParamCollection(", ");
      From = new QueryFrom();
      Where = null;
      GroupBy = null;
      Having = null;
      OrderBy = null;
    }
    protected override void OnParse(StringParser sp)
    {
      bool skipped = _Skip(sp, _SELECT_);

      // ALL is consumed and ignored; DISTINCT counts only when ALL was not given.
      Distinct = !_Skip(sp, _ALL_) && _Skip(sp, _DISTINCT_);
      Top = QueryTop.CheckAndParse(sp);

      int i = -1;
      string s = "";
      bool from_ok, next;

      // Tokens between commas are joined into one column text. A column is stored at each comma
      // and when FROM is reached, so "a + b, c FROM t" gives two columns.
      do
      {
        from_ok = QueryFrom.Check(sp);

        next = !from_ok && sp.Next();

        if (next && !sp.Current.Text.Equals(","))
        {
          if (i < 0) i = sp.CurrentIndex;
          else sp.JoinTo(i);

          s = sp.Current.Text;
        }
        else if (i >= 0)
        {
          Columns.Add(s);

          i = -1;
        }
      }
      while (next);

      // The clauses are read only when at least one column and a FROM were found. Otherwise an
      // incomplete error is raised if the SELECT keyword had been read.
      if (Columns.Count > 0 & from_ok)
      {
        From.Parse(sp);
        Where = QueryWhere.CheckAndParse(sp);
        GroupBy = QueryGroupBy.CheckAndParse(sp);
        Having = QueryHaving.CheckAndParse(sp);
        OrderBy = QueryOrderBy.CheckAndParse(sp);
      }
      else _IncompleteException(!skipped, _SELECT_);
    }
    public override string ToString(QueryView view)
    {
      string fromClause = From.ToString(view);

      // Without a FROM source, the whole statement renders as empty text.
      if (fromClause.Length == 0) return "";

      var m = new ParamCollection(" ");

      m.Add(_SELECT_);

      if (Distinct) m.Add(_DISTINCT_);
      if (Top != null) m.Add(Top.ToString(view));

      // An empty column list renders as "*".
      m.Add(Columns.ToString().ValidTrimmedString("*"));
      m.Add(fromClause);

      if (Where != null) m.Add(Where.ToString(view));
      if (GroupBy != null) m.Add(GroupBy.ToString(view));
      if (Having != null) m.Add(Having.ToString(view));
      if (OrderBy != null) m.Add(OrderBy.ToString(view));

      return (string)m;
    }
  }
}
