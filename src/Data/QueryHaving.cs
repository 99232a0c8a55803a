/*
 * Detects a HAVING clause at the parser position for QuerySelect. Parsing consumes the keyword and
 * then throws NotSupportedException, and rendering throws as well, so QuerySelect.OnParse throws
 * when it meets this clause.
 */
using System;

namespace ValroVex.Data
{
  sealed class QueryHaving : Query
  {
    // public constructors --------------------------------------------------

    public QueryHaving()
    {
      Clear();
    }



    public static bool Check(StringParser sp)
    {
      return _Check(sp, _HAVING_);
    }
    public static QueryHaving CheckAndParse(StringParser sp)
    {
      if (!Check(sp)) return null;

      var q = new QueryHaving();

      q.Parse(sp);

      return q;
    }



    public override void Clear()
    {
    }
    protected override void OnParse(StringParser sp)
    {
      _Skip(sp, _HAVING_);

      throw new NotSupportedException();
    }
    public override string ToString(QueryView view)
    {
      throw new NotSupportedException();
    }
  }
}
