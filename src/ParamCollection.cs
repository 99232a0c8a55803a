/*
 * Ordered list of Any values joined by a separator, with index access that does not throw: reads
 * outside the list give Any.Null, writes and inserts past the end pad with Any.Null, and RemoveAt
 * ignores bad indexes. FromString and ToString convert to and from the separated text.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ValroVex {
    internal class ParamCollection : Collection<Any> {
        public ParamCollection(string separator = null) {
            Separator = separator.ValidString(",");
        }

        public ParamCollection(char separator) : this(separator.ToString()) {
        }

        public static implicit operator string(ParamCollection list) {
            return list?.ToString() ?? "";
        }

        public static ParamCollection ByDot {
            get { return new ParamCollection("·"); }
        }

        public static ParamCollection ByPipe {
            get { return new ParamCollection("|"); }
        }

        public string Separator { get; }

        private bool ValidIndex(int index) {
            return index >= 0 && index < Count;
        }

        private void GrowTo(int index) {
            while (index > Count)
                Add(Any.Null);
        }

        /// <summary>
        /// These members hide the base ones instead of overriding them, so they apply only when
        /// called through a ParamCollection reference. Example: Insert(5, x) on 3 items puts nulls
        /// at 3 and 4 and x at 5.
        /// </summary>
        public void Insert(int index, Any param) {
            GrowTo(index);
            base.Insert(index, param);
        }

        public void RemoveAt(int index) {
            if (ValidIndex(index))
                base.RemoveAt(index);
        }

        public new Any this[int index] {
            get { return ValidIndex(index) ? Items[index] : Any.Null; }
            set {
                // Keeps index + 1 from overflowing; a write at int.MaxValue is ignored.
                if (index >= int.MaxValue)
                    return;
                GrowTo(index + 1);
                Items[index] = value;
            }
        }

        public void Sort() {
            (Items as List<Any>)?.Sort((_a, _b) => _a.CompareTo(_b));
        }

        public new Any[] ToArray() {
            Any[] array = new Any[Count];
            CopyTo(array, 0);
            return array;
        }

        public ParamCollection FromString(string str) {
            Clear();
            if (str.IsNullOrEmpty(false))
                return this;
            // StringSplitOptions.None keeps empty pieces, so "a,,b" with "," gives three items,
            // the middle one empty; the collection is cleared first and returned for chaining.
            foreach (string s in str.Split(new string[] { Separator }, System.StringSplitOptions.None))
                Add(s);
            return this;
        }

        public override string ToString() {
            return string.Join(Separator, ToArray());
        }
    }
}
