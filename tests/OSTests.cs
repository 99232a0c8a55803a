using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ValroVex.OS;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>A fresh folder under the temp folder, deleted with its content at the end.</summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            Path = PathItem.Temp.Append("vvtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public PathItem Path { get; }

        public PathItem File(string name, string content = null)
        {
            var path = Path.Append(name);
            if (content != null)
            {
                Directory.CreateDirectory(path.Parent());
                System.IO.File.WriteAllText(path, content);
            }
            return path;
        }

        public void Dispose()
        {
            using (Fault.ActionNone())
                Path.DeleteTree(true);
        }
    }

    public class ConfigStoreTests
    {
        [Fact]
        public void ConfigIni_SavesPlainAndEncryptedValues_NewInstanceReadsThem()
        {
            using (var tmp = new TempFolder())
            {
                var file = tmp.File("test.ini");
                var ini = new ConfigIni(file);
                Assert.True(ini.Section("Main").SetValue("Plain", "perché così"));
                Assert.True(ini.Section("Main").SetValue("Secret", "password", DataEncrypt.Default));
                Assert.True(ini.Save());

                Assert.DoesNotContain("password", System.IO.File.ReadAllText(file));
                var read = new ConfigIni(file);
                Assert.True(read.Load());
                Assert.Equal("perché così", (string)read.Section("Main").GetValue("Plain"));
                Assert.Equal("password", (string)read.Section("Main").GetValue("Secret"));
            }
        }

        [Fact]
        public void ConfigIni_MissingFile_LoadsEmpty()
        {
            using (var tmp = new TempFolder())
            {
                var ini = new ConfigIni(tmp.File("missing.ini"));
                Assert.True(ini.Load());
                Assert.Empty(ini.GetSectionNames());
            }
        }

        [Fact]
        public void ConfigXml_SavesPlainAndEncryptedValues_NewInstanceReadsThem()
        {
            using (var tmp = new TempFolder())
            {
                var file = tmp.File("sub/test.config");
                var xml = new ConfigXml(file);
                Assert.True(xml.Section("Main").SetValue("Plain", "valore"));
                Assert.True(xml.Section("Main").SetValue("Secret", "password", DataEncrypt.Default));
                Assert.True(xml.Save());

                Assert.DoesNotContain("password", System.IO.File.ReadAllText(file));
                var read = new ConfigXml(file);
                Assert.Equal("valore", (string)read.Section("Main").GetValue("Plain"));
                Assert.True(read.Load());
                Assert.Equal("password", (string)read.Section("Main").GetValue("Secret"));
            }
        }

        [Fact]
        public void ConfigRegistry_SetsPlainAndEncryptedValues_NewInstanceReadsThem()
        {
            string path = ConfigRegistry.DefaultPath("ConfigRegistryTest", "VVTest");
            var reg = new ConfigRegistry(path);
            try
            {
                Assert.True(reg.Section("Main").SetValue("Plain", "valore"));
                Assert.True(reg.Section("Main").SetValue("Count", 7u));
                Assert.True(reg.Section("Main").SetValue("Big", 3000000000u));
                Assert.True(reg.Section("Main").SetValue("Secret", "password", DataEncrypt.Default));
                Assert.True(reg.Save());

                var read = new ConfigRegistry(path);
                Assert.True(read.Load());
                Assert.Equal("valore", (string)read.Section("Main").GetValue("Plain"));
                Assert.Equal(7, (int)read.Section("Main").GetValue("Count"));
                Assert.Equal(3000000000u, unchecked((uint)(int)read.Section("Main").GetValue("Big")));
                Assert.Equal("password", (string)read.Section("Main").GetValue("Secret"));
                Assert.True(read.SectionExists("Main"));
            }
            finally
            {
                reg.RemoveSection("Main");
            }
        }
    }

    public class PathManagerTests
    {
        [Fact]
        public void FileOperations_InTempFolder()
        {
            using (var tmp = new TempFolder())
            {
                var a = tmp.File("a.txt", "hello");
                var b = tmp.File("b.txt");
                Assert.True(a.CopyFileTo(b));
                Assert.Equal("hello", System.IO.File.ReadAllText(b));

                var c = tmp.Path.Append("sub").Append("c.txt");
                Assert.True(b.MoveFileTo(c));
                Assert.False(b.FileExists());
                Assert.True(c.FileExists());

                Assert.True(c.RenameFileTo("d.txt"));
                var d = c.NewName("d.txt");
                Assert.True(d.FileExists());

                Assert.Equal("5d41402abc4b2a76b9719d911017c592", a.GetFileHash(HashAlgorithmType.MD5).Format());
                Assert.Equal(2, tmp.Path.Search("*.txt", PathKinds.Files, true).Count);
                Assert.Single(tmp.Path.Search(PathKinds.Directories));

                Assert.True(a.BackupFile());
                Assert.True(a.AppendExtension("bak").FileExists());

                Assert.True(d.DeleteFile());
                Assert.False(d.FileExists());
                Assert.True(tmp.Path.Append("sub").DeleteDirectory());
                Assert.False(tmp.Path.Append("sub").DirectoryExists());
            }
        }

        [Fact]
        public void CopyFile_OverwriteRules()
        {
            using (var tmp = new TempFolder())
            using (Fault.ActionNone())
            {
                var a = tmp.File("a.txt", "new");
                var b = tmp.File("b.txt", "old");
                Assert.False(a.CopyFileTo(b, PathOverwrite.None));
                Assert.Equal("old", System.IO.File.ReadAllText(b));
                Assert.Throws<IOException>(() => PathManager.InitDestinationFile(b, PathOverwrite.None));

                Assert.True(a.CopyFileTo(b, PathOverwrite.Allow));
                Assert.Equal("new", System.IO.File.ReadAllText(b));

                Assert.False(tmp.File("missing.txt").CopyFileTo(tmp.File("c.txt")));
            }
        }

        [Fact]
        public void Search_PatternsAndMissingFolder()
        {
            using (var tmp = new TempFolder())
            {
                tmp.File("a.txt", "1");
                tmp.File("b.log", "22");
                tmp.File("c.bin", "333");
                var infos = tmp.Path.SearchInfo("*.txt;*.log;a*", PathKinds.Files);
                Assert.Equal(new[] { "a.txt", "b.log" }, infos.Select(_i => _i.Path.Name()).OrderBy(_n => _n));
                Assert.Equal(PathItemKind.File, infos[0].Kind);
                Assert.Equal(3, tmp.Path.Search(PathKinds.Both).Count);
                Assert.Empty(tmp.Path.Append("none").Search(PathKinds.Both));
                Assert.Equal(PathItemKind.Unknown, tmp.Path.Append("none").GetInfo().Kind);
            }
        }

        [Fact]
        public void LockByFile_ContentSeenUntilDisposed()
        {
            using (var tmp = new TempFolder())
            {
                var file = tmp.File("locks/db.lock");
                using (var lockByFile = file.EnableLockByFile("user@host"))
                {
                    Assert.NotNull(lockByFile);
                    Assert.Equal("user@host", file.GetLockByFileContent());
                }
                Assert.False(file.FileExists());
                Assert.Equal("", file.GetLockByFileContent());

                var held = file.EnableLockByFile("again");
                PathManager.DisableClientLockByFiles();
                Assert.False(file.FileExists());
                held.Dispose();
            }
        }
    }

    public class ExecuteTests
    {
        [Fact]
        public void Start_CapturesOutput()
        {
            var execute = new Execute { CaptureOutput = ExecuteCapture.ByProperties };
            Assert.False(execute.UseShell);
            Assert.Equal(0, execute.Start("/bin/echo", "hello", "world"));
            Assert.Equal("hello world", execute.Output);
        }

        [Fact]
        public void Environment_TurnsShellOff_AndReachesTheProcess()
        {
            var execute = new Execute { Environment = new DataStore() };
            Assert.False(execute.UseShell);
            execute.Environment.SetValue("VV_TEST", "42");
            execute.CaptureOutput = ExecuteCapture.Both;
            Assert.Equal(0, execute.Start("/bin/sh", "-c", "'echo $VV_TEST'"));
            Assert.Equal("42", execute.Output);
        }
    }

    public class PathItemTests
    {
        [Fact]
        public void KnownFolders_ResolveToExistingFolders()
        {
            Assert.True(PathItem.SharedData.DirectoryExists());
            Assert.True(PathItem.UserData.DirectoryExists());
            Assert.EndsWith(PathItem.DirectorySeparator.ToString(), (string)PathItem.UserData);
            Assert.True(PathItem.AssemblyUserData("App", "Co").ToString().EndsWith(Path.Combine("Co", "App")));
        }

        [Fact]
        public void Parse_LocalUncAndRemoteForms()
        {
            var remote = new PathItem(" remote:srv1;c:\\a\\b.txt ");
            Assert.True(remote.IsRemote);
            Assert.Equal("srv1", remote.RemoteId);
            Assert.Equal("c:\\a\\b.txt", (string)remote.ToLocal());
            Assert.Equal("remote:srv2;c:\\x", (string)new PathItem("c:\\x").ToRemote("srv2"));
            Assert.Equal("c:\\x", (string)new PathItem("c:\\x").ToRemote(null));
            var twice = new PathItem("c:\\x");
            twice.ToRemote("srv1");
            Assert.Equal("remote:srv2;c:\\x", (string)twice.ToRemote("srv2"));

            var unc = new PathItem(@"\\server\share\dir");
            Assert.True(unc.IsUNC);
            Assert.False(unc.IsRemote);
            Assert.Equal((string)unc, (string)unc.ToUNC());

            var local = new PathItem(Path.Combine("base", "file.txt"));
            Assert.False(local.IsRemote || local.IsUNC);
            Assert.Equal("", local.RemoteId);
            Assert.False(new PathItem("  ").IsSet);
        }

        [Fact]
        public void Compare_IgnoresCaseAndFinalSeparator()
        {
            var sep = PathItem.DirectorySeparator;
            var a = new PathItem($"{sep}data{sep}Dir");
            Assert.True(a == new PathItem($"{sep}DATA{sep}dir{sep}"));
            Assert.True(a.IsParentOf(a.Append("x")));
            Assert.False(a.IsParentOf(new PathItem($"{sep}data{sep}Dirx")));
            Assert.True(a < a.Append("x"));
        }

        [Fact]
        public void Names_AndExtensions()
        {
            var path = new PathItem(Path.Combine("dir", "Hello.1.2.cs"));
            Assert.Equal("cs", path.Extension());
            Assert.Equal("2.cs", path.Extensions(2));
            Assert.Equal("1.2.cs", path.Extensions());
            // More extensions asked than there are dots, on a name that starts with one.
            Assert.Equal("gitignore", new PathItem(Path.Combine("dir", ".gitignore")).Extensions(3));
            Assert.Equal("Hello.1", path.Name(1));
            Assert.Equal("Hello.1.2", path.Name(false));
            Assert.Equal("Hello.1.2.txt", path.NewExtension("txt").Name());
            Assert.Equal("Hello.1.2.cs.bak", path.AppendExtension("bak").Name());
            Assert.Equal("Hello.1", path.RemoveExtension(1).Name());

            // The PathManager spelling used on a path.
            Assert.Equal(path.Append("x"), path.AppendTo("x"));
            Assert.Equal("Hello.1.2", path.NameOf(false));
            Assert.Equal(Path.Combine("dir", "Hello.1.2.log"), path.NewExtensionFor("log"));
            Assert.Equal("remote:s;" + Path.Combine("a", "b"), (string)new PathItem("remote:s;a").Append("b"));
        }
    }

    public class FileTypeCollectionTests
    {
        [Fact]
        public void DialogFilter_ForAKind()
        {
            var types = new FileTypeCollection(FileTypeKinds.TimeStamp);
            Assert.Equal("Time Stamp Data (*.tsd)|*.tsd|Time Stamp Response (*.tsr)|*.tsr|Time Stamp Token (*.tst)|*.tst|Tutti i file (*.*)|*.*", types.GetBoxFilters());
            Assert.Equal(FileTypeKinds.Graphic, FileTypeCollection.DefaultType("JPEG").Kinds);
            Assert.Equal("*.jpg;*.jpeg", FileTypeCollection.DefaultType("jpg").Patterns);
        }
    }

    public class ShellItemTests
    {
        [Fact]
        public void Desktop_HoldsComputer_WhichHoldsTheRootOfAPath()
        {
            var desktop = new ShellItem(ShellItems.Desktop, ShellItemUser.Current);
            Assert.True(desktop.EnumObjects(ShellItemEnums.Folders));
            var children = new System.Collections.Generic.List<ShellItem>();
            for (var child = desktop.EnumNext(); child != null; child = desktop.EnumNext())
                children.Add(child);
            desktop.EnumRelease();
            Assert.Contains((ShellItem)ShellItems.ComputerFolder, children);

            ShellItem temp = PathItem.Temp;
            Assert.True(temp.IsContainedIn(desktop));
            var computer = temp.GetFirstParent(desktop);
            Assert.Equal((ShellItem)ShellItems.ComputerFolder, computer);
            Assert.Equal(Path.GetPathRoot(PathItem.Temp), (string)(PathItem)temp.GetFirstParent(computer));
        }

        [Fact]
        public void Folder_ListsSubfolders_SkipsHidden()
        {
            using (var tmp = new TempFolder())
            {
                Directory.CreateDirectory(tmp.Path.Append("one"));
                var hidden = Directory.CreateDirectory(tmp.Path.Append(".two"));
                hidden.Attributes |= FileAttributes.Hidden;
                tmp.File("file.txt", "x");
                ShellItem folder = tmp.Path;
                Assert.True(folder.HasContent());
                Assert.True(folder.EnumObjects(ShellItemEnums.Folders));
                Assert.Equal(tmp.Path.Append("one"), (PathItem)folder.EnumNext());
                Assert.Null(folder.EnumNext());
                Assert.Equal(tmp.Path.Append("one"), (PathItem)((ShellItem)tmp.Path.Append("one").Append("x")).GetFirstParent(folder));
                Assert.Equal("one", ((ShellItem)tmp.Path.Append("one")).GetInfo().DisplayName);
            }
        }
    }

    public class IconSetTests
    {
        [Fact]
        public void Icon_RoundTripsThroughIcoStream()
        {
            using (var icon = new Icon(SystemIcons.Application, 32, 32))
            {
                var set = IconSet.FromIcon(icon);
                Assert.NotNull(set);
                Assert.True(set.Count > 0);
                using (var stream = new MemoryStream())
                {
                    Assert.True(set.Save(stream));
                    stream.Position = 0;
                    var copy = IconSet.FromIcon(stream);
                    Assert.Equal(set.Count, copy.Count);
                    Assert.Equal(set[0].Width, copy[0].Width);
                    Assert.NotNull(copy.CreateIcon());
                }
            }
        }
    }
}
