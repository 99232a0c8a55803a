/*
 * Name, VAT code and address of one party. License uses it both for the customer and for each
 * entry's issuer, filling it from six consecutive fields of a license line.
 */
using System;
using System.Reflection;


namespace ValroVex.Security
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class LicenseRegistry : ILicenseRegistry
    {
        #region Public Properties
        public string Name { get; set; }

        public string VatCode { get; set; }

        public string Address { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Province { get; set; }
        #endregion
    }
}
