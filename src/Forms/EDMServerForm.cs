using System;
using System.Windows.Forms;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Elenco dei server remoti memorizzati nelle impostazioni (<see cref="EDMServer"/>): si
    /// aggiungono, modificano, eliminano e se ne verifica la connessione.
    /// </summary>
    internal partial class EDMServerForm : Form
    {
        private readonly ControlFlag m_updating = new ControlFlag();

        public EDMServerForm()
        {
            InitializeComponent();
        }

        private EDMServer SelectedServer => (EDMServer)lstServers.GetSelectedItem()?.Tag;

        private void CheckControls()
        {
            var hasUrl = txtUrl.Text.Trim().Length > 0;
            var hasItem = SelectedServer != null;
            btnAdd.Enabled = hasUrl;
            btnCheck.Enabled = hasUrl;
            btnUpdate.Enabled = hasUrl && hasItem;
            btnRemove.Enabled = hasItem;
        }

        private void RefreshServers(string selectedId = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (m_updating.Set(CheckControls))
                {
                    lstServers.BeginUpdate();
                    lstServers.Items.Clear();
                    foreach (var server in EDMServer.GetServers())
                    {
                        var item = new ListViewItem(server.Name) { Tag = server };
                        item.SubItems.Add(server.Url);
                        lstServers.Items.Add(item);
                        item.Selected = server.Id.EqualsNoCase(selectedId);
                    }
                    lstServers.EndUpdate();
                    lstServers.FitColumn(-1);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        /// <summary>
        /// A server with the values in the fields; without an id it gets a new one.
        /// </summary>
        private EDMServer NewServer(string id = null)
        {
            var server = new EDMServer(id) { Name = txtName.Text, Url = txtUrl.Text };
            if (server.Url.Length == 0)
                throw new ArgumentException("Url del server non specificato");
            return server;
        }

        private void Execute(Action action)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                    action();
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        private void SaveServer(string id)
        {
            Execute(() =>
            {
                var server = NewServer(id);
                // Update reports its own failure, which the Throw action turns into the message.
                if (server.Update())
                    RefreshServers(server.Id);
            });
        }

        private void RemoveServer()
        {
            var server = SelectedServer;
            if (server == null)
                return;
            if (Msg.Question("Confermi l'eliminazione del server '" + EDMServer.GetName(server.Id) + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                return;
            Execute(() =>
            {
                EDMServer.Remove(server.Id);
                RefreshServers();
            });
        }

        private void CheckServer()
        {
            Execute(() =>
            {
                if (NewServer().TryConnection())
                    Msg.Info("Connessione al server avvenuta con successo");
            });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RefreshServers();
        }

        private void lstServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_updating)
                return;
            // The fields show the selected server, so it can be changed or copied into a new one.
            var server = SelectedServer;
            if (server != null)
            {
                txtName.Text = server.Name;
                txtUrl.Text = server.Url;
            }
            CheckControls();
        }

        private void txtUrl_TextChanged(object sender, EventArgs e) => CheckControls();

        private void btnAdd_Click(object sender, EventArgs e) => SaveServer(null);

        private void btnUpdate_Click(object sender, EventArgs e) => SaveServer(SelectedServer?.Id);

        private void btnRemove_Click(object sender, EventArgs e) => RemoveServer();

        private void btnCheck_Click(object sender, EventArgs e) => CheckServer();
    }
}
