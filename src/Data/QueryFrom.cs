/*
 * Parses and renders the FROM clause, keeping the whole source as one text, which may be a single
 * name, longer text or a SELECT subquery.
 */
namespace ValroVex.Data
{
  sealed class QueryFrom : Query
  {
    // public constructors --------------------------------------------------

    public QueryFrom()
    {
      Clear();
    }



    public static bool Check(StringParser sp)
    {
      return _Check(sp, _FROM_);
    }
    public static QueryFrom CheckAndParse(StringParser sp)
    {
      if (!Check(sp)) return null;

      var q = new QueryFrom();

      q.Parse(sp);

      return q;
    }



    // public properties ----------------------------------------------------

    public string Source { get; set; } // {custom}



    public override void Clear()
    {
      Source = null;
    }
    /// <summary>
    /// Joins every token up to the next reserved word into one Source text. An error is raised only
    /// when the FROM keyword was read and no source follows it.
    /// </summary>
    protected override void OnParse(StringParser sp)
    {
      bool skipped = _Skip(sp, _FROM_);
      bool next;
      int i = -1;

      do
      {
        next = !_IsReserved(sp) && sp.Next();

        if (next && i < 0)
        {
          i = sp.CurrentIndex;
        }
      }
      while (next);

      if (i >= 0)
      {
        sp.JoinTo(i);

        Source = sp.Current.Text;
      }
      else _IncompleteException(!skipped, _FROM_);
    }
    public override string ToString(QueryView view)
    {
      string s = Source;

      if (string.IsNullOrEmpty(s)) return "";

      // A source that starts with SELECT is bracketed as a subquery. A source of exactly one token
      // is formatted as a name, while longer text is written as is.
      var sp = _BeginParse(s);

      if (QuerySelect.Check(sp)) s = "(" + s + ")";
      else if (!sp.Completed && sp.Next() && !sp.Next()) s = FormatName(s);

      return "FROM " + s;
    }
  }
}
