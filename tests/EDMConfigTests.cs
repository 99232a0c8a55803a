using System;
using System.IO;
using System.Linq;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Security;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// Points EDMCore's per-user settings file at a temporary file for the tests that read or write
    /// it, and skips the import of the old registry settings.
    /// </summary>
    public sealed class EDMSettingsFixture : IDisposable
    {
        private readonly TempFolder m_folder = new TempFolder();

        public EDMSettingsFixture()
        {
            EDMCore.IsClient = false;
            EDMCore.SettingsFile = m_folder.Path.Append("Quamezo.config");
        }

        public PathItem SettingsFile => EDMCore.SettingsFile;

        public void Dispose() => m_folder.Dispose();
    }

    [CollectionDefinition("EDMSettings")]
    public class EDMSettingsCollection : ICollectionFixture<EDMSettingsFixture> { }

    /// <summary>EDMConfig: the configuration kept in the shared folder.</summary>
    [Collection("EDMSettings")]
    public class EDMConfigTests
    {
        internal static EDMConfig Open(PathItem sharedPath)
        {
            var config = new EDMConfig();
            Assert.True(config.Init(sharedPath, EDMConfigMode.SkipDb));
            return config;
        }

        [Fact]
        public void InitSkipDb_SaveThenNewInstance_ReadsTheSameSettings()
        {
            using (var tmp = new TempFolder())
            {
                string seriale;
                using (var config = Open(tmp.Path))
                {
                    Assert.False(config.Exists);
                    config.Descrizione = "Archivio prova";
                    config.Engine = DatabaseEngine.Sql;
                    config.Sql.Server = "srv:1433";
                    config.Sql.Name = "QUAMEZO";
                    config.Sql.IntegratedSecurity = false;
                    config.Sql.User = "sa";
                    config.Sql.Password = "segreta";
                    config.RemoteId = "server1";
                    config.ExternalSqlUrl = "https://sql.example";
                    config.DefaultDocPath = tmp.Path.Append("Documenti");
                    Assert.True(config.Save());
                    seriale = config.DbSeriale;
                }

                Assert.False(string.IsNullOrEmpty(seriale));
                Assert.DoesNotContain("segreta", File.ReadAllText(tmp.Path.Append(EDMConfig.FileName)));
                using (var config = Open(tmp.Path))
                {
                    Assert.Equal(seriale, config.DbSeriale);
                    Assert.Equal("Archivio prova", config.Descrizione);
                    Assert.Equal(DatabaseEngine.Sql, config.Engine);
                    Assert.Equal("srv:1433", config.Sql.Server);
                    Assert.Equal("QUAMEZO", config.Sql.Name);
                    Assert.False(config.Sql.IntegratedSecurity);
                    Assert.Equal("sa", config.Sql.User);
                    Assert.Equal("segreta", config.Sql.Password);
                    Assert.Equal("server1", config.RemoteId);
                    Assert.False(config.IsRemote);
                    Assert.Equal("https://sql.example", config.ExternalSqlUrl);
                    Assert.Equal(tmp.Path.Append("Documenti"), config.DefaultDocPath);
                    Assert.False(config.DefaultMasterPath.IsSet);
                }
            }
        }

        [Fact]
        public void FileExists_TellsAConfiguredFolderFromAnEmptyOne()
        {
            using (var empty = new TempFolder())
            using (var configured = new TempFolder())
            {
                using (var config = Open(configured.Path))
                    Assert.True(config.Save());

                Assert.True(EDMConfig.FileExists(configured.Path));
                Assert.False(EDMConfig.FileExists(empty.Path));
                Assert.False(EDMConfig.FileExists(PathItem.Empty));
            }
        }

        [Fact]
        public void Init_DefaultModeNeedsAConfigurationAndItsDatabase()
        {
            using (var tmp = new TempFolder())
            using (Fault.ActionNone())
            using (var config = new EDMConfig())
            {
                // No configuration file in the folder.
                Assert.False(config.Init(tmp.Path));
                Assert.False(config.SharedPath.IsSet);

                // A configuration whose database is not set does not exist.
                using (var saved = Open(tmp.Path))
                    Assert.True(saved.Save());
                Assert.False(config.Init(tmp.Path));
                Assert.False(config.Exists);
                Assert.False(config.Login("ADMIN", "ADMIN"));
                Assert.False(config.IsLogin);
            }
        }

        [Fact]
        public void Jet_SavedEngineReloads_AndItsFileLivesInTheSharedFolder()
        {
            using (var tmp = new TempFolder())
            {
                using (var config = Open(tmp.Path))
                {
                    config.Engine = DatabaseEngine.Jet;
                    Assert.True(config.Save());
                }
                using (var config = Open(tmp.Path))
                {
                    Assert.Equal(DatabaseEngine.Jet, config.Engine);
                    var jet = Assert.IsType<DatabaseJet>(config.InternalGetDatabase());
                    Assert.Equal(tmp.Path.Append(EDMConfig.JetFileName), jet.Path);
                }
            }
        }

        [Fact]
        public void DefaultPath_IsTheNamedFolderOfTheSharedPath_AndNeedsAnInitializedConfig()
        {
            using (var tmp = new TempFolder())
            {
                using (var config = Open(tmp.Path))
                {
                    Assert.Equal(tmp.Path.Append("Profili"), config.DefaultPath(EDMDefaultPath.Profili));
                    Assert.Equal(tmp.Path.Append("Run"), config.DefaultPath(EDMDefaultPath.Run));
                }
                using (var config = new EDMConfig())
                    Assert.Throws<InvalidOperationException>(() => config.DefaultPath(EDMDefaultPath.Profili));
            }
        }

        [Fact]
        public void Clear_RaisesClearingAndForgetsTheConfiguration()
        {
            using (var tmp = new TempFolder())
            using (var config = Open(tmp.Path))
            {
                config.Descrizione = "x";
                var raised = 0;
                config.Clearing += (_sender, _e) => raised++;
                config.Clear();
                Assert.Equal(1, raised);
                Assert.False(config.SharedPath.IsSet);
                Assert.Equal("", config.Descrizione);
                Assert.Equal("", config.DbSeriale);
            }
        }
    }

    /// <summary>EDMServer, EDMRecent and EDMSettings: entries kept in the per-user settings file.</summary>
    [Collection("EDMSettings")]
    public class EDMSettingsTests
    {
        [Fact]
        public void EDMServer_AddUpdateFindRemove()
        {
            var server = new EDMServer { Name = "Sede", Url = "https://edm.example/service" };
            Assert.Equal(20, server.Id.Length);
            Assert.True(server.Update());
            try
            {
                Assert.Contains(EDMServer.GetServers(), _s => _s.Id == server.Id && _s.Url == "https://edm.example/service");
                Assert.Equal(server.Id, EDMServer.FindServer("https://EDM.example/service/")?.Id);
                Assert.Null(EDMServer.FindServer("https://other.example"));

                server.Name = "Sede centrale";
                Assert.True(server.Update());
                Assert.Equal("Sede centrale", EDMServer.GetServer(server.Id).Name);
                Assert.Equal("Sede centrale", EDMServer.GetName(server.Id));
                server.Name = " ";
                Assert.True(server.Update());
                Assert.Equal("https://edm.example/service", EDMServer.GetName(server.Id)); // no name: the url
            }
            finally
            {
                Assert.True(EDMServer.Remove(server.Id));
            }
            Assert.Null(EDMServer.GetServer(server.Id));
            Assert.Equal("missing", EDMServer.GetName("missing"));
        }

        [Fact]
        public void EDMRecent_AddUpdateFindRemove()
        {
            using (var tmp = new TempFolder())
            {
                var recent = new EDMRecent { SharedPath = tmp.Path, DbSeriale = "ABC123" };
                recent.Descrizione = "  ";
                Assert.Equal("ABC123", recent.Descrizione); // a blank description falls back to the serial
                Assert.True(recent.Update());

                Assert.Equal("ABC123", EDMRecent.GetRecent(tmp.Path)?.DbSeriale);
                Assert.Equal(tmp.Path, EDMRecent.GetRecentBySeriale("abc123")?.SharedPath);
                Assert.Contains(EDMRecent.GetRecents(), _r => _r.SharedPath.Equals(tmp.Path));

                recent.Descrizione = "Archivio";
                recent.RemoteId = "server1";
                Assert.True(recent.Update());
                var read = EDMRecent.GetRecent(tmp.Path);
                Assert.Equal("Archivio", read.Descrizione);
                Assert.Equal("server1", read.RemoteId);

                Assert.True(read.Remove());
                Assert.Null(EDMRecent.GetRecent(tmp.Path));
                Assert.Null(EDMRecent.GetRecentBySeriale("ABC123"));
            }
        }

        [Fact]
        public void EDMSettings_KeepsValuesThroughEDMCoreSettings()
        {
            using (var settings = EDMCore.Settings)
            {
                settings.General.LastTsid = "utente@example.it";
                settings.General.AutoLogin.Name = "ADMIN";
            }
            EDMCore.LastSharedPath = @"\\server\quamezo";

            using (var settings = EDMCore.Settings)
            {
                Assert.Equal("utente@example.it", settings.General.LastTsid);
                Assert.True(settings.General.HasAutoLogin);
                Assert.Equal("ADMIN", settings.General.AutoLogin.Name);
                settings.General.ClearAutoLogin();
            }
            Assert.Equal(@"\\server\quamezo", (string)EDMCore.LastSharedPath);
            using (var settings = EDMCore.Settings)
                Assert.False(settings.General.HasAutoLogin);
            // The auto-login name is stored encrypted.
            Assert.DoesNotContain(">ADMIN<", File.ReadAllText(EDMCore.SettingsFile));
        }
    }

    /// <summary>QuamezoLicense: without a licence no module is licensed.</summary>
    public class QuamezoLicenseTests
    {
        [Fact]
        public void WithoutALicence_EveryModuleIsUnlicensed()
        {
            using (var tmp = new TempFolder())
            using (Fault.ActionNone())
            {
                var license = new QuamezoLicense { Path = tmp.Path };
                foreach (EDMModule module in Enum.GetValues(typeof(EDMModule)).Cast<EDMModule>().Where(_m => _m != EDMModule.Default))
                {
                    Assert.False(license.Check(module), module.ToString());
                    Assert.False(license.Check(module, true), module.ToString());
                    Assert.False(license.Use(module), module.ToString());
                }
                foreach (EdmLicenseFlags flag in Enum.GetValues(typeof(EdmLicenseFlags)))
                    Assert.False(license.HasFlag(flag), flag.ToString());
                Assert.Equal(0, license.Current.Count);
            }
        }
    }
}
