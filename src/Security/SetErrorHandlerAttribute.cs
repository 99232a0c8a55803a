using System;

namespace ValroVex.Security
{
    /// <summary>
    /// Segna le classi dei dati scambiati con il servizio di log: marcatore senza comportamento.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class SetErrorHandlerAttribute : Attribute
    {
    }
}
