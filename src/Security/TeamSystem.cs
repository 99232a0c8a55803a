/*
 * Plain data classes for the XML bodies exchanged with a remote service, in four groups: a request
 * head with ticket and error replies, license download and installation status, contract
 * verification, and feedback messages. Every request root carries XmlStyle with OmitXmlDeclaration
 * and OmitNamespaces set. The license, contract and message responses implement ITSResponse and
 * expose a _TSStatus named Status. _TSCompany, _TSLicense, _TSStatus and LicenseInstallationCodes
 * are nested in several messages, so changing one alters each message that holds it.
 */
using SmartAssembly.Attributes;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

#pragma warning disable CS1591

namespace ValroVex.Security
{
    //- ======================================================================================================================
    // 1- Request / Response Service

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("Head")]
    public sealed class _TSRequestHead
    {
        /// <summary>
        /// XmlRoot makes this the Head element. All values are strings except CallIdentifier, a
        /// Guid value type, which is written even when left unset.
        /// </summary>
        public string Module { get; set; }
        public string Command { get; set; }
        public string User { get; set; }
        public string SessionId { get; set; }
        public Guid CallIdentifier { get; set; }
        public string ApplicationCode { get; set; }
        public string ApplicationCaller { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// Company identity nested in _TSCVerify and _TSMMessage; having no XmlRoot, its element takes
    /// the name of the owning property.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCompany
    {
        public string Code { get; set; }
        public string VatCode { get; set; }
        public string FiscalCode { get; set; }
        public string ResellerVatCode { get; set; }
    }

    /// <summary>
    /// License code and activation key, nested in _TSCApplication and _TSMMessage.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSLicense
    {
        public string Code { get; set; }
        public string ActivationKey { get; set; }
    }

    /// <summary>
    /// Outcome block used as Error by _TSResponseTicket and as Status by every ITSResponse class
    /// here.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public sealed class _TSStatus
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Ticket reply whose outcome sits in a _TSStatus named Error, not in the separate
    /// _TSResponseError root.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("Ticket")]
    public sealed class _TSResponseTicket
    {
        public string EndPointSession { get; set; }
        public string SecureCode { get; set; }
        public _TSStatus Error { get; set; }
    }

    /// <summary>
    /// Standalone Error root; unlike _TSStatus it carries HResult and InnerException, both as
    /// strings, so exception details travel as text.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("Error")]
    public sealed class _TSResponseError
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public string HResult { get; set; }
        public string InnerException { get; set; }
    }

    //- ======================================================================================================================
    // 2- License Service

    #region licences

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("DownloadLicensesRequest")]
    public class _TSLDownload
    {
        public string CompanyVatCode { get; set; }
        public string MachineCode { get; set; }
        public string InstallationCode { get; set; }
    }

    /// <summary>
    /// One file in a download reply; Base64FileContent holds the file as Base64 text, which has to
    /// be decoded to get the bytes.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSLLicensesFile
    {
        public string VarVatCode { get; set; }
        public string FileName { get; set; }
        public string Base64FileContent { get; set; }
    }

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("DownloadLicensesResponse")]
    public class _TSLDownloadResponse : ITSResponse
    {
        public _TSStatus Status { get; set; }
        public string CompanyVatCode { get; set; }
        public string InstallationCode { get; set; }
        /// <summary>
        /// XmlArrayItem names each entry LicensesFile inside the LicensesFiles wrapper element.
        /// </summary>
        [XmlArrayItem("LicensesFile")]
        public Collection<_TSLLicensesFile> LicensesFiles { get; set; }
    }

    /// <summary>
    /// Installation status report; InstallationDate is a string, so its format is whatever the
    /// caller writes, and the log travels as a file name plus Base64 content.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("SetInstallationStatusRequest")]
    public class _TSLSetStatus
    {
        public string CompanyVatCode { get; set; }
        public string VarVatCode { get; set; }
        public int StatusId { get; set; }
        public string InstallationDate { get; set; }
        public string LogFileName { get; set; }
        public string LogFileBase64Content { get; set; }
    }

    /// <summary>
    /// Echoes the set-status fields beside Status, without the log content.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("SetInstallationStatusResponse")]
    public class _TSLSetStatusResponse : ITSResponse
    {
        public _TSStatus Status { get; set; }
        public string CompanyVatCode { get; set; }
        public string VarVatCode { get; set; }
        public int StatusId { get; set; }
        public string InstallationDate { get; set; }
        public string LogFileName { get; set; }
    }

    /// <summary>
    /// Delete request keyed by CompanyVatCode and VarVatCode; its response returns only Status and
    /// InstallationCount.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("DeleteInstallationStatusRequest")]
    public class _TSLDeleteStatus
    {
        public string CompanyVatCode { get; set; }
        public string VarVatCode { get; set; }
    }

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("DeleteInstallationStatusResponse")]
    public class _TSLDeleteStatusResponse : ITSResponse
    {
        public _TSStatus Status { get; set; }
        public int InstallationCount { get; set; }
    }

    #endregion licences

    //- ======================================================================================================================
    // 3- Contract Service

    #region VerifyContract

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCEnvironment
    {
        public string Identifier { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Application block of a contract request: alias, environment and license together.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCApplication
    {
        public string Alias { get; set; }
        public _TSCEnvironment Environment { get; set; }
        public _TSLicense License { get; set; }
    }

    /// <summary>
    /// Code and SessionToken are non-nullable Guid values, so they are written even when never set.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCUser
    {
        public Guid Code { get; set; }
        public string Email { get; set; }
        public Guid SessionToken { get; set; }
        public string Surname { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCContract
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Contract verification request. The user sits under CUser, and LicenseInstallationCodes
    /// appears here as TsRegistry but in _TSMMessage as TSRegistry, so the two messages name that
    /// element differently.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("ContractDataRequest")]
    public class _TSCVerify
    {
        public _TSCApplication Application { get; set; }
        public _TSCUser CUser { get; set; }
        public _TSCompany Company { get; set; }
        public LicenseInstallationCodes TsRegistry { get; set; }
        public _TSCContract Contract { get; set; }
    }

    /// <summary>
    /// Only CompanyCode is a nullable Guid, so it is the one registry code that can hold no value;
    /// InstallationCode and EnvironmentCode always have one.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSCRecistryStatus
    {
        public Guid? CompanyCode { get; set; }
        public Guid InstallationCode { get; set; }
        public Guid EnvironmentCode { get; set; }
        public string Uri { get; set; }
    }

    /// <summary>
    /// Contract reply pairing Status with the registry codes and Uri.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("ContractDataResponse")]
    public class _TSCVerifyResponse : ITSResponse
    {
        public _TSStatus Status { get; set; }
        public _TSCRecistryStatus RegistryStatus { get; set; }
    }

    #endregion VerifyContract

    //- ======================================================================================================================
    // 4- Feedback Service

    #region messages

    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    public class _TSMType
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// Unlike the other classes here it has no Serializable or XML attributes; its Subject,
    /// Description and Content share names with _TSMMessage properties.
    /// </summary>
    public sealed class LicenseMessage
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
    }
    /// <summary>
    /// Feedback request; Type wraps an integer Id in _TSMType, so the id is written as a nested
    /// element inside Type.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlStyle(OmitXmlDeclaration = true, OmitNamespaces = true)]
    [XmlRoot("SendMessageRequest")]
    public class _TSMMessage
    {
        public _TSMType Type { get; set; }
        public string Priority { get; set; }
        public Guid UserCode { get; set; }
        public string UserEmail { get; set; }
        public string Message { get; set; }
        public string Description { get; set; }
        public string Subject { get; set; }
        public _TSCompany Company { get; set; }
        public LicenseInstallationCodes TSRegistry { get; set; }
        public _TSLicense License { get; set; }
        public string RandomValue { get; set; }
    }

    /// <summary>
    /// Message reply carrying Status and a MessageOid Guid.
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "rename", Exclude = false)]
    [XmlRoot("SendMessageResponse")]
    public class _TSMMessageResponse : ITSResponse
    {
        public _TSStatus Status { get; set; }
        public Guid MessageOid { get; set; }
    }

    #endregion messages

}
