using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using System.Reflection.Emit;

namespace ValroVex
{
    /// <summary>
    /// Member order fixes the COM vtable layout of this IUnknown-only interface, so reordering,
    /// inserting or removing members breaks compiled clients.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface _IComDataStore
    {
        string[] GetKeys();

        int Count { get; }

        bool Contains(string key);

        /// <summary>
        /// The default for defValue is compiled into each caller, so changing it affects only
        /// callers rebuilt afterwards.
        /// </summary>
        object GetValue(string key, object defValue = null);

        bool SetValue(string key, object value = null, DataEncrypt encryption = DataEncrypt.None);

        DataStore Store(string key);

        void Clear(bool dispose = false);
    }

    /// <summary>
    /// Flag values combine, so ExcludeMS | ShortFormat is 3; Default (0) is the absence of both.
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

    /// <summary>
    /// Ids that select which EnumValue attribute on a ValueUnits member is read, so each Id may
    /// appear at most once per member.
    /// </summary>
    internal enum UnitID
    {
        Divisor = 0,
        IEC = 1,
        Submultiples = 2,
        MidScale = 3,
    }

    /// <summary>
    /// Values are ordinal steps, not powers of ten: Kilo is 3 and Mega is 4, so they cannot be used
    /// directly as base-10 exponents. Unit (0) is the only member without a symbol.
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
    /// Symbol and behaviour come only from the attributes. IECBytes and Bytes share the symbol "B"
    /// and differ only in their UnitID-keyed values, so the symbol alone cannot tell them apart.
    /// </summary>
    public enum ValueUnits
    {
        Undefined,
        Generic,
        Percentage,
        Seconds,
        /// <summary>
        /// The divisor of 1024 and the IEC flag apply only to this member; Bytes carries no Divisor
        /// value.
        /// </summary>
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
}
namespace ValroVex.Device
{
    /// <summary>
    /// UNKNOWN is 0, so an unset field of this type reads as UNKNOWN.
    /// </summary>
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
    /// Sequential Unicode layout with three LPWStr fields, in the same order as the Win32
    /// DOC_INFO_1W structure; the fields must not be reordered or retyped.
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
