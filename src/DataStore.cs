/*
 * Keeps named values, each either a plain value or a nested DataStore. Keys are trimmed and
 * compared without regard to case. Every CustomDataStore hook reads or writes one dictionary that
 * is created on first use, and each hook ignores writes and returns empty results when the store
 * is invalid. On write to XML, every store element gets a Store attribute, which lets ReadXml tell
 * nested stores from plain values and rebuild them recursively. Clearing a store that has a parent
 * also sets the parent's entry under this store's key to null.
 */
namespace ValroVex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using ValroVex.Interop;

    using SmartAssembly.Attributes;

    [Serializable, DoNotObfuscateType, DoNotPruneType, ComVisible(true),
        ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(_IComDataStore))]
    public sealed class DataStore : CustomDataStore, _IComDataStore, IXmlSerializable
    {
        #region - Gestione DataStore

        /// <summary>
        /// Set only through the internal constructor; OnClear uses the parent together with m_key
        /// to null out the entry that points to this store.
        /// </summary>
        private readonly IDataStore m_parent;
        private readonly string m_key;
        /// <summary>
        /// Stays null until the Data property is first read, so a store that is never written
        /// allocates no dictionary.
        /// </summary>
        private Dictionary<string, object> m_data = null;

        #endregion

        /// <summary>
        /// Built with valid set to false: its keys and count are empty, lookups return null, writes
        /// and clears do nothing, and XML reading and writing are skipped.
        /// </summary>
        public static readonly DataStore Invalid = new DataStore(false);

        private DataStore(bool valid, IDataStore parent = null, string key = null)
        {
            IsValid = valid;
            m_parent = parent;
            m_key = key;
        }

        internal DataStore(IDataStore parent, string key) : this(true, parent, key)
        {
        }

        public DataStore() : this(true)
        {
        }

        public bool IsValid { get; }

        private Dictionary<string, object> Data
        {
            get
            {
                // Uses OrdinalIgnoreCase, so "Color" and "color" reach the same entry; Key also
                // normalises each key before it gets here.
                return m_data ?? (m_data = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
            }
        }

        #region - Supporto IXmlSerializable

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            //  dobbiamo implementare il metodo ma non serve a nulla
            return null;
        }

        private const string _Store = "Store";

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            //  si assume di essere già stati allineati sull'elemento corrente

            if (!IsValid)
                return;

            using (XmlElementNodeReader xer = new XmlElementNodeReader(reader))
            {
                //  dovrebbe essere già stato letto
                if (!xer.ReadAttribute(_Store))
                    return;

                // Entries are merged into the existing dictionary rather than replacing it: keys
                // absent from the XML survive, and a repeated element name overwrites the earlier
                // value.
                Dictionary<string, object> data = Data;

                while (xer.NextElement())
                {
                    string key = xer.Name;

                    //  cerchiamo di capire subito se l'elemento è un datastore
                    if (xer.ReadAttribute(_Store))
                    {
                        // An element that carries the Store attribute is the counterpart of the
                        // SerializeElement branch in WriteXml and is read back as a nested
                        // DataStore under the element name.
                        xer.DeserializeElement<DataStore>(key,
                            (_e) =>
                            {
                                data[key] = _e;
                            });
                    }
                    else
                    {
                        xer.ReadElement(key,
                            (_v) =>
                            {
                                //  memoriziamo l'oggetto trovato
                                data[key] = _v.Value;
                            });
                    }
                }                
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (!IsValid)
                return;

            // Written before any child element, since XML attributes must precede content; ReadXml
            // checks this attribute first and loads nothing without it.
            writer.WriteAttribute(_Store, true);

            //  in questo modo tutti gli elementi successivi potranno 
            //  vedere che esistono dei dati da leggere in questo "file"

            foreach (var kv in Data)
            {
                DataStore ds = kv.Value as DataStore;
                if (ds != null)
                {
                    writer.SerializeElement(kv.Key, ds);
                }
                else
                {
                    // Non-store values are converted with ToAny before writing, and ReadXml stores
                    // the Value of what it reads back.
                    writer.WriteElement(kv.Key, kv.Value.ToAny());
                }
            }
        }

        #endregion

        #region - Metodi CustomDataStore

        protected override string[] OnGetKeys()
        {
            // Returns an array of the keys, so callers can change the store while walking the
            // result.
            return IsValid ? Data.Keys.ToArray() : new string[] { };
        }

        protected override int OnCount
        {
            get
            {
                return IsValid ? Data.Count : 0;
            }
        }

        private string Key(string key)
        {
            // Every hook passes its key through here, with an empty-string fallback, so lookups,
            // writes and removals all agree on the same form of a key.
            return key.ValidTrimmedString("");
        }

        protected override bool OnContains(string key)
        {
            return IsValid && Data.ContainsKey(Key(key));
        }

        protected override object OnGetValue(string key)
        {
            object o;
            return IsValid && Data.TryGetValue(Key(key), out o) ? o : null;
        }

        protected override void OnSetValue(string key, object value)
        {
            if (IsValid)
            {
                Data[Key(key)] = value;
            }
        }

        protected override void OnRemoveValue(string key)
        {
            if (IsValid)
            {
                Data.Remove(Key(key));
            }
        }

        protected override void OnClear()
        {
            if (!IsValid)
                return;

            // The local entries are cleared first; then, if there is a parent, the parent's slot
            // for this store is set to null.
            Data.Clear();

            //  se ho un parent faccio annullare l'oggetto
            if (m_parent != null)
            {
                m_parent[m_key] = null;
            }
        }
        #endregion

        #region - Supporto COM

        object _IComDataStore.GetValue(string key, object defValue)
        {
            return GetValue<object>(key, defValue);
        }

        /// <summary>
        /// The COM paths that write or create a store call the base SetValue and Store inside a
        /// ComCore.FaultCheck(true) scope; the COM GetValue path runs without one.
        /// </summary>
        bool _IComDataStore.SetValue(string key, object value, DataEncrypt encryption)
        {
            using (ComCore.FaultCheck(true))
            {
                return SetValue(key, value.ToAny(), encryption);
            }
        }

        DataStore _IComDataStore.Store(string key)
        {
            using (ComCore.FaultCheck(true))
            {
                return Store(key);
            }
        }

        #endregion
    }
}
