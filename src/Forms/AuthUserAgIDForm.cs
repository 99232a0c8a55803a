using System;
using System.Windows.Forms;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Attributi dell'utente a norma AgID (<see cref="AnagUsersRecord.AgID"/>): responsabilità,
    /// organizzazione, incarico e abilitazioni alla firma con i certificati predefiniti.
    /// </summary>
    internal partial class AuthUserAgIDForm : Form
    {
        private readonly AnagUsersRecord m_user;

        public AuthUserAgIDForm(AnagUsersRecord user)
        {
            m_user = user;
            InitializeComponent();
        }

        /// <summary>
        /// An unset date leaves the picker unchecked.
        /// </summary>
        private static void SetDate(DateTimePicker picker, DateTime value)
        {
            picker.Checked = value != DateTime.MinValue;
            picker.SafeSetValue(value);
        }

        private static DateTime GetDate(DateTimePicker picker) => picker.Checked ? picker.Value.Date : DateTime.MinValue;

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    var agid = m_user.AgID ?? throw new InvalidOperationException("Attributi AgID non disponibili");
                    Text = "Attributi AgID di '" + m_user.Name + "'";
                    chkResponsabile.Checked = agid.Responsabile;
                    txtOrganizzazione.Text = agid.Organizzazione;
                    txtIncarico.Text = agid.IncaricoAziendale;
                    SetDate(dtpInizio, agid.InizioIncarico);
                    SetDate(dtpFine, agid.FineIncarico);
                    chkFirmaQ.Checked = agid.FirmaQAbile;
                    txtCertQ.Text = agid.CertQDefault;
                    chkFirmaS.Checked = agid.FirmaSAbile;
                    txtCertS.Text = agid.CertSDefault;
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
                    var agid = m_user.AgID;
                    agid.Responsabile = chkResponsabile.Checked;
                    agid.Organizzazione = txtOrganizzazione.Text.Trim();
                    agid.IncaricoAziendale = txtIncarico.Text.Trim();
                    agid.InizioIncarico = GetDate(dtpInizio);
                    agid.FineIncarico = GetDate(dtpFine);
                    agid.FirmaQAbile = chkFirmaQ.Checked;
                    agid.CertQDefault = txtCertQ.Text.Trim();
                    agid.FirmaSAbile = chkFirmaS.Checked;
                    agid.CertSDefault = txtCertS.Text.Trim();
                    m_user.UpdateAgID();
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
