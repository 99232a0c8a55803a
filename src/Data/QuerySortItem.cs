/*
 * Stores one sort column name and its direction, copies itself through the copy constructor, and
 * can replace its column name with the matching one from a Rowset.
 */
namespace ValroVex.Data
{
public sealed class QuerySortItem
{
    #region Constructor(s)

    public QuerySortItem(string column = null, QueryDirection direction = QueryDirection.Asc)
    {
        Column = column;
        Direction = direction;
    }

    public QuerySortItem(QuerySortItem item)
    {
        if (item != null)
        {
            Column = item.Column;
            Direction = item.Direction;
        }
        else
        {
            // A null source gives an empty name, whereas the default constructor leaves Column
            // null.
            Column = "";
            Direction = QueryDirection.Asc;
        }
    }

    #endregion

    #region Properties

    public string Column { get; set; }

    public QueryDirection Direction { get; set; }

    #endregion

    #region Methods

    public QuerySortItem Clone()
    {
        return new QuerySortItem(this);
    }

    public bool Fix(Rowset rs)
    {
        if (rs == null) return false;
        // The name is passed through Query.ParseName before the lookup. On a miss, Column stays
        // unchanged and false is returned.
        int index = rs.Columns.IndexOf(Query.ParseName(Column));
        if (index < 0) return false;
        // On a match, the column name stored in the rowset replaces the given one.
        Column = rs.Columns[index].ColumnName;
        return true;
    }

    #endregion
}
}
