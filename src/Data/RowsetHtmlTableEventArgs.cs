/*
 * Event data naming an HTML table element, with an optional row index and column, plus Attributes
 * and Text, which stay settable after construction.
 */
using System;
using System.Data;
namespace ValroVex.Data
{
public class RowsetHtmlTableEventArgs : EventArgs
{
    /// <summary>
    /// Only the element is required; an omitted row index and column arrive as -1 and null, so
    /// handlers must check for those.
    /// </summary>
    public RowsetHtmlTableEventArgs(RowsetHtmlTableElement element, int rowIndex = -1, DataColumn dc = null)
    {
        Element = element;
        RowIndex = rowIndex;
        Column = dc;
    }
    public RowsetHtmlTableElement Element { get; }
    public int RowIndex { get; }
    public DataColumn Column { get; }
    public string Attributes { get; set; }
    public string Text { get; set; }
}
}
