/*
 * Exception that carries a RowsetExceptionCode and takes its message from that code rather than
 * from a passed-in text. The code is written into serialization data under a fixed key and read
 * back by the private constructor, so it survives serialization.
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;
namespace ValroVex.Data
{
[Serializable]
[DoNotObfuscate]
[DoNotPrune]
public sealed class RowsetException : Exception
{
    #region Constants

    /// <summary>
    /// Key under which the code is stored in SerializationInfo; GetObjectData and the
    /// deserialization constructor must use the same key.
    /// </summary>
    private const string s_code = "RowsetExceptionCode";

    #endregion

    #region Constructor(s)

    public RowsetException(RowsetExceptionCode code = RowsetExceptionCode.Undefined,
        Exception innerException = null) : base(null, innerException)
    {
        Code = code;
    }

    private RowsetException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // The code is read back as an Int32 and cast to the enum.
        Code = (RowsetExceptionCode)info.GetInt32(s_code);
    }

    public RowsetException(Exception innerException) : base(null, innerException)
    {
        Code = RowsetExceptionCode.Undefined;
    }

    #endregion

    #region Properties

    public RowsetExceptionCode Code { get; private set; }

    #endregion

    #region Exception interface implementation

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(s_code, Code);
    }

    public override string Message
    {
        // The message is the first string that EnumStringAttribute gives for the code.
        get { return EnumStringAttribute.FirstStringOf(Code, null); }
    }

    #endregion
}
}
