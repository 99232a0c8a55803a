using System;
using SmartAssembly.Attributes;

namespace ValroVex
{
    /// <summary>Dati di eccezione per esportazione serializzata</summary>
    [Serializable]
    [DoNotObfuscate]
    [DoNotObfuscateType]
    public class ExceptionData 
	{
        // Dati di eccezione
        public string Type;
        /// <summary>
        /// Zero means no error number was found.
        /// </summary>
        public int ErrorNumber;
        public string Message;
        public Any[] Values;
        public string[] Methods;
    }
}
