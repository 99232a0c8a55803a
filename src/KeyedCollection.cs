namespace ValroVex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Collection whose items carry their own key. Keys are unique within one collection, and each
    /// item records the collection that owns it.
    /// </summary>
    public abstract class KeyedCollection<TKey, TItem> : Collection<TItem>, IKeyedCollection<TKey>, IComparableCollection<TItem>
        where TKey : IComparable
        where TItem : KeyedItem<TKey>
    {
        protected KeyedCollection() : base(new List<TItem>())
        {
        }

        #region - chiavi

        /// <summary>
        /// Linear scan with each item's KeyEquals, so a lookup costs O(n) and changing an item's
        /// key needs no reindexing.
        /// </summary>
        public int IndexOf(TKey key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Items[i].KeyEquals(key))
                    return i;
            }
            return -1;
        }

        public bool Contains(TKey key)
        {
            return IndexOf(key) >= 0;
        }

        public TItem Find(TKey key)
        {
            int i = IndexOf(key);
            // A missing key gives null.
            return i >= 0 ? this[i] : default(TItem);
        }

        public virtual TItem MatchingItem(TItem item)
        {
            return item != null ? Find(item.ItemKey) : null;
        }

        #endregion

        #region - Gestione collezione

        /// <summary>
        /// Items also call this through IKeyedCollection when their key changes while they are
        /// owned.
        /// </summary>
        private void DuplicateCheck(TKey key)
        {
            if (Contains(key))
                throw new ArgumentException(string.Format("Chiave duplicata '{0}'", key));
        }

        void IKeyedCollection<TKey>.DuplicateCheck(TKey key)
        {
            DuplicateCheck(key);
        }

        protected override void InsertItem(int index, TItem item)
        {
            // Null items are skipped, so Add(null) leaves the collection unchanged.
            if (item == null)
                return;

            //  gestione del controllo sulla validità del contenuto

            try
            {
                //  dobbiamo prima controllare che non esistano item con la stessa chiave
                DuplicateCheck(item.ItemKey);

                //  setta anche l'owner dell'item
                item.Collection = this;

                //  inserisce nella collection base
                base.InsertItem(index, item);
            }
            catch (Exception e)
            {
                // On a duplicate key the item is not inserted. The check runs before the owner is
                // set, so a rejected item stays unowned.
                e.Catch();
            }
        }

        protected override void SetItem(int index, TItem item)
        {
            if (item == null)
                return;

            try
            {
                //  dobbiamo prima controllare che non esistano altri item con la stessa chiave
                int i = IndexOf(item.ItemKey);
                if (i >= 0 && i != index)
                    DuplicateCheck(item.ItemKey);

                //  resetta l'owner dell'item in posizione "index"
                this[index].Collection = null;

                //  setta anche l'owner dell'item
                item.Collection = this;

                // The old item is detached first, so its later key changes are no longer checked
                // against this collection.
                base.SetItem(index, item);
            }
            catch (Exception e)
            {
                e.Catch();
            }
        }

        protected override void RemoveItem(int index)
        {
            //  resetta l'owner dell'item in posizione "index"
            this[index].Collection = null;

            //  rimuove il valore in posizione "index"
            base.RemoveItem(index);
        }

        /// <summary>
        /// Owners are detached so the cleared items stop validating key changes against this
        /// collection.
        /// </summary>
        protected override void ClearItems()
        {
            //  resetta l'owner di tutti gli item
            foreach (TItem item in Items)
            {
                item.Collection = null;
            }

            base.ClearItems();
        }

        /// <summary>
        /// Each item goes through Add, so nulls and duplicates are skipped one at a time while the
        /// rest are added.
        /// </summary>
        public void AddRange(IList<TItem> items)
        {
            if (items != null)
            {
                foreach (TItem item in items)
                {
                    Add(item);
                }
            }
        }

        //  rimuove un elemento in base alla sua chiave
        public void Remove(TKey key)
        {
            //  rimuove un elemento per chiave
            int i = IndexOf(key);
            // An absent key is a no-op.
            if (i >= 0)
                RemoveAt(i);
        }
        #endregion

        public TItem[] ToArray()
        {
            // Returns a copy, so later changes to the collection do not affect it.
            return Items.ToList().ToArray();
        }
    }
}
