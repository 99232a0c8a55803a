using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.Forms;
using ValroVex.Interop;
using ValroVex.Security;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// EDMCom as the COM host calls it: through _IEDMCom, after Init with the host's code. ComCore's
    /// state is shared, so these tests run in one collection with the other settings tests.
    /// </summary>
    [Collection("EDMSettings")]
    public class InteropTests
    {
        private static readonly string HostCode = Encryptor.DefaultPassword.Scramble();

        private static _IEDMCom Host()
        {
            _IEDMCom com = new EDMCom();
            Assert.True(com.Init(HostCode));
            return com;
        }

        [Fact]
        public void Init_WrongCodeIsRefused_HostCodeIsAccepted()
        {
            _IEDMCom com = new EDMCom();
            Assert.False(com.Init("codice sbagliato"));
            Assert.False(com.IsInit);
            Assert.True(com.Core.HasException);
            Assert.Equal("Inizializzazione fallita", com.Core.ExceptionMessage);

            Assert.True(com.Init(HostCode));
            Assert.True(com.IsInit);
            Assert.False(com.Core.HasException);
        }

        [Fact]
        public void Settings_RootKeysSectionsAndLastSharedPath()
        {
            var com = Host();
            Assert.True(com.SetSetting("", "Chiave", "alla radice"));
            Assert.True(com.SetSetting(@"Prove\Interop", "Colore", "blu"));
            Assert.True(com.SetSetting(null, "Segreto", "abc", DataEncrypt.Default));

            Assert.Equal("alla radice", com.GetSetting(null, "Chiave"));
            Assert.Equal("blu", com.GetSetting(@"Prove\Interop", "Colore"));
            Assert.Equal("abc", com.GetSetting("", "Segreto"));
            Assert.Equal("predefinito", com.GetSetting(@"Prove\Interop", "Manca", "predefinito"));

            com.LastSharedPath = "/srv/quamezo";
            Assert.Equal("/srv/quamezo", com.LastSharedPath);
        }

        [Fact]
        public void Config_OnSharedFolder_OpensWithoutDb_AndIsDisposed()
        {
            using (var tmp = new TempFolder())
            {
                // The shared configuration, as the create dialog saves it; its SQL Server can't be reached.
                using (var config = EDMConfigTests.Open(tmp.Path))
                {
                    config.Descrizione = "Archivio prova";
                    config.Sql.Server = "localhost,1";
                    config.Sql.Name = "QUAMEZO";
                    Assert.True(config.Save());
                }

                var com = Host();
                Assert.False(com.InitConfig(tmp.Path));
                Assert.Equal("Database di sistema 'Archivio prova' non accessibile", com.Core.ExceptionMessage);
                Assert.Null(com.Config);

                Assert.True(com.InitConfig(tmp.Path, EDMConfigMode.SkipDb));
                Assert.Equal((string)tmp.Path, com.Config.SharedPath);
                Assert.Equal("Archivio prova", com.Config.Descrizione);
                Assert.Equal(DatabaseEngine.Sql, com.Config.Engine);
                Assert.Equal(20, com.Config.DbSeriale.Length);
                Assert.False(com.ConfigExists);
                Assert.False(com.CheckLicense());
                Assert.False(com.Config.CheckLicense());

                com.DisposeConfig();
                Assert.Null(com.Config);
                Assert.False(com.ConfigExists);
            }
        }

        [Fact]
        public void Core_GuidHelpersRndAndPathCopy()
        {
            var core = Host().Core;
            var guid = new Guid("8f3a1c2e-0b4d-4e6f-9a1b-2c3d4e5f6a7b");
            Assert.True(core.IsGuid(core.NewGuid()));
            Assert.False(core.IsGuid(guid.ToString()));
            Assert.Equal(guid, core.ParseGuid(guid.ToString()));
            Assert.Equal(Guid.Empty, core.ParseGuid("non una guid"));
            Assert.Equal("{8f3a1c2e-0b4d-4e6f-9a1b-2c3d4e5f6a7b}", core.FormatGuid(guid));
            Assert.Equal("8f3a1c2e0b4d4e6f9a1b2c3d4e5f6a7b", core.FormatGuid(guid, "N"));

            Assert.InRange(core.Rnd.NextInRange(5, 9, null), 5, 9);
            Assert.Equal(core.Rnd.NextId(12, guid), core.Rnd.NextId(12, guid));
            Assert.True(core.LogEvent("Prova dal test"));

            using (var tmp = new TempFolder())
            {
                var source = tmp.File("nota.txt", "ciao");
                var copy = tmp.Path.Append("copia.txt");
                Assert.True(core.Path.CopyFile(source, copy));
                Assert.Equal("ciao", File.ReadAllText(copy));
                Assert.False(core.Path.CopyFile(source, copy));
                Assert.True(core.HasException);
                Assert.True(core.Path.CopyFile(source, copy, OS.PathOverwrite.Allow));
            }
        }

        [Fact]
        public void Image_GetInfoOfTiff_GivesPageSizesInMillimetres()
        {
            using (var tmp = new TempFolder())
            {
                string path = tmp.Path.Append("scan.tif");
                IMGTests.WriteTiff(path, 150, 300, 600);

                var info = Host().Image.GetInfo(path, true);
                Assert.Equal(1, info.Pages);
                Assert.Equal(50, info.PagesInfos[0].Width);
                Assert.Equal(101, info.PagesInfos[0].Height);
            }
        }

        [Fact]
        public void AnagMgr_GuidLookups_AndExportWithoutConfig()
        {
            var com = Host();
            com.DisposeConfig();
            Assert.Equal("ca09773c-ef50-4a2e-ac14-ced9cf6ae13d", com.AnagMgr.GetGuidFromProc(Procedure.TSMulti));
            Assert.Equal("7cc835a0-cc6e-40e9-a99b-bc1726c88705", com.AnagMgr.GetGuidFromInd(IndirizzoRuolo.Residenza));
            Assert.Equal("77f1f590-9a84-4471-9109-6dfce2855040", com.AnagMgr.GetGuidFromRole(AnagraficaRuolo.Cliente));
            Assert.Equal("b0ad2d48-6868-4d5e-b9d2-fd3b62b446f8", com.AnagMgr.GetGuidFromRFisc(RegimeFiscale.Ordinario));

            using (var tmp = new TempFolder())
            {
                Assert.False(com.AnagMgr.ExportDefaultTable("Anag_07_Nazioni", tmp.Path));
                Assert.Equal("Configurazione applicazione non specificata", com.Core.ExceptionMessage);
            }
        }

        /// <summary>
        /// Each dialog opens under Xvfb and is closed by a WinForms timer, which ticks inside its modal loop.
        /// Only this thread's forms are closed. (The login
        /// dialog is left out: without a database it stops at a message box, which FormsTests answer.)
        /// </summary>
        [Fact]
        public void Forms_OpenAndReturnWhenClosed()
        {
            var com = Host();
            com.DisposeConfig();
            var shown = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (_s, _e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired).ToList())
                    {
                        shown.Add(form.GetType().Name);
                        form.Close();
                    }
                };
                timer.Start();
                Assert.Equal("", com.ShowConnectForm());
                com.ShowRecentsForm(true);
                Assert.Equal("", com.ShowCreateForm());
                com.ShowServerForm();
                com.ShowAboutForm();
                com.ShowLicenseForm();
            }
            Assert.Equal(new[] { "EDMRecentForm", "EDMRecentForm", "EDMConfigForm", "EDMServerForm", "AboutForm", "LicenseForm" }, shown);
        }

        /// <summary>
        /// The example host, built with the tests, run as the README runs it, with its own settings folder.
        /// </summary>
        [Fact]
        public void ExampleHost_CallsMembersAndPrintsResults()
        {
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var exe = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "example", "bin", bin.Parent.Name, bin.Name, "ValroVexAxNet.Example.exe");
            using (var home = new TempFolder())
            {
                Directory.CreateDirectory(home.Path.Append(".config"));
                var start = new ProcessStartInfo("mono", "\"" + exe + "\" \"Init sbagliato\" IsInit \"Init {code}\" " +
                                                        "\"Core.FormatGuid 8f3a1c2e-0b4d-4e6f-9a1b-2c3d4e5f6a7b N\" " +
                                                        "\"SetSetting \\\"\\\" Chiave valore\" \"GetSetting \\\"\\\" Chiave\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                start.EnvironmentVariables["HOME"] = home.Path;
                start.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
                using (var process = Process.Start(start))
                {
                    var output = process.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    Assert.True(process.WaitForExit(60000));
                    Assert.Equal(new[] {
                        "EDMCom.Init = True",
                        "class ValroVex.Interop.EDMCom",
                        "Init sbagliato = False  [HasException=True, ExceptionMessage=Inizializzazione fallita]",
                        "IsInit = False",
                        "Init {code} = True",
                        "Core.FormatGuid 8f3a1c2e-0b4d-4e6f-9a1b-2c3d4e5f6a7b N = 8f3a1c2e0b4d4e6f9a1b2c3d4e5f6a7b",
                        "SetSetting \"\" Chiave valore = True",
                        "GetSetting \"\" Chiave = valore",
                    }, output);
                }
            }
        }
    }
}
