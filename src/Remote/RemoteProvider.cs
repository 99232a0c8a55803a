/*
 * Binds a remote manager to a service method's attribute so that encryption, string encryption and
 * serialization calls all use that method's RemoteMode, and declares the attribute that names
 * service methods and picks their mode.
 */
using System;

namespace ValroVex.Remote
{
    /// <summary>
    /// Every helper forwards to Manager with Attributes.Mode, so the attribute decides how the data
    /// is encrypted or encoded.
    /// </summary>
    internal class RemoteMethod<TManager> where TManager : RemoteManager
    {
        protected internal RemoteMethod(TManager manager, ServiceMethodAttribute attributes)
        {
            Manager = manager;
            Attributes = attributes;
        }

        public TManager Manager { get; }

        public ServiceMethodAttribute Attributes { get; }

        public BinaryData Encrypt(BinaryData data) => Manager.Encrypt(Attributes.Mode, data);
        public BinaryData Decrypt(BinaryData data) => Manager.Decrypt(Attributes.Mode, data);

        public string EncryptString(string str) => Manager.EncryptString(Attributes.Mode, str);
        public string DecryptString(string str) => Manager.DecryptString(Attributes.Mode, str);

        public string Serialize<T>(T data) => Manager.Serialize(Attributes.Mode, data);
        public T Deserialize<T>(string data) => Manager.Deserialize<T>(Attributes.Mode, data);
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class ServiceMethodAttribute : Attribute
    {
        public ServiceMethodAttribute(string name, RemoteMode mode)
        {
            Name = name.ValidTrimmedString();
            Mode = mode;
        }
        /// <summary>
        /// Without an explicit mode, a method uses RSA.
        /// </summary>
        public ServiceMethodAttribute(string name) : this(name, RemoteMode.RSA) { }

        public string Name { get; }
        public RemoteMode Mode { get; }
        public bool IsManaged { get => RemoteManager.IsManaged(Mode); }
        public bool IsJSON { get => Mode == RemoteMode.Json; }

        /// <summary>
        /// Returns null for a null handler or a method without the attribute. Inherited attributes
        /// are not searched.
        /// </summary>
        public static ServiceMethodAttribute FirstOf(ServiceMethodHandler handler) => handler?.Method.GetCustomAttributes(typeof(ServiceMethodAttribute), false) is object[] attributes && attributes.Length != 0 ? (ServiceMethodAttribute)attributes[0] : null;
    }
}
