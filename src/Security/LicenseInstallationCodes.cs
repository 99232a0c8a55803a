/*
 * Identifiers of one installation; the log sender puts each in a header, skipping CompanyCode when
 * it has no value.
 */
using System;
using System.Reflection;


namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class LicenseInstallationCodes : ILicenseInstallationCodes
    {
        public Guid? CompanyCode { get; set; }

        public Guid InstallationCode { get; set; }

        public Guid EnvironmentCode { get; set; }
    }
}
