namespace ValroVex.Forms
{
    partial class AuthSettingsForm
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
            this.lblAccountDaysL = new System.Windows.Forms.Label();
            this.numAccountDays = new System.Windows.Forms.NumericUpDown();
            this.chkPasswordExpire = new System.Windows.Forms.CheckBox();
            this.lblPasswordDaysL = new System.Windows.Forms.Label();
            this.numPasswordDays = new System.Windows.Forms.NumericUpDown();
            this.line1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numAccountDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPasswordDays)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAccountDaysL
            // 
            this.lblAccountDaysL.Location = new System.Drawing.Point(6, 14);
            this.lblAccountDaysL.Name = "lblAccountDaysL";
            this.lblAccountDaysL.Size = new System.Drawing.Size(270, 13);
            this.lblAccountDaysL.TabIndex = 0;
            this.lblAccountDaysL.Text = "Giorni senza accessi prima della scadenza dell'account";
            // 
            // numAccountDays
            // 
            this.numAccountDays.Location = new System.Drawing.Point(282, 10);
            this.numAccountDays.Maximum = new decimal(new int[] {
            3650,
            0,
            0,
            0});
            this.numAccountDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numAccountDays.Name = "numAccountDays";
            this.numAccountDays.Size = new System.Drawing.Size(72, 20);
            this.numAccountDays.TabIndex = 1;
            this.numAccountDays.Value = new decimal(new int[] {
            180,
            0,
            0,
            0});
            // 
            // chkPasswordExpire
            // 
            this.chkPasswordExpire.Location = new System.Drawing.Point(6, 42);
            this.chkPasswordExpire.Name = "chkPasswordExpire";
            this.chkPasswordExpire.Size = new System.Drawing.Size(348, 18);
            this.chkPasswordExpire.TabIndex = 2;
            this.chkPasswordExpire.Text = "Scadenza delle password";
            this.chkPasswordExpire.UseVisualStyleBackColor = true;
            this.chkPasswordExpire.CheckedChanged += new System.EventHandler(this.chkPasswordExpire_CheckedChanged);
            // 
            // lblPasswordDaysL
            // 
            this.lblPasswordDaysL.Location = new System.Drawing.Point(6, 72);
            this.lblPasswordDaysL.Name = "lblPasswordDaysL";
            this.lblPasswordDaysL.Size = new System.Drawing.Size(270, 13);
            this.lblPasswordDaysL.TabIndex = 3;
            this.lblPasswordDaysL.Text = "Giorni di validità della password";
            // 
            // numPasswordDays
            // 
            this.numPasswordDays.Location = new System.Drawing.Point(282, 68);
            this.numPasswordDays.Maximum = new decimal(new int[] {
            3650,
            0,
            0,
            0});
            this.numPasswordDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPasswordDays.Name = "numPasswordDays";
            this.numPasswordDays.Size = new System.Drawing.Size(72, 20);
            this.numPasswordDays.TabIndex = 4;
            this.numPasswordDays.Value = new decimal(new int[] {
            180,
            0,
            0,
            0});
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 100);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(360, 1);
            this.line1.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(156, 108);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 6;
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
            this.btnCancel.Location = new System.Drawing.Point(258, 108);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AuthSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 150);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.numPasswordDays);
            this.Controls.Add(this.lblPasswordDaysL);
            this.Controls.Add(this.chkPasswordExpire);
            this.Controls.Add(this.numAccountDays);
            this.Controls.Add(this.lblAccountDaysL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configurazione autorizzazioni";
            ((System.ComponentModel.ISupportInitialize)(this.numAccountDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPasswordDays)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblAccountDaysL;
        private System.Windows.Forms.NumericUpDown numAccountDays;
        private System.Windows.Forms.CheckBox chkPasswordExpire;
        private System.Windows.Forms.Label lblPasswordDaysL;
        private System.Windows.Forms.NumericUpDown numPasswordDays;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
