namespace ValroVex.Forms
{
    partial class LoginForm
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
            this.lblDatabase = new System.Windows.Forms.Label();
            this.line1 = new System.Windows.Forms.Label();
            this.lblUserL = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblPasswordL = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkTsid = new System.Windows.Forms.CheckBox();
            this.line2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoEllipsis = true;
            this.lblDatabase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDatabase.Location = new System.Drawing.Point(6, 8);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(308, 16);
            this.lblDatabase.TabIndex = 0;
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 30);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(320, 1);
            this.line1.TabIndex = 1;
            // 
            // lblUserL
            // 
            this.lblUserL.AutoSize = true;
            this.lblUserL.Location = new System.Drawing.Point(6, 40);
            this.lblUserL.Name = "lblUserL";
            this.lblUserL.Size = new System.Drawing.Size(39, 13);
            this.lblUserL.TabIndex = 2;
            this.lblUserL.Text = "Utente";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(6, 58);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(308, 20);
            this.txtUser.TabIndex = 3;
            // 
            // lblPasswordL
            // 
            this.lblPasswordL.AutoSize = true;
            this.lblPasswordL.Location = new System.Drawing.Point(6, 86);
            this.lblPasswordL.Name = "lblPasswordL";
            this.lblPasswordL.Size = new System.Drawing.Size(53, 13);
            this.lblPasswordL.TabIndex = 4;
            this.lblPasswordL.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(6, 104);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(308, 20);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // chkTsid
            // 
            this.chkTsid.Location = new System.Drawing.Point(6, 132);
            this.chkTsid.Name = "chkTsid";
            this.chkTsid.Size = new System.Drawing.Size(308, 18);
            this.chkTsid.TabIndex = 6;
            this.chkTsid.Text = "Accesso con TeamSystem ID";
            this.chkTsid.UseVisualStyleBackColor = true;
            this.chkTsid.CheckedChanged += new System.EventHandler(this.chkTsid_CheckedChanged);
            // 
            // line2
            // 
            this.line2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line2.Enabled = false;
            this.line2.Location = new System.Drawing.Point(0, 158);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(320, 1);
            this.line2.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(116, 166);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "Accedi";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = Quamezo.PNGx24.navigate_cross_red;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(218, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(320, 208);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.chkTsid);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPasswordL);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblUserL);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.lblDatabase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Accesso al database";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Label lblUserL;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPasswordL;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkTsid;
        private System.Windows.Forms.Label line2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
