using System;
using System.Windows.Forms;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Cambio della password dell'utente collegato: la nuova password segue le regole di
    /// <see cref="IAuthUser.SetPassword"/>.
    /// </summary>
    internal partial class NewPasswordForm : Form
    {
        private readonly EDMConfig m_config;

        public NewPasswordForm(EDMConfig config = null)
        {
            m_config = config ?? EDMConfig.Current;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    m_config.IsNotLoginException();
                    var user = m_config.User;
                    // A TSID user signs in with the TSID password, which is not kept here.
                    if (user.IsTsid)
                        throw new InvalidOperationException("La password dell'utente '" + user.Name + "' è quella del TeamSystem ID");
                    lblUser.Text = "Utente: " + user.Name;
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
                {
                    var user = m_config.User;
                    if (!user.CheckPassword(txtOld.Text))
                        throw new InvalidOperationException("La password attuale non è corretta");
                    if (txtNew.Text != txtConfirm.Text)
                        throw new InvalidOperationException("La conferma non corrisponde alla nuova password");
                    // SetPassword checks the rules and fails with their list.
                    using (new WaitCursor(this))
                    {
                        user.SetPassword(txtNew.Text);
                        user.Update();
                    }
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
