/*
 * Saves and restores a DataGridView's current cell and scroll offsets: GetPosition copies them
 * into a DataGridViewPosition and SetPosition applies one back to a grid. A value of -1 in the
 * position means "keep what the grid already has".
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    internal sealed class DataGridViewPosition
    {
        /// <summary>
        /// All four values start at -1, which SetPosition reads as unset: a negative row or column
        /// falls back to the grid's current cell, and a negative first row or column leaves that
        /// scroll offset untouched.
        /// </summary>
        public DataGridViewPosition()
        {
            this.Row = -1;
            this.Column = -1;
            this.FirstRow = -1;
            this.FirstColumn = -1;
        }

        /// <summary>
        /// Getta/Setta la riga
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Getta/Setta la colonna
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Getta/Setta la prima riga
        /// </summary>
        public int FirstRow { get; set; }

        /// <summary>
        /// Getta/Setta la prima colonna
        /// </summary>
        public int FirstColumn { get; set; }
    }

    internal static class DataGridViewExtensions
    {
        /// <summary>
        /// Ottiene la posizione attuale
        /// </summary>
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        public static DataGridViewPosition GetPosition(this DataGridView grid)
        {
            DataGridViewPosition position = null;
            if (grid != null)
            {
                // With no current cell, reading CurrentCell.RowIndex throws, and the catch then
                // returns null rather than a half-filled position; a null grid also gives null.
                try
                {
                    position = new DataGridViewPosition();
                    position.Row = grid.CurrentCell.RowIndex;
                    position.Column = grid.CurrentCell.ColumnIndex;
                    position.FirstRow = grid.FirstDisplayedScrollingRowIndex;
                    position.FirstColumn = grid.FirstDisplayedScrollingColumnIndex;
                }
                catch
                {
                    position = null;
                }
            }
            return position;
        }

        /// <summary>
        /// Imposta la posizione attuale
        /// </summary>
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        public static void SetPosition(this DataGridView grid, DataGridViewPosition position)
        {
            if (grid != null && position != null)
            {
                try
                {
                    // Each coordinate falls back to the current cell only when the stored one is
                    // negative, e.g. Row 5 with Column -1 moves to row 5 but keeps the current
                    // column.
                    int r = (position.Row >= 0) ? position.Row : grid.CurrentCell.RowIndex;
                    int c = (position.Column >= 0) ? position.Column : grid.CurrentCell.ColumnIndex;
                    // The grid indexer takes the column first. An exception at any step is
                    // swallowed and leaves the earlier steps applied, e.g. a moved current cell
                    // with an unrestored scroll.
                    grid.CurrentCell = grid[c, r];
                    if (position.FirstRow >= 0)
                        grid.FirstDisplayedScrollingRowIndex = position.FirstRow;
                    if (position.FirstColumn >= 0)
                        grid.FirstDisplayedScrollingColumnIndex = position.FirstColumn;
                }
                catch
                {
                }
            }
        }
    }
}
