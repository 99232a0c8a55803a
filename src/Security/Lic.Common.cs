/*
 * Holds two licence enumerations whose EnumString attributes carry Italian text. LicExceptionCode
 * lists licence error causes with their messages, and LicType lists licence kinds with their
 * display names.
 */
using ValroVex.OS;

namespace ValroVex.Security
{
    /// <summary>
    /// Implicit values run 0 to 17, so Undefined is 17 and default(LicExceptionCode) is
    /// LicenseNotFound, not Undefined. Inserting a member shifts every later value.
    /// </summary>
    public enum LicExceptionCode
    {
        [EnumString("Licenza non trovata")]
        LicenseNotFound,
        [EnumString("Nome applicazione non valido")]
        InvalidAppName,
        [EnumString("La licenza non è valida")]
        InvalidLicense,
        [EnumString("Inserire la chiave d'attivazione")]
        MissingKey,
        [EnumString("Chiave d'attivazione non valida")]
        InvalidKey,
        [EnumString("La chiave è scaduta")]
        ExpiredKey,
        [EnumString("Tipo della licenza non valido")]
        InvalidType,
        [EnumString("Anagrafica della licenza assente")]
        MissingAnagrafica,
        [EnumString("La ragione sociale deve avere almeno 4 caratteri")]
        BadRagioneSociale,
        [EnumString("Inserire la Partita IVA/Codice Fiscale corretta/o")]
        BadPartitaIVA,
        [EnumString("Inserire il codice cliente")]
        BadCodiceCliente,
        [EnumString("La licenza non è coerente con l'anagrafica")]
        LicenseMismatch,
        [EnumString("La licenza non è della stessa release dell'applicativo")]
        ReleaseMismatch,
        [EnumString("La licenza è scaduta")]
        ExpiredLicense,
        [EnumString("Nella licenza non è attivo questo modulo")]
        InactiveModule,
        [EnumString("La versione dimostrativa è scaduta")]
        DemoExpired,
        [EnumString("Violazione di licenza d'uso")]
        LicenseViolation,
        [EnumString("Errore di licenza generico")]
        Undefined
    }

    /// <summary>
    /// Here Undefined comes first, so default(LicType) and any uninitialised field read as
    /// Undefined (0); Free is 7.
    /// </summary>
    internal enum LicType
    {
        [EnumString("Non valida")]
        Undefined,
        [EnumString("Entry")]
        Entry,
        [EnumString("Professional")]
        Professional,
        [EnumString("Enterprise")]
        Enterprice,
        [EnumString("Universal")]
        Universal,
        [EnumString("A scadenza")]
        Expiry,
        [EnumString("Dimostrativa")]
        Demo,
        [EnumString("Uso gratuito")]
        Free
    }
}
