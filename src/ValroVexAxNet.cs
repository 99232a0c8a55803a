/*
 * Declares the core enums, interfaces and one attribute shared across the library and the Device
 * namespace. The key-value contracts stack up: IValuesStore reads and writes Any values, and
 * IDataStore adds counting, encryption-aware writes, an indexer, an InitValue taking a factory,
 * and nested stores. ISessionState adds an Id, and _IComDataStore exposes a similar set to COM
 * using plain objects. The remaining enums select formatting, encryption, hashing, random-id,
 * parsing, logon and ASN.1 options, several of them carrying EnumString or EnumValue metadata.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using System.Reflection.Emit;

namespace ValroVex
{
    /// <summary>
    /// IUnknown-based, so clients bind by vtable and member order is fixed. GetValue's default and
    /// SetValue's value both default to null, and SetValue defaults to no encryption.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface _IComDataStore
    {
        string[] GetKeys();

        int Count { get; }

        bool Contains(string key);

        object GetValue(string key, object defValue = null);

        bool SetValue(string key, object value = null, DataEncrypt encryption = DataEncrypt.None);

        DataStore Store(string key);

        void Clear(bool dispose = false);
    }

    /// <summary>
    /// Flags: Default is 0 and the two options combine, so ExcludeMS | ShortFormat is 3.
    /// </summary>
    [Flags]
    public enum TimeSpanAutoUnit
    {
        Default = 0,
        ExcludeMS = 1,
        ShortFormat = 2,
    }

    public enum TypeKind
    {
        Empty,
        Numeric,
        Boolean,
        Char,
        String,
        DateTime,
        DBNull,
        Object,
    }

    internal enum UnitID
    {
        Divisor = 0,
        IEC = 1,
        Submultiples = 2,
        MidScale = 3,
    }

    /// <summary>
    /// The values are steps on the SI prefix ladder, positive above Unit and negative below, not
    /// powers of ten. Kilo is 3 and Mega is 4, although they stand for 10^3 and 10^6. Unit has no
    /// EnumString, so it maps to no prefix symbol.
    /// </summary>
    public enum ValueScale
    {
        [EnumString("Y")]
        Yotta = 10,
        [EnumString("Z")]
        Zetta = 9,
        [EnumString("E")]
        Exa = 8,
        [EnumString("P")]
        Peta = 7,
        [EnumString("T")]
        Tera = 6,
        [EnumString("G")]
        Giga = 5,
        [EnumString("M")]
        Mega = 4,
        [EnumString("k")]
        Kilo = 3,
        [EnumString("h")]
        Hecto = 2,
        [EnumString("da")]
        Deca = 1,
        Unit = 0,
        [EnumString("d")]
        Deci = -1,
        [EnumString("c")]
        Centi = -2,
        [EnumString("m")]
        Milli = -3,
        [EnumString("µ")]
        Micro = -4,
        [EnumString("n")]
        Nano = -5,
        [EnumString("p")]
        Pico = -6,
        [EnumString("f")]
        Femto = -7,
        [EnumString("a")]
        Atto = -8,
        [EnumString("z")]
        Zepto = -9,
        [EnumString("y")]
        Yocto = -10,
    }

    /// <summary>
    /// A member can carry several EnumValue attributes, told apart by their UnitID Id. IECBytes has
    /// a divisor of 1024, with IEC true and Submultiples false. Bytes sets only Submultiples to
    /// false, and Meters and Grams set MidScale to true. The first four members carry no metadata.
    /// </summary>
    public enum ValueUnits
    {
        Undefined,
        Generic,
        Percentage,
        Seconds,
        [EnumString("B")]
        [EnumValue(1024, Id = UnitID.Divisor)]
        [EnumValue(true, Id = UnitID.IEC)]
        [EnumValue(false, Id = UnitID.Submultiples)]
        IECBytes,
        [EnumString("B")]
        [EnumValue(false, Id = UnitID.Submultiples)]
        Bytes,
        [EnumString("m")]
        [EnumValue(true, Id = UnitID.MidScale)]
        Meters,
        [EnumString("g")]
        [EnumValue(true, Id = UnitID.MidScale)]
        Grams,
        [EnumString("V")]
        Volts,
        [EnumString("A")]
        Amperes,
        [EnumString("W")]
        Watts,
        [EnumString("Ω")]
        Ohms,
        [EnumString("F")]
        Farads,
    }

    /// <summary>
    /// Values match EventLogEntryType, to which AppCore.LogEvent casts them.
    /// </summary>
    [ComVisible(true)]
    public enum SeverityLevel
    {
        Error = 1,
        Warning = 2,
        Information = 4,
    }

    /// <summary>
    /// Flags: actions combine by OR, so EventLog | Throw is 10.
    /// </summary>
    [Flags]
    public enum FaultActions
    {
        None = 0,
        Debug = 1,
        EventLog = 2,
        Message = 4,
        Throw = 8,
    }

    [ComVisible(true)]
    public enum FaultDebugLog
    {
        None,
        Shared,
        User,
    }

    [ComVisible(true)]
    public enum ExceptionFormat
    {
        Simple,
        Message,
        Full,
        Debug,
    }

    [ComVisible(true)]
    public enum DataEncrypt
    {
        None,
        Default,
        DESBase64,
        CAPICOM,
    }

    /// <summary>
    /// ReadOnly and ReadWrite are aliases with the same values as Read and Updatable. A switch
    /// therefore cannot list both names of one value as separate cases.
    /// </summary>
    public enum DataAccess
    {
        Read,
        Updatable,
        ReadOnly = Read,
        ReadWrite = Updatable,
    }

    /// <summary>
    /// Undefined aliases None at 0, so both names denote no algorithm.
    /// </summary>
    [ComVisible(true)]
    public enum HashAlgorithmType
    {
        None,
        Undefined = None,
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512,
    }

    [Flags]
    public enum IdentifierFlags
    {
        Default = 0,
        NumericStart = 1,
        AllowDots = 2,
    }

    public enum EnumFlag
    {
        All,
        Any,
    }

    [ComVisible(true)]
    public enum RndIdType
    {
        Alphanumeric,
        Alphabetic,
        Numeric,
        Hexadecimal,
        VB6Misc,
    }

    public enum ParserTokenType
    {
        Undefined,
        Text,
        Block,
        Delimiter,
        Space,
        Fence,
    }

    public enum ParserSpacesUsage
    {
        DiscardedDelimiters,
        Preserved,
    }

    public enum DateTimeRound
    {
        Seconds,
        Minutes,
        Hours,
        Days,
    }

    /// <summary>
    /// The values match the Win32 LOGON32_LOGON_* constants used by LogonUser, which is why 0, 1, 6
    /// and 7 are missing.
    /// </summary>
    public enum LogonType
    {
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        NetworkCleartext = 8,
        NewCredentials = 9,
    }

    /// <summary>
    /// The order follows the Win32 SECURITY_IMPERSONATION_LEVEL values 0 to 3.
    /// </summary>
    public enum ImpersonationLevel
    {
        Anonymous,
        Identification,
        Impersonation,
        Delegation,
    }

    /// <summary>
    /// ASN.1 identifier-octet parts: the class is bits 7-6, the encoding is bit 5 and the tag is
    /// the low five bits. OR-ing them rebuilds the octet, so Universal | Constructed | Sequence
    /// gives 0x30.
    /// </summary>
    internal enum Asn1Class
    {
        Universal = 0x00,
        Application = 0x40,
        Context = 0x80,
        Private = 0xC0,
    }

    internal enum Asn1Encoding
    {
        Primitive = 0x00,
        Constructed = 0x20,
    }

    internal enum Asn1Tag
    {
        NotDefined = 0,
        Boolean = 1,
        Integer = 2,
        OctetString = 4,
        Null = 5,
        ObjectIdentifier = 6,
        Sequence = 0x10,
        /// <summary>
        /// 0x1F in the low five bits signals the multi-byte high-tag-number form.
        /// </summary>
        NotSupported = 0x1F,
    }

    /// <summary>
    /// EnumString holds the WMI class name for each hardware object.
    /// </summary>
    internal enum SystemObject
    {
        [EnumString("Win32_ComputerSystemProduct")]
        ComputerSystemProduct,
        [EnumString("Win32_BaseBoard")]
        BaseBoard,
        [EnumString("Win32_BIOS")]
        BIOS,
        [EnumString("Win32_DiskDrive")]
        DiskDrive,
    }

    public interface IValuesStore
    {
        string[] GetKeys();
        Any GetValue(string key);
        T GetValue<T>(string key, T defValue);
        bool SetValue(string key, object value = null);
    }

    public interface IDataStore : IValuesStore, IEnumerable<KeyValuePair<string, Any>>, IDisposable
    {
        int Count { get; }
        bool Contains(string key);
        bool SetValue(string key, object value, DataEncrypt encryption);
        object this[string key] { get; set; }
        T InitValue<T>(string key, Func<T> onInit);
        DataStore Store(string key);
        void Clear(bool dispose = false);
    }

    public interface ISessionState : IDataStore
    {
        Any Id { get; }
    }

    internal interface IKeyedCollection<TKey>
    {
        void DuplicateCheck(TKey key);
        int IndexOf(TKey key);
    }

    public interface IComparableCollection<TItem> : IEnumerable<TItem>
    {
        TItem MatchingItem(TItem item);
    }

    public interface IExceptionDataContainer
    {
        ExceptionData ExceptionData { get; }
    }

    /// <summary>
    /// Member order fixes the COM vtable layout; it follows the order of Rnd.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComRnd
    {
        byte[] NextBytes(int length, object guid);
        int NextInRange(int min, int max, object guid);
        int Next(int max, object guid);
        double NextDouble(object guid);
        bool NextBoolean(object guid);
        DateTime NextDateTime(object guid);
        string NextStringWith(string chars, int length, object guid);
        string NextString(int length, object guid);
        string NextIdAs(RndIdType type, int length, object guid);
        string NextId(int length, object guid);
    }

    /// <summary>
    /// A marker attribute with no members, allowed on classes, structs, methods and constructors,
    /// whose presence alone is the signal.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class SkipOnTraceAttribute : Attribute
    {
    }
}
namespace ValroVex.Device
{
    internal enum ZebraPrinterModel
    {
        UNKNOWN,
        TLP2844,
        GK420T,
        TLP3842,
        BTPL42II
    }

    internal enum ZebraPrinterRotation
    {
        NO_ROTATION,
        DEG_90,
        DEG_180,
        DEG_270
    }

    /// <summary>
    /// Sequential Unicode layout with three LPWStr pointers, matching the Win32 DOC_INFO_1W
    /// print-job structure: document name, output file and data type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DOC_INFO_1W
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pDocName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pOutputFile;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pDataType;
	}
}
