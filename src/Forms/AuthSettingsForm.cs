using System;
using System.Windows.Forms;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Impostazioni di scadenza degli account e delle password del database di sistema
    /// (<see cref="EDMConfigSettings"/>).
    /// </summary>
    internal partial class AuthSettingsForm : Form
    {
        private readonly EDMConfig m_config;

        public AuthSettingsForm(EDMConfig config = null)
        {
            m_config = config ?? EDMConfig.Current;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    m_config.IsNotAdminException();
                    var settings = m_config.Settings;
                    numAccountDays.Value = Any.InRange(settings.AccountExpiryDays, (int)numAccountDays.Minimum, (int)numAccountDays.Maximum);
                    chkPasswordExpire.Checked = settings.PasswordExpire;
                    numPasswordDays.Value = Any.InRange(settings.PasswordExpiryDays, (int)numPasswordDays.Minimum, (int)numPasswordDays.Maximum);
                    CheckControls();
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                Close();
            }
            base.OnLoad(e);
        }

        private void CheckControls()
        {
            numPasswordDays.Enabled = chkPasswordExpire.Checked;
        }

        private void Save()
        {
            using (new WaitCursor(this))
            {
                var settings = m_config.Settings;
                settings.AccountExpiryDays = (int)numAccountDays.Value;
                settings.PasswordExpire = chkPasswordExpire.Checked;
                settings.PasswordExpiryDays = (int)numPasswordDays.Value;
            }
            DialogResult = DialogResult.OK;
        }

        private void chkPasswordExpire_CheckedChanged(object sender, EventArgs e) => CheckControls();

        private void btnOK_Click(object sender, EventArgs e) => Save();
    }
}
