using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValroVex.EDM;
using ValroVex.Forms;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// The EDM dialogs that open without a database, run under Xvfb. FormsTests.Respond acts on the
    /// dialog from inside its modal loop; it takes only forms of its own thread.
    /// </summary>
    [Collection("EDMSettings")]
    public class FormsPart2Tests
    {
        /// <summary>
        /// The text of a Mono message box, which draws it without a label.
        /// </summary>
        private static string BoxText(Form f) =>
            f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) as string;

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        [Fact]
        public void EDMRecentForm_ListsTheRecentsAndReturnsTheOneChosen()
        {
            using (var tmp = new TempFolder())
            {
                var a = tmp.Path.Append("A");
                var b = tmp.Path.Append("B");
                Assert.True(new EDMRecent { SharedPath = a, Descrizione = "Archivio A" }.Update());
                Assert.True(new EDMRecent { SharedPath = b, Descrizione = "Archivio B" }.Update());
                try
                {
                    string[] listed = null;
                    using (var form = new EDMRecentForm())
                    using (FormsTests.Respond(f => f is EDMRecentForm, f =>
                    {
                        var list = Find<ListView>(f, "lstRecents");
                        listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                        list.Items.Cast<ListViewItem>().Single(i => i.Text == "Archivio B").Selected = true;
                        Find<Button>(f, "btnOK").PerformClick();
                    }))
                    {
                        Assert.Equal(DialogResult.OK, form.ShowConnectDialog());
                        Assert.Equal(b, form.Selected.SharedPath);
                    }
                    Assert.Contains("Archivio A", listed);
                    Assert.Contains("Archivio B", listed);
                }
                finally
                {
                    EDMRecent.GetRecent(a)?.Remove();
                    EDMRecent.GetRecent(b)?.Remove();
                }
            }
        }

        [Fact]
        public void EDMServerForm_AddsAndRemovesAServerInTheSettings()
        {
            const string url = "https://edm.example/quamezo";
            bool added = false, removed = false;
            using (var form = new EDMServerForm())
            using (FormsTests.Respond(f => f is EDMServerForm, f =>
            {
                Find<TextBox>(f, "txtName").Text = "Sede";
                Find<TextBox>(f, "txtUrl").Text = url;
                Find<Button>(f, "btnAdd").PerformClick();
                added = EDMServer.GetServers().Any(s => s.Url == url && s.Name == "Sede");

                // The new server is selected in the list; its removal is confirmed.
                using (FormsTests.Respond(FormsTests.IsMessageBox, m => ((Button)m.AcceptButton).PerformClick()))
                    Find<Button>(f, "btnRemove").PerformClick();
                removed = EDMServer.GetServers().All(s => s.Url != url);
                f.Close();
            }))
                form.ShowDialog();

            Assert.True(added);
            Assert.True(removed);
        }

        [Fact]
        public void LoginForm_WithoutConfiguration_ShowsTheErrorAndReturnsCancel()
        {
            var current = EDMConfig.Current;
            EDMConfig.Current = null;
            string text = null;
            try
            {
                using (var form = new LoginForm())
                using (FormsTests.Respond(FormsTests.IsMessageBox, m => { text = BoxText(m); ((Button)m.AcceptButton).PerformClick(); }))
                    Assert.Equal(DialogResult.Cancel, form.ShowProperDialog(LoginFormType.Login));
            }
            finally
            {
                EDMConfig.Current = current;
            }
            Assert.Contains("Configurazione applicazione non specificata", text);
        }

        [Fact]
        public void DatabaseSqlControl_ShowsAndEditsTheValuesOfEDMConfigSql()
        {
            using (var config = new EDMConfig())
            using (var control = new DatabaseSqlControl())
            {
                var sql = config.Sql;
                sql.Server = @"srv\SQL";
                sql.IntegratedSecurity = false;
                sql.User = "sa";
                sql.Password = "segreta";
                sql.Name = "QUAMEZO";
                control.Database = sql;

                Assert.Equal(@"srv\SQL", Find<ComboBox>(control, "cmbServer").Text);
                Assert.True(Find<RadioButton>(control, "radSql").Checked);
                Assert.Equal("sa", Find<TextBox>(control, "txtUser").Text);
                Assert.Equal("segreta", Find<TextBox>(control, "txtPassword").Text);
                Assert.Equal("QUAMEZO", Find<TextBox>(control, "txtName").Text);
                Assert.True(Find<TextBox>(control, "txtUser").Enabled);

                // Edits go straight into the configuration's settings.
                Find<TextBox>(control, "txtName").Text = "ARCHIVIO";
                Find<RadioButton>(control, "radWindows").Checked = true;
                Assert.Equal("ARCHIVIO", sql.Name);
                Assert.True(sql.IntegratedSecurity);
                Assert.False(Find<TextBox>(control, "txtUser").Enabled);

                control.LockName = true;
                Assert.False(Find<TextBox>(control, "txtName").Enabled);
            }
        }
    }
}
