/*
 * Parses and renders the ORDER BY clause by handing the sort list to a QuerySort. An empty sort
 * renders as empty text without the keyword. Reading the keyword with no sort entries after it
 * raises an incomplete-clause error.
 */
namespace ValroVex.Data
{
  sealed class QueryOrderBy : Query
  {
    // private fields -------------------------------------------------------

    private QuerySort m_sort;



    // public constructors --------------------------------------------------

    public QueryOrderBy()
    {
      Clear();
    }



    public static bool Check(StringParser sp)
    {
      return _Check(sp, _ORDER_BY_);
    }
    public static QueryOrderBy CheckAndParse(StringParser sp)
    {
      if (!Check(sp)) return null;

      var q = new QueryOrderBy();

      q.Parse(sp);

      return q;
    }



    // public properties ----------------------------------------------------

    public QuerySort Sort
    {
      get { return m_sort; }
      // Assigning null installs an empty QuerySort, so Clear leaves a usable sort and readers
      // never see null.
      set { m_sort = value ?? new QuerySort(); }
    }



    public override void Clear()
    {
      Sort = null;
    }
    protected override void OnParse(StringParser sp)
    {
      bool skipped = _Skip(sp, _ORDER_BY_);

      Sort.Parse(sp);

      _IncompleteException(!skipped || Sort.Count > 0, _ORDER_BY_);
    }
    public override string ToString(QueryView view)
    {
      var sort = Sort.ToString(view);

      return sort.Length <= 0 ? sort : ("ORDER BY " + sort);
    }
  }
}
