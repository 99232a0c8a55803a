/*
 * Describes one signature for COM clients: format flags, nested counter-signatures, timestamps,
 * validity results and the signer certificate. The certificate is stored as a string and turned
 * into an X509Certificate2 on the first read of any certificate-derived property. That object is
 * cached until CertificatoFirmaBase64 is assigned again. Every certificate-derived property
 * returns an empty string or false while IsNullOrEmpty reports the stored string empty.
 */
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

namespace ValroVex.DigitalSign
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	sealed class Firma
	{
		public bool ControFirmaFlag;
		public Firma[] ControFirma = new Firma[0];
		public bool isCADES;
		public bool isPADES;
		public bool isXADES;
		public bool isCNIPA45;
		string m_base64 = "";
		X509Certificate2 m_cert = null;
		public string CertificatoFirmaBase64
		{
			get { return m_base64; }
			set
			{
				m_base64 = value;
				// Dropping the cached object makes the next Certificate read parse the new string
				// instead of returning the old certificate.
				m_cert = null;
			}
		}
		X509Certificate2 Certificate
		{
			get
			{
				// A null result is not cached, so with an empty string each read repeats the
				// check. A string whose bytes are not a valid certificate makes the
				// X509Certificate2 constructor throw on every read.
				return m_cert ??
				(
					m_cert = m_base64.IsNullOrEmpty(false)
					? null
					: new X509Certificate2(
						(byte[])new BinaryData(m_base64)
					)
				);
			}
		}
		public int NumeroControFirme
		{
			get { return ControFirma.Length; }
		}
		public int NumeroMarcheTemporali
		{
			// MarcaTemporale starts null, unlike ControFirma, so the count falls back to zero.
			get { return MarcaTemporale?.Length ?? 0; }
		}
		public bool ChiavePrivataFlag
		{
			get { return Certificate?.PrivateKey != null; }
		}
		public string EnteCertificatore
		{
			get { return Certificate?.GetNameInfo(X509NameType.SimpleName, true) ?? ""; }
		}
		public string SoggettoFirmatario
		{
			get { return Certificate?.GetNameInfo(X509NameType.SimpleName, false) ?? ""; }
		}
		public string NumeroSerialeCertificato
		{
			get { return Certificate?.GetSerialNumberString() ?? ""; }
		}
		public string CertificatoValidoDal
		{
			get { return Certificate?.GetEffectiveDateString() ?? ""; }
		}
		public string CertificatoValidoAl
		{
			get { return Certificate?.GetExpirationDateString() ?? ""; }
		}
		public bool CertificatoValido;
		public bool FirmaValida;
		public string CertificatoImpronta = "";
		public string OraFirma = "";
		public FirmaTimeStamp[] MarcaTemporale;
		public string ErrorMessage = "";

		public override string ToString()
		{
			// Passing null selects the X509Certificate2Extension overload, because the built-in
			// ToString takes a bool. With no key-usage extension, the report leaves out the usage
			// line.
			return Certificate?.ToString(null) ?? "";
		}
	}
}
