using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using ValroVex.FEPAlib;
using Xunit;

namespace ValroVex.Tests
{
    public class FEPAlibTests : IDisposable
    {
        const string Ns12 = "http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2";
        const string Ns11 = "http://www.fatturapa.gov.it/sdi/fatturapa/v1.1";

        readonly TempFolder tmp = new TempFolder();
        string dir => tmp.Path;

        public void Dispose() { tmp.Dispose(); }

        static string Body(string tipo, string numero, string allegato = "")
        {
            return "<FatturaElettronicaBody><DatiGenerali><DatiGeneraliDocumento>" +
                "<TipoDocumento>" + tipo + "</TipoDocumento><Divisa>EUR</Divisa><Data>2023-03-07</Data>" +
                "<Numero>" + numero + "</Numero><ImportoTotaleDocumento>1220.00</ImportoTotaleDocumento>" +
                "</DatiGeneraliDocumento></DatiGenerali>" +
                "<DatiBeniServizi><DettaglioLinee><NumeroLinea>1</NumeroLinea><Descrizione>Consulenza</Descrizione>" +
                "<PrezzoUnitario>1000.00</PrezzoUnitario><PrezzoTotale>1000.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee>" +
                "<DatiRiepilogo><AliquotaIVA>22.00</AliquotaIVA><ImponibileImporto>1000.00</ImponibileImporto><Imposta>220.00</Imposta></DatiRiepilogo>" +
                "</DatiBeniServizi>" + allegato + "</FatturaElettronicaBody>";
        }

        static string Invoice(string ns, string versione, string formato, string destinatario, string pec, string bodies, string signature = "")
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<p:FatturaElettronica versione=\"" + versione + "\" xmlns:p=\"" + ns + "\" xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">" +
                "<FatturaElettronicaHeader><DatiTrasmissione>" +
                "<IdTrasmittente><IdPaese>IT</IdPaese><IdCodice>01234567890</IdCodice></IdTrasmittente>" +
                "<ProgressivoInvio>7A</ProgressivoInvio><FormatoTrasmissione>" + formato + "</FormatoTrasmissione>" +
                "<CodiceDestinatario>" + destinatario + "</CodiceDestinatario>" + pec +
                "</DatiTrasmissione>" +
                "<CedentePrestatore><DatiAnagrafici><IdFiscaleIVA><IdPaese>IT</IdPaese><IdCodice>01234567890</IdCodice></IdFiscaleIVA>" +
                "<Anagrafica><Denominazione>ACME SRL</Denominazione></Anagrafica><RegimeFiscale>RF01</RegimeFiscale></DatiAnagrafici>" +
                "<Sede><Indirizzo>Via Roma 1</Indirizzo><CAP>00100</CAP><Comune>Roma</Comune><Nazione>IT</Nazione></Sede></CedentePrestatore>" +
                "<CessionarioCommittente><DatiAnagrafici><CodiceFiscale>RSSMRA80A01H501U</CodiceFiscale>" +
                "<Anagrafica><Nome>Mario</Nome><Cognome>Rossi</Cognome></Anagrafica></DatiAnagrafici>" +
                "<Sede><Indirizzo>Via Milano 2</Indirizzo><CAP>20100</CAP><Comune>Milano</Comune><Nazione>IT</Nazione></Sede></CessionarioCommittente>" +
                "</FatturaElettronicaHeader>" + bodies + signature + "</p:FatturaElettronica>";
        }

        const string Signature =
            "<ds:Signature Id=\"sig1\"><ds:SignedInfo>" +
            "<ds:CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>" +
            "<ds:SignatureMethod Algorithm=\"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256\"/>" +
            "<ds:Reference URI=\"\"><ds:DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\"/><ds:DigestValue>AAECAw==</ds:DigestValue></ds:Reference>" +
            "</ds:SignedInfo><ds:SignatureValue>BAUGBwgJ</ds:SignatureValue></ds:Signature>";

