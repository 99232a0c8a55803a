using System;

namespace ValroVex.EDM
{
    internal abstract partial class AuthDefinition<TDef, TAttr>
    {
        private partial class AuthCondition
        {
            /// <summary>
            /// Valori ammessi per l'attributo, letti una volta per regola dalla sorgente delle
            /// regole. Null quando la condizione non è in una definizione collegata a una regola, o
            /// in caso di errore.
            /// </summary>
            public IItemData AttributeValues()
            {
                try
                {
                    using (Fault.ActionThrow(SeverityLevel.Warning))
                    {
                        var parent = Parent;
                        if (parent == null) return null;
                        return parent.Rule.Source.GetAttributeValues(parent.Type, Attribute, parent.OnLoadAttributeValues);
                    }
                }
                catch (Exception e)
                {
                    Fault.Catch(e);
                    return null;
                }
            }
        }
    }
}
