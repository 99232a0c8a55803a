/*
 * Keyed collection of NamedItem values with lookup by name, case-insensitive ordering by Name, and
 * generation of unused names.
 */
using System;
using System.Collections.Generic;

namespace ValroVex {
    public class NamedCollection<TItem> : KeyedCollection<string, TItem> where TItem : NamedItem {
        private static int Compare(TItem a, TItem b) {
            return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        }

        public TItem this[string name] {
            get { return Find(name); }
        }

        public virtual void Sort() {
            (Items as List<TItem>)?.Sort(Compare);
        }

        public TItem[] ToSortedArray() {
            List<TItem> list = new List<TItem>();
            list.AddRange(Items);
            list.Sort(Compare);
            return list.ToArray();
        }

        public string NextName(string name) {
            int n = 1;
            string name0 = name;
            // Appends 1, 2 and so on to the original name until Contains fails: with "Item" and
            // "Item1" present, "Item" gives "Item2".
            while (Contains(name))
                name = $"{name0}{n++}";
            return name;
        }
    }
}
