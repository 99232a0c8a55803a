using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SmartAssembly.Attributes;

namespace ValroVex
{
    /// <summary>
    /// Opzioni di ricerca e di inserimento degli elementi di un albero <see cref="IItemData"/>
    /// </summary>
    [Flags, ComVisible(true)]
    public enum ItemDataOptions
    {
        /// <summary>Solo gli elementi figli diretti (per la ricerca)</summary>
        None = 0,
        /// <summary>Comprende l'elemento di partenza (radice)</summary>
        Root = 1,
        /// <summary>Scende in tutti i rami, a ogni livello</summary>
        Nested = 2,
        /// <summary>Solo i rami (insieme a <see cref="Leaf"/>: tutti)</summary>
        Branch = 4,
        /// <summary>Solo le foglie (insieme a <see cref="Branch"/>: tutti)</summary>
        Leaf = 8,
        /// <summary>Comprende l'elemento di partenza, come <see cref="Root"/></summary>
        IncludeSelf = 16,
        /// <summary>Inserisce gli elementi figli diretti della radice (per <see cref="ItemData.AddTo"/>)</summary>
        ExpandRoot = 32,
    }

    /// <summary>
    /// Tipo d'icona richiesta per un elemento di un albero
    /// </summary>
    public enum ItemIconType
    {
        /// <summary>Ramo chiuso</summary>
        Branch,
        /// <summary>Ramo aperto</summary>
        ExpandedBranch,
        /// <summary>Ramo terminale (foglia)</summary>
        Leaf,
    }

    /// <summary>
    /// Elemento di un albero di valori con testo: un ramo contiene altri elementi, una foglia no
    /// </summary>
    public interface IItemData : IEnumerable<IItemData>
    {
        /// <summary>Valore associato</summary>
        Any Value { get; }
        /// <summary>Testo visualizzato</summary>
        string Text { get; }
        /// <summary>Vero per i rami</summary>
        bool IsBranch { get; }
        /// <summary>Numero di elementi figli diretti</summary>
        int Count { get; }
        /// <summary>Vero se un elemento ha il valore specificato</summary>
        bool Contains(object value, ItemDataOptions options = ItemDataOptions.None);
        /// <summary>Primo elemento con il valore specificato, oppure null</summary>
        IItemData Find(object value, ItemDataOptions options = ItemDataOptions.None);
    }

    /// <summary>
    /// Stato (aperto o chiuso) dei rami di un albero, conservato altrove
    /// </summary>
    public interface IItemBranchesState
    {
        /// <summary>Vero se il ramo è aperto</summary>
        bool this[IItemData data] { get; set; }
        /// <summary>Rilegge lo stato alla prossima richiesta</summary>
        void Refresh();
    }

    /// <summary>
    /// Interfaccia COM di <see cref="ItemData"/> (l'ordine dei membri fa parte del contratto)
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComItemData
    {
        object Value { get; }
        string Text { get; }
        bool IsBranch { get; }
        int Count { get; }
        IComItemData this[int index] { get; }
        bool Contains(object value, ItemDataOptions options = ItemDataOptions.None);
        IComItemData Find(object value, ItemDataOptions options = ItemDataOptions.None);
    }

