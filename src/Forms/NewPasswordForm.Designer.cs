namespace ValroVex.Forms
{
    partial class NewPasswordForm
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
            this.lblUser = new System.Windows.Forms.Label();
            this.lblOldL = new System.Windows.Forms.Label();
            this.txtOld = new System.Windows.Forms.TextBox();
            this.lblNewL = new System.Windows.Forms.Label();
            this.txtNew = new System.Windows.Forms.TextBox();
            this.lblConfirmL = new System.Windows.Forms.Label();
            this.txtConfirm = new System.Windows.Forms.TextBox();
            this.lblRules = new System.Windows.Forms.Label();
            this.line1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            this.lblUser.AutoEllipsis = true;
            this.lblUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUser.Location = new System.Drawing.Point(6, 8);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(308, 16);
            this.lblUser.TabIndex = 0;
            // 
            // lblOldL
            // 
            this.lblOldL.AutoSize = true;
            this.lblOldL.Location = new System.Drawing.Point(6, 34);
            this.lblOldL.Name = "lblOldL";
            this.lblOldL.Size = new System.Drawing.Size(86, 13);
            this.lblOldL.TabIndex = 1;
            this.lblOldL.Text = "Password attuale";
            // 
            // txtOld
            // 
            this.txtOld.Location = new System.Drawing.Point(6, 52);
            this.txtOld.Name = "txtOld";
            this.txtOld.Size = new System.Drawing.Size(308, 20);
            this.txtOld.TabIndex = 2;
            this.txtOld.UseSystemPasswordChar = true;
            // 
            // lblNewL
            // 
            this.lblNewL.AutoSize = true;
            this.lblNewL.Location = new System.Drawing.Point(6, 80);
            this.lblNewL.Name = "lblNewL";
            this.lblNewL.Size = new System.Drawing.Size(83, 13);
            this.lblNewL.TabIndex = 3;
            this.lblNewL.Text = "Nuova password";
            // 
            // txtNew
            // 
            this.txtNew.Location = new System.Drawing.Point(6, 98);
            this.txtNew.Name = "txtNew";
            this.txtNew.Size = new System.Drawing.Size(308, 20);
            this.txtNew.TabIndex = 4;
            this.txtNew.UseSystemPasswordChar = true;
            // 
            // lblConfirmL
            // 
            this.lblConfirmL.AutoSize = true;
            this.lblConfirmL.Location = new System.Drawing.Point(6, 126);
            this.lblConfirmL.Name = "lblConfirmL";
            this.lblConfirmL.Size = new System.Drawing.Size(125, 13);
            this.lblConfirmL.TabIndex = 5;
            this.lblConfirmL.Text = "Conferma nuova password";
            // 
            // txtConfirm
            // 
            this.txtConfirm.Location = new System.Drawing.Point(6, 144);
            this.txtConfirm.Name = "txtConfirm";
            this.txtConfirm.Size = new System.Drawing.Size(308, 20);
            this.txtConfirm.TabIndex = 6;
            this.txtConfirm.UseSystemPasswordChar = true;
            // 
            // lblRules
            // 
            this.lblRules.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblRules.Location = new System.Drawing.Point(6, 172);
            this.lblRules.Name = "lblRules";
            this.lblRules.Size = new System.Drawing.Size(308, 30);
            this.lblRules.TabIndex = 7;
            this.lblRules.Text = "Almeno 8 caratteri, con maiuscole, minuscole e numeri, diversa dal nome utente";
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 208);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(320, 1);
            this.line1.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(116, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 9;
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
            this.btnCancel.Location = new System.Drawing.Point(218, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // NewPasswordForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(320, 258);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.lblRules);
            this.Controls.Add(this.txtConfirm);
            this.Controls.Add(this.lblConfirmL);
            this.Controls.Add(this.txtNew);
            this.Controls.Add(this.lblNewL);
            this.Controls.Add(this.txtOld);
            this.Controls.Add(this.lblOldL);
            this.Controls.Add(this.lblUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewPasswordForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cambio password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblOldL;
        private System.Windows.Forms.TextBox txtOld;
        private System.Windows.Forms.Label lblNewL;
        private System.Windows.Forms.TextBox txtNew;
        private System.Windows.Forms.Label lblConfirmL;
        private System.Windows.Forms.TextBox txtConfirm;
        private System.Windows.Forms.Label lblRules;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
