/*
 * Describes a licence as a three-level tree. ILicense enumerates ILicenseEntry items, each of
 * which enumerates ILicenseModule items, and both upper levels also offer Count and an int
 * indexer. Customer on the licence and Issuer on each entry are ILicenseRegistry records, and
 * ILicenseInstallationCodes identifies the installation. ExportTo takes a destination PathItem and
 * an overwrite policy. Three enumerations give the environment type, error codes with Italian
 * messages, and a module's status.
 */
using System;
using System.Runtime.InteropServices;

using ValroVex.OS;

namespace ValroVex.Security
{
    public interface ILicense : System.Collections.Generic.IEnumerable<ILicenseEntry>
    {
        string InstallationId { get; }
        ILicenseInstallationCodes InstallationCodes { get; }

        ILicenseRegistry Customer { get; }
        string VatCode { get; }
        bool HasVatCode { get; }

        int Count { get; }
        ILicenseEntry this[int index] { get; }

        /// <summary>
        /// Overwrite defaults to Allow here, unlike ReadRequestStream in IServiceMethod, which
        /// defaults to None.
        /// </summary>
        bool ExportTo(PathItem destination, PathOverwrite overwrite = PathOverwrite.Allow);
    }

    public interface ILicenseInstallationCodes
    {
        /// <summary>
        /// Only CompanyCode is nullable; the installation and environment codes always hold a Guid,
        /// which may be Guid.Empty.
        /// </summary>
        Guid? CompanyCode { get; }
        Guid InstallationCode { get; }
        Guid EnvironmentCode { get; }
    }

    public interface ILicenseEntry : System.Collections.Generic.IEnumerable<ILicenseModule>
    {
        string Name { get; }
        ILicenseRegistry Issuer { get; }

        int Count { get; }
        ILicenseModule this[int index] { get; }
    }

    public interface ILicenseModule
    {
        string Name { get; }
        int LicenseCode { get; }
        int Code { get; }
        string Description { get; }
        string Key { get; }
        string ActivationKey { get; }
        DateTime ReleaseDate { get; }

        int Count { get; }

        LicenseModuleStatus Status { get; }
    }

    /// <summary>
    /// InterfaceIsIUnknown gives COM clients vtable binding only, with no IDispatch late binding,
    /// so member order here fixes the vtable slots and reordering breaks compiled COM callers.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILicenseRegistry
    {
        string Name { get; }
        string VatCode { get; }
        string Address { get; }
        string PostalCode { get;}
        string City { get; }
        string Province { get; }
    }

    public enum LicenseEnvironmentType
    {
        [EnumString("OnPremises")]
        OnPremises,
        [EnumString("SaaS")]
        SaaS
    }

    /// <summary>
    /// Values follow declaration order and Undefined is last at 14, so
    /// default(LicenseExceptionCode) is InvalidCaller.
    /// </summary>
    public enum LicenseExceptionCode
    {
        [EnumString("Il codice dell'applicazione chiamante non è valido")]
        InvalidCaller,
        [EnumString("La risposta del server è assente")]
        MissingResponse,
        [EnumString("La risposta del server non è valida")]
        InvalidResponse,
        [EnumString("Il nome del prodotto del contratto non è valido")]
        InvalidContractProduct,
        [EnumString("I dati del TeamSystem ID non sono validi")]
        InvalidTsid,
        [EnumString("Messaggio non specificato")]
        MissingMessage,
        [EnumString("L'installazione non è ancora censita")]
        InvalidInstallation,
        [EnumString("Codice Fiscale o Partita IVA del cliente mancante")]
        MissingVatCode,
        [EnumString("Codice Fiscale o Partita IVA del cliente non corrispondente alla licenza presente")]
        CustomerMismatch,
        [EnumString("La licenza d'uso non è stata specificata")]
        LicenseNotSpecified,
        [EnumString("Il file della licenza d'uso non è stato trovato")]
        NotFound,
        [EnumString("Impossibile leggere la licenza d'uso")]
        LoadFailure,
        [EnumString("Il formato del file della licenza d'uso non è valido")]
        InvalidFormat,
        [EnumString("Impossibile memorizzare la licenza d'uso")]
        SaveFailure,
        [EnumString("Errore di licenza non definito")]
        Undefined
    }

    /// <summary>
    /// Unused is 0 and is therefore the default status.
    /// </summary>
    public enum LicenseModuleStatus
    {
        Unused,
        Valid,
        Expired
    }
}
