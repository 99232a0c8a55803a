/*
 * Builds a multi-line text report of a certificate, one item per line: subject and issuer simple
 * names, validity dates, serial number and thumbprint. Firma.ToString calls it with a null
 * extension.
 */
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ValroVex.DigitalSign
{
	static class X509Certificate2Extension
	{
		public static string ToString(this X509Certificate2 cert, X509KeyUsageExtension ext)
		{
			var report = new StringBuilder();
			report.AppendLine("Certificato di firma rilasciato a:");
			report.AppendLine(cert.GetNameInfo(X509NameType.SimpleName, false));
			report.AppendLine("Emesso dalla Certification Autority:");
			report.AppendLine(cert.GetNameInfo(X509NameType.SimpleName, true));
			report.Append("Valido dal: ").AppendLine(cert.GetEffectiveDateString());
			report.Append("Fino al: ").AppendLine(cert.GetExpirationDateString());
			report.Append("Numero di serie: ").AppendLine(cert.GetSerialNumberString());
			report.AppendLine("Impronta del certificato:");
			report.AppendLine(cert.Thumbprint);
			// The usage line appears only when a key-usage extension is supplied and its flags
			// include NonRepudiation.
			if (ext != null && (ext.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0) {
				report.AppendLine("Utilizzo: NON RIPUDIO");
			}
			return report.ToString();
		}
	}
}
