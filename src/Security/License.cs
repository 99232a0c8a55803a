/*
 * Holds a customer's licenses as a list of entries, each grouping the modules granted by one
 * issuer, and converts them to and from a fixed-width text format and XML. The text format is the
 * _LU table of 21 field definitions, whose _DataAttr instances format, pad, truncate and parse
 * each field. _Data holds one line's values addressed by 1-based field number. ImportFrom turns a
 * text stream into one new entry and keeps rejected lines as that entry's invalid content;
 * ExportTo writes one file per entry using the same table. The IXmlSerializable members store the
 * whole object, including installation data, as XML elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using ValroVex.OS;

namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class License : IEnumerable<LicenseEntry>, ILicense, IEnumerable<ILicenseEntry>, System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Shared instance with no entries, exposed only through ILicense.
        /// </summary>
        public static readonly ILicense Empty = new License();

        #region Private Types
        /// <summary>
        /// Field kinds of a text line; each kind fixes how a value is aligned, padded and
        /// converted.
        /// </summary>
        private enum _DataType
        {
            Number, String, Date, Time, Flag,
        }

        /// <summary>
        /// Describes one fixed-width field: its kind and its width in characters.
        /// </summary>
        private sealed class _DataAttr
        {
            private const string DateFormat = "yyyyMMdd";
            private const string TimeFormat = "hhmmssff";

            private readonly _DataType m_type;

            /// <summary>
            /// Date, time and flag fields ignore the length argument and take their width from the
            /// format: 8 characters for dates and times, 1 for flags.
            /// </summary>
            public _DataAttr(_DataType type = _DataType.String, int length = 0)
            {
                m_type = type;
                switch (m_type)
                {
                    case _DataType.Date: length = DateFormat.Length; break;
                    case _DataType.Time: length = TimeFormat.Length; break;
                    case _DataType.Flag: length = 1; break;
                }
                Length = length;
            }

            public int Length { get; }

            /// <summary>
            /// Numbers, dates and times keep their rightmost Length characters and, with fill, are
            /// left-padded with zeros; strings and flags keep their leftmost characters and are
            /// right-padded with spaces. For a 5-wide number, "1234567" becomes "34567" and "42"
            /// filled becomes "00042". Without fill a null value stays null.
            /// </summary>
            private string? FixLength(string? value, bool fill = false)
            {
                if (value == null && !fill)
                    return null;
                switch (m_type)
                {
                    case _DataType.Number:
                    case _DataType.Date:
                    case _DataType.Time:
                        value = value.Right(Length) ?? "";
                        return fill ? value.PadLeft(Length, '0') : value;
                    case _DataType.String:
                    case _DataType.Flag:
                        value = value.Left(Length) ?? "";
                        return fill ? value.PadRight(Length, ' ') : value;
                }
                return null;
            }

            /// <summary>
            /// Converts the value to text before fitting it: numbers through ulong, dates as
            /// yyyyMMdd, times with the time format, flags as S or N. An empty date with fill
            /// becomes 0, which padding turns into "00000000".
            /// </summary>
            public string? Format(Any value, bool fill = false)
            {
                switch (m_type)
                {
                    case _DataType.Number:
                        value = value.TryConvertTo(typeof(ulong));
                        break;
                    case _DataType.Date:
                        value = value.TryConvertTo(typeof(DateTime));
                        if (!value.IsNull)
                            value = ((DateTime)value.Value!).ToString(DateFormat);
                        else if (fill)
                            value = 0;
                        break;
                    case _DataType.Time:
                        value = value.TryConvertTo(typeof(TimeSpan));
                        if (!value.IsNull)
                            value = ((TimeSpan)value.Value!).ToString(TimeFormat);
                        break;
                    case _DataType.Flag:
                        if (!value.IsNull)
                            value = (bool)value ? "S" : "N";
                        break;
                }
                return FixLength(value.ToString(null), fill);
            }

            /// <summary>
            /// Blank input gives Any.Null. Numbers read the rightmost Length characters as ulong
            /// and strings are trimmed. Dates and times are zero-padded to full width and parsed
            /// with their format. Flags accept S or N in any case, and any other flag text gives
            /// Any.Null.
            /// </summary>
            public Any Parse(string? value)
            {
                value = value.ValidTrimmedString(null);
                if (value == null)
                    return Any.Null;
                switch (m_type)
                {
                    case _DataType.Number:
                        return FixLength(value).ToAny().TryConvertTo(typeof(ulong));
                    case _DataType.String:
                        return FixLength(value)?.Trim();
                    case _DataType.Date:
                        return FixLength(value, true).ToAny().ParseDateTime(DateFormat, DateTimeStyles.None);
                    case _DataType.Time:
                        return FixLength(value, true).ToAny().ParseTimeSpan(TimeFormat, TimeSpanStyles.None);
                    case _DataType.Flag:
                        if (value.EqualsNoCase("S"))
                            return true;
                        if (value.EqualsNoCase("N"))
                            return false;
                        break;
                }
                return Any.Null;
            }
        }

        /// <summary>
        /// Values of one line, one slot per field of the table given to the constructor; a null
        /// table gives a line with no fields.
        /// </summary>
        private sealed class _Data
        {
            private readonly _DataAttr[] m_attrs;
            private readonly Any[] m_data;

            public _Data(_DataAttr[]? attrs)
            {
                m_attrs = attrs ?? new _DataAttr[0];
                m_data = new Any[m_attrs.Length];
            }

            private int Count => m_attrs.Length;

            /// <summary>
            /// Field numbers start at 1 in table order, so this[1] is the first field. Out-of-range
            /// numbers read as Any.Null and writes to them are ignored.
            /// </summary>
            public Any this[int index]
            {
                get
                {
                    if (!m_data.IsValidIndex(--index))
                        return Any.Null;
                    return m_data[index];
                }
                set
                {
                    if (m_data.IsValidIndex(--index))
                        m_data[index] = value;
                }
            }

            private _DataAttr? Attr(int index)
            {
                if (!m_attrs.IsValidIndex(index))
                    return null;
                return m_attrs[index];
            }

            public string? Format(int index, bool fill = false)
            {
                // The number is decremented once before both uses, so Attr and m_data see the same
                // 0-based slot; an invalid number returns null without touching m_data.
                return Attr(--index)?.Format(m_data[index], fill);
            }

            /// <summary>
            /// Concatenates filled fields into one fixed-width line. With no list every field is
            /// written, giving 406 characters for the _LU table. With a list, the 1-based numbers
            /// are written in list order and invalid ones are skipped.
            /// </summary>
            public string? Format(int[]? indexes = null)
            {
                var data = "";
                void _Action(int _index)
                {
                    data += m_attrs[_index].Format(m_data[_index], true);
                }
                if (indexes == null)
                {
                    for (var index = 0; index < Count; index++)
                        _Action(index);
                    return data;
                }
                foreach (var index in indexes)
                {
                    var _index = index - 1;
                    if (m_attrs.IsValidIndex(_index))
                        _Action(_index);
                }
                return data;
            }

            /// <summary>
            /// Stores one field's parsed value by 1-based number. It returns false for an unknown
            /// field, or when the result is null and IsNullOrEmpty(true) holds for the input. Text
            /// that is present but does not parse is stored as Any.Null and returns true.
            /// </summary>
            public bool Parse(int index, string? value)
            {
                var attr = Attr(--index);
                if (attr == null)
                    return false;
                var data = attr.Parse(value);
                if (data.IsNull && value.IsNullOrEmpty(true))
                    return false;
                m_data[index] = data;
                return true;
            }

            /// <summary>
            /// Cuts a line by field widths in table order. A line shorter than the table's total
            /// width returns false, and earlier fields may already hold that line's values;
            /// characters past the last field are ignored.
            /// </summary>
            public bool Parse(string? data)
            {
                if (data == null)
                    return false;
                var length = data.Length;
                int offset = 0;
                for (var index = 0; index < Count; index++)
                {
                    var attr = m_attrs[index];
                    var lenght = attr.Length;
                    if (offset + lenght > length)
                        return false;
                    m_data[index] = attr.Parse(data.Substring(offset, lenght));
                    offset += lenght;
                }
                return true;
            }
        }
        #endregion
        #region Private Fields
        /// <summary>
        /// The 1-based numbers used with _Data follow this order, so inserting or reordering
        /// entries changes every index used by ImportFrom and ExportTo.
        /// </summary>
        private static readonly _DataAttr[] _LU =
        {
            new _DataAttr(_DataType.String, 11),    //		Partita IVA ditta
            new _DataAttr(_DataType.String, 32),    //		Ragione sociale ditta
            new _DataAttr(_DataType.String, 30),    //		Indirizzo ditta
            new _DataAttr(_DataType.Number, 5),     //		CAP ditta
            new _DataAttr(_DataType.String, 25),    //		Comune ditta
            new _DataAttr(_DataType.String, 2),     //		Provincia ditta
            new _DataAttr(_DataType.String, 16),    //		Partita IVA cliente
            new _DataAttr(_DataType.String, 60),    //		Ragione sociale cliente
            new _DataAttr(_DataType.String, 30),    //		Indirizzo cliente
            new _DataAttr(_DataType.Number, 5),     //		CAP cliente
            new _DataAttr(_DataType.String, 30),    //		Comune cliente
            new _DataAttr(_DataType.String, 2),     //		Provincia cliente
            new _DataAttr(_DataType.String, 10),    //		Nome modulo
            new _DataAttr(_DataType.String, 4),     //		Modulo
            new _DataAttr(_DataType.Number, 4),     //		Covalt
            new _DataAttr(_DataType.String, 100),   //		descrizione del modulo
            new _DataAttr(_DataType.String, 12),    //		chiave d'attivazione
            new _DataAttr(_DataType.String, 12),    //		chiave di installazione
            new _DataAttr(_DataType.Date),          //		data di rilascio della licenza
            new _DataAttr(_DataType.Number, 5),     //		Valore 1
            new _DataAttr(_DataType.Number, 3),     //		Valore 2
        };

        private readonly List<LicenseEntry> m_entries = new List<LicenseEntry>();

        /// <summary>
        /// Backing field for Customer, created on first read.
        /// </summary>
        private LicenseRegistry? m_customer;
        /// <summary>
        /// Customer VAT code that every imported line must match, compared without case. It is set
        /// by the constructor or by the first accepted line, and Clear does not reset it.
        /// </summary>
        private string? m_vatCode;

#pragma warning disable IDE1006
        /// <summary>
        /// Element names shared by ReadXml and WriteXml; renaming them stops existing XML from
        /// being read back.
        /// </summary>
        private const string _LastCheck = "LastCheck";
        private const string _InstallationId = "InstallationId";
        private const string _InstallationCodes = "InstallationCodes";
        private const string _Customer = "Customer";
        private const string _Entry = "Entry";
#pragma warning restore IDE1006
        #endregion
        #region Public Methods
        public License()
        {
        }

        /// <summary>
        /// Fixes the expected customer VAT code before importing, so lines for any other customer
        /// are rejected.
        /// </summary>
        public License(string? importVatCode)
        {
            m_vatCode = importVatCode;
        }

        /// <summary>
        /// Resets everything except the VAT code fixed for imports.
        /// </summary>
        public void Clear()
        {
            LastCheck = DateTime.MinValue;
            InstallationId = null;
            InstallationCodes = null;
            Customer = null;
            m_entries.Clear();
        }
        #endregion
        #region Public Properties
        public DateTime LastCheck { get; set; }

        public string? InstallationId { get; internal set; }

        public LicenseInstallationCodes? InstallationCodes { get; internal set; }

        ILicenseInstallationCodes? ILicense.InstallationCodes => InstallationCodes;

        /// <summary>
        /// Never returns null: a read creates and keeps an empty registry when none is set, and
        /// setting null just makes the next read create a new one.
        /// </summary>
        public LicenseRegistry? Customer
        {
            get
            {
                return m_customer ??= new LicenseRegistry();
            }
            set
            {
                m_customer = value;
            }
        }

        ILicenseRegistry? ILicense.Customer => Customer;

        /// <summary>
        /// Empty when the customer has no usable VAT code, so HasVatCode only needs a length test.
        /// </summary>
        public string VatCode => Customer.VatCode.ValidTrimmedString("");

        public bool HasVatCode => VatCode.Length > 0;

        public int Count => m_entries.Count;

        /// <summary>
        /// Out-of-range reads return null; null values and out-of-range writes are ignored, so the
        /// indexer never grows the list.
        /// </summary>
        public LicenseEntry? this[int index]
        {
            get
            {
                if (!m_entries.IsValidIndex(index))
                    return null;
                return m_entries[index];
            }
            set
            {
                if (value != null && m_entries.IsValidIndex(index))
                    m_entries[index] = value;
            }
        }

        ILicenseEntry? ILicense.this[int index] => this[index];

        public IEnumerator<LicenseEntry> GetEnumerator()
        {
            return m_entries.GetEnumerator();
        }

        IEnumerator<ILicenseEntry> IEnumerable<ILicenseEntry>.GetEnumerator()
        {
            return GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Public Methods
        public void Add(LicenseEntry? entry)
        {
            if (entry != null)
                m_entries.Add(entry);
        }

        /// <summary>
        /// Returns the first stored entry whose issuer VAT code equals the argument's, ignoring
        /// case.
        /// </summary>
        public LicenseEntry? Find(ILicenseEntry? entry)
        {
            if (entry != null)
                return m_entries.Find(_entry => _entry.Issuer!.VatCode.EqualsNoCase(entry.Issuer!.VatCode));
            return null;
        }

        public void RemoveAt(int index)
        {
            if (m_entries.IsValidIndex(index))
                m_entries.RemoveAt(index);
        }

        public void Remove(LicenseEntry? entry)
        {
            m_entries.Remove(entry);
        }

        /// <summary>
        /// Reads fixed-width lines into a single new entry named by name. It returns true even when
        /// every line is rejected; false means a failure, such as a null reader, that has already
        /// been passed to Fault.Catch. Rejected lines are collected in order as the entry's
        /// InvalidContent.
        /// </summary>
        public bool ImportFrom(StreamReader? sr, string? name = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (var invalid = new StringWriter())
                {
                    if (sr == null)
                        throw new LicenseException(LicenseExceptionCode.LicenseNotSpecified);
                    LicenseEntry? entry = null;
                    string? vatCodeIssuer = null;
                    var lu = new _Data(_LU);
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        void _Invalid()
                        {
                            invalid.WriteLine(line);
                        }
                        // A line is rejected when it is shorter than a full line, when field 1 or
                        // field 7 is empty, or when field 15 gives a code below zero, -1 being the
                        // fallback given to To.
                        if (!lu.Parse(line))
                            _Invalid();
                        else
                        {
                            Any issuerName = lu[1];
                            Any customerVatCode = lu[7];
                            int moduleCode = lu[15].To(-1)!;
                            if (issuerName.IsNull || customerVatCode.IsNull || moduleCode < 0)
                                _Invalid();
                            else
                            {
                                // The first accepted line fixes the customer code unless the
                                // constructor already did; later lines for another customer are
                                // rejected.
                                if (m_vatCode == null)
                                    m_vatCode = (string)customerVatCode;
                                else if (!m_vatCode.EqualsNoCase((string)customerVatCode))
                                {
                                    _Invalid();
                                    continue;
                                }
                                // All accepted lines must also share the issuer code from field 1,
                                // because they all go into one entry.
                                if (vatCodeIssuer == null)
                                    vatCodeIssuer = (string)issuerName;
                                else if (!vatCodeIssuer.EqualsNoCase((string)issuerName))
                                {
                                    _Invalid();
                                    continue;
                                }
                                // The customer registry is filled from fields 7 to 12 only while
                                // it has no VAT code, so later lines and later imports do not
                                // overwrite it.
                                if (Customer.VatCode == null)
                                {
                                    Customer = new LicenseRegistry
                                    {
                                        Name = (string)lu[8],
                                        VatCode = (string)customerVatCode,
                                        Address = (string)lu[9],
                                        PostalCode = (string)lu[10],
                                        City = (string)lu[11],
                                        Province = (string)lu[12],
                                    };
                                }
                                // The entry is created and added on the first accepted line; each
                                // accepted line then adds one module from fields 13 to 21.
                                if (entry == null)
                                    Add(entry = new LicenseEntry(name)
                                    {
                                        Issuer = new LicenseRegistry
                                        {
                                            Name = (string)lu[2],
                                            VatCode = (string)issuerName,
                                            Address = (string)lu[3],
                                            PostalCode = (string)lu[4],
                                            City = (string)lu[5],
                                            Province = (string)lu[6],
                                        },
                                    });
                                entry.Add(new LicenseModule
                                {
                                    Name = (string)lu[13],
                                    LicenseCode = moduleCode!,
                                    Code = lu[14].To(-1)!,
                                    Description = (string)lu[16],
                                    Key = (string)lu[17],
                                    ActivationKey = (string?)lu[18],
                                    ReleaseDate = (DateTime)lu[19],
                                    Count = (int)lu[20],
                                    Value = (int)lu[21],
                                });
                            }
                        }
                    }
                    // An entry is added even when no line was accepted, so the rejected lines
                    // still end up in an InvalidContent.
                    if (entry == null)
                        Add(entry = new LicenseEntry(name));
                    entry.InvalidContent = invalid.ToString();
                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        /// Opens the file with Encoding.Default and imports it under the file's name. An error
        /// while opening is rewrapped as LoadFailure. Errors while reading are handled by the
        /// stream overload, which returns false.
        /// </summary>
        public bool ImportFrom(PathItem file)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (!file.IsSet)
                        throw new LicenseException(LicenseExceptionCode.LicenseNotSpecified);
                    if (!file.FileExists())
                        throw new LicenseException(LicenseExceptionCode.NotFound);
                    try
                    {
                        using var sr = new StreamReader((string)file, Encoding.Default);
                        return ImportFrom(sr, file.Name(true));
                    }
                    catch (Exception e)
                    {
                        throw new LicenseException(LicenseExceptionCode.LoadFailure, e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /* Il file di licenza dovrebbe avere un nome che rispetti lo standard PIVA_PIVALU.txt
         * per identificare Emettitore e Proprietario, ma per massima compatibilità
         * (come ad esempio nel caso della stampa automatica di licenze), in mancanza
         * dello standard di nomenclatura, nascondo anche il nome del file nell'oggetto LicenseEntry
         */
        public bool ExportTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.Allow)
        {
            // Entries without modules produce no file, and each module becomes one filled
            // 406-character line; any failure goes to Fault.Catch and returns false.
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (!destination.IsSet)
                        throw new ArgumentException("Percorso destinazione non specificato");
                    destination.CreateDirectory();
                    // One record is reused: customer fields are set once, issuer fields per entry
                    // and module fields per line, so every line joins the current customer, issuer
                    // and module.
                    var lu = new _Data(_LU);
                    var customer = Customer;
                    lu[7] = customer.VatCode;
                    lu[8] = customer.Name;
                    lu[9] = customer.Address;
                    lu[10] = customer.PostalCode;
                    lu[11] = customer.City;
                    lu[12] = customer.Province;
                    foreach (var entry in m_entries)
                    {
                        if (entry.Count == 0)
                            continue;
                        var issuer = entry.Issuer;
                        PathItem path = destination.Append(issuer.VatCode + "_" + customer.VatCode + ".txt"); // non tradurre
                        PathManager.InitDestinationFile(path, overwrite);
                        using var sw = new StreamWriter((string)path, false, Encoding.Default);
                        lu[1] = issuer.VatCode;
                        lu[2] = issuer.Name;
                        lu[3] = issuer.Address;
                        lu[4] = issuer.PostalCode;
                        lu[5] = issuer.City;
                        lu[6] = issuer.Province;
                        foreach (var module in entry)
                        {
                            lu[13] = module.Name;
                            lu[14] = module.Code;
                            lu[15] = module.LicenseCode;
                            lu[16] = module.Description;
                            lu[17] = module.Key;
                            lu[18] = module.ActivationKey;
                            lu[19] = module.ReleaseDate;
                            lu[20] = module.Count;
                            lu[21] = module.Value;
                            sw.WriteLine(lu.Format());
                        }
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }
        #endregion

        #region IXmlSerializable Members
        XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Entry elements are appended through Add without clearing first, so reading into a
        /// populated license adds to its entries.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            using var er = new XmlElementNodeReader(reader);
            while (er.NextElement())
            {
                er.ReadElement(_LastCheck, _v => { LastCheck = (DateTime)_v; });
                er.ReadElement(_InstallationId, _v => { InstallationId = (string)_v; });
                er.DeserializeElement<LicenseInstallationCodes>(_InstallationCodes, _e => { InstallationCodes = _e; });
                er.DeserializeElement<LicenseRegistry>(_Customer, _e => { Customer = _e; });
                er.DeserializeElement<LicenseEntry>(_Entry, Add);
            }
        }

        /// <summary>
        /// Writes the fixed elements first and then one Entry element per entry; Customer is always
        /// written because its getter creates an empty registry.
        /// </summary>
        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteElement(_LastCheck, LastCheck);
            writer.WriteElement(_InstallationId, InstallationId);
            writer.SerializeElement(_InstallationCodes, InstallationCodes);
            writer.SerializeElement(_Customer, Customer);
            foreach (var entry in this)
                writer.SerializeElement(_Entry, entry);
        }
        #endregion
    }
}
