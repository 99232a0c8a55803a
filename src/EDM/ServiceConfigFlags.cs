/*
 * Marks which service configuration pages are active as a bit-flag set, with one bit per page.
 * Each page member carries two EnumString attributes told apart by Id, a PageId text and a
 * TabValue text, so one flag maps to both identifiers.
 */
namespace ValroVex.EDM
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pagine delle configurazioni di servizio attive
    /// </summary>
    [Flags, ComVisible(true)]
    internal enum ServiceConfigFlags
    {
        /// <summary>
        /// Zero means no page is active and carries no strings.
        /// </summary>
        Unknown     = 0,
        [EnumString("pageLog", Id = "PageId")]
        [EnumString("Log", Id = "TabValue")]
        Log         = 1 << 0,
        [EnumString("pageEmail", Id = "PageId")]
        [EnumString("Mail", Id = "TabValue")]
        Mail        = 1 << 1,
        [EnumString("pageAnagrafica", Id = "PageId")]
        [EnumString("Anagrafiche", Id = "TabValue")]
        Anagrafiche = 1 << 2,
        [EnumString("pageMisc", Id = "PageId")]
        [EnumString("Misc", Id = "TabValue")]
        Misc        = 1 << 3,
        [EnumString("pageTables", Id = "PageId")]
        [EnumString("Tables", Id = "TabValue")]
        Tabelle     = 1 << 4,
        [EnumString("pageUser", Id = "PageId")]
        [EnumString("Users", Id = "TabValue")]
        Utenti      = 1 << 5,
        [EnumString("pageViewAnag", Id = "PageId")]
        [EnumString("ViewAnagrafiche", Id = "TabValue")]
        AnagraficheProcedure = 1 << 6,
        [EnumString("pageAnagInter", Id = "PageId")]
        [EnumString("ViewAnagInter", Id = "TabValue")]
        AnagraficheIntermediari = 1 << 7,
        /// <summary>
        /// 196 is 4 + 64 + 128, the union of Anagrafiche, AnagraficheProcedure and
        /// AnagraficheIntermediari; this combined value has no strings of its own.
        /// </summary>
        AnagraficheComplete = 196,
        [EnumString("pageLic", Id = "PageId")]
        [EnumString("Lic", Id = "TabValue")]
        Licenza = 1 << 8
    }
}
