using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ValroVex.Example
{
    /// <summary>
    /// Plays the COM host of ValroVexAxNet. Like the product's host it creates EDMCom and calls Init with the
    /// host's code; then it creates the class named by the first argument, if any (EDMCom otherwise), and makes
    /// one call per further argument: "Member arg1 arg2". A dotted path ("Config.GetDatabase") calls a member
    /// of the COM object that the step before returned (a step may take arguments: "Root.Section(Dati).GetKeys");
    /// "{code}" stands for the init code, null for null, and "a,b" for an array.
    /// Members are reached through the COM interfaces that an object is handed out as, as COM reaches them.
    /// With EXAMPLE_CLOSE_FORMS=ms set, the forms still open after that many milliseconds are closed.
    /// </summary>
    static class Program
    {
        static readonly Assembly Library = Assembly.Load("ValroVexAxNet");
        static readonly object Void = new object();

        [STAThread]
        static void Main(string[] args)
        {
            // The host's code: the library's default password scrambled, as ComCore.Init expects it.
            var password = Library.GetType("ValroVex.Security.Encryptor").GetField("DefaultPassword").GetValue(null);
            var code = (string)Library.GetType("ValroVex.StringExtensions").GetMethod("Scramble").Invoke(null, new[] { password, false });

            var edm = Create(Library.GetType("ValroVex.Interop.EDMCom"));
            var core = Call(edm, "Core");
            Console.WriteLine("EDMCom.Init = " + Call(edm, "Init", code).Value);

            var type = args.Length > 0 ? FindClass(args[0]) : null;
            var target = type == null ? edm : Create(type);
            Console.WriteLine("class " + target.Value.GetType().FullName);
            CloseFormsAfter(Environment.GetEnvironmentVariable("EXAMPLE_CLOSE_FORMS"));

            var shown = "";
            foreach (var call in args.Skip(type == null ? 0 : 1))
            {
                var words = Regex.Matches(call, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                    .Select(w => w == "{code}" ? code : w).ToArray();
                bool failed;
                string text;
                try
                {
                    var path = Regex.Split(words[0], @"\.(?![^(]*\))");
                    var obj = target;
                    foreach (var step in path.Take(path.Length - 1).Select(x => Regex.Match(x, @"^(\w+)(?:\((.*)\))?$")))
                    {
                        obj = Call(obj, step.Groups[1].Value, step.Groups[2].Success ? step.Groups[2].Value.Split(',') : new string[0]);
                        if (obj.Value == null)
                            throw new NullReferenceException(step.Value + " is null");
                    }
                    var result = Call(obj, path.Last(), words.Skip(1).ToArray());
                    failed = result.Value == null || false.Equals(result.Value);
                    text = Format(result, 2);
                }
                catch (Exception ex)
                {
                    while (ex is TargetInvocationException && ex.InnerException != null)
                        ex = ex.InnerException;
                    failed = true;
                    text = "threw " + ex.GetType().Name + ": " + ex.Message;
                }
                // The core keeps the last fault it caught: shown once, when a call fails.
                if (failed && (bool)Call(core, "HasException").Value
                    && shown != (shown = "[HasException=True, ExceptionMessage=" + Call(core, "ExceptionMessage").Value + "]"))
                    text += "  " + shown;
                Console.WriteLine(call + " = " + text);
            }
        }

        /// <summary>A COM reference: an object and the type it was handed out as.</summary>
        struct Ref
        {
            public object Value;
            public Type Type;
        }

        /// <summary>Creates a class as COM does, and hands it out as its default interface when it has one.</summary>
        static Ref Create(Type type)
        {
            return new Ref { Value = Activator.CreateInstance(type, true), Type = type.GetCustomAttribute<ComDefaultInterfaceAttribute>()?.Value ?? type };
        }

        /// <summary>A COM-visible class of the library, by its name or full name.</summary>
        static Type FindClass(string name)
        {
            Type[] types;
            try { types = Library.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            return types.FirstOrDefault(t => t.IsClass && !t.IsAbstract && (t.Name == name || t.FullName == name)
                                             && t.GetCustomAttribute<ComVisibleAttribute>()?.Value == true);
        }

        /// <summary>What COM sees of a reference: the interface it was handed out as, else the class's COM interfaces, else the class.</summary>
        static Type[] ComView(Ref r)
        {
            var main = r.Type != null && r.Type.IsInterface ? r.Type : r.Value.GetType().GetCustomAttribute<ComDefaultInterfaceAttribute>()?.Value;
            var view = main != null ? new[] { main }.Concat(main.GetInterfaces()).ToArray()
                : r.Value.GetType().GetInterfaces().Where(i => i.Assembly == Library && i.GetCustomAttribute<ComVisibleAttribute>()?.Value == true).ToArray();
            return view.Length > 0 ? view : new[] { r.Value.GetType() };
        }

        /// <summary>Gets a property (sets it when an argument is given) or calls a method; omitted arguments take their defaults.</summary>
        static Ref Call(Ref r, string name, params string[] args)
        {
            foreach (var type in ComView(r))
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    if (args.Length == 0)
                        return new Ref { Value = property.GetValue(r.Value), Type = property.PropertyType };
                    property.SetValue(r.Value, Convert(args[0], property.PropertyType));
                    return new Ref { Value = Void };
                }
                var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length);
                if (method != null)
                {
                    var values = method.GetParameters()
                        .Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : Type.Missing).ToArray();
                    var result = method.Invoke(r.Value, values);
                    return new Ref { Value = method.ReturnType == typeof(void) ? Void : result, Type = method.ReturnType };
                }
            }
            throw new MissingMemberException(r.Value.GetType().Name, name);
        }

        static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (text == "null" || type == typeof(string) || type == typeof(object))
                return text == "null" ? null : text;
            if (type.IsArray)
            {
                var items = text.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Convert(items[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            var converter = TypeDescriptor.GetConverter(type);
            return converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(text)
                : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A value as text; a COM object with the values of its properties, depth levels down.</summary>
        static string Format(Ref r, int depth)
        {
            if (r.Value == Void) return "(done)";
            if (r.Value == null) return "null";
            if (r.Value is string text) return text;
            if (r.Value is IEnumerable items)
                return "[" + string.Join(", ", items.Cast<object>().Select(x => Format(new Ref { Value = x, Type = r.Type?.GetElementType() }, depth))) + "]";
            var view = ComView(r);
            if (!view[0].IsInterface) return System.Convert.ToString(r.Value, CultureInfo.InvariantCulture);
            if (depth <= 0) return "<" + view[0].Name + ">";
            var values = view.SelectMany(t => t.GetProperties()).Where(p => p.GetIndexParameters().Length == 0).Select(p =>
            {
                try { return p.Name + "=" + Format(new Ref { Value = p.GetValue(r.Value), Type = p.PropertyType }, depth - 1); }
                catch (Exception ex) { return p.Name + "!" + (ex.InnerException ?? ex).Message; }
            });
            return "<" + view[0].Name + "> {" + string.Join(", ", values) + "}";
        }

        /// <summary>Closes the open forms every interval, so that modal dialogs return.</summary>
        static void CloseFormsAfter(string milliseconds)
        {
            if (!int.TryParse(milliseconds, out var interval))
                return;
            var timer = new Timer { Interval = interval };
            timer.Tick += (_s, _e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToList())
                {
                    // Mono's message box keeps its text in a field of its own.
                    var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                    Console.WriteLine("  form " + form.GetType().Name + " \"" + form.Text + "\"" + (message != null ? ": " + message : "") + " shown, closing it");
                    form.Close();
                }
            };
            timer.Start();
        }
    }
}
