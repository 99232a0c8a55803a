using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using ValroVex.OS;
using ValroVex.Threading;
using Xunit;

namespace ValroVex.Tests
{
    public class FaultTests
    {
        [Fact]
        public void ThrowScopeRethrowsAndNoneScopeKeepsTheCaughtException()
        {
            var ex = new InvalidOperationException("boom");
            using (Fault.ActionThrow())
                Assert.Same(ex, Assert.Throws<InvalidOperationException>(() => Fault.Catch(ex, "value")));

            using (var scope = Fault.ActionNone())
            {
                Fault.Catch(ex);
                Assert.Same(ex, scope.Caught);
            }
        }

        [Fact]
        public void ScopesNestAndRestoreTheOuterPolicy()
        {
            Fault.DefaultActions = FaultActions.None;
            using (Fault.ActionThrow())
            {
                using (Fault.ActionDebug())
                    Assert.Equal(FaultActions.Debug, Fault.CurrentActions);
                Assert.Equal(FaultActions.Throw, Fault.CurrentActions);
            }
            Assert.True(Fault.IsNoAction);
        }

        [Fact]
        public void CatchAddsTheValuesToTheFormattedMessage()
        {
            var ex = new ArgumentException("cattivo");
            using (Fault.ActionNone())
                ex.Catch("primo", 42);
            var full = ex.Format(ExceptionFormat.Full);
            Assert.Contains("cattivo", full);
            Assert.Contains("'primo'", full);
            Assert.Contains("42", full);
            Assert.DoesNotContain("\n", ex.Format(ExceptionFormat.Simple));
        }

        [Fact]
        public void DebugWriteGoesToTheDailyLogFileAndTheEvent()
        {
            var lines = new List<string>();
            EventHandler<LoggingEventArgs> handler = (s, e) => lines.Add(e.Content);
            Fault.DebugLogging += handler;
#pragma warning disable CS0618
            Fault.DebugLog = FaultDebugLog.User;
            try
            {
                var marker = Guid.NewGuid().ToString("N");
                Fault.DebugWrite("Test", marker, SeverityLevel.Warning);
                var dir = Path.Combine(Fault.DebugLogDirectory().ToString(), DateTime.Now.ToString("yyyy-MM-dd"));
                Assert.Contains(Directory.GetFiles(dir, "Fault*.log"), f => File.ReadAllText(f).Contains(marker));
                Assert.Contains(lines, l => l.Contains("Test.Warning: ") && l.Contains(marker));
            }
            finally
            {
                Fault.DebugLog = FaultDebugLog.None;
                Fault.DebugLogging -= handler;
            }
#pragma warning restore CS0618
        }
    }

    public class AnyTests
    {
        [Fact]
        public void ConvertsBetweenTypesThroughText()
        {
            Any number = "42";
            Assert.Equal(42, (int)number);
            Assert.True((bool)new Any("true"));
            Assert.Equal(new DateTime(2024, 3, 1), (DateTime)new Any("2024-03-01").ToInvariant());
            Assert.Equal(Guid.Empty, (Guid)new Any("not a guid"));
            Assert.True(new Any(null).TryConvertTo(typeof(int)).IsNull);
            Assert.Equal("7", ((Any)7).ToString());
        }

        [Fact]
        public void Base62RoundTrip()
        {
            ulong value = 0xFEDCBA9876543210UL;
            string text = ((Any)value).FormatUnsigned(62);
            Assert.Matches("^[0-9A-Za-z]+$", text);
            Assert.Equal(value, (ulong)Any.ParseUnsigned(text, 62));
            Assert.Equal("Z", ((Any)35UL).FormatUnsigned(62));
            Assert.Equal("a", ((Any)36UL).FormatUnsigned(62));
            Assert.True(Any.ParseUnsigned("#!", 62).IsNull);
        }

        [Fact]
        public void ComparesNumbersByValueAndTextIgnoringCase()
        {
            Assert.Equal(0, Any.Compare(5, 5L, AnyNumericCompare.ByValue));
            Assert.True(Any.Compare(3, 10.5, AnyNumericCompare.ByValue) < 0);
            Assert.Equal((Any)"abc", (Any)"ABC");
            Assert.False(((Any)"abc").EqualsCase("ABC"));
            Assert.True(Any.Compare(null, 1) < 0);
            Assert.Equal(15, Any.InRange(20, 1, 15));
        }

        [Fact]
        public void EncryptedValueDecryptsBack()
        {
            Any secret = "valore segreto";
            Any crypted = secret.Encrypt(DataEncrypt.Default);
            Assert.NotEqual("valore segreto", (string)crypted);
            Assert.Equal("valore segreto", (string)crypted.Decrypt(out var encryption));
            Assert.Equal(DataEncrypt.Default, encryption);
        }
    }

