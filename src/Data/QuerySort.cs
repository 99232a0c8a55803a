/*
 * Holds an ordered list of sort items, each a column name and a direction, and converts it both
 * ways. OnParse reads comma-separated "column [ASC|DESC]" entries from a StringParser, and
 * ToString writes the items back as a comma-joined list. Set and the copy constructor fill the
 * list with clones of another sort's items. Fix matches every item's column against a Rowset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace ValroVex.Data
{
public sealed class QuerySort : Query, IEnumerable<QuerySortItem>
{
    #region Field(s)

    /// <summary>
    /// Items keep insertion order, which is the order they are parsed and written.
    /// </summary>
    private readonly List<QuerySortItem> m_items = new List<QuerySortItem>();

    #endregion

    #region Constructor

    public QuerySort(QuerySort sort = null)
    {
        // A null argument leaves the list empty.
        Set(sort);
    }

    #endregion

    #region Methods

    public override void Clear()
    {
        m_items.Clear();
    }

    #endregion

    #region List management

    public int Count
    {
        get { return m_items.Count; }
    }

    public QuerySortItem this[int index]
    {
        get { return m_items[index]; }
    }

    public void Add(QuerySortItem item)
    {
        // Null items are dropped silently, so the list never holds null.
        if (item != null) m_items.Add(item);
    }

    public void Add(string column = null, QueryDirection direction = QueryDirection.Asc)
    {
        // The item is always added, because a newly built item is never null.
        Add(new QuerySortItem(column, direction));
    }

    public void RemoveAt(int index)
    {
        m_items.RemoveAt(index);
    }

    #endregion

    #region IEnumerable<QuerySortItem>

    public IEnumerator<QuerySortItem> GetEnumerator()
    {
        return m_items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    #region Sort copy

    public void Set(QuerySort sort = null)
    {
        // The list is cleared first, so Set replaces rather than appends. Each copied item is a
        // clone, so later changes to it do not touch the source.
        Clear();
        if (sort != null)
            foreach (QuerySortItem item in sort)
                Add(item.Clone());
    }

    #endregion

    #region Column fix

    public bool Fix(Rowset rs)
    {
        bool result = true;
        // The &= does not short-circuit, so every item is fixed even after one fails. The result
        // is true only if all items succeed, or if the list is empty.
        foreach (QuerySortItem item in m_items)
            result &= item.Fix(rs);
        return result;
    }

    #endregion

    #region Query implementation

    protected override void OnParse(StringParser sp)
    {
        string reason = "Sintassi ordinamento";
        int index = 0;
        // For "A DESC, B", A opens an item and DESC sets Desc. The comma adds that item and resets
        // index. B opens a second item, which the final pass adds with Asc.
        QuerySortItem current = null;
        bool next;
        do
        {
            // The loop ends when _IsReserved(sp) is true or no token is left. A comma, or that
            // end, closes the current entry; a comma with no open entry is ignored.
            next = !_IsReserved(sp) && sp.Next();
            if (next && !sp.Current.Text.Equals(","))
            {
                // index counts the tokens within one entry, and the condition allows at most two:
                // the name and the direction.
                _IncompleteException(++index <= 2, reason);
                ParserToken token = sp.Current;
                if (index == 1)
                {
                    // A block token passes only when its delimiter is "[".
                    _IncompleteException(token.Type != ParserTokenType.Block || token.Delimiter.Text.Equals("["), reason);
                    current = new QuerySortItem(token.Text);
                }
                else if (index == 2)
                {
                    bool desc = token.Text.EqualsNoCase(_DESC_);
                    _IncompleteException(desc || token.Text.EqualsNoCase(_ASC_), reason);
                    // Any accepted word other than DESC leaves the item at its default of Asc.
                    if (desc) current.Direction = QueryDirection.Desc;
                }
            }
            else if (current != null)
            {
                Add(current);
                current = null;
                index = 0;
            }
        } while (next);
    }

    public override string ToString(QueryView view)
    {
        var args = new ParamCollection(", ");
        foreach (QuerySortItem item in m_items)
        {
            string val = item.Column;
            // Items without a column are left out of the output.
            if (!string.IsNullOrEmpty(val))
            {
                val = FormatName(val, null);
                // Desc is always written; Asc is written only in the Descriptive view.
                if (item.Direction == QueryDirection.Desc || view == QueryView.Descriptive)
                    val = val + " " + FormatDirection(item.Direction, view);
                args.Add((Any)val);
            }
        }
        return args.ToString();
    }

    #endregion
}
}
