using System;
using System.Collections.Generic;
using SmartAssembly.Attributes;

namespace ValroVex
{
    /// <summary>Helper di ricerca attributi di metadati enumerativi</summary>
    // Eliminata offuscazione di assembly & strings
    [DoNotObfuscate]
    [DoNotObfuscateType]
    internal static class EnumAttribute<TAttr> where TAttr : Attribute
    {
        // Ritorna la lista di tutti gli attributi
        public static TAttr[] AllOf<TItem>(TItem item)
        {
            List<TAttr> attrs = new List<TAttr>();
            // Item must not be null, since GetType is called on it.
            Type type = item.GetType();
            if (type.IsEnum)
            {
                // Flag combinations format as "A, B", so each name is split and trimmed to find
                // its field; a numeric value with no named field makes GetField return null, and
                // Fault.Try skips it.
                foreach (string value in item.ToString().Split(new char[] { ',' }))
                {
                    Fault.Try(() => attrs.AddRange(type.GetField(value.Trim()).GetCustomAttributes(typeof(TAttr), true) as TAttr[]));
                }
            }
            return attrs.ToArray();
        }
        // Ritorna il primo attributo trovato
        public static TAttr FirstOf<TItem>(TItem item, Predicate<TAttr> predicate = null)
        {
            // En-quadra tutti gli attributi di campi enumerativi richiesti e li scandisce
            TAttr found = null;
            TAttr[] attrs = EnumAttribute<TAttr>.AllOf(item);
            if (attrs.Length > 0)
            {
                if (predicate != null)
                {
                    // A predicate that throws stops the scan, leaving found as it was.
                    Fault.Try(() =>
                    {
                        foreach (TAttr attr in attrs)
                        {
                            if (predicate(attr))
                            {
                                found = attr;
                                break;
                            }
                        }
                    });
                }
                else
                {
                    found = attrs[0];
                }
            }
            // Ritorna il risultato
            return found;
        }
        // Dato un campo selettore di attributi, ritorna il primo campo enumerativo che lo soddisfa
        public static TItem FirstItemWith<TItem>(Predicate<TAttr> predicate, TItem defItem)
        {
            // Scandisce tutti i campi alla ricerca di quelli che lo soddisfano
            Type type = typeof(TItem);
            // Returns defItem unchanged when the predicate is null, TItem is not an enum or no
            // value matches.
            if (predicate != null && type.IsEnum)
            {
                Fault.Try(() =>
                {
                    // Values are scanned in Enum.GetValues order, so the lowest matching value
                    // wins.
                    foreach (TItem item in Enum.GetValues(type))
                    {
                        if (EnumAttribute<TAttr>.FirstOf(item, predicate) != null)
                        {
                            defItem = item;
                            break;
                        }
                    }
                });
            }
            // Ritorna il risultato
            return defItem;
        }
    }
}
