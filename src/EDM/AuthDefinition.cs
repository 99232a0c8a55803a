using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Definizione di regole di autorizzazione generale
    /// </summary>
    /// <typeparam name="TDef">Tipo della definizione</typeparam>
    /// <typeparam name="TAttr">Tipo dell'attributo</typeparam>
    internal abstract partial class AuthDefinition<TDef,TAttr> : IAuthDefinition, IAuthDefinitionItem, IEnumerable<IAuthDefinitionItem>, IQueryExpressionItem
        where TDef : AuthDefinition<TDef, TAttr>, new()
        where TAttr : struct, IConvertible
    {
        #region Class AuthAttribute

        /// <summary>
        /// Rappresenta un attributo
        /// </summary>
        private class AuthAttribute : IAuthAttribute<TAttr>, IAuthAttribute
        {
            public TAttr Attribute { get; set; }

            int IAuthAttribute.Attribute { get { return (int)Attribute.ToAny(); } }

            public IAuthParams Params { get; set; }

            public override string ToString() { return Params.Description; }
        }

        #endregion
        #region Class AuthCondition

        /// <summary>
        /// Condizione definizione
        /// </summary>
        private partial class AuthCondition : IAuthCondition<TAttr>, IAuthCondition, IAuthDefinitionItem, IQueryExpressionItem
        {
            /// <summary>
            /// With no source condition the attribute is reset to its default so Params, the column
            /// name and the data type are always set before any use.
            /// </summary>
            public AuthCondition(QueryCondition condition = null)
            {
                if (condition == null)
                {
                    Attribute = default(TAttr);
                    return;
                }

                Junction = condition.Junction;
                // An unknown attribute name falls back to the default attribute; Set runs the
                // setters in order, and each one clears the dirty flag.
                Set(AuthParamsAttribute.FirstItemWithName<TAttr>((string)condition.A.Value, default(TAttr)), 
                    condition.Operator, condition.B.Value, condition.C.Value);
                // Set has just cleared the dirty flag, so it is raised here only after all values
                // are in place. It stays raised when the stored name did not match the resolved
                // attribute, which makes IsValid false.
                m_dirty = !Params.Name.EqualsNoCase((string)condition.A.Value);
            }

            public TDef Parent { private get; set; }

            public QueryJunction Junction { get { return m_condition.Junction; } set { m_condition.Junction = value; } }

            public void Clear()
            {
                m_condition.Clear();
                Attribute = default(TAttr);
            }

            /// <summary>
            /// Setting the attribute also renames column A and adapts the condition to the new data
            /// type, so it must come before Operator, B and C.
            /// </summary>
            public TAttr Attribute
            {
                get { return m_attribute; }
                set
                {
                    m_attribute = value;
                    Params = AuthParamsAttribute.ParamsOf(value);
                    m_condition.A.SetObjectName(Params.Name);
                    m_condition.FixByDataType(Params.DataType);
                    m_dirty = false;
                }
            }

            int IAuthCondition.Attribute
            {
                get { return (int)Attribute.ToAny(); }
                set { Attribute = value.To<TAttr>(); }
            }

            public IAuthParams Params { get; private set; }

            /// <summary>
            /// Parent is set by the owning definition when the item is added; until then it is null
            /// and no icon is returned.
            /// </summary>
            public Image CustomIcon(ItemIconType type, bool large) { return Parent?.OnCustomIcon(Attribute, type, large); }

            public string FormatAttributeValue(Any value)
            {
                using (Fault.ActionNone())
                {
                    // Faults are silenced here; when the value is not among the attribute values,
                    // its raw text is shown instead.
                    return AttributeValues()?.Find(value, ItemDataOptions.Root | ItemDataOptions.Nested)?.Text ?? (string)value;
                }
            }

            public QueryOperator Operator
            {
                get { return m_condition.Operator; }
                set
                {
                    m_condition.Operator = value;
                    m_dirty = false;
                }
            }

            public bool HasLikeOperator { get { return m_condition.HasLikeOperator; } }

            public bool HasBetweenOperator { get { return m_condition.HasBetweenOperator; } }

            public bool HasNullOperator { get { return m_condition.HasNullOperator; } }

            public bool HasNullOrEmptyOperator { get { return m_condition.HasNullOrEmptyOperator; } }

            public bool HasInOperator { get { return m_condition.HasInOperator; } }

            /// <summary>
            /// Every value change re-applies the attribute data type, so B is kept consistent with
            /// the current attribute.
            /// </summary>
            public Any B
            {
                get { return m_condition.B.Value; }
                set
                {
                    m_condition.B.SetDataValue(value);
                    m_condition.FixByDataType(Params.DataType);
                    m_dirty = false;
                }
            }

            public Any C
            {
                get { return m_condition.C.Value; }
                set
                {
                    // C is always stored as a string, whatever type was passed in.
                    m_condition.C.SetDataValue((string)value);
                    m_condition.FixByDataType(Params.DataType);
                    m_dirty = false;
                }
            }

            public IAuthCondition<TAttr> Set(TAttr attribute, QueryOperator op = QueryOperator.Equal, Any b = default(Any), Any c = default(Any))
            {
                Attribute = attribute;
                Operator = op;
                B = b;
                C = c;
                return this;
            }

            IAuthCondition IAuthCondition.Set(int attribute, QueryOperator op, Any b, Any c) { return Set(attribute.To<TAttr>(), op, b, c); }

            bool IAuthDefinitionItem.IsDefinition { get { return false; } }

            /// <summary>
            /// A condition is valid only if it is not dirty and its operator is allowed for the
            /// attribute. Custom and boolean attributes need no further check.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    if (m_dirty || (Array.IndexOf(Params.Operators, Operator) < 0)) return false;
                    if (Params.IsCustom || Params.DataType == typeof(bool)) return true;

                    using (Fault.ActionNone())
                    {
                        var values = AttributeValues();
                        if (values == null) return false;
                        // Null tests need no operand, so they pass once the value list has loaded.
                        if (HasNullOperator || HasNullOrEmptyOperator) return true;
                        var options = ItemDataOptions.Root | ItemDataOptions.Nested;
                        // B must be a known value, at any depth; C is checked only for the between
                        // operator.
                        return values.Contains(B, options) && (!HasBetweenOperator || values.Contains(C, options));
                    }
                }
            }

            /// <summary>
            /// The clone is rebuilt from a copy of the inner condition and has no Parent until it
            /// is added to a definition.
            /// </summary>
            public IAuthCondition<TAttr> Clone() { return new AuthCondition(m_condition.Clone()); }

            IAuthCondition IAuthCondition.Clone() { return Clone(); }

            IAuthDefinitionItem IAuthDefinitionItem.Clone() { return Clone(); }

            /// <summary>
            /// Returns null when there is no owning definition, no rule or no existing
            /// configuration, or when the conversion throws. The caller gets nothing for that item.
            /// </summary>
            public IQueryExpressionItem ToElementsFilter()
            {
                try
                {
                    var config = Parent?.Rule?.Config;
                    if (!config.CheckExists()) return null;
                    using (Fault.ActionThrow(SeverityLevel.Warning)) return Parent.OnToElementsFilter(config, this);
                }
                catch
                {
                    return null;
                }
            }

            IQueryExpressionItem IQueryExpressionItem.Clone() { return (AuthCondition)Clone(); }

            bool IQueryExpressionItem.IsExpression { get { return false; } }

            bool IQueryExpressionItem.IsComplex { get { return m_condition.IsComplex; } }

            /// <summary>
            /// The query view keeps the raw column and values. Other views show the attribute
            /// description and readable value texts.
            /// </summary>
            public string ToString(QueryView view)
            {
                if (view == QueryView.Syntax) return m_condition.ToString(view);
                var formatted = m_condition.Clone();
                formatted.A.Value = Params.Description;
                formatted.B.Value = FormatAttributeValue(formatted.B.Value);
                if (Query.IsBetweenOperator(formatted.Operator)) formatted.C.Value = FormatAttributeValue(formatted.C.Value);
                return formatted.ToString(view);
            }

            public override string ToString() { return m_condition.ToString(); }

            private TAttr m_attribute;
            private readonly QueryCondition m_condition = new QueryCondition();
            private bool m_dirty;
        }

        #endregion

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="type">Tipo della definizione</param>
        protected AuthDefinition(AuthDefType type) { Type = type; }

        /// <summary>
        /// Elenco attributi
        /// </summary>
        /// <returns>Attributi</returns>
        public IAuthAttribute<TAttr>[] Attributes()
        {
            // Attributes flagged as skipped are left out, so the list can be shorter than the
            // enum.
            var attributes = new List<IAuthAttribute<TAttr>>();
            foreach (TAttr attr in Enum.GetValues(typeof(TAttr)))
            {
                var @params = AuthParamsAttribute.ParamsOf(attr);
                if (@params.Skip) continue;
                attributes.Add(new AuthAttribute {Attribute = attr, Params = @params});
            }
            return attributes.ToArray();
        }

        /// <summary>
        /// Elenco attributi generico
        /// </summary>
        /// <returns>Attributi</returns>
        IAuthAttribute[] IAuthDefinition.Attributes()
        {
            return Array.ConvertAll(Attributes(), _attribute => (IAuthAttribute)_attribute);
        }

        /// <summary>
        /// Carica valori attributo per identificatore dato
        /// </summary>
        /// <param name="config">Configurazione</param>
        /// <param name="attribute">Attributo</param>
        /// <returns>Valori dell'attributo</returns>
        protected abstract IItemData OnLoadAttributeValues(EDMConfig config, TAttr attribute);

        /// <summary>
        /// Elenco di un tipo di elementi compresi nella definizione di regole
        /// </summary>
        /// <param name="config">Oggetto di configurazione</param>
        /// <param name="collect">Raccoglie i valori esclusivamente definiti dalle regole, oppure tutti se nessun criterio è specificato</param>
        /// <returns>Elenco</returns>
        protected abstract IItemData OnCollectElements(EDMConfig config, AuthDefCollect collect);

        /// <summary>
        /// Icona personale di ramo terminale
        /// </summary>
        /// <param name="attribute">Attributo</param>
        /// <param name="type">Tipo d'icona richiesto</param>
        /// <param name="large">True per icona grande</param>
        /// <returns>Icona</returns>
        protected abstract Image OnCustomIcon(TAttr attribute, ItemIconType type, bool large);

        /// <summary>
        /// Converte una condizione in opportuno filtro della sorgente elementi
        /// </summary>
        /// <param name="config">Configurazione</param>
        /// <param name="condition">Condizione</param>
        /// <returns>Filtro</returns>
        protected virtual IQueryExpressionItem OnToElementsFilter(EDMConfig config, IAuthCondition<TAttr> condition)
        {
            // The default filter maps the attribute to its database column with the condition's
            // operator, operands and data type.
            return new QueryCondition
                       {
                           Junction = condition.Junction
                       }.SetColumn(condition.Params.Column, condition.Operator, condition.B, condition.C, condition.Params.DataType);
        }

        /// <summary>
        /// Nuova condizione
        /// </summary>
        /// <returns>Condizione</returns>
        public IAuthCondition<TAttr> NewCondition() { return new AuthCondition(); }

        /// <summary>
        /// Nuova condizione
        /// </summary>
        /// <returns>Condizione</returns>
        IAuthCondition IAuthDefinition.NewCondition() { return NewCondition(); }

        /// <summary>
        /// Nuova definizione
        /// </summary>
        /// <returns>Definizione</returns>
        public TDef NewDefinition() { return new TDef(); }

        /// <summary>
        /// Nuova definizione
        /// </summary>
        /// <returns>Definizione</returns>
        IAuthDefinition IAuthDefinition.NewDefinition() { return NewDefinition(); }

        /// <summary>
        /// Indica che l'elemento è una definizione
        /// </summary>
        bool IAuthDefinitionItem.IsDefinition { get { return true; } }

        /// <summary>
        /// Indica che l'elemento è un'espressione
        /// </summary>
        bool IQueryExpressionItem.IsExpression { get { return true; } }

        /// <summary>
        /// Indica se l'espressione è complessa
        /// </summary>
        bool IQueryExpressionItem.IsComplex { get { return ((IQueryExpressionItem)m_expression).IsComplex; } }

        /// <summary>
        /// Tipo della definizione
        /// </summary>
        public AuthDefType Type { get; private set; }

        /// <summary>
        /// Descrizione del tipo di definizione
        /// </summary>
        public string TypeDescription { get { return EnumStringAttribute.FirstStringOf(Type); } }

        /// <summary>
        /// Definizione padre
        /// </summary>
        private TDef Parent { get; set; }

        /// <summary>
        /// Informazioni di regola correntemente collegate ad un membro della definizione
        /// </summary>
        private AuthRulesRecord Rule
        {
            // A nested definition always takes its rule from the root; only the root keeps its own
            // m_rule.
            get
            {
                // Nested definitions have m_rule cleared in ItemCheck, so the Parent chain must
                // lead to a root that holds a rule.
                var rule = ((AuthDefinition<TDef, TAttr>)Parent)?.Rule ?? m_rule;
                if (rule == null) throw new InvalidOperationException("Definizione non collegata ad una regola valida");
                return rule;
            }
        }

        private AuthRulesRecord m_rule;

        /// <summary>
        /// Espressione padre
        /// </summary>
        public QueryJunction Junction { get { return m_expression.Junction; } set { m_expression.Junction = value; } }

        /// <summary>
        /// Imposta a vuoto l'espressione
        /// </summary>
        public void Clear() { m_expression.Clear(); }

        /// <summary>
        /// Numero totale di sottoelementi
        /// </summary>
        public int Count { get { return m_expression.Count; } }

        /// <summary>
        /// Controlla un elemento prima dell'inserimento nell'elenco
        /// </summary>
        /// <param name="item">Elemento</param>
        /// <returns>Lo stesso elemento convertito in tipo base compatibilità</returns>
        private IQueryExpressionItem ItemCheck(IAuthDefinitionItem item)
        {
            // Every item entering the expression passes through here, so it is bound to this
            // definition as its parent. Null passes through unchanged.
            if (item == null) return null;
            
            var asDefinition = item as TDef;
            if (asDefinition != null)
            {
                asDefinition.Parent = (TDef)this;
                // A definition that becomes a child drops its own rule and from then on takes the
                // rule from the root.
                asDefinition.m_rule = null;
                return (IQueryExpressionItem)item;
            }
            
            var asCondition = item as AuthCondition;
            if (asCondition != null)
            {
                asCondition.Parent = (TDef)this;
                return (IQueryExpressionItem)item;
            }

            // Only this definition type and its own conditions are accepted; any other item
            // throws.
            throw new InvalidOperationException("Tipo di elemento non corrispondente");
        }

        /// <summary>
        /// Indicizzatore membri
        /// </summary>
        /// <param name="index">Indice membro</param>
        /// <returns>Il membro se presente, null se indice non valido</returns>
        public IAuthDefinitionItem this[int index]
        {
            get { return m_expression[index] as IAuthDefinitionItem; }
            set { m_expression[index] = ItemCheck(value); }
        }

        /// <summary>
        /// Aggiunge un elemento in coda
        /// </summary>
        /// <param name="item">Elemento</param>
        public void Add(IAuthDefinitionItem item) { m_expression.Add(ItemCheck(item)); }

        /// <summary>
        /// Aggiunge un elemento in coda
        /// </summary>
        /// <param name="junction">Congiunzione</param>
        /// <param name="item">Elemento</param>
        public void Add(QueryJunction junction, IAuthDefinitionItem item)
        {
            m_expression.Add(junction, ItemCheck(item));
        }

        /// <summary>
        /// Aggiunge un elemento in coda
        /// </summary>
        /// <param name="item">Elemento</param>
        public void And(IAuthDefinitionItem item) { Add(QueryJunction.And, item); }

        /// <summary>
        /// Aggiunge un elemento in coda
        /// </summary>
        /// <param name="item">Elemento</param>
        public void Or(IAuthDefinitionItem item) { Add(QueryJunction.Or, item); }

        /// <summary>
        /// Elimina l'elemento ad indice dato
        /// </summary>
        /// <param name="index">Indice del membro da eliminare</param>
        public void RemoveAt(int index) { m_expression.RemoveAt(index); }

        /// <summary>
        /// Ottiene un enumeratore sull'epressione
        /// </summary>
        /// <returns>Enumeratore</returns>
        public IEnumerator<IAuthDefinitionItem> GetEnumerator()
        {
            foreach (var item in m_expression) yield return item as IAuthDefinitionItem;
        }

        /// <summary>
        /// Ottiene un enumeratore sull'epressione
        /// </summary>
        /// <returns>Enumeratore</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Clona l'eppressione
        /// </summary>
        /// <returns>Copia</returns>
        public TDef Clone()
        {
            // The copy keeps the same rule reference but has no parent, so it works as a root.
            var item = NewDefinition();
            item.m_rule = m_rule;
            item.m_expression.Set(m_expression);
            return item;
        }

        /// <summary>
        /// Clona l'eppressione
        /// </summary>
        /// <returns>Copia</returns>
        IAuthDefinition IAuthDefinition.Clone() { return Clone(); }

        /// <summary>
        /// Clona l'eppressione
        /// </summary>
        /// <returns>Copia</returns>
        IAuthDefinitionItem IAuthDefinitionItem.Clone() { return Clone(); }

        /// <summary>
        /// Clona l'eppressione
        /// </summary>
        /// <returns>Copia</returns>
        IQueryExpressionItem IQueryExpressionItem.Clone() { return Clone(); }

        /// <summary>
        /// Controlla ed opportunamente corregge i membri dopo il parsing
        /// </summary>
        private void FixItems()
        {
            // After parsing, the members are plain query items. Each one is replaced in place by a
            // typed definition or condition, so that ItemCheck binds it to this parent.
            for (var i = 0; i < Count; i++)
            {
                var item = m_expression[i];
                if (item.IsExpression)
                {
                    // Nested expressions are converted recursively before being stored.
                    var expression = NewDefinition();
                    expression.m_expression.Set((QueryExpression)item);
                    expression.FixItems();
                    this[i] = expression;
                }
                else
                {
                    this[i] = new AuthCondition((QueryCondition) item);
                }
            }
        }

        /// <summary>
        /// Parsing di una regola
        /// </summary>
        /// <param name="rule">Regola di autorizzazione corrente</param>
        /// <param name="commandText">Testo comando</param>
        /// <returns>Regola, se parsing corretto</returns>
        public static TDef Parse(AuthRulesRecord rule, string commandText)
        {
            // Any failure, a null rule included, is reported through Fault and gives null instead
            // of throwing.
            try
            {
                using (Fault.ActionThrow())
                {
                    if (rule == null) throw new ArgumentNullException("rule", "Regola non specificata");
                    var item = new TDef();
                    item.m_expression.Parse(commandText);
                    // The rule must be set before FixItems, because the converted conditions reach
                    // it through the Parent chain.
                    item.m_rule = rule;
                    item.FixItems();
                    return item;
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return null;
            }
        }

        /// <summary>
        /// Genera il testo della espressione in base al tipo di vista richiesta
        /// </summary>
        /// <param name="view">Tipo di vista</param>
        /// <returns>Testo generato</returns>
        public string ToString(QueryView view) { return m_expression.ToString(view); }

        /// <summary>
        /// Genera il testo della espressione
        /// </summary>
        /// <returns>Testo espressione</returns>
        public override string ToString() { return m_expression.ToString(); }

        /// <summary>
        /// Trasforma in opportuno testo di filtro della sorgente elementi
        /// </summary>
        /// <returns>Testo filtro</returns>
        public QueryExpression ToElementsFilter()
        {
            // Each member adds its own filter; a condition whose conversion failed adds null.
            var filter = new QueryExpression {Junction = Junction};
            foreach (var item in this) filter.Add(item.ToElementsFilter());
            return filter;
        }

        /// <summary>
        /// Trasforma in opportuno testo di filtro della sorgente elementi
        /// </summary>
        /// <returns>Testo filtro</returns>
        IQueryExpressionItem IAuthDefinitionItem.ToElementsFilter() { return ToElementsFilter(); }

        /// <summary>
        /// Ottiene l'elenco del tipo di elementi compresi nella definizione di regole
        /// </summary>
        /// <param name="config">Oggetto di configurazione</param>
        /// <param name="collect">Raccoglie i valori esclusivamente definiti dalle regole, oppure tutti se nessun criterio è specificato</param>
        /// <returns>Elenco o null se errore</returns>
        public IItemData CollectElements(EDMConfig config, AuthDefCollect collect = AuthDefCollect.Defined)
        {
            // Without a configuration, the one from the rule is used, which throws when the
            // definition is not linked to a rule. All errors give null.
            try
            {
                using (Fault.ActionThrow())
                {
                    if (config == null) config = Rule.Config;
                    config.NotExistsException();
                    // An empty branch replaces a null result, so success always returns a list.
                    return OnCollectElements(config, collect) ?? ItemData.NewBranch();
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return null;
            }
        }

        /// <summary>
        /// Ottiene l'elenco del tipo di elementi compresi nella definizione di regole
        /// </summary>
        /// <param name="collect">Raccoglie i valori esclusivamente definiti dalle regole, oppure tutti se nessun criterio è specificato</param>
        /// <returns>Elenco o null se errore</returns>
        public IItemData CollectElements(AuthDefCollect collect = AuthDefCollect.Defined)
        {
            return CollectElements(null, collect);
        }

        private readonly QueryExpression m_expression = new QueryExpression();
    }
}
