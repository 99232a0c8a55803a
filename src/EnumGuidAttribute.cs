using System;
using SmartAssembly.Attributes;

namespace ValroVex
{
    /// <summary>
    /// Identificatore univoco (Guid) di un campo di un enum
    /// </summary>
    [AttributeUsage(AttributeTargets.Field), Smart, ObfuscationByInheritance]
    sealed class EnumGuidAttribute : Attribute
    {
        #region Metodi statici
        /// <summary>
        /// Ottiene il Guid del campo specificato dell'enum
        /// </summary>
        /// <param name="item">Campo dell'enum</param>
        /// <returns>Guid oppure <see cref="Guid.Empty"/> se il campo non ne ha</returns>
        public static Guid GuidOf<T>(T item)
        {
            return EnumAttribute<EnumGuidAttribute>.FirstOf(item)?.Guid ?? Guid.Empty;
        }
        #endregion
        #region Membri di classe
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="guid">Guid in formato testo (es. "b0ad2d48-6868-4d5e-b9d2-fd3b62b446f8")</param>
        public EnumGuidAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        /// <summary>
        /// Costruttore con le parti del Guid, nell'ordine del costruttore di <see cref="System.Guid"/>
        /// </summary>
        public EnumGuidAttribute(uint a, ushort b, ushort c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k)
        {
            Guid = new Guid(a, b, c, d, e, f, g, h, i, j, k);
        }

        /// <summary>
        /// Guid del campo
        /// </summary>
        public Guid Guid { get; }
        #endregion
    }
}
