/*
 * One licensed module as read from or written to a line of the fixed-width license text. Status is
 * the one property that the text import and export neither read nor write.
 */
using System;
using System.Reflection;


namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class LicenseModule : ILicenseModule
    {
        #region Public Properties
        public string Name { get; set; }

        public int LicenseCode { get; set; }

        public int Code { get; set; }

        public string Description { get; set; }

        public string Key { get; set; }

        public string ActivationKey { get; set; }

        public DateTime ReleaseDate { get; set; }

        public int Count { get; set; }

        public int Value { get; set; }

        public LicenseModuleStatus Status { get; set; }
        #endregion
    }
}
