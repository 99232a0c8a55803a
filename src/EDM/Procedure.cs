/*
 * Lists the application procedures as sequential values 0 to 6. Each one is tagged with an
 * EnumGuid attribute that gives it a fixed GUID, so a procedure can be identified by that GUID
 * rather than by its integer position.
 */
using System.Runtime.InteropServices;

namespace ValroVex.EDM
{
    /// <summary>
    /// Specifica di una procedura dell'applicazione
    /// </summary>
    [ComVisible(true)]
    internal enum Procedure
    {
        [EnumGuid("ca09773c-ef50-4a2e-ac14-ced9cf6ae13d")]
        TSMulti = 0,
        [EnumGuid("570ff3cc-bd4f-4c5c-ba26-9ebfc6f76152")]
        TSPaghe = 1,
        [EnumGuid("afa0b9ba-cd0d-4e70-bcc6-78151baff5fe")]
        TSRedditi = 2,
        [EnumGuid("a04ebdb7-319e-4d4a-ae5a-09bca461db8e")]
        IntCli = 3,
        [EnumGuid("ccac50e4-fd44-48d0-86cb-85fe53ba5568")]
        IntFor = 4,
        [EnumGuid("129cb0b3-912e-40c7-a084-e33b90eb7585")]
        IntInt = 5,
        [EnumGuid("e2a72c8d-b57a-469c-a6cd-352de57c4738")]
        TSCCT = 6,
    }

}
