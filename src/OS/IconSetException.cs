/*
 * Exception for icon-set failures that carries an IconSetExceptionCode, keeps it across
 * serialization, and takes its message from the code's enum string.
 */
using System;
using System.Runtime.Serialization;

namespace ValroVex.OS
{
    [Serializable]
    public class IconSetException : Exception
    {
        /// <summary>
        /// A null message is passed to the base class because Message is overridden.
        /// </summary>
        public IconSetException(IconSetExceptionCode code, Exception innerException = null) : base(null, innerException) => Code = code;

        /// <summary>
        /// Deserialization reads the code back from the same key that GetObjectData writes.
        /// </summary>
        private IconSetException(SerializationInfo info, StreamingContext context) : base(info, context) => Code = (IconSetExceptionCode)info.GetInt32(_Code);

        private const string _Code = nameof(IconSetExceptionCode);

        public IconSetExceptionCode Code { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(_Code, Code);
        }

        /// <summary>
        /// The message is the first string attached to the code's enum value, with null as the
        /// fallback.
        /// </summary>
        public override string Message => EnumStringAttribute.FirstStringOf(Code, null);
    }
}
