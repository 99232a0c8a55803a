/*
 * Declares the dual COM interface of the digital-signature helper. It covers timestamp-service
 * settings, smart-card signing, certificate checks and stores, signature and timestamp
 * verification, hashing and text encryption. The PKCS11 signing calls take no reader or PIN, so
 * PKCS11initialize must come first to bind the card and certificate, and PKCS11finalize ends that
 * session. Likewise the CertKeyUsage calls, CertDescr and CertHasPrivateKey take no certificate
 * and act on one set beforehand, such as by CertLoad.
 */
using System.Runtime.InteropServices;

namespace ValroVex.DigitalSign.Interop
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface IComDigitalSign
    {
        /// <summary>
        /// User, password and service URL are read-write settings. The four TSA_URL getters below
        /// them are read-only endpoint addresses.
        /// </summary>
        string TSA_User_Id { get; set; }
        string TSA_User_Pwd { get; set; }
        string TSA_URL_Service { get; set; }
        string TSA_URL_InfoCert_DIKE { get; }
        string TSA_URL_InfoCert_RFC3161 { get; }
        string TSA_URL_Namirial_RFC3161 { get; }
        string TSA_URL_ArubaPec_RFC3161 { get; }
        string CertCheckStatus { get; }

        bool PKCS11initialize(
            string readerCard,
            string cardPIN,
            string signerCertificateBase64);
        bool PKCS11FirmaFile(string fileToSign, bool signDetached, bool verifySignedFile);
        bool PKCS11FirmaFilePDF(string fileToSign, string fileSigned, bool applicaMarcaTemp);
        bool PKCS11FirmaFileXml(string fileToSign, string fileSigned, bool applicaMarcaTemp);
        bool PKCS11FirmaControFirmaFile(string signedFile, Firma fOrig = null);
        bool PKCS11FirmaParallelaFile(string signedFile);
        string PKCS11FirmaTestoBase64(string textToSign);
        string PKCS11GetCertForSign(bool nonRepudiation);
        void PKCS11finalize();

        int CertImport();
        bool CertVerify(string certBase64);
        void CertDisplay(string certB64);
        void CertListDisplay(bool bAdminMode);
        MarcaContaEsito MarcaConta(string serviceUser, string servicePassword);
        VerificaFirmaEsito VerificaFirma(string signedFile, bool verifySignatureOnly, string contentFile, bool contentSave);
        VerificaFirmaEsito VerificaFirmaXML(string filenameXML);
        VerificaFirmaEsito VerificaFirmaPDF(string filenamePDF);
        VerificaFirmaEsito VerificaFirmaTesto(string textP7MBase64);
        VerificaMarcaEsito VerificaMarca(string sFileTsr, string sFileMarcato);
        bool MarcaFile(string fileToMark, string serviceUser, string servicePassword);
        string ImprontaHexSHA1(string fileName, bool format);
        string ImprontaHexSHA256(string fileName, bool format);
        string Base64ToString(string textBase64);
        string Encrypt(string sClearText);
        string Decrypt(string sB64Encrypted);
        string[] GetCertList(int nLocation);
        string[] ListReaders();
        bool FirmaCerca(string fileName);
        bool MarcaCerca(string fileName);
        /// <summary>
        /// StoreTempOpen comes before StoreTempAdd and StoreTempGetCert, which take no store
        /// argument, and StoreTempClose ends it.
        /// </summary>
        bool StoreTempOpen();
        void StoreTempClose();
        bool StoreTempAdd(string sCertB64);
        string StoreTempGetCert(int nIdx);
        bool CertLoad(string sCertB64);
        bool CertKeyUsagePresent();
        bool CertKeyUsageCritical();
        bool CertKeyUsageEnabled(KeyUsageFlags flags);
        string CertDescr();
        bool CertSelectFromUserStore(string sCertB64);
        bool CertHasPrivateKey();
        string CertGet();
    }
}
