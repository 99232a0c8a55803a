/*
 * Exception that carries a SharedLockExceptionCode and an Info value, and takes its Message from
 * the code through EnumStringAttribute.FirstStringOf. For runtime serialization, GetObjectData
 * stores the code and the text of Info, and the private constructor reads them back under the same
 * two keys.
 */
using System.Xml.Serialization;
using System;
using System.Reflection;

namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude=false)]
    public sealed class SharedLockException : Exception
    {
        const string s_code = "SharedLockExceptionCode";
        const string s_info = "SharedLockExceptionInfo";

        public SharedLockException(SharedLockExceptionCode code = SharedLockExceptionCode.Unexpected, Any info = default(Any))
        {
            Code = code;
            Info = info;
        }
        /// <summary>
        /// Runtime serialization calls this constructor; it reads the entries GetObjectData writes,
        /// so both must use the same key constants.
        /// </summary>
        private SharedLockException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            Code = (SharedLockExceptionCode)(info.GetInt32(s_code));
            Info = (Any)(info.GetString(s_info));
        }

        public SharedLockExceptionCode Code { get; }
        public Any Info { get; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(s_code, Code);
            info.AddValue(s_info, Info.ToString());
        }

        public override string Message => EnumStringAttribute.FirstStringOf(Code);

    }

}