        static readonly string Allegato =
            "<Allegati><NomeAttachment>ordine.txt</NomeAttachment><DescrizioneAttachment>Ordine</DescrizioneAttachment>" +
            "<Attachment>" + Convert.ToBase64String(Encoding.ASCII.GetBytes("ordine n. 5 del 1/3")) + "</Attachment></Allegati>";

        string Write(string name, string xml)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, xml, new UTF8Encoding(false));
            return path;
        }

        string PrivateTD16() { return Write("td16.xml", Invoice(Ns12, "FPR12", "FPR12", "ABC1234", "", Body("TD16", "FT/16", Allegato))); }
        string PaTD01() { return Write("pa.xml", Invoice(Ns12, "FPA12", "FPA12", "UFABCD", "<PECDestinatario>uff@pec.it</PECDestinatario>", Body("TD01", "12"))); }
        string Signed() { return Write("signed.xml", Invoice(Ns12, "FPR12", "FPR12", "ABC1234", "", Body("TD01", "1"), Signature)); }

        [Fact]
        public void ReadFile_PrivateInvoiceWithTD16_IsVersion121WithAllFields()
        {
            var f = new FatturaPA();
            Assert.True(f.ReadFile(PrivateTD16()), f.LastErr);
            Assert.Equal(FatturaPAversione.v121, f.Versione);
            Assert.Equal("TD16", f.TipoDocumento);
            Assert.Equal("FT/16", f.Numero);
            Assert.Equal("2023-03-07", f.Data);
            Assert.Equal(1220m.ToString("0.00"), f.ImportoTotaleDocumento);
            Assert.Equal("FPR12", f.FormatoTrasmissione);
            Assert.Equal("IT", f.IdTrasmittente_IdPaese);
            Assert.Equal("01234567890", f.IdTrasmittente_IdCodice);
            Assert.Equal("ABC1234", f.CodiceDestinatario);
            Assert.Equal("7A", f.ProgressivoInvio);
            Assert.Equal("ACME SRL", f.Denominazione_CedePres);
            Assert.Equal("01234567890", f.IdFiscaleIVA_IdCodice_CedePres);
            Assert.Equal("Rossi Mario", f.Denominazione_CessComm);
            Assert.Equal("Mario", f.Nome_CessComm);
            Assert.Equal("Rossi", f.Cognome_CessComm);
            Assert.Equal("RSSMRA80A01H501U", f.CodiceFiscale_CessComm);
            Assert.Equal(1, f.AllegatiNum);
            Assert.Equal("ordine.txt", f.AllegatoName(0));
            Assert.Equal("Ordine", f.AllegatoDescr(0));
            Assert.Equal("ordine n. 5 del 1/3", Encoding.ASCII.GetString(f.AllegatoContent(0)));
            Assert.Equal("td16.xml", f.FileCanonicalName);
        }

        [Fact]
        public void ReadFile_TellsVersionsApart()
        {
            var f = new FatturaPA();
            Assert.True(f.ReadFile(PaTD01()), f.LastErr);
            Assert.Equal(FatturaPAversione.v12, f.Versione);
            Assert.Equal("uff@pec.it", f.PecDestinatario);
            Assert.Equal("UFABCD", f.CodiceDestinatario);
            Assert.Equal("fatturapa_v1.2.1.xsl", f.XslFile);

            string v11 = Write("v11.xml", Invoice(Ns11, "1.1", "SDI11", "UFABCD", "", Body("TD04", "3")));
            Assert.True(f.ReadFile(v11), f.LastErr);
            Assert.Equal(FatturaPAversione.v11, f.Versione);
            Assert.Equal("TD04", f.TipoDocumento);
            Assert.Equal("", f.PecDestinatario);
        }

        [Fact]
        public void ReadFile_Batch_CountsDocumentsAndLeavesSingleFieldsEmpty()
        {
            var f = new FatturaPA();
            Assert.True(f.ReadFile(Write("lotto.xml", Invoice(Ns12, "FPR12", "FPR12", "ABC1234", "", Body("TD01", "1") + Body("TD01", "2")))));
            Assert.Equal(2, f.TotDocumenti);
            Assert.True(f.IsLottoDocumenti);
            Assert.Equal("", f.Numero);
        }

        [Fact]
        public void ReadFile_MalformedOrMissingFile_GivesFalseWithLastErr()
        {
            var f = new FatturaPA();
            Assert.False(f.ReadFile(Write("bad.xml", "<FatturaElettronica><nonchiuso>")));
            Assert.NotEmpty(f.LastErr);
            Assert.False(f.ReadFile(Path.Combine(dir, "assente.xml")));
            Assert.Contains("File non trovato", f.LastErr);
        }

        [Fact]
        public void IsSignedFile_TellsASignatureFromNone()
        {
            var f = new FatturaPA();
            Assert.True(f.IsSignedFile(Signed()), f.ValidateFileResult);
            Assert.False(f.IsSignedFile(PaTD01()));

            // A ds:Signature that breaks the XML-DSig schema (no SignedInfo) does not count.
            int from = Signature.IndexOf("<ds:SignedInfo>"), to = Signature.IndexOf("<ds:SignatureValue>");
            string broken = Write("broken.xml", Invoice(Ns12, "FPR12", "FPR12", "ABC1234", "", Body("TD01", "1"), Signature.Remove(from, to - from)));
            Assert.False(f.IsSignedFile(broken));
            Assert.NotEmpty(f.ValidateFileResult);
        }

        [Fact]
        public void ValidateFile_PassesValidAndReportsInvalid()
        {
            var f = new FatturaPA();
            Assert.True(f.ValidateFile(PrivateTD16()), f.ValidateFileResult);
            Assert.Equal(FatturaPAversione.v121, f.Versione);

            var signed = new FatturaPA();
            Assert.True(signed.ValidateFile(Signed()), signed.ValidateFileResult);

            // Numero missing, and a document type that no version has.
            string invalid = Write("invalid.xml", Invoice(Ns12, "FPR12", "FPR12", "ABC1234", "", Body("TD99", "").Replace("<Numero></Numero>", "")));
            var g = new FatturaPA();
            Assert.False(g.ValidateFile(invalid));
            Assert.StartsWith("Convalida XML fallita", g.ValidateFileResult);
            Assert.Contains("TD99", g.ValidateFileResult);
        }

        [Fact]
        public void SaveFile_WritesTheModelBackWithItsStylesheet()
        {
            var f = new FatturaPA();
            Assert.True(f.ReadFile(PaTD01()));
            string copy = Path.Combine(dir, "copia.xml");
            Assert.True(f.SaveFile(copy), f.LastErr);
            Assert.Contains("href=\"fatturapa_v1.2.1.xsl\"", File.ReadAllText(copy));

            var g = new FatturaPA();
            Assert.True(g.ReadFile(copy), g.LastErr);
            Assert.Equal(FatturaPAversione.v12, g.Versione);
            Assert.Equal("12", g.Numero);
            Assert.Equal("Rossi Mario", g.Denominazione_CessComm);
        }

        [Fact]
        public void ExtractStyle_WritesTheStylesheetOfTheVersion_ThatRendersTheInvoice()
        {
            var f = new FatturaPA();
            string xml = PrivateTD16();
            Assert.True(f.ReadFile(xml));
            string xsl = Path.Combine(dir, f.XslFile);
            Assert.True(f.ExtractStyleDef(xsl));

            var t = new XslCompiledTransform();
            t.Load(xsl);
            var html = new StringWriter();
            using (var r = XmlReader.Create(xml)) t.Transform(r, null, html);
            Assert.Contains("FT/16", html.ToString());
            Assert.Contains("Consulenza", html.ToString());
            Assert.Contains("ACME SRL", html.ToString());

            Assert.True(f.ExtractStyle(Path.Combine(dir, "v10.xsl"), "fatturapa_v1.0.xsl"));
            Assert.Contains(Ns11.Replace("1.1", "1.0"), File.ReadAllText(Path.Combine(dir, "v10.xsl")));
            Assert.False(f.ExtractStyle(Path.Combine(dir, "x.xsl"), "inesistente.xsl"));
        }
    }
}
