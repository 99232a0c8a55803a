/*
 * Builds a readable identifier for a method from three parts: its reflected type's full name, an
 * optional id in square brackets, and the method name. The type name and method name each pass
 * through the local formatter.
 */
using System;
using System.Reflection;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per la classe <see cref="MethodBase"/>.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class MethodBaseExtensions {
        
        public static string FormatName(this MethodBase mb, Any id = default(Any))
            {
            #region "Local methods"
            string _Format(string _name) {
                // A backtick marks generic arity, so List`1 becomes List[T]; the result is then
                // filtered through KeepChars against letters, digits and _ . * [ ].
                var _gp = _name.IndexOf('`');
                if (_gp >= 0)
                    _name = _name.Substring(0, _gp) + "[T]";
                return _name.KeepChars(@"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_.*[]", '*');
                }
            #endregion

            if (mb == null)
                return "*";

            var name = mb.Name;
            var sp = new StringParser(name);

            sp.Delimiters.AddBlock("<", ">");

            using (Fault.ActionNone()) {
                // When the name starts with an angle-bracket block, only the text inside it is
                // kept, followed by '*'.
                if (sp.Next() && (sp.Current.Type == ParserTokenType.Block))
                    name = sp.Current.BlockInnerText + "*";
                }

            name = _Format(mb.ReflectedType.FullName) + (id.IsNull ? "" : id.ToString().AddSquareBrackets()) + "." + _Format(name);

            return name;
            }
        }
    }
