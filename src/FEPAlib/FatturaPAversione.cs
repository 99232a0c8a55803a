using System.Runtime.InteropServices;

namespace ValroVex.FEPAlib
{
    /// <summary>
    /// Versione della fattura PA supportata dall'applicazione
    /// </summary>
    [ComVisible(true)]
    internal enum FatturaPAversione
    {
        /// <summary>
        /// No explicit values: v10 = 0 up to v121 = 3, so inserting a member renumbers those after
        /// it.
        /// </summary>
        [EnumString("versione 1.0")]
        v10,
        [EnumString("versione 1.1")]
        v11,
        [EnumString("versione 1.2")]
        v12,
        [EnumString("versione 1.2.1")]
        v121
    }
}