    public class StringParserTests
    {
        [Fact]
        public void SplitsTextDelimitersAndBlocks()
        {
            var parser = new StringParser();
            parser.Delimiters.Add(",");
            parser.Delimiters.AddBlock("(", ")");
            parser.Delimiters.AddBlock("'");
            parser.Parse("uno, (due (tre)) 'it''s'");
            var tokens = new List<ParserToken>();
            while (parser.Next())
                tokens.Add(parser.Current);
            Assert.Equal(new[] { "uno", ",", "(due (tre))", "'it''s'" }, tokens.ConvertAll(t => t.Text));
            Assert.Equal(new[] { ParserTokenType.Text, ParserTokenType.Delimiter, ParserTokenType.Block, ParserTokenType.Block },
                tokens.ConvertAll(t => t.Type).ToArray());
            Assert.Equal("due (tre)", tokens[2].BlockInnerText);
            Assert.True(parser.Completed);
        }

        [Fact]
        public void PreservedSpacesAreTextAndJoinToMergesTokens()
        {
            var parser = new StringParser { SpacesUsage = ParserSpacesUsage.Preserved };
            parser.Delimiters.Add("=");
            parser.Parse("a b=c");
            Assert.True(parser.Next());
            Assert.Equal("a b", parser.Current.Text);
            Assert.True(parser.Next());
            Assert.True(parser.Next());
            Assert.True(parser.JoinTo(0));
            Assert.Equal("a b=c", parser.Current.Text);
        }
    }

    public class KeyedCollectionTests
    {
        private sealed class Item : KeyedItem<string>
        {
            public Item(string key, int value) : base(key) { Value = value; }
            public int Value;
            public string Key { get { return ItemKey; } set { ItemKey = value; } }
        }

        private sealed class Items : KeyedCollection<string, Item> { }

        private sealed class Changes : ItemChanges<Item, Changes>
        {
            protected override bool OnCompare() { return X.Value == Y.Value; }
        }

        [Fact]
        public void RejectsDuplicateKeysAndComparesCollections()
        {
            Fault.DefaultActions = FaultActions.None;
            var x = new Items { new Item("a", 1), new Item("b", 2), new Item("c", 3) };
            x.Add(new Item("A", 9));
            Assert.Equal(3, x.Count);

            var renamed = x[2];
            renamed.Key = "b";
            Assert.Equal("c", renamed.Key);

            x[1] = new Item("b", 5);
            Assert.Equal(5, x.Find("b").Value);

            var y = new Items { new Item("a", 1), new Item("b", 2), new Item("d", 4) };
            var changes = Changes.CompareCollections(x, y);
            Assert.Equal(3, changes.Length);
            Assert.Contains(changes, c => c.X?.Key == "b" && c.Y?.Key == "b");
            Assert.Contains(changes, c => c.X?.Key == "c" && c.Y == null);
            Assert.Contains(changes, c => c.X == null && c.Y?.Key == "d");
        }
    }

    public class RndTests
    {
        [Fact]
        public void SameGuidGivesTheSameSequence()
        {
            var guid = Guid.NewGuid();
            Assert.Equal(Rnd.NextBytes(32, guid), Rnd.NextBytes(32, guid));
            Assert.Equal(Rnd.NextId(RndIdType.Hexadecimal, 20, guid), Rnd.NextId(RndIdType.Hexadecimal, 20, guid));
            Assert.Matches("^[0-9A-Fa-f]{20}$", Rnd.NextId(RndIdType.Hexadecimal, 20, guid));
            Assert.NotEqual(Rnd.NextBytes(32), Rnd.NextBytes(32));
            var n = Rnd.Next(5, 9, guid);
            Assert.InRange(n, 5, 9);
        }
    }

    public class DataStoreTests
    {
        [Fact]
        public void XmlRoundTripKeepsNestedStoresAndEncryptedValues()
        {
            var store = new DataStore();
            store.SetValue("Nome", "Mario");
            store.SetValue("Eta", 42);
            store.SetValue("Password", "segreta", DataEncrypt.Default);
            store.Store("Figlio").SetValue("Colore", "blu");

            var serializer = new XmlSerializer(typeof(DataStore));
            var text = new StringWriter();
            serializer.Serialize(text, store);
            Assert.DoesNotContain("segreta", text.ToString());

            var copy = (DataStore)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("Mario", copy.GetValue<string>("nome", null));
            Assert.Equal(42, copy.GetValue("Eta", 0));
            Assert.Equal("segreta", (string)copy.GetValue("Password").Decrypt());
            Assert.Equal("blu", copy.Store("Figlio").GetValue<string>("Colore", null));
        }

