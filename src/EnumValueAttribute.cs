using System;
using SmartAssembly.Attributes;

namespace ValroVex
{
    /// <summary>
    /// Valore associato a un campo di un enum; più valori sullo stesso campo si distinguono per Id
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true), Smart, ObfuscationByInheritance]
    sealed class EnumValueAttribute : Attribute
    {
        #region Metodi statici
        /// <summary>
        /// Ottiene il primo valore del campo specificato dell'enum
        /// </summary>
        /// <param name="item">Campo dell'enum</param>
        /// <returns>Valore oppure <see cref="Any.Null"/> se il campo non ne ha</returns>
        public static Any FirstValueOf<T>(T item)
        {
            var attr = EnumAttribute<EnumValueAttribute>.FirstOf(item);
            return attr != null ? new Any(attr.Value) : Any.Null;
        }
        #endregion
        #region Membri di classe
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="value">Valore (costante, enum o tipo)</param>
        public EnumValueAttribute(object value) { Id = null; Value = value; }

        /// <summary>
        /// Identificatore
        /// </summary>
        public object Id { get; set; }

        /// <summary>
        /// Valore
        /// </summary>
        public object Value { get; }
        #endregion
    }
}
