namespace ValroVex
{
    using System;

    /// <summary>
    /// Base for items of KeyedCollection. Collection is set by the owning collection and is null
    /// while the item is unowned.
    /// </summary>
    public abstract class KeyedItem<TKey> where TKey : IComparable
    {
        private TKey m_key;

        internal IKeyedCollection<TKey> Collection;

        /// <summary>
        /// Collection is still null here, so OnValidateKey skips the duplicate check.
        /// </summary>
        protected KeyedItem(TKey key)
        {
            //  utilizziamo la logica di assegnazione "in sicurezza" del campo chiave
            ItemKey = key;
        }

        public virtual bool KeyEquals(TKey other)
        {
            // Keys are compared through Any.Compare with numbers by value, not through
            // TKey.Equals.
            return Any.Compare(m_key, other, AnyNumericCompare.ByValue) == 0;
        }

        //  forza la chiamata del controllo sul campo Key solo durante la modifica o l'inserimento, non nel ctor
        protected virtual bool OnValidateKey(ref TKey key)
        {
            //  se ho un owner ed è cambiata la chiave chiamo il controllo
            if (Collection != null && !KeyEquals(key))
                Collection.DuplicateCheck(key);

            // Overrides may adjust the key through ref, or return false to keep the old one.
            return true;
        }

        protected internal TKey ItemKey
        {
            get
            {
                return m_key;
            }
            set
            {
                //  se il valore che vogliamo settare è già stato settato non facciamo nulla
                if (KeyEquals(value))
                    return;

                // A rejected key leaves m_key unchanged. Validation runs before the assignment, so
                // the owner never holds two equal keys.
                try
                {
                    using (Fault.ActionThrow(SeverityLevel.Warning))
                    {
                        //  se la nuova chiave non è valida non viene settata
                        if (OnValidateKey(ref value))
                        {
                            m_key = value;
                        }
                    }
                }
                catch (Exception e)
                {
                    e.Catch();
                }
            }
        }

        //  restituisce l'indice dell'item all'interno della collection
        protected internal int ItemIndex
        {
            get
            {
                // Gives -1 when the item belongs to no collection.
                return Collection?.IndexOf(ItemKey) ?? -1;
            }
        }
    }
}
