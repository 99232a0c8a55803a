using System;
using System.Windows.Forms;
using ValroVex.EDM;
using ValroVex.OS;

namespace ValroVex.Forms
{
    /// <summary>
    /// Elenco dei database di sistema usati di recente, locali e remoti: se ne sceglie uno per la
    /// connessione (<see cref="ShowConnectDialog"/>), e quelli locali si aggiungono, modificano,
    /// eliminano o, con <see cref="AllowCreate"/>, si creano.
    /// </summary>
    internal partial class EDMRecentForm : Form
    {
        private readonly PathItem m_sharedPath;
        private readonly string m_remoteId;
        private bool m_connect;

        /// <summary>
        /// With a remote id the list is the one kept by that server, and it can only be chosen
        /// from; sharedPath is the entry selected at start.
        /// </summary>
        public EDMRecentForm(PathItem sharedPath = default(PathItem), string remoteId = null)
        {
            m_sharedPath = sharedPath;
            m_remoteId = remoteId.ValidTrimmedString(null);
            InitializeComponent();
        }

        public bool AllowCreate { get; set; }

        /// <summary>
        /// The entry chosen when the dialog closed with OK.
        /// </summary>
        public EDMRecent Selected { get; private set; }

        private bool IsLocal => m_remoteId == null;

        private EDMRecent SelectedRecent => (EDMRecent)lstRecents.GetSelectedItem()?.Tag;

        public DialogResult ShowConnectDialog(IWin32Window owner = null)
        {
            try
            {
                m_connect = true;
                return ShowDialog(owner);
            }
            finally
            {
                m_connect = false;
            }
        }

        private void CheckControls()
        {
            var hasItem = SelectedRecent != null;
            btnEdit.Enabled = hasItem;
            btnRemove.Enabled = hasItem;
            btnOK.Enabled = hasItem;
        }

        private void RefreshRecents(PathItem selected)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    var recents = EDMRecent.GetRecents(m_remoteId);
                    lstRecents.BeginUpdate();
                    lstRecents.Items.Clear();
                    foreach (var recent in recents)
                    {
                        var item = new ListViewItem(recent.Descrizione) { Tag = recent };
                        item.SubItems.Add(recent.SharedPath.ToLocal());
                        // Local databases show the same placeholder as the server list of
                        // EDMConfigForm.
                        item.SubItems.Add(recent.SharedPath.IsRemote ? EDMServer.GetName(recent.SharedPath.RemoteId) : "< locale >");
                        lstRecents.Items.Add(item);
                        item.Selected = recent.SharedPath.Equals(selected);
                    }
                    lstRecents.EndUpdate();
                    lstRecents.FitColumn(-1);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
            finally
            {
                CheckControls();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            Text = m_connect ? "Connessione database di sistema" : "Database di sistema recenti";
            if (!IsLocal)
                Text += " - " + EDMServer.GetName(m_remoteId);
            // Only the client's own list can be changed, and a remote database cannot be created.
            btnAdd.Visible = IsLocal;
            btnEdit.Visible = IsLocal;
            btnRemove.Visible = IsLocal;
            btnCreate.Visible = IsLocal && AllowCreate;
            btnOK.Visible = m_connect;
            btnCancel.Text = m_connect ? "Annulla" : "Chiudi";
            AcceptButton = m_connect ? btnOK : null;
            base.OnLoad(e);
            RefreshRecents(m_sharedPath);
        }

        private void AddRecent()
        {
            using (var dialog = new EDMConfigForm())
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    RefreshRecents(dialog.SharedPath);
        }

        private void EditRecent()
        {
            var recent = SelectedRecent;
            if (recent == null) return;
            using (var dialog = new EDMConfigForm())
                if (dialog.ShowEditDialog(recent.SharedPath, this) == DialogResult.OK)
                    RefreshRecents(dialog.SharedPath);
        }

        private void RemoveRecent()
        {
            var recent = SelectedRecent;
            if (recent == null) return;
            if (Msg.Question("Confermi la rimozione del database '" + recent.Descrizione + "' dall'elenco?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                return;
            using (Fault.ActionMessage())
                recent.Remove();
            RefreshRecents(PathItem.Empty);
        }

        private void CreateDatabase()
        {
            using (var dialog = new EDMConfigForm())
                if (dialog.ShowCreateDialog(this) == DialogResult.OK)
                    RefreshRecents(dialog.SharedPath);
        }

        private void Confirm()
        {
            Selected = SelectedRecent;
            if (Selected != null)
                DialogResult = DialogResult.OK;
        }

        private void lstRecents_SelectedIndexChanged(object sender, EventArgs e) => CheckControls();

        private void lstRecents_DoubleClick(object sender, EventArgs e)
        {
            // A double click connects while choosing, and edits while managing the list.
            if (m_connect)
                Confirm();
            else if (IsLocal)
                EditRecent();
        }

        private void btnAdd_Click(object sender, EventArgs e) => AddRecent();

        private void btnEdit_Click(object sender, EventArgs e) => EditRecent();

        private void btnRemove_Click(object sender, EventArgs e) => RemoveRecent();

        private void btnCreate_Click(object sender, EventArgs e) => CreateDatabase();

        private void btnOK_Click(object sender, EventArgs e) => Confirm();
    }
}
