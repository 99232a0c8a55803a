/*
 * Exception carrying a TsidExceptionCode returned by the native client calls. Its Message is
 * fetched from the native library for that code. The code is stored in serialization data under
 * one fixed name and read back from it.
 */
using System;
using System.Runtime.Serialization;

namespace ValroVex.Security
{
    #region TsidException
    [Serializable] 
    public sealed class TsidException : Exception
    {
        private const string _Code = "TsidExceptionCode";

        public TsidException(TsidExceptionCode code) : base(null)
        {
            Code = code;
        }

        private TsidException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Code = (TsidExceptionCode)info.GetInt32(_Code);
        }

        public TsidExceptionCode Code { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(_Code, Code);
        }

        public override String Message => TsidManager.GetErrorMessage(Code);
    }
    #endregion
}
