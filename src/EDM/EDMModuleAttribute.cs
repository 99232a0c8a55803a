using System;
using System.Collections.Generic;

namespace ValroVex.EDM
{
    /// <summary>
    ///     Attributo per i dettagli dei moduli
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EDMModuleAttribute : Attribute, IEDMModuleParams
    {
        private EDMModule? m_main;

        /// <summary>
        ///     Costruttore
        /// </summary>
        public EDMModuleAttribute(string title)
        {
            Title = title.ValidTrimmedString("Unknown");
        }

        /// <summary>
        ///     Valore corrente
        /// </summary>
        public EDMModule Module { get; set; }

        /// <summary>
        ///     Modulo principale
        /// </summary>
        public EDMModule MainModule
        {
            get { return m_main ?? Module; }
            set { m_main = value; }
        }

        /// <summary>
        ///     Nome del modulo
        /// </summary>
        public string Title { get; }

        /// <summary>
        ///     Codicie di licenza
        /// </summary>
        public int LicenseCode { get; set; }

        /// <summary>
        ///     Nome nel file di licenza
        /// </summary>
        public string LicenseName { get; set; }

        /// <summary>
        ///     Numero del modulo nella lic precedente
        /// </summary>
        public int LicModule { get; set; }

        /// <summary>
        ///     Ottiene i parametri di un modulo
        /// </summary>
        public static IEDMModuleParams ParamsOf(EDMModule module)
        {
            if (s_cache.TryGetValue(module, out var p))
                return p;

            p = EnumAttribute<EDMModuleAttribute>.FirstOf(module, null);
            if (p != null)
                ((EDMModuleAttribute)p).Module = module;
            s_cache.Add(module, p);
            return p;
        }

        /// <summary>
        ///     Cache di ricerca
        /// </summary>
        private static readonly Dictionary<EDMModule, IEDMModuleParams> s_cache = new Dictionary<EDMModule, IEDMModuleParams>();
    }
}