        [Fact]
        public void InvalidStoreDropsWrites()
        {
            DataStore.Invalid.SetValue("x", 1);
            Assert.True(DataStore.Invalid.GetValue("x").IsNull);
            Assert.Equal(0, DataStore.Invalid.Count);
        }
    }

    public class ThemeTests
    {
        [Fact]
        public void SavedThemesLoadBackAndApplyToTemplates()
        {
            Fault.DefaultActions = FaultActions.None;
            using (var root = new TempFolder())
            {
                ThemeManager.Bases.Clear();
                ThemeManager.Interfaces.Clear();
                ThemeManager.Selections.Clear();
                ThemeManager.Bases.Add(new ThemeBase { Name = "Verde", Header = Color.FromArgb(0x11, 0x22, 0x33) }.Allow("Chiara", "Normale"));
                ThemeManager.Interfaces.Add(new ThemeInterface { Name = "Chiara" });
                ThemeManager.Selections.Add(new ThemeSelection { Name = "Normale" });
                Assert.True(ThemeManager.Save(new PathItem(Path.Combine(root.Path, "themes"))));

                ThemeManager.Bases.Clear();
                Assert.True(ThemeManager.Load(new PathItem(Path.Combine(root.Path, "themes"))));
                Assert.Equal(Color.FromArgb(0x11, 0x22, 0x33).ToArgb(), ThemeManager.Bases["Verde"].Header.ToArgb());

                var templates = Path.Combine(root.Path, "templates");
                Directory.CreateDirectory(templates);
                File.WriteAllText(Path.Combine(templates, "site.css"), "h1 { color: /*theme.base.header*/#000000/**/; }");
                var output = Path.Combine(root.Path, "out");
                Assert.True(ThemeManager.ApplyToTemplates(new PathItem(templates), new PathItem(output)));

                var theme = Assert.Single(ThemeManager.Enumerator);
                var css = File.ReadAllText(Path.Combine(output, theme.Name, "site.css"));
                Assert.Contains("#112233", css, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public class JobTests
    {
        [Fact]
        public void JobReportsProgressAndStopsWhenCanceled()
        {
            Fault.DefaultActions = FaultActions.None;
            var started = new ManualResetEventSlim();
            var percents = new List<int>();
            using (var job = new Job("prova"))
            {
                job.Updated += (s, e) => { lock (percents) percents.Add(e.State.Percent); };
                Assert.True(job.Start(() =>
                {
                    using (var tc = new TaskControl("conteggio"))
                    {
                        tc.Begin(100);
                        for (int i = 1; i <= 100; i++)
                        {
                            tc.Update(i);
                            if (i == 50) started.Set();
                            tc.Sleep(TimeSpan.FromMilliseconds(20));
                            tc.CanceledException();
                        }
                    }
                }));
                Assert.True(started.Wait(TimeSpan.FromSeconds(10)));
                job.Cancel();
                Assert.True(job.WaitFor(TimeSpan.FromSeconds(10)));
                Assert.True(job.Canceled);
                Assert.False(job.Success);
            }
        }
    }

    public class CoreRulesTests
    {
        [Fact]
        public void Asn1BooleanAndObjectIdentifierRoundTrip()
        {
            Assert.True(Asn1.CreateBoolean(true).Boolean);
            Assert.False(Asn1.CreateBoolean(false).Boolean);
            Assert.Equal("1.2.840.113549", Asn1.CreateObjectIdentifier("1.2.840.113549").ObjectIdentifier);
            Assert.Equal("2.100.3", Asn1.CreateObjectIdentifier("2.100.3").ObjectIdentifier);
        }

        [Fact]
        public void MatchPatternHonoursIgnoreCase()
        {
            Assert.True("Documento.PDF".MatchPattern("*.pdf", true));
            Assert.False("Documento.PDF".MatchPattern("*.pdf", false));
            Assert.True("a1".MatchPattern("a?"));
        }

        [Fact]
        public void TaxCodeMustBeTheWholeText()
        {
            Assert.True("RSSMRA85T10A562S".IsValidCodFisc());
            Assert.False("XRSSMRA85T10A562S".IsValidCodFisc());
            Assert.False("RSSMRA85T10A562SX".IsValidCodFisc());
        }

        [Fact]
        public void ReadValueLineLeavesTheNextLinesInTheStream()
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes("uno\r\ndue\ntre")))
            {
                Assert.Equal("uno", (string)stream.ReadValueLine());
                Assert.Equal("due", (string)stream.ReadValueLine());
                Assert.Equal("tre", (string)stream.ReadValue());
            }
        }

        [Fact]
        public void IdentifiersAndIndexes()
        {
            Assert.False(((int[])null).IsValidIndex(0));
            Assert.True(new[] { 1 }.IsValidIndex(0));
            Assert.Equal("Ciao_mondo", "Ciao mondo".ToIdentifier());
        }
    }
}
