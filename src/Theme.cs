/*
 * Holds a three-level theme choice: a base, one interface allowed by that base, and one selection
 * allowed for that interface. The choice at each level comes from an array that is loaded on first
 * use and cached. Selecting a new item at one level resets the levels below it and then picks
 * their first entries, so choosing only a base also chooses its first interface and first
 * selection. Select parses full names of the form "base_interface_selection", and Name builds the
 * same form back. TokenValue maps "theme.level.property" tokens to names and HTML colours.
 * ApplyToText swaps those tokens inside delimited blocks, and ApplyToTemplate does this line by
 * line from one file to another. ThemeBaseAllowed stores one interface name with its sorted
 * selection names and writes them to XML as two elements, with the selections joined by commas.
 */
namespace ValroVex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    using ValroVex.OS;
    using SmartAssembly.Attributes;

    public struct Theme : IEquatable<Theme>
    {
        #region - Theme

        //  da chiamare sempre nel costruttore per non richiamare Select (che non è inizializzata) nel ctor
        public Theme(string fullName) : this()
        {
            Select(fullName);
        }

        public bool IsSet
        {
            get
            {
                // A default Theme has all three levels null, so IsSet turns true as soon as any
                // level is selected; the cached arrays are not part of the comparison.
                return !Equals(new Theme());
            }
        }

        #endregion

        #region - Gestiore delle selezioni

        //  i valori dei tema collegati a questo theme
        private ThemeBase[] m_allowedBases;
        private ThemeBase m_tb;
        private ThemeInterface[] m_allowedInterfaces;
        private ThemeInterface m_ti;
        private ThemeSelection[] m_allowedSelections;
        private ThemeSelection m_ts;

        //troviamo gli indici delle selezioni
        private int IndexOf<T>(T[] items, T item) where T : NamedItem
        {
            // Array.IndexOf compares with the item's Equals; a null item gives -1 without
            // searching.
            return item != null ? Array.IndexOf(items, item) : -1;
        }

        private int IndexOf<T>(T[] items, string name) where T : NamedItem
        {
            // Finds the first item whose name matches, ignoring case; a null name gives -1.
            return (name != null) ? Array.FindIndex(items, (_item) => _item.Name.EqualsNoCase(name)) : -1;
        }

        private T ItemAt<T>(T[] items, int index) where T : NamedItem
        {
            // Any index out of range, including -1, gives null; the Select methods rely on this to
            // clear a level.
            return items.IsValidIndex(index) ? items[index] : null;
        }

        //  elenco dei temi supportati DA QUESTA XREF
        public ThemeBase[] AllowedBases
        {
            get
            {
                // A sorted snapshot of ThemeManager.Bases, kept until a SelectBase call with an
                // invalid index sets it back to null so the next read loads it again.
                return m_allowedBases ?? (m_allowedBases = ThemeManager.Bases.ToSortedArray());
            }
        }

        //  tema corrente
        public ThemeBase Base
        {
            get
            {
                // Never returns null: with no base selected it returns a placeholder named
                // "unknown", so Name and the token lookups still produce text.
                return m_tb ?? new ThemeBase() { Name = "unknown" };
            }
        }

        //  indice del tema corrente
        public int BaseIndex
        {
            get
            {
                return IndexOf(AllowedBases, m_tb);
            }
        }

        public bool SelectBase(int index)
        {
            var tb = ItemAt(AllowedBases, index);

            // res only says whether the index was valid. A failed lookup also throws away the
            // cached base list.
            bool res = tb != null;
            if (!res)
                //  sicuramente l'elenco dei temi non è più valido (per nuovamente disponibili)
                m_allowedBases = null;

            // Selecting the base that is already current returns here and keeps the interface and
            // selection as they are.
            if (tb == m_tb)
                return res;

            //  cambio tema
            m_tb = tb;
            // The -1 call always nulls the interface list cached for the old base, because ItemAt
            // fails. SelectInterface(0) then reloads the list from the new base and takes its
            // first entry.
            SelectInterface(-1);
            if (res)
                SelectInterface(0);

            return res;
        }

        public bool SelectBase(string name)
        {
            // A name that is not found becomes index -1, which deselects the current base and
            // everything under it, and returns false.
            return SelectBase(IndexOf(AllowedBases, name));
        }

        //  accesso alle interfacce supportate dal tema corrente
        public ThemeInterface[] AllowedInterfaces
        {
            get
            {
                // Built from Base, which may be the "unknown" placeholder when no base is
                // selected; the list stays cached until a failed SelectInterface clears it.
                return m_allowedInterfaces ?? (m_allowedInterfaces = Base.GetAllowedInterfaces());
            }
        }

        public ThemeInterface Interface
        {
            get
            {
                return m_ti ?? new ThemeInterface() { Name = "unknown" };
            }
        }

        public int InterfaceIndex
        {
            get
            {
                return IndexOf(AllowedInterfaces, m_ti);
            }
        }

        public bool SelectInterface(int index)
        {
            var ti = ItemAt(AllowedInterfaces, index);

            bool res = ti != null;
            if (!res)
                //  sicuramente l'elenco delle interfacce non è più valido (per nuovamente disponibili)
                m_allowedInterfaces = null;

            // Reselecting the current interface returns early and keeps the current selection.
            if (ti == m_ti)
                return res;

            //  cambio interfaccia
            m_ti = ti;
            // As in SelectBase, the -1 call nulls the cached selection list for the old interface
            // before the first selection of the new one is taken.
            SelectSelection(-1);
            if (res)
                SelectSelection(0);

            return res;
        }

        public bool SelectInterface(string name)
        {
            return SelectInterface(IndexOf(AllowedInterfaces, name));
        }

        //  accesso alle selezioni supportate dalla selezione corrente
        public ThemeSelection[] AllowedSelections
        {
            get
            {
                // Depends on Interface.Name and stays cached until a failed SelectSelection clears
                // it; SelectInterface's -1 call does this whenever the interface changes.
                return m_allowedSelections ?? (m_allowedSelections = Base.GetAllowedSelections(Interface.Name));
            }
        }

        public ThemeSelection Selection
        {
            get
            {
                return m_ts ?? new ThemeSelection() { Name = "unknown" };
            }
        }

        public int SelectionIndex
        {
            get
            {
                return IndexOf(AllowedSelections, m_ts);
            }
        }

        public bool SelectSelection(int index)
        {
            // There is no early return for the same item here: -1 clears both the selection and
            // its cached list.
            m_ts = ItemAt(AllowedSelections, index);

            //  sicuramente l'elenco delle selezioni non è più valido
            if (m_ts == null)
                m_allowedSelections = null;

            return m_ts != null;
        }

        public bool SelectSelection(string name)
        {
            return SelectSelection(IndexOf(AllowedSelections, name));
        }

        #endregion

        #region - Clear e Select

        //  resetta solo il primo livello di selezione in automatico azzerando anche quelli subordinati
        public void Clear()
        {
            // Clearing the base cascades down through the -1 calls in SelectBase and
            // SelectInterface, so the interface and selection are cleared too.
            SelectBase(-1);
        }

        //  seleziona un tema completo a partire dal nome completo (utilizzo interno)
        public bool Select(string fullName)
        {
            fullName = fullName.ValidTrimmedString(null);
            if (fullName == null)
                return false;

            // Parts are taken by position: "Blue_Desktop_Dark" selects base Blue, interface
            // Desktop and selection Dark. "Blue" alone gets Blue's first interface and first
            // selection, and parts after the third are ignored.
            string[] names = fullName.Split('_');
            if (!SelectBase(names[0]))
                return false;

            int n = names.Length;
            if (n > 1)
            {
                if (!SelectInterface(names[1]))
                    return SelectBase(-1);

                if (n > 2)
                {
                    //  se stiamo selezionando un tema diverso da quello di partenza
                    //  in automatico viene caricato la prima selezione
                    if (SelectSelection(names[2]))
                        return true;
                    else
                        return SelectBase(-1);
                }
            }
            return true;
        }

        #endregion

        #region - Proprietà derivate

        public string Name
        {
            get
            {
                // Always joins three parts, with "unknown" for missing levels; an empty Theme
                // gives "unknown_unknown_unknown".
                return string.Join("_", new string[] { Base.Name, Interface.Name, Selection.Name });
            }
        }

        public string Identifier
        {
            get
            {
                return Name.ToIdentifier(IdentifierFlags.NumericStart);
            }
        }

        #endregion

        #region - Equality

        //  è necessario implementare l'uguaglianza poichè i ref me li ritorna puntatori diversi

        public override int GetHashCode()
        {
            // XORs the hashes of the same three fields that Equals compares; the cached lists are
            // left out so that equal choices hash alike.
            return ((m_tb?.GetHashCode() ?? 0) ^ (m_ti?.GetHashCode() ?? 0) ^ (m_ts?.GetHashCode() ?? 0));
        }

        public bool Equals(Theme other)
        {
            // Only the three selected items take part; two Themes whose cached arrays differ are
            // still equal.
            return ((m_tb == other.m_tb) && (m_ti == other.m_ti) && (m_ts == other.m_ts));
        }

        public override bool Equals(object obj)
        {
            if (obj is Theme)
            {
                return Equals((Theme)obj);
            }

            return false;
        }

        public static bool operator ==(Theme themex, Theme themey)
        {
            return themex.Equals(themey);
        }

        public static bool operator !=(Theme themex, Theme themey)
        {
            return !themex.Equals(themey);
        }
        #endregion

        #region - Applicazione su testi e template

        //  permette di attingere alle informazioni sul tema corrente
        //
        //  theme.name                  --> nome del tema attivo
        //  theme.identifier            --> codice identificativo del tema corrente
        //
        //  theme.base.name             --> nome del tema di base (in lingua)
        //  theme.base.identifier       --> identificativo del base (in lingua)
        //  theme.base.header           --> colore dei breadcrumb
        //  theme.base.headerText       --> colore di stampa sui breadcrumb
        //  theme.base.required         --> colore di richiesta informazioni
        //  theme.base.information      --> colore per informazioni
        //  theme.base.warning          --> colore per richiesta di attenzione
        //  theme.base.invalid          --> colore per avvisi invalidità
        //  theme.base.error            --> colore per segnalazione errori

        //  Internamente thebe.base.xxx contiene altre informazioni adattate su interface e selection
        //  quindi ogni richiesta fornisce dati già adattati alle impostazioni correnti

        //  theme.interface.name        --> nome dell'interfaccia corrente
        //  theme.interface.identifier  --> identificativo dell'interfaccia corrente
        //  theme.interface.basecolor   --> colore di reset
        //  theme.interface.toN         --> colore dei campi input/output sulla colonna N

        //  theme.selection.name        --> nome della selezione corrente
        //  theme.selection.identifier  --> identificativo della selezione corrente
        //  theme.selection.normal      --> colore di sfondo input/output normale
        //  theme.selection.selected    --> colore di sfondo input/output selezionato
        //  theme.selection.active      --> colore di sfondo input/output attivo
        //  theme.selection.special     --> colore di sfondo input/output speciale
        private string TokenValue(string token)
        {
            // The whole token is lowercased and split on dots, so "Theme.Base.HeaderText" matches
            // "headertext". property is filled only when there are exactly three parts:
            // "theme.name.x" still returns Name, while "theme.base.header.x" returns null.
            string[] tkns = token.ToLower().Split('.');
            if ((tkns.Length < 2) || !tkns[0].Trim().Equals("theme"))
                return null;

            string property = tkns.Length == 3 ? tkns[2].Trim() : "";
            string level = tkns[1].Trim();
            switch (level)
            {
                case "name":
                    return Name;
                case "identifier":
                    return Identifier;

                case "base":
                    {
                        switch (property)
                        {
                            case "name":
                                return Base.Name;
                            case "identifier":
                                return Base.Identifier;
                            case "header":
                                // The colour values are returned as ToHtml text; the names and
                                // identifiers are returned as they are.
                                return Base.Header.ToHtml();
                            case "headertext":
                                return Base.HeaderText.ToHtml();
                            case "information":
                                return Base.Information.ToHtml();
                            case "required":
                                return Base.Required.ToHtml();
                            case "invalid":
                                return Base.Invalid.ToHtml();
                            case "warning":
                                return Base.Warning.ToHtml();
                            case "error":
                                return Base.Error.ToHtml();
                        }
                    }
                    break;

                case "interface":
                    {
                        switch (property)
                        {
                            case "name":
                                return Interface.Name;
                            case "identifier":
                                return Interface.Identifier;
                            case "basecolor":
                                return Interface.BaseColor.ToHtml();
                            default:
                                // A property such as "to3" passes the text after "to" through Any
                                // to an int and returns Interface.To(3) as HTML.
                                if (property.StartsWith("to"))
                                    return Interface.To((int)new Any(property.Substring(2))).ToHtml();
                                break;
                        }
                    }
                    break;

                case "selection":
                    {
                        switch (property)
                        {
                            case "name":
                                return Selection.Name;
                            case "identifier":
                                return Selection.Identifier;
                            case "normal":
                                return Selection.Normal.ToHtml();
                            case "selected":
                                return Selection.Selected.ToHtml();
                            case "active":
                                return Selection.Active.ToHtml();
                            case "special":
                                return Selection.Special.ToHtml();
                        }
                    }
                    break;
            }

            // Unknown levels or properties return null, and ApplyToText then leaves that block
            // untouched.
            return null;
        }

        private string ApplyToText(string text, StringParser sp)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // Parses from the start; after each replacement, the rebuilt text is parsed
                    // again from its beginning, so positions always refer to the current string.
                    sp.Parse(text);

                    while (sp.Next())
                    {
                        ParserToken pt = sp.Current;

                        if (pt.Type == ParserTokenType.Block)
                        {
                            //  proviamo a ottenere il valore con il token corrente per le impostazioni correnti
                            string val = TokenValue(pt.BlockInnerText);

                            //  se è un valore valido lo inseriamo al posto del token e riparsiamo tutta la stringa
                            if (val != null)
                            {
                                int index = pt.Position;
                                int len = pt.Text.Length;

                                // Replaces the pt.Text span at pt.Position with the value and
                                // keeps the text on both sides.
                                text = text.Substring(0, index) + val + text.Substring(index + len);
                                sp.Parse(text);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure goes to Catch, and the text is returned with whatever replacements
                // were made before the failure.
                e.Catch();
            }
            return text;
        }

        /// <summary>
        /// Output has no byte order mark, and the second argument makes the encoder throw on
        /// invalid data instead of substituting characters.
        /// </summary>
        private static Encoding UTF8NoBOM { get; } = new UTF8Encoding(false, true);

        public string ApplyToText(string text, string startDelimiter, string endDelimiter)
        {
            StringParser sp = new StringParser();
            // Registers the delimiter pair as a block; everything between the pair is handed to
            // TokenValue.
            sp.Delimiters.AddBlock(startDelimiter, endDelimiter);
            return ApplyToText(text, sp);
        }

        public bool ApplyToTemplate(PathItem template, string startDelimiter, string endDelimiter, PathItem destination,
                                    PathOverwrite overwrite = PathOverwrite.None)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (!template.IsSet)
                        throw new ArgumentException("Percorso del template non specificato");

                    if (!destination.IsSet)
                        throw new ArgumentException("Percorso destinazione non specificato");

                    // fisso la destinazione
                    destination = template.FixDestinationFile(destination);

                    //  verifica destinazione
                    PathManager.InitDestinationFile(destination, overwrite);

                    // A single parser is reused for every line of the template.
                    StringParser sp = new StringParser();
                    sp.Delimiters.AddBlock(startDelimiter, endDelimiter);

                    // The reader detects a byte order mark and falls back to UTF-8. Since each
                    // line is parsed on its own, a token has to open and close on the same line.
                    using (StreamReader sr = new StreamReader(template, Encoding.UTF8, true, 65535))
                    {
                        using (StreamWriter sw = new StreamWriter(destination, false, UTF8NoBOM, 65535))
                        {
                            //  leggiamo il template linea per linea
                            string line;
                            while ((line = sr.ReadLine()) != null)
                            {
                                // ReadLine drops line terminators and WriteLine adds the writer's
                                // own, so every output line, including the last, ends with that
                                // newline.
                                sw.WriteLine(ApplyToText(line, sp));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Failures, including a missing template or destination, reach Catch with both
                // paths, and the method returns false.
                e.Catch(template, destination);
            }
            return false;
        }

        public bool ApplyToTemplate(PathItem template, PathItem destination, PathOverwrite overwrite = PathOverwrite.None)
        {
            return ApplyToTemplate(template, "/*", "*/", destination, overwrite);
        }

        public bool ApplyToTemplates(PathItem templatesDirectory, PathItemCollection templates, PathItem destination,
                            PathOverwrite overwrite = PathOverwrite.None)
        {
            // Wraps this theme in a one-element array for ThemeManager; the other overload passes
            // null for the template list.
            return ThemeManager.ApplyToTemplates(new Theme[] { this }, templatesDirectory, templates, destination, overwrite);
        }

        public bool ApplyToTemplates(PathItem templatesDirectory, PathItem destination, PathOverwrite overwrite = PathOverwrite.None)
        {
            return ThemeManager.ApplyToTemplates(new Theme[] { this }, templatesDirectory, null, destination, overwrite);
        }
        #endregion
    }

    /// <summary>
    /// Holds one interface name together with the selection names a base allows for it, and reads
    /// and writes them as XML.
    /// </summary>
    [Serializable]
    [DoNotObfuscateType, DoNotPruneType]
    public sealed class ThemeBaseAllowed : System.Xml.Serialization.IXmlSerializable
    {
        #region - Memorizzazione dei campi serializzabili

        private string m_interfaceName;
        private string[] m_selectionsNames;

        public ThemeBaseAllowed(string interfaceName, string[] selectionsNames)
        {
            InterfaceName = interfaceName;
            SelectionsNames = selectionsNames;
        }

        public ThemeBaseAllowed() : this(null, null)
        {
        }

        public string InterfaceName
        {
            get
            {
                return m_interfaceName;
            }
            private set
            {
                m_interfaceName = value.ValidTrimmedString(null);
            }
        }

        public string[] SelectionsNames
        {
            get
            {
                return m_selectionsNames;
            }
            private set
            {
                // A null array gives an empty list, and entries that ValidTrimmedString turns into
                // null are dropped. The rest are sorted ignoring case, so {"b", "A"} is stored as
                // {"A", "b"}, and the getter never returns null.
                List<string> lNames = new List<string>();
                if (value != null)
                {
                    foreach (string n in value)
                    {
                        string name = n.ValidTrimmedString(null);
                        if (name != null)
                            lNames.Add(name);
                    }
                }

                //  ordina in effetti sarebbe anche utile
                lNames.Sort((_a, _b) => string.Compare(_a, _b, StringComparison.OrdinalIgnoreCase));

                m_selectionsNames = lNames.ToArray();
            }
        }

        #endregion

        #region - Supporto IXmlSerializable

        private const string _Interface = "Interface";
        private const string _Selections = "Selections";

        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            //  dobbiamo implementare il metodo ma non serve a nulla
            return null;
        }

        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            //  si assume di essere già stati allineati sull'elemento corrente
            using (XmlElementNodeReader xer = new XmlElementNodeReader(reader))
            {
                while (xer.NextElement())
                {
                    xer.ReadElement(_Interface, (_v) => InterfaceName = _v);
                    // The selections are read from one comma-joined string, and the split parts go
                    // back through the SelectionsNames setter for filtering and sorting.
                    xer.ReadElement(_Selections, (_v) => SelectionsNames = _v.Split(','), "");
                }
            }
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteElement(_Interface, InterfaceName);
            // Joins the already sorted names with commas; {"A", "b"} is written as "A,b", and an
            // empty list as an empty string.
            writer.WriteElement(_Selections, string.Join(",", SelectionsNames));
        }

        #endregion
    }
}
