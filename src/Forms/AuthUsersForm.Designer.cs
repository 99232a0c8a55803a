namespace ValroVex.Forms
{
    partial class AuthUsersForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthUsersForm));
            this.splitUsers = new System.Windows.Forms.SplitContainer();
            this.lstUsers = new System.Windows.Forms.ListView();
            this.lstRuoli = new System.Windows.Forms.ListView();
            this.tlbRuoli = new System.Windows.Forms.ToolStrip();
            this.tbtnRuoliFilter = new System.Windows.Forms.ToolStripComboBox();
            this.tbtnRuoloAdd = new System.Windows.Forms.ToolStripButton();
            this.tbtnRuoloRename = new System.Windows.Forms.ToolStripButton();
            this.tbtnRuoloRemove = new System.Windows.Forms.ToolStripButton();
            this.tlbUsers = new System.Windows.Forms.ToolStrip();
            this.tbtnAdd = new System.Windows.Forms.ToolStripButton();
            this.tbtnEdit = new System.Windows.Forms.ToolStripButton();
            this.tbtnRemove = new System.Windows.Forms.ToolStripButton();
            this.tlbSep0 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnStatus = new System.Windows.Forms.ToolStripButton();
            this.tbtnUnlinkTsid = new System.Windows.Forms.ToolStripButton();
            this.tbtnResetPassword = new System.Windows.Forms.ToolStripButton();
            this.tlbSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.tlbSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbtnSettings = new System.Windows.Forms.ToolStripButton();
            this.tbtnRuoli = new System.Windows.Forms.ToolStripButton();
            this.tbtnRules = new System.Windows.Forms.ToolStripButton();
            this.tbtnCert = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitUsers)).BeginInit();
            this.splitUsers.Panel1.SuspendLayout();
            this.splitUsers.Panel2.SuspendLayout();
            this.splitUsers.SuspendLayout();
            this.tlbRuoli.SuspendLayout();
            this.tlbUsers.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitUsers
            // 
            this.splitUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitUsers.Location = new System.Drawing.Point(0, 31);
            this.splitUsers.Name = "splitUsers";
            this.splitUsers.Panel1.Controls.Add(this.lstUsers);
            this.splitUsers.Panel1MinSize = 200;
            this.splitUsers.Panel2.Controls.Add(this.lstRuoli);
            this.splitUsers.Panel2.Controls.Add(this.tlbRuoli);
            this.splitUsers.Panel2MinSize = 200;
            this.splitUsers.Size = new System.Drawing.Size(618, 350);
            this.splitUsers.SplitterDistance = 400;
            this.splitUsers.TabIndex = 1;
            // 
            // lstUsers
            // 
            this.lstUsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstUsers.Location = new System.Drawing.Point(0, 0);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(400, 350);
            this.lstUsers.TabIndex = 1;
            this.lstUsers.UseCompatibleStateImageBehavior = false;
            this.lstUsers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstUsers_ColumnClick);
            this.lstUsers.SelectedIndexChanged += new System.EventHandler(this.lstUsers_SelectedIndexChanged);
            this.lstUsers.DoubleClick += new System.EventHandler(this.lstUsers_DoubleClick);
            // 
            // lstRuoli
            // 
            this.lstRuoli.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstRuoli.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstRuoli.Location = new System.Drawing.Point(0, 31);
            this.lstRuoli.Name = "lstRuoli";
            this.lstRuoli.Size = new System.Drawing.Size(214, 319);
            this.lstRuoli.TabIndex = 3;
            this.lstRuoli.UseCompatibleStateImageBehavior = false;
            this.lstRuoli.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstRuoli_AfterLabelEdit);
            this.lstRuoli.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lstRuoli_BeforeLabelEdit);
            this.lstRuoli.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstRuoli_ItemCheck);
            this.lstRuoli.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstRuoli_ItemChecked);
            this.lstRuoli.SelectedIndexChanged += new System.EventHandler(this.lstRuoli_SelectedIndexChanged);
            // 
            // tlbRuoli
            // 
            this.tlbRuoli.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbRuoli.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tlbRuoli.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnRuoliFilter,
            this.tbtnRuoloAdd,
            this.tbtnRuoloRename,
            this.tbtnRuoloRemove});
            this.tlbRuoli.Location = new System.Drawing.Point(0, 0);
            this.tlbRuoli.Name = "tlbRuoli";
            this.tlbRuoli.Size = new System.Drawing.Size(214, 31);
            this.tlbRuoli.TabIndex = 0;
            // 
            // tbtnRuoliFilter
            // 
            this.tbtnRuoliFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tbtnRuoliFilter.Name = "tbtnRuoliFilter";
            this.tbtnRuoliFilter.Size = new System.Drawing.Size(110, 31);
            this.tbtnRuoliFilter.SelectedIndexChanged += new System.EventHandler(this.tbtnRuoliFilter_SelectedIndexChanged);
            // 
            // tbtnRuoloAdd
            // 
            this.tbtnRuoloAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRuoloAdd.Image = Quamezo.PNGx24.element_add;
            this.tbtnRuoloAdd.Name = "tbtnRuoloAdd";
            this.tbtnRuoloAdd.RightToLeftAutoMirrorImage = true;
            this.tbtnRuoloAdd.Size = new System.Drawing.Size(28, 28);
            this.tbtnRuoloAdd.Text = "Nuovo ruolo";
            this.tbtnRuoloAdd.ToolTipText = "Aggiunge un nuovo ruolo";
            this.tbtnRuoloAdd.Click += new System.EventHandler(this.tbtnRuoloAdd_Click);
            // 
            // tbtnRuoloRename
            // 
            this.tbtnRuoloRename.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRuoloRename.Image = Quamezo.PNGx24.element_rename;
            this.tbtnRuoloRename.Name = "tbtnRuoloRename";
            this.tbtnRuoloRename.Size = new System.Drawing.Size(28, 28);
            this.tbtnRuoloRename.Text = "Rinomina ruolo";
            this.tbtnRuoloRename.ToolTipText = "Rinomina il ruolo";
            this.tbtnRuoloRename.Click += new System.EventHandler(this.tbtnRuoloRename_Click);
            // 
            // tbtnRuoloRemove
            // 
            this.tbtnRuoloRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRuoloRemove.Image = Quamezo.PNGx24.element_delete;
            this.tbtnRuoloRemove.Name = "tbtnRuoloRemove";
            this.tbtnRuoloRemove.RightToLeftAutoMirrorImage = true;
            this.tbtnRuoloRemove.Size = new System.Drawing.Size(28, 28);
            this.tbtnRuoloRemove.Text = "Elimina ruolo";
            this.tbtnRuoloRemove.ToolTipText = "Elimina il ruolo selezionato";
            this.tbtnRuoloRemove.Click += new System.EventHandler(this.tbtnRuoloRemove_Click);
            // 
            // tlbUsers
            // 
            this.tlbUsers.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbUsers.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tlbUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnAdd,
            this.tbtnEdit,
            this.tbtnRemove,
            this.tlbSep0,
            this.tbtnStatus,
            this.tbtnUnlinkTsid,
            this.tbtnResetPassword,
            this.tlbSep1,
            this.tbtnRefresh,
            this.tlbSep2,
            this.tbtnSettings,
            this.tbtnRuoli,
            this.tbtnRules,
            this.tbtnCert});
            this.tlbUsers.Location = new System.Drawing.Point(0, 0);
            this.tlbUsers.Name = "tlbUsers";
            this.tlbUsers.Size = new System.Drawing.Size(618, 31);
            this.tlbUsers.TabIndex = 0;
            // 
            // tbtnAdd
            // 
            this.tbtnAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnAdd.Image = Quamezo.PNGx24.navigate_plus_green;
            this.tbtnAdd.Name = "tbtnAdd";
            this.tbtnAdd.RightToLeftAutoMirrorImage = true;
            this.tbtnAdd.Size = new System.Drawing.Size(28, 28);
            this.tbtnAdd.Text = "Nuovo utente";
            this.tbtnAdd.ToolTipText = "Aggiunge un nuovo utente";
            this.tbtnAdd.Click += new System.EventHandler(this.tbtnAdd_Click);
            // 
            // tbtnEdit
            // 
            this.tbtnEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnEdit.Image = Quamezo.PNGx24.other_pencil;
            this.tbtnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnEdit.Name = "tbtnEdit";
            this.tbtnEdit.Size = new System.Drawing.Size(28, 28);
            this.tbtnEdit.Text = "Modifica utente";
            this.tbtnEdit.ToolTipText = "Modifica l'utente";
            this.tbtnEdit.Click += new System.EventHandler(this.tbtnEdit_Click);
            // 
            // tbtnRemove
            // 
            this.tbtnRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRemove.Image = Quamezo.PNGx24.navigate_minus_red;
            this.tbtnRemove.Name = "tbtnRemove";
            this.tbtnRemove.RightToLeftAutoMirrorImage = true;
            this.tbtnRemove.Size = new System.Drawing.Size(28, 28);
            this.tbtnRemove.Text = "Elimina utente";
            this.tbtnRemove.ToolTipText = "Elimina l'utente";
            this.tbtnRemove.Click += new System.EventHandler(this.tbtnRemove_Click);
            // 
            // tlbSep0
            // 
            this.tlbSep0.Name = "tlbSep0";
            this.tlbSep0.Size = new System.Drawing.Size(6, 31);
            // 
            // tbtnStatus
            // 
            this.tbtnStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnStatus.Image = Quamezo.PNGx24.lock_closed;
            this.tbtnStatus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnStatus.Name = "tbtnStatus";
            this.tbtnStatus.Size = new System.Drawing.Size(28, 28);
            this.tbtnStatus.Text = "Stato";
            this.tbtnStatus.Click += new System.EventHandler(this.tbtnStatus_Click);
            // 
            // tbtnUnlinkTsid
            // 
            this.tbtnUnlinkTsid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnUnlinkTsid.Image = Quamezo.PNGx24.ts_delete;
            this.tbtnUnlinkTsid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnUnlinkTsid.Name = "tbtnUnlinkTsid";
            this.tbtnUnlinkTsid.Size = new System.Drawing.Size(28, 28);
            this.tbtnUnlinkTsid.Text = "Scollega TeamSystem ID";
            this.tbtnUnlinkTsid.ToolTipText = "Elimina il collegamento al TeamSystem ID";
            this.tbtnUnlinkTsid.Click += new System.EventHandler(this.tbtnUnlinkTsid_Click);
            // 
            // tbtnResetPassword
            // 
            this.tbtnResetPassword.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnResetPassword.Image = Quamezo.PNGx24.tools_key1_delete;
            this.tbtnResetPassword.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnResetPassword.Name = "tbtnResetPassword";
            this.tbtnResetPassword.Size = new System.Drawing.Size(28, 28);
            this.tbtnResetPassword.Text = "Reset password";
            this.tbtnResetPassword.ToolTipText = "Reimposta la password al codice fiscale";
            this.tbtnResetPassword.Click += new System.EventHandler(this.tbtnResetPassword_Click);
            // 
            // tlbSep1
            // 
            this.tlbSep1.Name = "tlbSep1";
            this.tlbSep1.Size = new System.Drawing.Size(6, 31);
            // 
            // tbtnRefresh
            // 
            this.tbtnRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbtnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRefresh.Image = Quamezo.PNGx24.cursor_refresh;
            this.tbtnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnRefresh.Name = "tbtnRefresh";
            this.tbtnRefresh.Size = new System.Drawing.Size(28, 28);
            this.tbtnRefresh.Text = "Aggiorna utenti";
            this.tbtnRefresh.ToolTipText = "Aggiorna la lista degli utenti";
            this.tbtnRefresh.Click += new System.EventHandler(this.tbtnRefresh_Click);
            // 
            // tlbSep2
            // 
            this.tlbSep2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tlbSep2.Name = "tlbSep2";
            this.tlbSep2.Size = new System.Drawing.Size(6, 31);
            // 
            // tbtnSettings
            // 
            this.tbtnSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbtnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnSettings.Image = Quamezo.PNGx24.config_gears;
            this.tbtnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnSettings.Name = "tbtnSettings";
            this.tbtnSettings.Size = new System.Drawing.Size(28, 28);
            this.tbtnSettings.Text = "Configurazione";
            this.tbtnSettings.ToolTipText = "Configurazione autorizzazioni";
            this.tbtnSettings.Click += new System.EventHandler(this.tbtnSettings_Click);
            // 
            // tbtnRuoli
            // 
            this.tbtnRuoli.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRuoli.Image = Quamezo.PNGx24.elements;
            this.tbtnRuoli.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnRuoli.Name = "tbtnRuoli";
            this.tbtnRuoli.Size = new System.Drawing.Size(28, 28);
            this.tbtnRuoli.Text = "Ruoli e gruppi";
            this.tbtnRuoli.ToolTipText = "Modifica ruoli e gruppi dell'utente";
            this.tbtnRuoli.Click += new System.EventHandler(this.tbtnRuoli_Click);
            // 
            // tbtnRules
            // 
            this.tbtnRules.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnRules.Image = Quamezo.PNGx24.users_trafficlight_on;
            this.tbtnRules.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnRules.Name = "tbtnRules";
            this.tbtnRules.Size = new System.Drawing.Size(28, 28);
            this.tbtnRules.Text = "Autorizzazioni";
            this.tbtnRules.ToolTipText = "Autorizzazioni";
            this.tbtnRules.Click += new System.EventHandler(this.tbtnRules_Click);
            // 
            // tbtnCert
            // 
            this.tbtnCert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbtnCert.Image = Quamezo.PNGx24.users_user_certificate;
            this.tbtnCert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbtnCert.Name = "tbtnCert";
            this.tbtnCert.Size = new System.Drawing.Size(28, 28);
            this.tbtnCert.Text = "Attributi AgID";
            this.tbtnCert.ToolTipText = "Attributi utente a norma AgID";
            this.tbtnCert.Click += new System.EventHandler(this.tbtnCert_Click);
            // 
            // AuthUsersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 381);
            this.Controls.Add(this.splitUsers);
            this.Controls.Add(this.tlbUsers);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 300);
            this.Name = "AuthUsersForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Gestione utenti";
            this.splitUsers.Panel1.ResumeLayout(false);
            this.splitUsers.Panel2.ResumeLayout(false);
            this.splitUsers.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitUsers)).EndInit();
            this.splitUsers.ResumeLayout(false);
            this.tlbRuoli.ResumeLayout(false);
            this.tlbRuoli.PerformLayout();
            this.tlbUsers.ResumeLayout(false);
            this.tlbUsers.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SplitContainer splitUsers;
        private System.Windows.Forms.ToolStrip tlbUsers;
        private System.Windows.Forms.ToolStripButton tbtnAdd;
        private System.Windows.Forms.ToolStripSeparator tlbSep0;
        private System.Windows.Forms.ToolStripButton tbtnEdit;
        private System.Windows.Forms.ToolStripButton tbtnRefresh;
        private System.Windows.Forms.ToolStripSeparator tlbSep1;
        private System.Windows.Forms.ToolStripButton tbtnRemove;
        private System.Windows.Forms.ListView lstUsers;
        private System.Windows.Forms.ToolStripButton tbtnStatus;
        private System.Windows.Forms.ToolStripButton tbtnUnlinkTsid;
        private System.Windows.Forms.ToolStripButton tbtnResetPassword;
        private System.Windows.Forms.ToolStripSeparator tlbSep2;
        private System.Windows.Forms.ToolStripButton tbtnCert;
        private System.Windows.Forms.ToolStripButton tbtnRules;
        private System.Windows.Forms.ToolStripButton tbtnRuoli;
        private System.Windows.Forms.ToolStripButton tbtnRuoloRemove;
        private System.Windows.Forms.ToolStripButton tbtnRuoloRename;
        private System.Windows.Forms.ToolStripButton tbtnRuoloAdd;
        private System.Windows.Forms.ToolStripComboBox tbtnRuoliFilter;
        private System.Windows.Forms.ToolStrip tlbRuoli;
        private System.Windows.Forms.ListView lstRuoli;
        private System.Windows.Forms.ToolStripButton tbtnSettings;
    }
}
