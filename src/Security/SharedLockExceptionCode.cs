/*
 * Five shared-lock error codes numbered 0 to 4, each carrying an Italian message in EnumString;
 * InvalidId is the default value.
 */
using ValroVex.OS;

namespace ValroVex.Security
{
    public enum SharedLockExceptionCode
    {
        [EnumString("Id di blocco non valido")]
        InvalidId,
        [EnumString("Bloccato in modo esclusivo")]
        ExclusiveLocked,
        [EnumString("Richiesto blocco esclusivo")]
        ExclusiveLockRequested,
        [EnumString("Blocco esclusivo non riuscito")]
        ExclusiveLockFailed,
        [EnumString("Errore inatteso durante il blocco condiviso")]
        Unexpected
    }
}
