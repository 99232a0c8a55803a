/*
 * Extension methods that put IItemData items into a ComboBox and read them back through ItemData.
 * With a null combo, AddData(object) gives -1 and the other methods pass null to ItemData.
 */
using System.Windows.Forms;

namespace ValroVex.Forms
{
    internal static class ComboBoxExtensions
    {
        public static int AddData(this ComboBox combo, IItemData data, ItemDataOptions options = ItemDataOptions.Root)
        {
            return ItemData.AddTo(combo?.Items, data, options);
        }

        public static int AddData(this ComboBox combo, object value, string text = null)
        {
            return combo != null ? combo.Items.Add(new ItemData(value, text)) : -1;
        }

        public static bool SelectData(this ComboBox combo, object value)
        {
            // ItemData.SearchIn receives a callback that selects the index of the item it finds.
            return ItemData.SearchIn(combo?.Items, value, _index => combo.SelectedIndex = _index);
        }

        public static IItemData GetData(this ComboBox combo, int index = -1)
        {
            // Passes the requested index together with the currently selected item.
            return ItemData.GetFrom(combo?.Items, index, combo?.SelectedItem);
        }

        public static Any GetValue(this ComboBox combo, int index = -1)
        {
            return GetData(combo, index)?.Value ?? Any.Null;
        }

        public static T GetValue<T>(this ComboBox combo, T defValue, int index = -1)
        {
            // The Any result is boxed to object and converted to T, with defValue as the fallback.
            return ((object) GetValue(combo, index)).To(defValue);
        }
    }
}
