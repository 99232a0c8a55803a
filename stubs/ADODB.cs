// STUB - replacement of the COM interop assembly of "Microsoft ActiveX Data Objects" (ADODB,
// msado15.dll), which no package registry serves. It declares only the members that
// src/DB/DatabaseJet.cs and src/DB/DatabaseManagerJet.cs call. Each object reaches the real COM
// object late bound, through IDispatch by member name (ProgIDs ADODB.*), so on Windows with MDAC
// the calls do the real work. Where COM or the class is missing (Linux, Mono) creating the object
// throws a COMException, and the Jet paths end in their own error handling.
// DispatchObject is the late-binding base shared with the ADOX and JRO stubs.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ADODB
{
    /// <summary>
    /// Base of the late-bound wrappers: holds the COM object and calls its members by name.
    /// </summary>
    internal abstract class DispatchObject
    {
        protected DispatchObject(string progId) : this(Create(progId))
        {
        }

        protected DispatchObject(object comObject)
        {
            ComObject = comObject ?? throw new ArgumentNullException(nameof(comObject));
        }

        /// <summary>
        /// The wrapped COM object.
        /// </summary>
        public object ComObject { get; }

        private static object Create(string progId)
        {
            Type type = null;
            try { type = Type.GetTypeFromProgID(progId, false); }
            catch (Exception) { }
            if (type == null)
                throw new COMException($"Classe COM '{progId}' non registrata");
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// The COM object inside a wrapper, so wrappers can be passed as arguments.
        /// </summary>
        internal static object Unwrap(object value)
        {
            return value is DispatchObject d ? d.ComObject : value;
        }

        private object Invoke(string name, BindingFlags flags, object[] args, ParameterModifier[] modifiers = null)
        {
            try
            {
                for (int i = 0; i < args.Length; i++)
                    args[i] = Unwrap(args[i]);
                return ComObject.GetType().InvokeMember(name, flags, null, ComObject, args, modifiers, null, null);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The provider's own error, not the reflection wrapper, reaches the caller.
                throw ex.InnerException;
            }
        }

        protected object Get(string name, params object[] args) => Invoke(name, BindingFlags.GetProperty, args);

        protected void Set(string name, object value)
        {
            // Objects are assigned by reference, values by value, as the type library declares.
            value = Unwrap(value);
            var flags = value != null && Marshal.IsComObject(value) ? BindingFlags.PutRefDispProperty : BindingFlags.PutDispProperty;
            Invoke(name, flags, new object[] { value });
        }

        protected void Let(string name, object value) => Invoke(name, BindingFlags.PutDispProperty, new object[] { value });

        protected object Call(string name, params object[] args) => Invoke(name, BindingFlags.InvokeMethod, args);

        protected object CallByRef(string name, object[] args, ParameterModifier modifier) =>
            Invoke(name, BindingFlags.InvokeMethod, args, new[] { modifier });

        protected int GetInt(string name) => Convert.ToInt32(Get(name));

        protected string GetString(string name) => Convert.ToString(Get(name));
    }

    internal enum CommandTypeEnum
    {
        adCmdText = 1,
    }

    internal enum ExecuteOptionEnum
    {
        adOptionUnspecified = -1,
    }

    internal enum SchemaEnum
    {
        adSchemaColumns = 4,
    }

    internal sealed class Connection : DispatchObject
    {
        internal Connection(object comObject) : base(comObject)
        {
        }

        /// <summary>
        /// Wraps a value returned as connection, or gives it back as it is when it is not a COM
        /// object (a connection string).
        /// </summary>
        internal static object From(object value)
        {
            return value != null && Marshal.IsComObject(value) ? new Connection(value) : value;
        }

        public void Close() => Call("Close");

        public Recordset OpenSchema(SchemaEnum schema, object restrictions, object schemaId)
        {
            return new Recordset(Call("OpenSchema", (int)schema, restrictions, schemaId));
        }
    }

    internal sealed class Command : DispatchObject
    {
        public Command() : base("ADODB.Command")
        {
        }

        internal Command(object comObject) : base(comObject)
        {
        }

        public Connection ActiveConnection
        {
            get { return Connection.From(Get("ActiveConnection")) as Connection; }
            set { Set("ActiveConnection", value); }
        }

        public string CommandText
        {
            get { return GetString("CommandText"); }
            set { Set("CommandText", value); }
        }

        public int CommandTimeout
        {
            get { return GetInt("CommandTimeout"); }
            set { Set("CommandTimeout", value); }
        }

        public CommandTypeEnum CommandType
        {
            get { return (CommandTypeEnum)GetInt("CommandType"); }
            set { Set("CommandType", (int)value); }
        }

        public Recordset Execute(out object recordsAffected, ref object parameters, int options)
        {
            // The optional parameters argument is passed by reference only when given.
            var modifier = new ParameterModifier(3);
            modifier[0] = true;
            modifier[1] = !(parameters is Missing);
            var args = new object[] { null, parameters, options };
            object result = CallByRef("Execute", args, modifier);
            recordsAffected = args[0];
            parameters = args[1];
            return result != null ? new Recordset(result) : null;
        }
    }

    internal sealed class Recordset : DispatchObject
    {
        internal Recordset(object comObject) : base(comObject)
        {
        }

        public bool EOF => Convert.ToBoolean(Get("EOF"));

        public Fields Fields => new Fields(Get("Fields"));

        public void MoveNext() => Call("MoveNext");

        public void Close() => Call("Close");
    }

    internal sealed class Fields : DispatchObject
    {
        internal Fields(object comObject) : base(comObject)
        {
        }

        public Field this[object index] => new Field(Get("Item", index));
    }

    internal sealed class Field : DispatchObject
    {
        internal Field(object comObject) : base(comObject)
        {
        }

        public object Value
        {
            get { return Get("Value"); }
            set { Set("Value", value); }
        }
    }
}
