/*
 * Exception raised by the log sender, carrying an error code and optional details from which its
 * message is built. Both values also survive runtime serialization through the info keys below.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class AlbenixLogException : Exception
    {
        private const string _Code = "AlbenixLogExceptionCode";
        private const string _Details = "AlbenixLogExceptionDetails";

        /// <summary>
        /// Details are trimmed and stored as an empty string when blank, so Message adds the suffix
        /// only when there is text.
        /// </summary>
        public AlbenixLogException(AlbenixLogExceptionCode code, string? details = null) : base(null)
        {
            Code = code;
            Details = details.ValidTrimmedString("");
        }

        private AlbenixLogException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Code = (AlbenixLogExceptionCode)info.GetInt32(_Code);
            Details = info.GetString(_Details);
        }

        public AlbenixLogExceptionCode Code { get; }

        public string Details { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(_Code, Code);
            info.AddValue(_Details, Details);
        }

        /// <summary>
        /// Built on each read from the first string attached to the code, plus a colon and the
        /// details when present, e.g. code text and details "timeout" give "code text: timeout".
        /// </summary>
        public override string Message
        {
            get
            {
                var message = EnumStringAttribute.FirstStringOf(Code);
                if (!Details.IsNullOrEmpty())
                    message += ": " + Details;
                return message;
            }
        }
    }
}
