using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>AnagManager: tax code, name and address parsing used by every registry import.</summary>
    public class AnagParsingTests
    {
        private static (string sex, DateTime birth, string town) Nascita(string cf)
        {
            string sex = "?", town = "?";
            DateTime birth = DateTime.MinValue;
            using (var m = new AnagManager())
                m.ParseCFNascita(cf, ref sex, ref birth, ref town);
            return (sex, birth, town);
        }

        private static (string cognome, string nome) Denom(string denom, string cf)
        {
            string cognome = "", nome = "";
            using (var m = new AnagManager())
                m.ParseCFDenom(denom, cf, ref cognome, ref nome);
            return (cognome, nome);
        }

        private static (string strada, string via, string numero) Indirizzo(string address)
        {
            string via = address, strada = "", numero = "7";
            using (var m = new AnagManager())
                m.ParseIndirizzo(ref via, ref strada, ref numero);
            return (strada, via, numero);
        }

        [Fact]
        public void TaxCodeGivesSexBirthDateAndTown()
        {
            Assert.Equal(("M", new DateTime(1985, 12, 10), "A562"), Nascita("RSSMRA85T10A562S"));
            // Women have 40 added to the day.
            Assert.Equal(("F", new DateTime(1990, 1, 1), "F205"), Nascita("BNCLRA90A41F205X"));
        }

        [Fact]
        public void OmocodicTaxCodeIsReadAsItsDigits()
        {
            Assert.Equal("RSSMRA85T10A562S", AnagManager.ParseCFOmocodia("RSSMRAURTMLA562S"));
            Assert.Equal("RSSMRA85T10A562S", AnagManager.ParseCFOmocodia("RSSMRA85T10A562S"));
            Assert.Equal(Nascita("RSSMRA85T10A562S"), Nascita("RSSMRAURTMLA562S"));
        }

        [Fact]
        public void TwoDigitBirthYearIsNeverInTheFuture()
        {
            Assert.Equal(1945, Nascita("RSSMRA45T10A562S").birth.Year);
            Assert.Equal(2005, Nascita("RSSMRA05T10A562S").birth.Year);
        }

        [Fact]
        public void MalformedTaxCodeLeavesTheBirthDateUnset()
        {
            // Wrong length: nothing is touched.
            Assert.Equal(("?", DateTime.MinValue, "?"), Nascita("RSSMRA85T10"));
            // Unknown month letter or impossible day: sex and town are still read.
            Assert.Equal(("M", DateTime.MinValue, "A562"), Nascita("RSSMRA85Z10A562S"));
            Assert.Equal(("M", DateTime.MinValue, "A562"), Nascita("RSSMRA85T32A562S"));
        }

        [Fact]
        public void DenominationIsSplitBySurnameAndNameCodes()
        {
            Assert.Equal(("ROSSI", "MARIO"), Denom("ROSSI MARIO", "RSSMRA85T10A562S"));
            Assert.Equal(("DE LUCA", "GIOVANNI"), Denom("DE LUCA GIOVANNI", "DLCGNN80A01H501X"));
            Assert.Equal(("DE LUCA", "GIOVANNI"), Denom("GIOVANNI DE LUCA", "DLCGNN80A01H501X"));
            Assert.Equal(("BIANCHI", "ANNA MARIA"), Denom("DOTT. BIANCHI ANNA MARIA", "BNCNMR70C45F205Z"));
            Assert.Equal(("BIANCHI", "ANNA MARIA"), Denom("ANNA MARIA BIANCHI", "BNCNMR70C45F205Z"));
            // A single word cannot be split.
            Assert.Equal(("", ""), Denom("ROSSI", "RSSMRA85T10A562S"));
        }

        [Fact]
        public void AddressIsSplitIntoStreetTypeNameAndNumber()
        {
            Assert.Equal(("VIA", "ROMA", "12"), Indirizzo("VIA ROMA, 12"));
            Assert.Equal(("PIAZZA", "GARIBALDI", "5"), Indirizzo("P.ZZA GARIBALDI 5"));
            Assert.Equal(("CORSO", "ITALIA", "SNC"), Indirizzo("C.SO ITALIA SNC"));
            Assert.Equal(("VIALE", "EUROPA", "SN"), Indirizzo("V.LE EUROPA, SN"));
            // Without a number the one passed in is kept.
            Assert.Equal(("STRADA", "PROVINCIALE", "7"), Indirizzo("STRADA PROVINCIALE"));
            // Street types match in upper case only.
            Assert.Equal(("", "via roma", "12"), Indirizzo("via roma, 12"));
            Assert.Equal(("", "", "7"), Indirizzo(""));
        }

        [Fact]
        public void LegalFormIsFoundFromTheNameWords()
        {
            var srl = new Guid("{4BAC3980-E4B1-47FE-A78B-33D404362439}");
            var spa = new Guid("{765BD758-41F5-4930-9B46-E2EA941A9C22}");
            Assert.Equal(srl, AnagManager.FindNatGiu(new[] { "ACME", "SRL" }));
            Assert.Equal(srl, AnagManager.FindNatGiu(new[] { "ACME", "GmbH" }));
            Assert.Equal(spa, AnagManager.FindNatGiu(new[] { "ACME", "Inc" }));
            Assert.Equal(Guid.Empty, AnagManager.FindNatGiu(new[] { "MARIO", "ROSSI" }));
        }

        [Fact]
        public void CheckFailsWhenTheFileCannotBeRead()
        {
            Assert.ThrowsAny<Exception>(() => AnagManager.Check(new PathItem(Path.Combine(Path.GetTempPath(), "missing-anagrafiche.xml"))));
        }

        [Fact]
        public void MmitRegistryXmlIsRead()
        {
            const string xml = @"<Anagrafiche>
  <Anagrafica>
    <Tipo_Anagrafica>C</Tipo_Anagrafica>
    <Denominazione>ACME SRL</Denominazione>
    <Partita_iva>01234567890</Partita_iva>
    <Indirizzo tipo=""sede_legale""><Via>VIA ROMA</Via><Numero_Civico>12</Numero_Civico><Cap>00100</Cap></Indirizzo>
    <Indirizzo tipo=""magazzino""><Via>VIA PO</Via></Indirizzo>
  </Anagrafica>
  <Anagrafica><Cognome>ROSSI</Cognome></Anagrafica>
</Anagrafiche>";
            var anag = (Anagrafiche)new XmlSerializer(typeof(Anagrafiche)).Deserialize(new StringReader(xml));

            Assert.Equal(2, anag.Anagrafica.Length);
            var first = anag.Anagrafica[0];
            Assert.Equal(("C", "ACME SRL", "01234567890"), (first.Tipo_Anagrafica, first.Denominazione, first.Partita_iva));
            Assert.Equal(new[] { "sede_legale", "magazzino" }, first.Indirizzo.Select(i => i.tipo));
            Assert.Equal(("VIA ROMA", "12", "00100", ""), (first.Indirizzo[0].Via, first.Indirizzo[0].Numero_Civico, first.Indirizzo[0].Cap, first.Indirizzo[0].Comune));
            // Missing elements read as empty text, as AnagReadMMIT expects.
            Assert.Equal(("ROSSI", "", ""), (anag.Anagrafica[1].Cognome, anag.Anagrafica[1].Sesso, anag.Anagrafica[1].Codice_Fiscale));
            Assert.Empty(anag.Anagrafica[1].Indirizzo);
        }
    }

    /// <summary>Authorization rule definitions: formatting and parsing of the stored text.</summary>
    public class AuthDefinitionTests
    {
        private static AuthArchivi Sample()
        {
            var def = new AuthArchivi();
            def.Add(def.NewCondition().Set(AuthArchiviAttr.Anno, QueryOperator.Between, 2020, 2022));
            def.And(def.NewCondition().Set(AuthArchiviAttr.PIva, QueryOperator.Equal, "01234567890"));
            var sub = def.NewDefinition();
            sub.Add(sub.NewCondition().Set(AuthArchiviAttr.Anno, QueryOperator.Equal, 2019));
            sub.Or(sub.NewCondition().Set(AuthArchiviAttr.PIva, QueryOperator.IsNull));
            def.Or(sub);
            return def;
        }

        [Fact]
        public void RuleTextParsesBackToTheSameDefinition()
        {
            var text = Sample().ToString();
            var parsed = AuthArchivi.Parse(new AuthRulesRecord(), text);

            Assert.NotNull(parsed);
            Assert.Equal(3, parsed.Count);
            Assert.Equal(text, parsed.ToString());

            var between = Assert.IsAssignableFrom<IAuthCondition<AuthArchiviAttr>>(parsed[0]);
            Assert.Equal((AuthArchiviAttr.Anno, QueryOperator.Between, 2020, 2022),
                (between.Attribute, between.Operator, (int)between.B, (int)between.C));
            Assert.True(parsed[2].IsDefinition);
            Assert.Equal(QueryJunction.Or, parsed[2].Junction);
        }

        [Fact]
        public void DescriptiveViewShowsAttributeDescriptions()
        {
            var text = Sample().ToString(QueryView.Descriptive);

            Assert.Contains("Partita IVA", text);
            Assert.DoesNotContain("[PIva]", text);
            Assert.Contains("[PIva]", Sample().ToString(QueryView.Syntax));
        }

        [Fact]
        public void UnknownAttributeOrMissingRuleIsRejected()
        {
            var parsed = AuthArchivi.Parse(new AuthRulesRecord(), "[Pippo] = 1");
            var cond = Assert.IsAssignableFrom<IAuthCondition>(Assert.Single(parsed));
            Assert.False(cond.IsValid);

            using (Fault.ActionNone())
            {
                Assert.Null(AuthArchivi.Parse(null, "[Anno] = 2020"));
                Assert.Null(AuthArchivi.Parse(new AuthRulesRecord(), "[Anno] ="));
            }
        }

        [Fact]
        public void ConditionOutsideARuleHasNoAttributeValues()
        {
            var def = new AuthArchivi();
            var cond = def.NewCondition().Set(AuthArchiviAttr.PIva, QueryOperator.Equal, "X");
            Assert.Null(cond.AttributeValues());

            def.Add(cond);
            using (Fault.ActionNone())
                Assert.Null(cond.AttributeValues());
            // No rule, so no filter: null, not an exception.
            Assert.Null(cond.ToElementsFilter());
            // Without values the raw text is shown.
            Assert.Equal("X", cond.FormatAttributeValue("X"));
        }
    }

    /// <summary>System and archive database schemas.</summary>
    public class EdmSchemaTests
    {
        private static DatabaseSchema RoundTrip(DatabaseSchema schema)
        {
            using (var temp = new TempFolder())
            {
                var file = temp.File("schema.xml");
                Assert.True(schema.Save(file));
                return DatabaseSchema.Load(file);
            }
        }

        [Fact]
        public void SystemSchemaSavesToXmlAndLoadsBack()
        {
            var schema = AMSystemSchema.Schema();
            var loaded = RoundTrip(schema);

            Assert.NotNull(loaded);
            Assert.True(schema.Tables.Count > 100);
            Assert.Equal(schema.Tables.Select(t => t.Name), loaded.Tables.Select(t => t.Name));
            var ruoli = loaded.Tables[AnagAnagruoli._TABLE_];
            Assert.NotNull(ruoli);
            Assert.Equal(schema.Tables[AnagAnagruoli._TABLE_].Columns.Select(c => c.Name), ruoli.Columns.Select(c => c.Name));
            Assert.Contains(AnagAnagruoli.Fields.GUID_AnagPadre, ruoli.Columns.Select(c => c.Name));
        }

        [Fact]
        public void ArchiveSchemaSavesToXmlAndLoadsBack()
        {
            var schema = AMArchivioSchema.Schema();
            var loaded = RoundTrip(schema);

            Assert.Equal(new[] { "QUAMEZO", "SYS_DICT_LINK", "SYS_TABELLA" }, loaded.Tables.Select(t => t.Name));
            var docs = loaded.Tables["QUAMEZO"];
            Assert.Equal(schema.Tables["QUAMEZO"].Columns.Count, docs.Columns.Count);
            Assert.Contains(ArchivioRecord._SYS_RECORD_, docs.Columns.Select(c => c.Name));
        }
    }

    /// <summary>Rules the EDM model rests on.</summary>
    public class EdmRulesTests
    {
        [Fact]
        public void ArchiveCompanionFileTypeComesFromTheLastExtensions()
        {
            Assert.Equal(ArchivioFileType.Main, Archivio.FileType(new PathItem("/d/a.pdf")));
            Assert.Equal(ArchivioFileType.Sign, Archivio.FileType(new PathItem("/d/a.pdf.P7M")));
            Assert.Equal(ArchivioFileType.Timestamp, Archivio.FileType(new PathItem("/d/a.pdf.tsr")));
            Assert.Equal(ArchivioFileType.Sign | ArchivioFileType.Timestamp, Archivio.FileType(new PathItem("/d/a.pdf.p7m.tsr")));
            // A sign extension before a plain one does not count.
            Assert.Equal(ArchivioFileType.Main, Archivio.FileType(new PathItem("/d/a.p7m.pdf")));
            Assert.Equal(new[] { "p7m", "p7s" }, Archivio.FileTypeExtensions(ArchivioFileType.Sign));
            Assert.Empty(Archivio.FileTypeExtensions(ArchivioFileType.Main));
        }

        [Fact]
        public void SmallHelpers()
        {
            Assert.Equal(1, DateTime.Now.AddHours(-36).ElapsedDays());
            Assert.True(DateTime.Now.AddDays(2).ElapsedDays() < 0);
            Assert.True(ArrayExtensions.Contains(new[] { "a", "b" }, "b"));
            Assert.False(ArrayExtensions.Contains(new[] { "a", "b" }, "c"));
        }
    }
}
