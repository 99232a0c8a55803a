using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    /// <summary>
    /// Griglia di righe con segnatura delle righe, indicata nell'intestazione di riga.
    /// </summary>
    [ToolboxBitmap(typeof(DataGridView))]
    internal class RowsetControl : DataGridView
    {
        /// <summary>
        /// Marks are kept by the bound data row when there is one, so they survive a re-sort of
        /// the grid, which rebuilds its rows.
        /// </summary>
        private readonly HashSet<object> m_marked = new HashSet<object>();
        private RowsetMarking m_marking = RowsetMarking.Multiple;

        [Description("Modalità di segnatura delle righe"), Category("Behavior")]
        [DefaultValue(RowsetMarking.Multiple)]
        public RowsetMarking Marking
        {
            get { return m_marking; }
            set
            {
                if (value == m_marking)
                    return;
                m_marking = value;
                // Marks that the new mode does not allow are dropped.
                if (value == RowsetMarking.Disabled || (value == RowsetMarking.Single && m_marked.Count > 1))
                    ClearMarks();
            }
        }

        private static object KeyOf(DataGridViewRow row)
        {
            var bound = row.DataBoundItem;
            return (bound as DataRowView)?.Row ?? bound ?? row;
        }

        private bool IsValidRow(int index) => index >= 0 && index < Rows.Count && !Rows[index].IsNewRow;

        public bool IsRowMarked(int index)
        {
            return IsValidRow(index) && m_marked.Contains(KeyOf(Rows[index]));
        }

        /// <summary>
        /// Segna o toglie il segno alla riga; con <see cref="RowsetMarking.Single"/> il segno su
        /// una riga toglie quello delle altre, con <see cref="RowsetMarking.Disabled"/> non fa nulla.
        /// </summary>
        public void Mark(int index, bool marked = true)
        {
            if (m_marking == RowsetMarking.Disabled || !IsValidRow(index))
                return;
            var key = KeyOf(Rows[index]);
            if (marked)
            {
                if (m_marking == RowsetMarking.Single)
                    ClearMarks();
                m_marked.Add(key);
            }
            else
            {
                m_marked.Remove(key);
            }
            InvalidateRow(index);
        }

        private void ClearMarks()
        {
            m_marked.Clear();
            Invalidate();
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            // Marks belong to the rows of the previous source.
            m_marked.Clear();
            base.OnDataSourceChanged(e);
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!RowHeadersVisible || !IsRowMarked(e.RowIndex))
                return;
            // A dot in the middle of the row header.
            var size = Math.Min(8, Math.Min(RowHeadersWidth, e.RowBounds.Height) - 4);
            if (size <= 0)
                return;
            var x = e.RowBounds.Left + (RowHeadersWidth - size) / 2;
            var y = e.RowBounds.Top + (e.RowBounds.Height - size) / 2;
            e.Graphics.FillEllipse(SystemBrushes.Highlight, x, y, size, size);
        }
    }
}
