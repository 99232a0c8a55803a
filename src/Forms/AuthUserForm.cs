using System;
using System.Data;
using System.Windows.Forms;
using ValroVex.Data;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Dati di un utente: nome, anagrafica collegata e abilitazioni. I valori confermati sono
    /// scritti nel record, che il chiamante salva.
    /// </summary>
    internal partial class AuthUserForm : Form
    {
        private readonly Anag01Anagrafica m_anagrafica;
        private readonly AnagUsersRecord m_user;
        private bool m_new;

        public AuthUserForm(Anag01Anagrafica anagrafica, AnagUsersRecord user)
        {
            m_anagrafica = anagrafica;
            m_user = user;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    // A new row is not in the table yet.
                    m_new = m_user.Row?.RowState == DataRowState.Detached;
                    Text = m_new ? "Nuovo utente" : "Modifica utente '" + m_user.Name + "'";

                    // The registry is opened here and closed by the caller after saving, so each
                    // opening lists the persons added in the meantime.
                    if (!m_anagrafica.IsOpen)
                        m_anagrafica.Open();
                    foreach (var anag in m_anagrafica)
                        cmbAnagrafica.AddData(anag.GUID, anag.Alias.ValidTrimmedString("-") + (anag.CodFisc.IsNullOrEmpty() ? "" : " (" + anag.CodFisc + ")"));
                    cmbAnagrafica.SelectData(m_user.GuidAnag);

                    txtName.Text = m_user.Name;
                    chkEnabled.Checked = m_user.Enabled;
                    chkAdmin.Checked = m_user.IsAdmin;
                    chkWeb.Checked = m_user.WebEnabled;
                    chkPasswordExpire.Checked = m_user.PasswordExpire;
                    // The general administrator stays an enabled admin, and the current user
                    // cannot disable himself or drop his own rights.
                    var locked = !m_new && (m_user.IsSU || m_user.IsCurrent);
                    chkEnabled.Enabled = !locked;
                    chkAdmin.Enabled = !locked;
                    lblPasswordNote.Visible = m_new;
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                Close();
            }
            base.OnLoad(e);
        }

        private void Save()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    var name = txtName.Text.Trim().ToUpper();
                    if (name.Length == 0)
                        throw new ArgumentException("Nome utente non specificato");
                    var anag = m_anagrafica.SelectRowByGuid(cmbAnagrafica.GetValue(Guid.Empty))
                        ?? throw new ArgumentException("Anagrafica dell'utente non specificata");
                    var other = AnagUsers.GetUser(m_user.Config, name);
                    if (other != null && (m_new || other.Guid != m_user.Guid))
                        throw new InvalidOperationException("Il nome utente '" + name + "' è già in uso");
                    // As with the password reset, a new user starts with the fiscal code.
                    string password = null;
                    if (m_new)
                        password = anag.CodFisc.ValidTrimmedString(null)?.ToUpper()
                            ?? throw new ArgumentException("L'anagrafica non ha il codice fiscale, che è la password iniziale dell'utente");

                    m_user.Name = name;
                    m_user.GuidAnag = anag.GUID;
                    m_user.Enabled = chkEnabled.Checked;
                    m_user.IsAdmin = chkAdmin.Checked;
                    m_user.WebEnabled = chkWeb.Checked;
                    m_user.PasswordExpire = chkPasswordExpire.Checked;
                    if (password != null)
                        m_user.SetPassword(password, false);
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        private void btnOK_Click(object sender, EventArgs e) => Save();
    }
}
