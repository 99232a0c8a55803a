/*
 * Extension methods for a ListView in details view. They can stretch one column over the width the
 * other columns leave free, stop users from resizing columns, and ignore check-box changes made
 * while a mouse button is down. They also return the item when exactly one is selected. The mouse
 * flag is a single static field shared by every list view these methods are attached to.
 */
using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
	internal static class ListViewExtensions
	{
		public static void FitColumn(this ListView listView, int index = -1)
		{
			if (listView == null) return;
			if (listView.View != View.Details) return;

			var columns = listView.Columns;

			var count = columns.Count;

			if (count < 1) return;
			// A missing or out-of-range index, such as the default -1, picks the last column.
			if (index < 0 || index >= count) index = count - 1;

			var column = columns[index];
			var fullWidth = listView.ClientRectangle.Width;

			// sottrae la largehezza di ogni colonna che non sia la colonna considerata
			foreach (ColumnHeader col in columns)
			{
				if (col != column)
					fullWidth -= col.Width;
			}

			// la larghezza minima di una colonna è 100
			column.Width = fullWidth > 100 ? fullWidth : 100;
		}

		public static void DisableColumnSizing(this ListView listView)
		{
			if (listView == null) return;

			listView.ColumnWidthChanging += (_sender, _e) =>
			{
				// The column's current width is put back as the new width, so cancelling leaves it
				// unchanged.
				_e.NewWidth = (_sender as ListView).Columns[_e.ColumnIndex].Width;
				_e.Cancel = true;
			};
		}

		private static Boolean s_clicked = false;

		public static void DisableDoubleClickCheckBox(this ListView listView)
		{
			if (listView == null) return;

			listView.MouseDown += (_sender, _e) => { s_clicked = true; };
			listView.MouseUp += (_sender, _e) => { s_clicked = false; };
			listView.ItemCheck += (_sender, _e) =>
			{
				if (s_clicked)
				{
					_e.NewValue = _e.CurrentValue;
				}
			};
		}

		public static ListViewItem GetSelectedItem(this ListView listView)
		{
			var selectedItems = listView?.SelectedItems;
			// Returns null when the list is null or when zero or several items are selected.
			return selectedItems?.Count == 1 ? selectedItems[0] : null;
		}
	}
}
