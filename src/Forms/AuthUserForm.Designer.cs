namespace ValroVex.Forms
{
    partial class AuthUserForm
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
            this.lblNameL = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblAnagraficaL = new System.Windows.Forms.Label();
            this.cmbAnagrafica = new System.Windows.Forms.ComboBox();
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.chkAdmin = new System.Windows.Forms.CheckBox();
            this.chkWeb = new System.Windows.Forms.CheckBox();
            this.chkPasswordExpire = new System.Windows.Forms.CheckBox();
            this.lblPasswordNote = new System.Windows.Forms.Label();
            this.line1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNameL
            // 
            this.lblNameL.AutoSize = true;
            this.lblNameL.Location = new System.Drawing.Point(6, 12);
            this.lblNameL.Name = "lblNameL";
            this.lblNameL.Size = new System.Drawing.Size(63, 13);
            this.lblNameL.TabIndex = 0;
            this.lblNameL.Text = "Nome utente";
            // 
            // txtName
            // 
            this.txtName.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtName.Location = new System.Drawing.Point(6, 30);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(368, 20);
            this.txtName.TabIndex = 1;
            // 
            // lblAnagraficaL
            // 
            this.lblAnagraficaL.AutoSize = true;
            this.lblAnagraficaL.Location = new System.Drawing.Point(6, 58);
            this.lblAnagraficaL.Name = "lblAnagraficaL";
            this.lblAnagraficaL.Size = new System.Drawing.Size(59, 13);
            this.lblAnagraficaL.TabIndex = 2;
            this.lblAnagraficaL.Text = "Anagrafica";
            // 
            // cmbAnagrafica
            // 
            this.cmbAnagrafica.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAnagrafica.FormattingEnabled = true;
            this.cmbAnagrafica.Location = new System.Drawing.Point(6, 76);
            this.cmbAnagrafica.Name = "cmbAnagrafica";
            this.cmbAnagrafica.Size = new System.Drawing.Size(368, 21);
            this.cmbAnagrafica.Sorted = true;
            this.cmbAnagrafica.TabIndex = 3;
            // 
            // chkEnabled
            // 
            this.chkEnabled.Location = new System.Drawing.Point(6, 108);
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.Size = new System.Drawing.Size(180, 18);
            this.chkEnabled.TabIndex = 4;
            this.chkEnabled.Text = "Attivo";
            this.chkEnabled.UseVisualStyleBackColor = true;
            // 
            // chkAdmin
            // 
            this.chkAdmin.Location = new System.Drawing.Point(194, 108);
            this.chkAdmin.Name = "chkAdmin";
            this.chkAdmin.Size = new System.Drawing.Size(180, 18);
            this.chkAdmin.TabIndex = 5;
            this.chkAdmin.Text = "Amministratore";
            this.chkAdmin.UseVisualStyleBackColor = true;
            // 
            // chkWeb
            // 
            this.chkWeb.Location = new System.Drawing.Point(6, 132);
            this.chkWeb.Name = "chkWeb";
            this.chkWeb.Size = new System.Drawing.Size(180, 18);
            this.chkWeb.TabIndex = 6;
            this.chkWeb.Text = "Accesso web";
            this.chkWeb.UseVisualStyleBackColor = true;
            // 
            // chkPasswordExpire
            // 
            this.chkPasswordExpire.Location = new System.Drawing.Point(194, 132);
            this.chkPasswordExpire.Name = "chkPasswordExpire";
            this.chkPasswordExpire.Size = new System.Drawing.Size(180, 18);
            this.chkPasswordExpire.TabIndex = 7;
            this.chkPasswordExpire.Text = "Scadenza password";
            this.chkPasswordExpire.UseVisualStyleBackColor = true;
            // 
            // lblPasswordNote
            // 
            this.lblPasswordNote.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblPasswordNote.Location = new System.Drawing.Point(6, 160);
            this.lblPasswordNote.Name = "lblPasswordNote";
            this.lblPasswordNote.Size = new System.Drawing.Size(368, 28);
            this.lblPasswordNote.TabIndex = 8;
            this.lblPasswordNote.Text = "La password iniziale è il codice fiscale dell'anagrafica";
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 192);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(380, 1);
            this.line1.TabIndex = 9;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(176, 200);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 10;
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
            this.btnCancel.Location = new System.Drawing.Point(278, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AuthUserForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 242);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.lblPasswordNote);
            this.Controls.Add(this.chkPasswordExpire);
            this.Controls.Add(this.chkWeb);
            this.Controls.Add(this.chkAdmin);
            this.Controls.Add(this.chkEnabled);
            this.Controls.Add(this.cmbAnagrafica);
            this.Controls.Add(this.lblAnagraficaL);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblNameL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Utente";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblNameL;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblAnagraficaL;
        private System.Windows.Forms.ComboBox cmbAnagrafica;
        private System.Windows.Forms.CheckBox chkEnabled;
        private System.Windows.Forms.CheckBox chkAdmin;
        private System.Windows.Forms.CheckBox chkWeb;
        private System.Windows.Forms.CheckBox chkPasswordExpire;
        private System.Windows.Forms.Label lblPasswordNote;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
