using System;
using System.Collections.Generic;
using System.Linq;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Metodi di estensione per elenchi di AuthRulesRecord
    /// </summary>
    internal static class AuthRulesExtensions
    {
        /// <summary>
        /// Elementi di un tipo da collegare ad archivio di tipo dato, estratti da un insieme di regole
        /// </summary>
        /// <param name="rules">Regole</param>
        /// <param name="elementsType">Tipo di elementi cercati</param>
        /// <param name="perms">Permessi</param>
        /// <returns>Elementi estratti o null se errore</returns>
        public static IItemData CollectElements<TPerms>(this IEnumerable<AuthRulesRecord> rules, 
            AuthElementsType elementsType, TPerms perms = default(TPerms))
            where TPerms : struct, IConvertible
        {
            var elements = ItemData.NewBranch();
            // Zero permissions means no filter, so every rule is merged; otherwise a rule must
            // have all the requested flags.
            var all = perms.IsZeroFlag();
            var iteration = Iterate(rules, elementsType, (_rule, _elements) =>
            {
                if (all || _rule.Permissions.To<TPerms>().TestFlags(perms)) elements.Merge(_elements);
            });
            // A failed pass gives null, not a partial list.
            if (!iteration) return null;
            elements.Sort();
            return elements;
        }

        /// <summary>
        /// Seleziona le regole comprendenti un un elemento di autorizzazione
        /// </summary>
        /// <param name="rules">Regole</param>
        /// <param name="elementsType">Tipo di elementi cercati</param>
        /// <param name="value">Valore di riferiento</param>
        /// <returns>Regole trovate o null se errore</returns>
        public static AuthRulesRecord[] SelectByElement(this IEnumerable<AuthRulesRecord> rules, AuthElementsType elementsType, Any value)
        {
            var selected = new List<AuthRulesRecord>();
            var iteration = Iterate(rules, elementsType, (_rule, _elements) =>
            {
                if (_elements.Contains(value, ItemDataOptions.Root | ItemDataOptions.Nested)) selected.Add(_rule);
            });
            return iteration ? selected.ToArray() : null;
        }

        /// <summary>
        /// Esamina tutte le regole di autorizzazione filtrando per tipo di elemento specificato
        /// </summary>
        /// <param name="rules">Regole</param>
        /// <param name="elementsType">Tipo di elementi cercati</param>
        /// <param name="onRule">Azione elemento trovato</param>
        /// <returns>True se fatto, false se fallito</returns>
        private static bool Iterate(IEnumerable<AuthRulesRecord> rules, AuthElementsType elementsType, Action<AuthRulesRecord, IItemData> onRule)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    // A null rule set counts as success with no matches.
                    if (rules == null) return true;
                    foreach (var rule in rules)
                    {
                        var elements = rule.CollectElements(elementsType);
                        // Rules with no elements of this type are skipped without calling the
                        // action.
                        if ((elements == null) || elements.Count == 0) continue;
                        onRule(rule, elements);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        /// <summary>
        /// Raccoglie l'elenco di etichette
        /// </summary>
        /// <param name="rules">Elenco di regole</param>
        /// <returns>Elenco di etichette</returns>
        public static IAuthRuleTag[] CollectTags(this IEnumerable<AuthRulesRecord> rules)
        {
            if (rules == null) return null;
            try
            {
                using (Fault.ActionThrow())
                {
                    var tags = new List<IAuthRuleTag>();
                    // This placeholder always comes first and counts the rules that have no tags.
                    var notags = new ARTag {Name = "< senza etichetta >", IsNone = true};
                    tags.Add(notags);

                    foreach (var rule in rules)
                    {
                        var none = true;
                        foreach (var tag in rule.Tags)
                        {
                            none = false;
                            // Tag names are matched ignoring case; the first spelling found is the
                            // one kept.
                            var found = (ARTag)tags.Find(_tag => _tag.Name.EqualsNoCase(tag));
                            if (found != null) found.Count++;
                            else tags.Add(new ARTag {Name = tag, Count = 1});
                        }

                        if (none) notags.Count++;
                    }

                    // The ordinal sort is case-sensitive and can move the placeholder away from
                    // the top.
                    tags.Sort((_a, _b) => String.CompareOrdinal(_a.Name, _b.Name));
                    return tags.ToArray();
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return null;
            }
        }

        /// <summary>
        /// Calcola la somma dei permessi ottenibili per ogni attributo
        /// </summary>
        /// <param name="rules">Elenco di regole</param>
        /// <returns>Somma complessiva dei permessi</returns>
        public static TPerms ComputePermissions<TPerms>(this IEnumerable<AuthRulesRecord> rules)
            where TPerms : struct, IConvertible
        {
            uint computed = 0;
            // Permissions are OR-ed together, not added. For example, 0x1 and 0x3 give 0x3.
            if (rules != null) foreach (var rule in rules) computed |= (uint)rule.Permissions;
            return computed.To<TPerms>();
        }

        #region Class ARTag

        private class ARTag : IAuthRuleTag
        {
            public string Name { get; set; }

            public bool IsNone { get; set; }

            public int Count { get; set; }

            public override string ToString()
            {
                return String.Format("{0} ({1})", Name, Count);
            }

            /// <summary>
            /// The placeholder matches rules whose Tags are null or empty; any other tag is matched
            /// by containment.
            /// </summary>
            public IQueryExpressionItem Filter()
            {
                return IsNone
                    ? new QueryCondition().SetColumn("Tags", QueryOperator.IsNullOrEmpty)
                    : QueryCondition.ContainsParam("Tags", Name);
            }
        }

        #endregion
    }
}
