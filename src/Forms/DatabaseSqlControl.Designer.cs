namespace ValroVex.Forms
{
    partial class DatabaseSqlControl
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
            this.lblServerL = new System.Windows.Forms.Label();
            this.cmbServer = new System.Windows.Forms.ComboBox();
            this.lblSecurityL = new System.Windows.Forms.Label();
            this.radWindows = new System.Windows.Forms.RadioButton();
            this.radSql = new System.Windows.Forms.RadioButton();
            this.lblUserL = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblPasswordL = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblNameL = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblServerL
            // 
            this.lblServerL.AutoSize = true;
            this.lblServerL.BackColor = System.Drawing.Color.Transparent;
            this.lblServerL.Location = new System.Drawing.Point(0, 0);
            this.lblServerL.Name = "lblServerL";
            this.lblServerL.Size = new System.Drawing.Size(62, 13);
            this.lblServerL.TabIndex = 0;
            this.lblServerL.Text = "Server SQL";
            // 
            // cmbServer
            // 
            this.cmbServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbServer.FormattingEnabled = true;
            this.cmbServer.Location = new System.Drawing.Point(0, 18);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.Size = new System.Drawing.Size(414, 21);
            this.cmbServer.Sorted = true;
            this.cmbServer.TabIndex = 1;
            this.cmbServer.DropDown += new System.EventHandler(this.cmbServer_DropDown);
            this.cmbServer.SelectedIndexChanged += new System.EventHandler(this.cmbServer_TextChanged);
            this.cmbServer.TextChanged += new System.EventHandler(this.cmbServer_TextChanged);
            // 
            // lblSecurityL
            // 
            this.lblSecurityL.AutoSize = true;
            this.lblSecurityL.BackColor = System.Drawing.Color.Transparent;
            this.lblSecurityL.Location = new System.Drawing.Point(0, 48);
            this.lblSecurityL.Name = "lblSecurityL";
            this.lblSecurityL.Size = new System.Drawing.Size(79, 13);
            this.lblSecurityL.TabIndex = 2;
            this.lblSecurityL.Text = "Autenticazione";
            // 
            // radWindows
            // 
            this.radWindows.Location = new System.Drawing.Point(0, 66);
            this.radWindows.Name = "radWindows";
            this.radWindows.Size = new System.Drawing.Size(96, 18);
            this.radWindows.TabIndex = 3;
            this.radWindows.TabStop = true;
            this.radWindows.Text = "Windows";
            this.radWindows.UseVisualStyleBackColor = true;
            this.radWindows.CheckedChanged += new System.EventHandler(this.OnSecurityChanged);
            // 
            // radSql
            // 
            this.radSql.Location = new System.Drawing.Point(102, 66);
            this.radSql.Name = "radSql";
            this.radSql.Size = new System.Drawing.Size(96, 18);
            this.radSql.TabIndex = 4;
            this.radSql.TabStop = true;
            this.radSql.Text = "SQL Server";
            this.radSql.UseVisualStyleBackColor = true;
            this.radSql.CheckedChanged += new System.EventHandler(this.OnSecurityChanged);
            // 
            // lblUserL
            // 
            this.lblUserL.AutoSize = true;
            this.lblUserL.BackColor = System.Drawing.Color.Transparent;
            this.lblUserL.Location = new System.Drawing.Point(0, 94);
            this.lblUserL.Name = "lblUserL";
            this.lblUserL.Size = new System.Drawing.Size(39, 13);
            this.lblUserL.TabIndex = 5;
            this.lblUserL.Text = "Utente";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(0, 112);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(204, 20);
            this.txtUser.TabIndex = 6;
            this.txtUser.TextChanged += new System.EventHandler(this.txtUser_TextChanged);
            // 
            // lblPasswordL
            // 
            this.lblPasswordL.AutoSize = true;
            this.lblPasswordL.BackColor = System.Drawing.Color.Transparent;
            this.lblPasswordL.Location = new System.Drawing.Point(210, 94);
            this.lblPasswordL.Name = "lblPasswordL";
            this.lblPasswordL.Size = new System.Drawing.Size(53, 13);
            this.lblPasswordL.TabIndex = 7;
            this.lblPasswordL.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(210, 112);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(204, 20);
            this.txtPassword.TabIndex = 8;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // lblNameL
            // 
            this.lblNameL.AutoSize = true;
            this.lblNameL.BackColor = System.Drawing.Color.Transparent;
            this.lblNameL.Location = new System.Drawing.Point(0, 142);
            this.lblNameL.Name = "lblNameL";
            this.lblNameL.Size = new System.Drawing.Size(79, 13);
            this.lblNameL.TabIndex = 9;
            this.lblNameL.Text = "Nome database";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(0, 160);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(414, 20);
            this.txtName.TabIndex = 10;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // DatabaseSqlControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblNameL);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPasswordL);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblUserL);
            this.Controls.Add(this.radSql);
            this.Controls.Add(this.radWindows);
            this.Controls.Add(this.lblSecurityL);
            this.Controls.Add(this.cmbServer);
            this.Controls.Add(this.lblServerL);
            this.Name = "DatabaseSqlControl";
            this.Size = new System.Drawing.Size(414, 228);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblServerL;
        private System.Windows.Forms.ComboBox cmbServer;
        private System.Windows.Forms.Label lblSecurityL;
        private System.Windows.Forms.RadioButton radWindows;
        private System.Windows.Forms.RadioButton radSql;
        private System.Windows.Forms.Label lblUserL;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPasswordL;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblNameL;
        private System.Windows.Forms.TextBox txtName;
    }
}
