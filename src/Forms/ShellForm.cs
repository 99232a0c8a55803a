using System;
using System.Windows.Forms;

using ValroVex.OS;

namespace ValroVex.Forms
{
    /// <summary>
    /// Selezione di un elemento della shell da un albero, con la casella del percorso.
    /// </summary>
    internal partial class ShellForm : Form
    {
        public ShellForm()
        {
            InitializeComponent();
            ViewRootItem = true;
        }

        /// <summary>
        /// Elemento selezionato all'apertura e, dopo la conferma, elemento scelto.
        /// </summary>
        public ShellItem SelectedItem { get; set; }

        /// <summary>
        /// Radice dell'albero; se non impostata è il desktop.
        /// </summary>
        public ShellItem RootItem { get; set; }

        /// <summary>
        /// Vero se la radice compare come nodo; altrimenti i suoi elementi sono i nodi di primo
        /// livello.
        /// </summary>
        public bool ViewRootItem { get; set; }

        /// <summary>
        /// Parametri di enumerazione e elementi nascosti dell'albero.
        /// </summary>
        public ShellControlParams ShellParams { get; } = new ShellControlParams();

        /// <summary>
        /// Vero se il percorso non può essere scritto nella casella.
        /// </summary>
        public bool LockPathBox
        {
            get { return txtPath.ReadOnly; }
            set { txtPath.ReadOnly = value; }
        }

        /// <summary>
        /// Verifica dell'elemento selezionato: se restituisce false l'elemento non può essere
        /// confermato.
        /// </summary>
        public ShellFormValidateHandler ValidateItem { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            using (new WaitCursor(this))
            {
                var root = RootItem ?? new ShellItem(ShellItems.Desktop, ShellItemUser.Current);
                if (ViewRootItem)
                    treeShell.AddItem(root, ShellParams)?.Expand();
                else
                    treeShell.AddContent(root, ShellParams);
                if (SelectedItem != null)
                    treeShell.SelectItem(SelectedItem);
            }
            CheckItem();
        }

        private bool IsValid(ShellControlData scd)
        {
            return scd?.Item != null && (ValidateItem == null || ValidateItem(scd));
        }

        /// <summary>
        /// Shows the path of the selected item and enables OK only for an item that passes the
        /// check.
        /// </summary>
        private void CheckItem()
        {
            var scd = treeShell.GetItemData();
            PathItem path = scd?.Item;
            // Items outside the file system have no path and show their name.
            txtPath.Text = path.IsSet ? path.ToString() : (scd?.Info.DisplayName ?? "");
            txtPath.Modified = false;
            btnOK.Enabled = IsValid(scd);
        }

        private void treeShell_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CheckItem();
        }

        /// <summary>
        /// A path typed in the box can be confirmed: OK looks it up.
        /// </summary>
        private void txtPath_ModifiedChanged(object sender, EventArgs e)
        {
            if (txtPath.Modified) btnOK.Enabled = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A path typed in the box is looked up first.
            if (txtPath.Modified && !LockPathBox)
            {
                var typed = txtPath.Text.Trim();
                if (typed.Length == 0 || !treeShell.SelectItem(new PathItem(typed)))
                {
                    Msg.Alert("Percorso non trovato:\n" + typed);
                    return;
                }
                CheckItem();
            }

            var scd = treeShell.GetItemData();
            if (!IsValid(scd))
                return;

            SelectedItem = scd.Item;
            DialogResult = DialogResult.OK;
        }
    }
}