    /// <summary>
    /// Elemento di un albero di valori con testo; usato anche come item di ComboBox e ListBox
    /// (il testo visualizzato è <see cref="ToString"/>)
    /// </summary>
    [DoNotObfuscateType, DoNotPruneType]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IComItemData))]
    public sealed class ItemData : IItemData, IComItemData
    {
        #region Costruttori
        /// <summary>
        /// Costruttore di una foglia
        /// </summary>
        /// <param name="value">Valore (anche <see cref="Any"/>)</param>
        /// <param name="text">Testo; se null assume come testo il valore</param>
        public ItemData(object value, string text = null) : this(value, text, false)
        {
        }

        private ItemData(object value, string text, bool isBranch)
        {
            m_value = value is Any any ? any : new Any(value);
            m_text = text;
            m_isBranch = isBranch;
        }

        /// <summary>
        /// Crea un ramo (tipicamente la radice di un albero, senza valore né testo)
        /// </summary>
        public static ItemData NewBranch(object value = null, string text = null)
        {
            return new ItemData(value, text, true);
        }
        #endregion

        #region Proprietà
        public Any Value { get { return m_value; } }

        public string Text
        {
            get
            {
                if (m_text != null)
                    return m_text;
                return m_value.IsNull ? null : m_value.ToString();
            }
        }

        public bool IsBranch { get { return m_isBranch; } }

        public int Count { get { return m_items == null ? 0 : m_items.Count; } }

        /// <summary>
        /// Elemento figlio diretto; null se l'indice non è valido
        /// </summary>
        public ItemData this[int index]
        {
            get { return m_items.IsValidIndex(index) ? m_items[index] : null; }
        }
        #endregion

        #region Gestione elementi
        /// <summary>
        /// Aggiunge una foglia
        /// </summary>
        /// <returns>L'elemento aggiunto</returns>
        public ItemData Add(object value, string text = null)
        {
            return Append(new ItemData(value, text, false));
        }

        /// <summary>
        /// Aggiunge un ramo
        /// </summary>
        /// <returns>Il ramo aggiunto</returns>
        public ItemData AddBranch(object value, string text = null)
        {
            return Append(new ItemData(value, text, true));
        }

        private ItemData Append(ItemData item)
        {
            // An item that receives children becomes a branch.
            m_isBranch = true;
            (m_items ?? (m_items = new List<ItemData>())).Add(item);
            return item;
        }

        public void RemoveAt(int index)
        {
            if (m_items.IsValidIndex(index))
                m_items.RemoveAt(index);
        }

        /// <summary>
        /// Unisce gli elementi di un altro albero: i rami con lo stesso valore vengono uniti, le
        /// foglie già presenti nello stesso ramo non vengono ripetute
        /// </summary>
        public void Merge(IItemData other)
        {
            if (other == null || ReferenceEquals(other, this))
                return;

            foreach (var item in other)
            {
                if (item == null)
                    continue;
                if (item.IsBranch)
                {
                    var branch = Find(item.Value, ItemDataOptions.Branch) ?? AddBranch(item.Value, item.Text);
                    branch.Merge(item);
                }
                else if (!Contains(item.Value, ItemDataOptions.Leaf))
                {
                    Add(item.Value, item.Text);
                }
            }
        }

        /// <summary>
        /// Ordina gli elementi di tutti i livelli per testo (senza distinzione di maiuscole), con i
        /// rami prima delle foglie
        /// </summary>
        /// <param name="descending">Vero per l'ordine decrescente del testo</param>
        public void Sort(bool descending = false)
        {
            if (m_items == null)
                return;

            // The original position breaks ties, so equal texts keep their order.
            var order = new Dictionary<ItemData, int>();
            for (int i = 0; i < m_items.Count; i++)
                order[m_items[i]] = i;

            m_items.Sort((_a, _b) =>
            {
                if (_a.IsBranch != _b.IsBranch)
                    return _a.IsBranch ? -1 : 1;
                int cmp = string.Compare(_a.Text, _b.Text, StringComparison.CurrentCultureIgnoreCase);
                if (descending)
                    cmp = -cmp;
                return cmp != 0 ? cmp : order[_a].CompareTo(order[_b]);
            });

            foreach (var item in m_items)
                item.Sort(descending);
        }
        #endregion

        #region Ricerca
        /// <summary>
        /// Vero se un elemento ha il valore specificato (vedi <see cref="Find"/>)
        /// </summary>
        public bool Contains(object value, ItemDataOptions options = ItemDataOptions.None)
        {
            return Find(value, options) != null;
        }

        /// <summary>
        /// Cerca il primo elemento con il valore specificato: tra i figli diretti, più la radice con
        /// <see cref="ItemDataOptions.Root"/> o <see cref="ItemDataOptions.IncludeSelf"/>, più
        /// tutti i livelli con <see cref="ItemDataOptions.Nested"/>; <see cref="ItemDataOptions.Branch"/>
        /// e <see cref="ItemDataOptions.Leaf"/> limitano il tipo di elemento.
        /// </summary>
        /// <param name="value">Valore (anche <see cref="Any"/>); null non trova nulla</param>
        /// <param name="options">Opzioni</param>
        /// <returns>L'elemento oppure null</returns>
        public ItemData Find(object value, ItemDataOptions options = ItemDataOptions.None)
        {
            return (ItemData)FindIn(this, Unwrap(value), options);
        }

        private static IItemData FindIn(IItemData data, object value, ItemDataOptions options)
        {
            if (data == null || IsNullValue(value))
                return null;

            if ((options & (ItemDataOptions.Root | ItemDataOptions.IncludeSelf)) != 0 &&
                Accepts(data, options) && ValueEquals(data.Value, value))
                return data;

            return FindChild(data, value, options);
        }

        private static IItemData FindChild(IItemData data, object value, ItemDataOptions options)
        {
            // Depth first: a branch is checked before its children, and the children before the
            // next sibling.
            foreach (var item in data)
            {
                if (item == null)
                    continue;
                if (Accepts(item, options) && ValueEquals(item.Value, value))
                    return item;
                if ((options & ItemDataOptions.Nested) != 0 && item.IsBranch)
                {
                    var found = FindChild(item, value, options);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Branch and Leaf filter the kind of item; neither or both accept every item.
        /// </summary>
        private static bool Accepts(IItemData item, ItemDataOptions options)
        {
            var kind = options & (ItemDataOptions.Branch | ItemDataOptions.Leaf);
            if (kind == ItemDataOptions.Branch)
                return item.IsBranch;
            if (kind == ItemDataOptions.Leaf)
                return !item.IsBranch;
            return true;
        }

        private static object Unwrap(object value)
        {
            return value is Any any ? any.Value : value;
        }

        private static bool IsNullValue(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// The searched value is converted to the type of the stored one, so a Guid matches its
        /// text and an enum its number; texts compare without regard to case.
        /// </summary>
        private static bool ValueEquals(Any stored, object value)
        {
            object current = stored.Value;
            if (IsNullValue(current) || IsNullValue(value))
                return false;
            if (current.Equals(value))
                return true;

            object converted = value;
            if (current.GetType() != value.GetType())
            {
                converted = ObjectExtensions.TryConvertByType(value, current.GetType());
                if (converted == null)
                    return false;
            }

            if (current is string text)
                return string.Equals(text, converted as string, StringComparison.OrdinalIgnoreCase);
            return current.Equals(converted);
        }
        #endregion

        #region Metodi statici per liste (ComboBox, ListBox)
        /// <summary>
        /// Aggiunge gli elementi di un albero a una lista: la radice con <see cref="ItemDataOptions.Root"/>,
        /// i figli diretti con <see cref="ItemDataOptions.ExpandRoot"/>, i figli di tutti i livelli
        /// con <see cref="ItemDataOptions.Nested"/>; <see cref="ItemDataOptions.Branch"/> e
        /// <see cref="ItemDataOptions.Leaf"/> limitano il tipo di elemento.
        /// </summary>
        /// <param name="items">Lista di destinazione (null non aggiunge nulla)</param>
        /// <param name="data">Albero</param>
        /// <param name="options">Opzioni</param>
        /// <returns>Numero di elementi aggiunti</returns>
        public static int AddTo(IList items, IItemData data, ItemDataOptions options)
        {
            if (items == null || data == null)
                return 0;

            int count = 0;
            if ((options & (ItemDataOptions.Root | ItemDataOptions.IncludeSelf)) != 0 && Accepts(data, options))
            {
                items.Add(data);
                count++;
            }
            if ((options & (ItemDataOptions.ExpandRoot | ItemDataOptions.Nested)) != 0)
                count += AddChildrenTo(items, data, options);
            return count;
        }

        private static int AddChildrenTo(IList items, IItemData data, ItemDataOptions options)
        {
            int count = 0;
            foreach (var item in data)
            {
                if (item == null)
                    continue;
                if (Accepts(item, options))
                {
                    items.Add(item);
                    count++;
                }
                // Nested items follow their branch, so the list keeps the tree order.
                if ((options & ItemDataOptions.Nested) != 0 && item.IsBranch)
                    count += AddChildrenTo(items, item, options);
            }
            return count;
        }

        /// <summary>
        /// Cerca in una lista il primo item <see cref="IItemData"/> con il valore specificato
        /// </summary>
        /// <param name="items">Lista (null non trova nulla)</param>
        /// <param name="value">Valore (anche <see cref="Any"/>)</param>
        /// <param name="found">Azione chiamata con l'indice dell'item trovato</param>
        /// <returns>Vero se trovato</returns>
        public static bool SearchIn(IList items, object value, Action<int> found)
        {
            if (items == null)
                return false;

            value = Unwrap(value);
            if (IsNullValue(value))
                return false;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is IItemData data && ValueEquals(data.Value, value))
                {
                    found?.Invoke(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ottiene l'item di una lista
        /// </summary>
        /// <param name="items">Lista</param>
        /// <param name="index">Indice; se negativo assume l'item selezionato</param>
        /// <param name="selected">Item selezionato</param>
        /// <returns>L'item se è un <see cref="IItemData"/>, altrimenti null</returns>
        public static IItemData GetFrom(IList items, int index, object selected)
        {
            if (index < 0)
                return selected as IItemData;
            if (items == null || index >= items.Count)
                return null;
            return items[index] as IItemData;
        }
        #endregion

        #region Object, IEnumerable, IItemData, IComItemData
        /// <summary>
        /// Testo visualizzato dai controlli lista
        /// </summary>
        public override string ToString()
        {
            return Text ?? string.Empty;
        }

        [ComVisible(false)]
        public IEnumerator<IItemData> GetEnumerator()
        {
            if (m_items == null)
                yield break;
            foreach (var item in m_items)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        IItemData IItemData.Find(object value, ItemDataOptions options)
        {
            return Find(value, options);
        }

        object IComItemData.Value { get { return m_value.Value; } }

        IComItemData IComItemData.this[int index] { get { return this[index]; } }

        IComItemData IComItemData.Find(object value, ItemDataOptions options)
        {
            return Find(value, options);
        }
        #endregion

        #region Attributi privati
        readonly Any m_value;
        readonly string m_text;
        bool m_isBranch;
        List<ItemData> m_items;
        #endregion
    }
}
