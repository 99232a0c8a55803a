/*
 * Defines the user permissions on the database as a bit-flag set over uint, where each named
 * permission owns one bit from 0 to 11. A user's rights are therefore combined with bitwise OR and
 * tested with AND. Attributes on the members attach a text code and a counterpart value in
 * AuthArchiviPerms.
 */
#pragma warning disable 1591

namespace ValroVex.EDM
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Permessi assegnabili ad utenti per l'accesso alla banca dati
    /// </summary>
    [Flags, ComVisible(true)]
    internal enum  PermessiUtente : uint
    {
        /// <summary>
        /// Zero holds no bit, so it stands for the empty set, and a test such as (x &amp; Nessuno)
        /// != 0 is always false.
        /// </summary>
        [EnumValue(AuthArchiviPerms.Nessuno)]
        Nessuno = 0,

        [EnumString("APRI_DB")]
        [EnumValue(AuthArchiviPerms.Consultazione)]
        ApriDb = 1U << 0,

        [EnumString("CREA_DB")]
        CreaDb = 1U << 1,

        [EnumString("VARIA_DB")]
        [EnumValue(AuthArchiviPerms.Modifica)]
        VariaDb = 1U << 2,

        [EnumString("CANCELLA_DB")]
        [EnumValue(AuthArchiviPerms.Eliminazione)]
        CancellaDb = 1U << 3,

        [EnumString("SBLOCCA_DB")]
        SbloccaDb = 1U << 4,

        [EnumString("IMPORT_DB")]
        [EnumValue(AuthArchiviPerms.Importazione)]
        ImportDb = 1U << 5,

        [EnumString("EXPORT_DB")]
        [EnumValue(AuthArchiviPerms.Esportazione)]
        ExportDb = 1U << 6,

        [EnumString("STAMPA_FILE")]
        [EnumValue(AuthArchiviPerms.ElaboraDoc)]
        StampaFile = 1U << 7,

        [EnumString("CREA_REC")]
        [EnumValue(AuthArchiviPerms.InserimentoDoc)]
        CreaRec = 1U << 8,

        [EnumString("VARIA_REC")]
        [EnumValue(AuthArchiviPerms.ModificaDoc)]
        VariaRec = 1U << 9,

        [EnumString("CANCELLA_REC")]
        [EnumValue(AuthArchiviPerms.EliminazioneDoc)]
        CancellaRec = 1U << 10,

        [EnumString("STAMPA_REC")]
        [EnumValue(AuthArchiviPerms.Esportazione)]
        StampaRec = 1U << 11,

        /// <summary>
        /// This value sets all 32 bits, including the twenty above bit 11 that no member names, so
        /// it passes any mask test, e.g. (Tutti &amp; VariaRec) == VariaRec.
        /// </summary>
        Tutti = UInt32.MaxValue
    }
}
#pragma warning restore 1591
