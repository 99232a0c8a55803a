/*
 * Parses and writes a WHERE clause around a QueryExpression. CheckAndParse builds an instance only
 * when the keyword is found. The Expression property never holds null, because its setter
 * substitutes an empty expression.
 */
namespace ValroVex.Data
{
internal sealed class QueryWhere : Query
{
    #region Field(s)

    private QueryExpression m_expression;

    #endregion

    #region Constructor

    public QueryWhere()
    {
        Clear();
    }

    #endregion

    #region Methods

    public static bool Check(StringParser sp)
    {
        return _Check(sp, _WHERE_);
    }

    public static QueryWhere CheckAndParse(StringParser sp)
    {
        if (!Check(sp)) return null;
        var where = new QueryWhere();
        where.Parse(sp);
        return where;
    }

    #endregion

    #region Properties

    public QueryExpression Expression
    {
        get { return m_expression; }
        // Null is replaced with a fresh empty expression, so callers can use Expression without a
        // null check.
        set { m_expression = value ?? new QueryExpression(null); }
    }

    #endregion

    #region Query interface implementation

    public override void Clear()
    {
        // This goes through the setter, so Clear leaves an empty expression rather than null.
        Expression = null;
    }

    protected override void OnParse(StringParser sp)
    {
        bool check = _Skip(sp, _WHERE_);
        Expression.Parse(sp);
        // Without the keyword the expression may be empty, but once the keyword has been skipped,
        // at least one expression element is required.
        _IncompleteException(!check || Expression.Count > 0, _WHERE_);
    }

    public override string ToString(QueryView view)
    {
        string result = Expression.ToString(view);
        // An empty expression writes nothing at all, not a bare keyword.
        if (result.Length > 0) result = "WHERE " + result;
        return result;
    }

    #endregion
}
}
