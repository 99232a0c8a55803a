/*
 * Declares the kinds and roles of anagrafica records, each role tied to a fixed GUID through
 * EnumGuid, plus the naming modes for archive exports. The public AnagraficaRuolo reuses GUIDs
 * from the internal enums, so both views of such a role resolve to the same identifier.
 */
using System.Runtime.InteropServices;

namespace ValroVex.EDM
{
    /// <summary>
    /// Its GUID equals that of AnagraficaRuolo.ConservazioneUtente, and changing one without the
    /// other breaks that match.
    /// </summary>
    [ComVisible(true)]
    internal enum AnagRuolo
    {
        [EnumGuid("D3F1ACB4-574D-49C8-8489-B79B3F12F14A")]
        ConservazioneUtente
    }

    /// <summary>
    /// Each kind carries its display text through EnumString. AnagUndef comes first, so the value 0
    /// means an unidentified kind.
    /// </summary>
    internal enum AnagTipo
    {
        [EnumString("Anagrafica non identificata")]
        AnagUndef,
        [EnumString("Vecchia gestione anagrafiche")]
        AnagAMLegacy,
        [EnumString("Anagrafica MULTI")]
        AnagMulti,
        [EnumString("Anagrafica PAGHE")]
        AnagPaghe,
        [EnumString("Anagrafica REDDITI")]
        AnagRedditi,
        [EnumString("Anagrafica DIPENDENTI")]
        AnagDipendenti,
        [EnumString("Anagrafica CLIENTI")]
        AnagClienti,
        [EnumString("Anagrafica FORNITORI")]
        AnagFornitori
    }

    /// <summary>
    /// The GUID of Conservazione reappears as AnagraficaRuolo.TipoRuoloConservazione. It is the
    /// only member of this enum mirrored there.
    /// </summary>
    internal enum AnagTipoRuolo
    {
        [EnumGuid("062284EC-01A3-4DDD-B2FC-5DA31206B359")]
        Anagrafica,
        [EnumGuid("5886B4FF-CDCF-40FC-BC8B-2FF192A91F75")]
        Quamezozione,
        [EnumGuid("4C6B295B-83F6-4B5B-9FFE-2A56D385C194")]
        CodiciCarica,
        [EnumGuid("686B34CA-05E4-4888-B2B2-B60D8ED39AFD")]
        Conservazione,
        [EnumGuid("DBBFF45B-7D97-46C8-9D1B-62230C30F630")]
        FormalStatus,
        [EnumGuid("16E926C3-8A0B-4EE4-8D0F-1BC5AD9C4C4F")]
        Funzionale,
        [EnumGuid("EDA50A62-A104-4EFB-AE98-DF319986711E")]
        Gerarchica,
        [EnumGuid("1C608F4D-B1C2-43F0-B469-5718648F3A88")]
        Gruppi,
        [EnumGuid("03CA01D2-D21E-41A6-BE89-3B71B60E5EDC")]
        Servizi,
        [EnumGuid("47B89040-E8F5-4695-ACA5-DAE69AFB6BB0")]
        Sistema,
        [EnumGuid("61CFE1E1-352E-432A-9A4C-B01D959F7DB3")]
        Stato,
        [EnumGuid("A4958A8A-B817-4AAC-BD49-B5E765B76EA0")]
        TipoIndirizzo,
        [EnumGuid("468389DC-4C7B-400D-9FE9-DC035DCBD754")]
        Workflow
    }

    /// <summary>
    /// A COM-visible role list. Its last two members reuse GUIDs from AnagRuolo and AnagTipoRuolo,
    /// so COM clients can name those roles without the internal enums.
    /// </summary>
    [ComVisible(true)]
    public enum AnagraficaRuolo
    {
        [EnumGuid("00000000-0000-0000-0000-000000000000")]
        Unknown,
        [EnumGuid("77F1F590-9A84-4471-9109-6DFCE2855040")]
        Cliente,
        [EnumGuid("1D35B2AE-813A-4DCD-A142-7064DE85CB70")]
        Collaboratore,
        [EnumGuid("1598F3AA-EC3C-4E82-84EE-A456866ED74B")]
        Contatto,
        [EnumGuid("8E690682-C3A2-4150-8F70-B566F24B9917")]
        Contribuente,
        [EnumGuid("50846AF2-D4B3-4E26-BAF7-555B92734CAA")]
        Dipendente,
        [EnumGuid("46744C39-98E0-4E6C-B124-54E8CE12148E")]
        Ditta,
        [EnumGuid("79329A95-B506-48DA-A9CF-F4B2DB258568")]
        Ente,
        [EnumGuid("C393C304-C48B-458A-8B96-EBDBA6C05238")]
        Fornitore,
        [EnumGuid("1894AAC3-200D-4E7B-9B26-5C9D3D900C76")]
        Intermediario,
        [EnumGuid("11132D7D-F85E-46DF-AFBD-A1C06B9F8344")]
        Utente,
        [EnumGuid("6186889A-B4A3-4248-91E1-2CED418ABC34")]
        RappLegale,
        [EnumGuid("D3F1ACB4-574D-49C8-8489-B79B3F12F14A")]
        ConservazioneUtente,
        [EnumGuid("686B34CA-05E4-4888-B2B2-B60D8ED39AFD")]
        TipoRuoloConservazione,
    }

    internal enum ArchivioExportNameType
    {
        Current,
        Origine,
        Complete
    }
}
