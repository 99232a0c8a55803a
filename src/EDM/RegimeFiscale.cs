/*
 * Lists the fiscal regimes with explicit values 0 to 3, each tagged with an EnumGuid attribute
 * that gives it a fixed GUID identifier alongside its integer.
 */
namespace ValroVex.EDM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Regime fiscale
    /// </summary>
    [ComVisible(true)]
    internal enum RegimeFiscale
    {
        [EnumGuid("b0ad2d48-6868-4d5e-b9d2-fd3b62b446f8")]
        Ordinario = 0,
        [EnumGuid("bae1b46a-8a5c-41eb-960f-5b6f0c1ee067")]
        Semplificato = 1,
        [EnumGuid("d1dc3f8a-a953-430b-b195-3732b783d7a2")]
        Minimi = 2,
        [EnumGuid("1976d1b2-c3b1-46da-b7af-9a4331422f76")]
        Privato = 3
    }
}
