/*
 * Pairs keys of any comparable type with strings in a keyed collection that refuses duplicate
 * keys. Lookups work both ways: string by key, and key by string.
 */
namespace ValroVex
{
    using System;

    internal class KeyedString<TKey> : KeyedItem<TKey> where TKey : IComparable
    {
        public KeyedString(TKey key, string value) : base(key)
        {
            Value = value;
        }

        //  proprietà ridenominata della chiave di base
        public TKey Key
        {
            get
            {
                return ItemKey;
            }
            set
            {
                // Goes through ItemKey, so when the item already belongs to a collection, the new
                // key is checked against the keys of the other items.
                ItemKey = value;
            }
        }

        //  valore della stringa
        public string Value { get; set; }
    }

    internal class KeyedStringCollection<TKey> : KeyedCollection<TKey, KeyedString<TKey>>
        where TKey : IComparable
    {
        public void Add(TKey key, string value)
        {
            base.Add(new KeyedString<TKey>(key, value));
        }

        public void Insert(int index, TKey key, string value)
        {
            Insert(index, new KeyedString<TKey>(key, value));
        }

        public string FindString(TKey key, string defValue = null)
        {
            KeyedString<TKey> ks;
            // Find runs inside a Fault.ActionNone scope. If the key is missing, the result is
            // defValue, or an empty string when defValue is null.
            using (Fault.ActionNone())
            {
                ks = Find(key);
            }
            return ks != null ? ks.Value : (defValue ?? string.Empty);
        }

        public TKey FindKey(string value, TKey defKey, bool ignoreCase = false)
        {
            // Scans in insertion order and returns the first matching key. With ignoreCase, "abc"
            // matches "ABC".
            foreach (KeyedString<TKey> ks in Items)
            {
                if (string.Compare(ks.Value, value, ignoreCase) == 0)
                    return ks.Key;
            }
            return defKey;
        }
    }
}
