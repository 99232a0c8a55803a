/*
 * Parses and writes a TOP clause, which is a row count with optional PERCENT and WITH TIES flags.
 * CheckAndParse first tests for the keyword, builds and parses an instance only when it is found,
 * and returns null otherwise.
 */
namespace ValroVex.Data
{
internal sealed class QueryTop : Query
{
    #region Constructor

    public QueryTop()
    {
        Clear();
    }

    #endregion

    #region Methods

    public static bool Check(StringParser sp)
    {
        return _Check(sp, _TOP_);
    }

    public static QueryTop CheckAndParse(StringParser sp)
    {
        if (!Check(sp)) return null;
        var top = new QueryTop();
        top.Parse(sp);
        return top;
    }

    #endregion

    #region Properties

    public int Count { get; set; }

    public bool Percent { get; set; }

    public bool WithTies { get; set; }

    #endregion

    #region Query interface implementation

    public override void Clear()
    {
        Count = 0;
        Percent = false;
        WithTies = false;
    }

    protected override void OnParse(StringParser sp)
    {
        _Skip(sp, _TOP_);
        // A value token must follow the keyword.
        _IncompleteException(sp.Next(), _TOP_);
        // The token text is converted through Any to int. For input of _TOP_, 10 and _PERCENT_,
        // this gives Count 10, Percent true and WithTies false.
        Count = (int)new Any(sp.Current.Text, null);
        // PERCENT is looked for before WITH TIES.
        Percent = _Skip(sp, _PERCENT_);
        WithTies = _Skip(sp, _WITH_TIES_);
    }

    public override string ToString(QueryView view)
    {
        // The count is always written, and each flag is appended only when it is set.
        var result = $"{_TOP_} {Count}";
        if (Percent) result = SqlConcat(result, _PERCENT_);
        if (WithTies) result = SqlConcat(result, _WITH_TIES_);
        return result;
    }

    #endregion
}
}
