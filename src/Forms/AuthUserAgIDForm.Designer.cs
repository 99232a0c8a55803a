namespace ValroVex.Forms
{
    partial class AuthUserAgIDForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkResponsabile = new System.Windows.Forms.CheckBox();
            this.lblOrganizzazioneL = new System.Windows.Forms.Label();
            this.txtOrganizzazione = new System.Windows.Forms.TextBox();
            this.lblIncaricoL = new System.Windows.Forms.Label();
            this.txtIncarico = new System.Windows.Forms.TextBox();
            this.lblInizioL = new System.Windows.Forms.Label();
            this.dtpInizio = new System.Windows.Forms.DateTimePicker();
            this.lblFineL = new System.Windows.Forms.Label();
            this.dtpFine = new System.Windows.Forms.DateTimePicker();
            this.chkFirmaQ = new System.Windows.Forms.CheckBox();
            this.txtCertQ = new System.Windows.Forms.TextBox();
            this.chkFirmaS = new System.Windows.Forms.CheckBox();
            this.txtCertS = new System.Windows.Forms.TextBox();
            this.line1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkResponsabile
            // 
            this.chkResponsabile.Location = new System.Drawing.Point(6, 10);
            this.chkResponsabile.Name = "chkResponsabile";
            this.chkResponsabile.Size = new System.Drawing.Size(388, 18);
            this.chkResponsabile.TabIndex = 0;
            this.chkResponsabile.Text = "Responsabile";
            this.chkResponsabile.UseVisualStyleBackColor = true;
            // 
            // lblOrganizzazioneL
            // 
            this.lblOrganizzazioneL.AutoSize = true;
            this.lblOrganizzazioneL.Location = new System.Drawing.Point(6, 36);
            this.lblOrganizzazioneL.Name = "lblOrganizzazioneL";
            this.lblOrganizzazioneL.Size = new System.Drawing.Size(80, 13);
            this.lblOrganizzazioneL.TabIndex = 1;
            this.lblOrganizzazioneL.Text = "Organizzazione";
            // 
            // txtOrganizzazione
            // 
            this.txtOrganizzazione.Location = new System.Drawing.Point(6, 54);
            this.txtOrganizzazione.Name = "txtOrganizzazione";
            this.txtOrganizzazione.Size = new System.Drawing.Size(388, 20);
            this.txtOrganizzazione.TabIndex = 2;
            // 
            // lblIncaricoL
            // 
            this.lblIncaricoL.AutoSize = true;
            this.lblIncaricoL.Location = new System.Drawing.Point(6, 82);
            this.lblIncaricoL.Name = "lblIncaricoL";
            this.lblIncaricoL.Size = new System.Drawing.Size(95, 13);
            this.lblIncaricoL.TabIndex = 3;
            this.lblIncaricoL.Text = "Incarico aziendale";
            // 
            // txtIncarico
            // 
            this.txtIncarico.Location = new System.Drawing.Point(6, 100);
            this.txtIncarico.Name = "txtIncarico";
            this.txtIncarico.Size = new System.Drawing.Size(388, 20);
            this.txtIncarico.TabIndex = 4;
            // 
            // lblInizioL
            // 
            this.lblInizioL.AutoSize = true;
            this.lblInizioL.Location = new System.Drawing.Point(6, 128);
            this.lblInizioL.Name = "lblInizioL";
            this.lblInizioL.Size = new System.Drawing.Size(77, 13);
            this.lblInizioL.TabIndex = 5;
            this.lblInizioL.Text = "Inizio incarico";
            // 
            // dtpInizio
            // 
            this.dtpInizio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpInizio.Location = new System.Drawing.Point(6, 146);
            this.dtpInizio.Name = "dtpInizio";
            this.dtpInizio.ShowCheckBox = true;
            this.dtpInizio.Size = new System.Drawing.Size(188, 20);
            this.dtpInizio.TabIndex = 6;
            // 
            // lblFineL
            // 
            this.lblFineL.AutoSize = true;
            this.lblFineL.Location = new System.Drawing.Point(206, 128);
            this.lblFineL.Name = "lblFineL";
            this.lblFineL.Size = new System.Drawing.Size(72, 13);
            this.lblFineL.TabIndex = 7;
            this.lblFineL.Text = "Fine incarico";
            // 
            // dtpFine
            // 
            this.dtpFine.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFine.Location = new System.Drawing.Point(206, 146);
            this.dtpFine.Name = "dtpFine";
            this.dtpFine.ShowCheckBox = true;
            this.dtpFine.Size = new System.Drawing.Size(188, 20);
            this.dtpFine.TabIndex = 8;
            // 
            // chkFirmaQ
            // 
            this.chkFirmaQ.Location = new System.Drawing.Point(6, 178);
            this.chkFirmaQ.Name = "chkFirmaQ";
            this.chkFirmaQ.Size = new System.Drawing.Size(388, 18);
            this.chkFirmaQ.TabIndex = 9;
            this.chkFirmaQ.Text = "Firma Q abilitata, con il certificato predefinito";
            this.chkFirmaQ.UseVisualStyleBackColor = true;
            // 
            // txtCertQ
            // 
            this.txtCertQ.Location = new System.Drawing.Point(6, 198);
            this.txtCertQ.Name = "txtCertQ";
            this.txtCertQ.Size = new System.Drawing.Size(388, 20);
            this.txtCertQ.TabIndex = 10;
            // 
            // chkFirmaS
            // 
            this.chkFirmaS.Location = new System.Drawing.Point(6, 228);
            this.chkFirmaS.Name = "chkFirmaS";
            this.chkFirmaS.Size = new System.Drawing.Size(388, 18);
            this.chkFirmaS.TabIndex = 11;
            this.chkFirmaS.Text = "Firma S abilitata, con il certificato predefinito";
            this.chkFirmaS.UseVisualStyleBackColor = true;
            // 
            // txtCertS
            // 
            this.txtCertS.Location = new System.Drawing.Point(6, 248);
            this.txtCertS.Name = "txtCertS";
            this.txtCertS.Size = new System.Drawing.Size(388, 20);
            this.txtCertS.TabIndex = 12;
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 280);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(400, 1);
            this.line1.TabIndex = 13;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(196, 288);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "Salva";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = Quamezo.PNGx24.navigate_cross_red;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(298, 288);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AuthUserAgIDForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 330);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.txtCertS);
            this.Controls.Add(this.chkFirmaS);
            this.Controls.Add(this.txtCertQ);
            this.Controls.Add(this.chkFirmaQ);
            this.Controls.Add(this.dtpFine);
            this.Controls.Add(this.lblFineL);
            this.Controls.Add(this.dtpInizio);
            this.Controls.Add(this.lblInizioL);
            this.Controls.Add(this.txtIncarico);
            this.Controls.Add(this.lblIncaricoL);
            this.Controls.Add(this.txtOrganizzazione);
            this.Controls.Add(this.lblOrganizzazioneL);
            this.Controls.Add(this.chkResponsabile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthUserAgIDForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attributi AgID";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chkResponsabile;
        private System.Windows.Forms.Label lblOrganizzazioneL;
        private System.Windows.Forms.TextBox txtOrganizzazione;
        private System.Windows.Forms.Label lblIncaricoL;
        private System.Windows.Forms.TextBox txtIncarico;
        private System.Windows.Forms.Label lblInizioL;
        private System.Windows.Forms.DateTimePicker dtpInizio;
        private System.Windows.Forms.Label lblFineL;
        private System.Windows.Forms.DateTimePicker dtpFine;
        private System.Windows.Forms.CheckBox chkFirmaQ;
        private System.Windows.Forms.TextBox txtCertQ;
        private System.Windows.Forms.CheckBox chkFirmaS;
        private System.Windows.Forms.TextBox txtCertS;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
