/*
 * Groups the modules that one issuer has licensed, together with the issuer's registry data, a
 * name and any text rejected during import. Modules keep insertion order and are reached by index,
 * by enumeration or by lookup on LicenseCode. The entry saves itself as XML with a Name element,
 * an Issuer element and one Module element per module.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class LicenseEntry : IEnumerable<LicenseModule>, ILicenseEntry, IEnumerable<ILicenseModule>, System.Xml.Serialization.IXmlSerializable
    {
        #region Private Fields
        private readonly List<LicenseModule> m_modules = new List<LicenseModule>();

        private LicenseRegistry? m_issuer;

#pragma warning disable IDE1006
        private const string _Name = "Name";
        private const string _Issuer = "Issuer";
        private const string _Module = "Module";
#pragma warning restore IDE1006
        #endregion

        #region Public Methods
        public LicenseEntry()
        {
        }

        /// <summary>
        /// The name is trimmed through ValidTrimmedString; License.ImportFrom passes the imported
        /// file's name here.
        /// </summary>
        public LicenseEntry(string? name)
        {
            Name = name.ValidTrimmedString();
        }
        #endregion

        #region Public Properties
        public string? Name { get; private set; }

        /// <summary>
        /// Never returns null: an empty registry is created on first read, including after null is
        /// assigned.
        /// </summary>
        public LicenseRegistry? Issuer
        {
            get
            {
                return m_issuer ??= new LicenseRegistry();
            }
            set
            {
                m_issuer = value;
            }
        }

        ILicenseRegistry? ILicenseEntry.Issuer => Issuer;

        /// <summary>
        /// Lines rejected by License.ImportFrom. WriteXml does not write them, so they are lost in
        /// an XML round trip.
        /// </summary>
        public string? InvalidContent { get; set; }

        public int Count => m_modules.Count;

        /// <summary>
        /// Out-of-range reads give null; null values and out-of-range writes are ignored.
        /// </summary>
        public LicenseModule? this[int index]
        {
            get
            {
                if (!m_modules.IsValidIndex(index))
                    return null;
                return m_modules[index];
            }
            set
            {
                if (value != null && m_modules.IsValidIndex(index))
                    m_modules[index] = value;
            }
        }

        ILicenseModule? ILicenseEntry.this[int index] => this[index];

        public IEnumerator<LicenseModule> GetEnumerator()
        {
            return m_modules.GetEnumerator();
        }

        IEnumerator<ILicenseModule> IEnumerable<ILicenseModule>.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Public Methods
        public void Add(LicenseModule? module)
        {
            if (module != null)
                m_modules.Add(module);
        }

        /// <summary>
        /// Returns the first module with the same LicenseCode, or null when none matches or the
        /// argument is null.
        /// </summary>
        public LicenseModule? Find(ILicenseModule? module)
        {
            if (module != null)
                return m_modules.Find(_module => _module.LicenseCode == module.LicenseCode);
            return null;
        }

        public void RemoveAt(int index)
        {
            if (m_modules.IsValidIndex(index))
                m_modules.RemoveAt(index);
        }

        public void Remove(LicenseModule? module)
        {
            m_modules.Remove(module);
        }

        public void Clear()
        {
            m_modules.Clear();
        }
        #endregion

        #region IXmlSerializable Members
        XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Modules are appended through Add, so reading into a non-empty entry keeps its existing
        /// modules.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            using var er = new XmlElementNodeReader(reader);
            while (er.NextElement())
            {
                er.ReadElement(_Name, _v => { Name = (string)_v; });
                er.DeserializeElement<LicenseRegistry>(_Issuer, _e => { Issuer = _e; });
                er.DeserializeElement<LicenseModule>(_Module, Add);
            }
        }

        /// <summary>
        /// Issuer is always written because its getter creates an empty registry when none is set.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteElement(_Name, Name);
            writer.SerializeElement(_Issuer, Issuer);
            foreach (var module in m_modules)
                writer.SerializeElement(_Module, module);
        }
        #endregion
    }
}
