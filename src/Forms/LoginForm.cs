using System;
using System.Windows.Forms;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Accesso al database di sistema corrente (<see cref="EDMConfig.Current"/>) con utente e
    /// password o con TeamSystem ID, nelle varianti di <see cref="LoginFormType"/>.
    /// </summary>
    internal partial class LoginForm : Form
    {
        private EDMConfig m_config;
        private LoginFormType m_type;

        public LoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Login and ChangeUser sign a user in (the second replaces the current one), SetAuto also
        /// stores the credentials for the automatic login, Support adds the TSID of the technical
        /// support to the signed-in user. Without a usable configuration the error is shown and
        /// Cancel is returned.
        /// </summary>
        public DialogResult ShowProperDialog(LoginFormType type = LoginFormType.Login, IWin32Window owner = null)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    var config = EDMConfig.Current;
                    if (type == LoginFormType.Support)
                        config.IsNotLoginException();
                    else
                        config.NotExistsException();
                    m_config = config;
                    m_type = type;
                    Init();
                    return ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                return DialogResult.Cancel;
            }
        }

        private void Init()
        {
            switch (m_type)
            {
                case LoginFormType.ChangeUser:
                    Text = "Cambio utente";
                    break;
                case LoginFormType.SetAuto:
                    Text = "Accesso automatico";
                    break;
                case LoginFormType.Support:
                    Text = "Accesso supporto tecnico";
                    break;
            }
            lblDatabase.Text = m_config.Descrizione;

            var noTsid = m_config.HasLicenseFlag(EdmLicenseFlags.DisableTsid);
            // The support always signs in with a TSID, and so does every user once GDPR is active.
            var tsidRequired = m_type == LoginFormType.Support || (!noTsid && m_config.IsGdprActivated);

            string user;
            if (m_type == LoginFormType.Support)
                using (var settings = EDMCore.Settings)
                    user = settings.General.LastSupportTsid;
            else
                user = (m_type == LoginFormType.SetAuto ? m_config.AutoLoginName.ValidTrimmedString(null) : null)
                    ?? m_config.GetRecent()?.Utente;
            txtUser.Text = user ?? "";

            chkTsid.Visible = !noTsid;
            chkTsid.Enabled = !tsidRequired;
            // The last user is a TSID when it is an e-mail address.
            chkTsid.Checked = tsidRequired || (!noTsid && txtUser.Text.IsValidEMail());
            ActiveControl = txtUser.Text.Length > 0 ? txtPassword : txtUser;
        }

        private bool ChangeExpiredPassword()
        {
            Msg.Info("La password è scaduta: è necessario impostarne una nuova");
            using (var dialog = new NewPasswordForm(m_config))
                return dialog.ShowDialog(this) == DialogResult.OK;
        }

        private void Login()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    var flags = m_type == LoginFormType.Support ? AuthLoginFlags.Support : AuthLoginFlags.SetRecent;
                    if (chkTsid.Checked)
                        flags |= AuthLoginFlags.Tsid;
                    if (m_type == LoginFormType.SetAuto)
                        flags |= AuthLoginFlags.SetAuto;

                    using (new WaitCursor(this))
                        m_config.Login(txtUser.Text, txtPassword.Text, flags);

                    // An expired local password must be changed before going on; otherwise the
                    // user is signed out again and the form stays open.
                    if (!chkTsid.Checked && m_config.User.IsPasswordExpired && !ChangeExpiredPassword())
                    {
                        m_config.Logout();
                        return;
                    }
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        private void chkTsid_CheckedChanged(object sender, EventArgs e)
        {
            lblUserL.Text = chkTsid.Checked ? "E-mail TeamSystem ID" : "Utente";
        }

        private void btnOK_Click(object sender, EventArgs e) => Login();
    }
}
