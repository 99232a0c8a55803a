using System;
using System.Windows.Forms;

using ValroVex.Security;

namespace ValroVex.Forms
{
    /// <summary>
    /// Informazioni sull'applicazione: titolo, versione e intestatario della licenza (se presente).
    /// </summary>
    internal partial class AboutForm : Form
    {
        public AboutForm(ILicense license)
        {
            InitializeComponent();

            var title = AppCore.Title;
            Text = "Informazioni su " + title;
            lblTitle.Text = title;
            lblVersion.Text = "Versione " + AppCore.ApplicationVersion;

            // The holder is shown only when the licence names a customer.
            var holder = license?.Customer;
            if (holder != null && !holder.Name.IsNullOrEmpty(true))
            {
                var text = "Licenza concessa a:" + Environment.NewLine + holder.Name.Trim();
                if (!holder.VatCode.IsNullOrEmpty(true))
                    text += Environment.NewLine + "Cod. Fisc. / P.IVA: " + holder.VatCode.Trim();
                lblLicense.Text = text;
            }
            else
            {
                lblLicense.Visible = false;
            }
        }
    }
}
