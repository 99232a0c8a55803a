/*
 * Defines the enumerations for log records. Mode, action and operation carry XmlEnum names for XML
 * serialization, while the exception codes carry Italian message text in EnumString. Action and
 * operation are also COM-visible.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using ValroVex.OS;
using ValroVex.Remote;

namespace ValroVex.Security
{
    public enum AlbenixLogMode
    {
        /// <summary>
        /// XmlSerializer writes F or B instead of the member names, so renaming a member leaves
        /// stored XML readable, but editing the string does not.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("F")]
        Foreground,
        [System.Xml.Serialization.XmlEnum("B")]
        Background
    }

	public enum AlbenixLogExceptionCode
    {
        /// <summary>
        /// Values run 0 to 3, so default(AlbenixLogExceptionCode) is InvalidData.
        /// </summary>
        [EnumString("Dati di log non specificati")]
        InvalidData,
        [EnumString("Nome applicazione non valido")]
        InvalidApplication,
        [EnumString("Licenza d'uso non valida")]
        InvalidLicense,
        [EnumString("Risposta del server non valida")]
        InvalidResponse
    }

    [ComVisible(true)]
    public enum AlbenixLogAction
    {
        [System.Xml.Serialization.XmlEnum("Exec")]
        Exec,
        [System.Xml.Serialization.XmlEnum("Message")]
        Message,
        [System.Xml.Serialization.XmlEnum("Login")]
        Login,
        [System.Xml.Serialization.XmlEnum("Logout")]
        Logout,
        [System.Xml.Serialization.XmlEnum("LoginFailed")]
        LoginFailed,
        [System.Xml.Serialization.XmlEnum("ChangeMode")]
        ChangeMode
    }

    [ComVisible(true)]
    public enum AlbenixLogOperation
    {
        /// <summary>
        /// The single letters C, R, U and D are what appear in serialized XML.
        /// </summary>
        [System.Xml.Serialization.XmlEnum("C")]
        Create,
        [System.Xml.Serialization.XmlEnum("R")]
        Read,
        [System.Xml.Serialization.XmlEnum("U")]
        Update,
        [System.Xml.Serialization.XmlEnum("D")]
        Delete
    }
}
