namespace ValroVex.Forms
{
    partial class AuthRulesForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlbRules = new System.Windows.Forms.ToolStrip();
            this.tbtnAdd = new System.Windows.Forms.ToolStripButton();
            this.tbtnRemove = new System.Windows.Forms.ToolStripButton();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colTags = new System.Windows.Forms.ColumnHeader();
            this.lstRules = new System.Windows.Forms.ListView();
            this.lblNameL = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblTagsL = new System.Windows.Forms.Label();
            this.txtTags = new System.Windows.Forms.TextBox();
            this.lblPermissionsL = new System.Windows.Forms.Label();
            this.clbPermissions = new System.Windows.Forms.CheckedListBox();
            this.lblUsersL = new System.Windows.Forms.Label();
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.btnUserAdd = new System.Windows.Forms.Button();
            this.btnUserRemove = new System.Windows.Forms.Button();
            this.lblObjectsL = new System.Windows.Forms.Label();
            this.lstObjects = new System.Windows.Forms.ListBox();
            this.btnObjectAdd = new System.Windows.Forms.Button();
            this.btnObjectRemove = new System.Windows.Forms.Button();
            this.lblConditionL = new System.Windows.Forms.Label();
            this.cmbAttribute = new System.Windows.Forms.ComboBox();
            this.cmbOperator = new System.Windows.Forms.ComboBox();
            this.cmbB = new System.Windows.Forms.ComboBox();
            this.cmbC = new System.Windows.Forms.ComboBox();
            this.lblFilterL = new System.Windows.Forms.Label();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.lblNotesL = new System.Windows.Forms.Label();
            this.txtNotes = new System.Windows.Forms.TextBox();
            this.line1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.tlbRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlbRules
            // 
            this.tlbRules.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tlbRules.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tlbRules.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnAdd,
            this.tbtnRemove});
            this.tlbRules.Location = new System.Drawing.Point(0, 0);
            this.tlbRules.Name = "tlbRules";
            this.tlbRules.Size = new System.Drawing.Size(760, 31);
            this.tlbRules.TabIndex = 0;
            // 
            // tbtnAdd
            // 
            this.tbtnAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.tbtnAdd.Image = Quamezo.PNGx24.element_add;
            this.tbtnAdd.Name = "tbtnAdd";
            this.tbtnAdd.Size = new System.Drawing.Size(100, 28);
            this.tbtnAdd.Text = "Nuova regola";
            this.tbtnAdd.ToolTipText = "Aggiunge una nuova regola";
            this.tbtnAdd.Click += new System.EventHandler(this.tbtnAdd_Click);
            // 
            // tbtnRemove
            // 
            this.tbtnRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.tbtnRemove.Image = Quamezo.PNGx24.element_delete;
            this.tbtnRemove.Name = "tbtnRemove";
            this.tbtnRemove.Size = new System.Drawing.Size(100, 28);
            this.tbtnRemove.Text = "Elimina regola";
            this.tbtnRemove.ToolTipText = "Elimina la regola selezionata";
            this.tbtnRemove.Click += new System.EventHandler(this.tbtnRemove_Click);
            // 
            // lstRules
            // 
            this.lstRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colTags});
            this.lstRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstRules.CheckBoxes = true;
            this.lstRules.FullRowSelect = true;
            this.lstRules.HideSelection = false;
            this.lstRules.Location = new System.Drawing.Point(6, 37);
            this.lstRules.MultiSelect = false;
            this.lstRules.Name = "lstRules";
            this.lstRules.Size = new System.Drawing.Size(240, 465);
            this.lstRules.TabIndex = 1;
            this.lstRules.UseCompatibleStateImageBehavior = false;
            this.lstRules.View = System.Windows.Forms.View.Details;
            this.lstRules.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstRules_ItemChecked);
            this.lstRules.SelectedIndexChanged += new System.EventHandler(this.lstRules_SelectedIndexChanged);
            // 
            // lblNameL
            // 
            this.lblNameL.AutoSize = true;
            this.lblNameL.Location = new System.Drawing.Point(254, 37);
            this.lblNameL.Name = "lblNameL";
            this.lblNameL.Size = new System.Drawing.Size(35, 13);
            this.lblNameL.TabIndex = 2;
            this.lblNameL.Text = "Nome";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(254, 55);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(240, 20);
            this.txtName.TabIndex = 3;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblTagsL
            // 
            this.lblTagsL.AutoSize = true;
            this.lblTagsL.Location = new System.Drawing.Point(500, 37);
            this.lblTagsL.Name = "lblTagsL";
            this.lblTagsL.Size = new System.Drawing.Size(150, 13);
            this.lblTagsL.TabIndex = 4;
            this.lblTagsL.Text = "Etichette (separate da virgola)";
            // 
            // txtTags
            // 
            this.txtTags.Location = new System.Drawing.Point(500, 55);
            this.txtTags.Name = "txtTags";
            this.txtTags.Size = new System.Drawing.Size(254, 20);
            this.txtTags.TabIndex = 5;
            this.txtTags.TextChanged += new System.EventHandler(this.txtTags_TextChanged);
            // 
            // lblPermissionsL
            // 
            this.lblPermissionsL.AutoSize = true;
            this.lblPermissionsL.Location = new System.Drawing.Point(254, 83);
            this.lblPermissionsL.Name = "lblPermissionsL";
            this.lblPermissionsL.Size = new System.Drawing.Size(48, 13);
            this.lblPermissionsL.TabIndex = 6;
            this.lblPermissionsL.Text = "Permessi";
            // 
            // clbPermissions
            // 
            this.clbPermissions.CheckOnClick = true;
            this.clbPermissions.FormattingEnabled = true;
            this.clbPermissions.Location = new System.Drawing.Point(254, 101);
            this.clbPermissions.MultiColumn = true;
            this.clbPermissions.ColumnWidth = 240;
            this.clbPermissions.Name = "clbPermissions";
            this.clbPermissions.Size = new System.Drawing.Size(500, 64);
            this.clbPermissions.TabIndex = 7;
            this.clbPermissions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbPermissions_ItemCheck);
            // 
            // lblUsersL
            // 
            this.lblUsersL.AutoSize = true;
            this.lblUsersL.Location = new System.Drawing.Point(254, 173);
            this.lblUsersL.Name = "lblUsersL";
            this.lblUsersL.Size = new System.Drawing.Size(36, 13);
            this.lblUsersL.TabIndex = 8;
            this.lblUsersL.Text = "Utenti";
            // 
            // lstUsers
            // 
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.HorizontalScrollbar = true;
            this.lstUsers.Location = new System.Drawing.Point(254, 191);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(246, 108);
            this.lstUsers.TabIndex = 9;
            this.lstUsers.SelectedIndexChanged += new System.EventHandler(this.lstUsers_SelectedIndexChanged);
            // 
            // btnUserAdd
            // 
            this.btnUserAdd.Location = new System.Drawing.Point(254, 303);
            this.btnUserAdd.Name = "btnUserAdd";
            this.btnUserAdd.Size = new System.Drawing.Size(80, 24);
            this.btnUserAdd.TabIndex = 10;
            this.btnUserAdd.Text = "Aggiungi";
            this.btnUserAdd.UseVisualStyleBackColor = true;
            this.toolTips.SetToolTip(this.btnUserAdd, "Aggiunge una condizione sugli utenti");
            this.btnUserAdd.Click += new System.EventHandler(this.btnUserAdd_Click);
            // 
            // btnUserRemove
            // 
            this.btnUserRemove.Location = new System.Drawing.Point(340, 303);
            this.btnUserRemove.Name = "btnUserRemove";
            this.btnUserRemove.Size = new System.Drawing.Size(80, 24);
            this.btnUserRemove.TabIndex = 11;
            this.btnUserRemove.Text = "Elimina";
            this.btnUserRemove.UseVisualStyleBackColor = true;
            this.toolTips.SetToolTip(this.btnUserRemove, "Elimina la condizione selezionata");
            this.btnUserRemove.Click += new System.EventHandler(this.btnUserRemove_Click);
            // 
            // lblObjectsL
            // 
            this.lblObjectsL.AutoSize = true;
            this.lblObjectsL.Location = new System.Drawing.Point(508, 173);
            this.lblObjectsL.Name = "lblObjectsL";
            this.lblObjectsL.Size = new System.Drawing.Size(42, 13);
            this.lblObjectsL.TabIndex = 12;
            this.lblObjectsL.Text = "Oggetti";
            // 
            // lstObjects
            // 
            this.lstObjects.FormattingEnabled = true;
            this.lstObjects.HorizontalScrollbar = true;
            this.lstObjects.Location = new System.Drawing.Point(508, 191);
            this.lstObjects.Name = "lstObjects";
            this.lstObjects.Size = new System.Drawing.Size(246, 108);
            this.lstObjects.TabIndex = 13;
            this.lstObjects.SelectedIndexChanged += new System.EventHandler(this.lstObjects_SelectedIndexChanged);
            // 
            // btnObjectAdd
            // 
            this.btnObjectAdd.Location = new System.Drawing.Point(508, 303);
            this.btnObjectAdd.Name = "btnObjectAdd";
            this.btnObjectAdd.Size = new System.Drawing.Size(80, 24);
            this.btnObjectAdd.TabIndex = 14;
            this.btnObjectAdd.Text = "Aggiungi";
            this.btnObjectAdd.UseVisualStyleBackColor = true;
            this.toolTips.SetToolTip(this.btnObjectAdd, "Aggiunge una condizione sugli oggetti");
            this.btnObjectAdd.Click += new System.EventHandler(this.btnObjectAdd_Click);
            // 
            // btnObjectRemove
            // 
            this.btnObjectRemove.Location = new System.Drawing.Point(594, 303);
            this.btnObjectRemove.Name = "btnObjectRemove";
            this.btnObjectRemove.Size = new System.Drawing.Size(80, 24);
            this.btnObjectRemove.TabIndex = 15;
            this.btnObjectRemove.Text = "Elimina";
            this.btnObjectRemove.UseVisualStyleBackColor = true;
            this.toolTips.SetToolTip(this.btnObjectRemove, "Elimina la condizione selezionata");
            this.btnObjectRemove.Click += new System.EventHandler(this.btnObjectRemove_Click);
            // 
            // lblConditionL
            // 
            this.lblConditionL.AutoSize = true;
            this.lblConditionL.Location = new System.Drawing.Point(254, 340);
            this.lblConditionL.Name = "lblConditionL";
            this.lblConditionL.Size = new System.Drawing.Size(260, 13);
            this.lblConditionL.TabIndex = 16;
            this.lblConditionL.Text = "Condizione selezionata: attributo, operatore e valori";
            // 
            // cmbAttribute
            // 
            this.cmbAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAttribute.FormattingEnabled = true;
            this.cmbAttribute.Location = new System.Drawing.Point(254, 358);
            this.cmbAttribute.Name = "cmbAttribute";
            this.cmbAttribute.Size = new System.Drawing.Size(120, 21);
            this.cmbAttribute.TabIndex = 17;
            this.cmbAttribute.SelectedIndexChanged += new System.EventHandler(this.cmbAttribute_SelectedIndexChanged);
            // 
            // cmbOperator
            // 
            this.cmbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperator.FormattingEnabled = true;
            this.cmbOperator.Location = new System.Drawing.Point(380, 358);
            this.cmbOperator.Name = "cmbOperator";
            this.cmbOperator.Size = new System.Drawing.Size(150, 21);
            this.cmbOperator.TabIndex = 18;
            this.cmbOperator.SelectedIndexChanged += new System.EventHandler(this.cmbOperator_SelectedIndexChanged);
            // 
            // cmbB
            // 
            this.cmbB.FormattingEnabled = true;
            this.cmbB.Location = new System.Drawing.Point(536, 358);
            this.cmbB.Name = "cmbB";
            this.cmbB.Size = new System.Drawing.Size(110, 21);
            this.cmbB.TabIndex = 19;
            this.cmbB.TextChanged += new System.EventHandler(this.cmbB_TextChanged);
            // 
            // cmbC
            // 
            this.cmbC.FormattingEnabled = true;
            this.cmbC.Location = new System.Drawing.Point(652, 358);
            this.cmbC.Name = "cmbC";
            this.cmbC.Size = new System.Drawing.Size(102, 21);
            this.cmbC.TabIndex = 20;
            this.cmbC.TextChanged += new System.EventHandler(this.cmbC_TextChanged);
            // 
            // lblFilterL
            // 
            this.lblFilterL.AutoSize = true;
            this.lblFilterL.Location = new System.Drawing.Point(254, 387);
            this.lblFilterL.Name = "lblFilterL";
            this.lblFilterL.Size = new System.Drawing.Size(84, 13);
            this.lblFilterL.TabIndex = 21;
            this.lblFilterL.Text = "Filtro dei record";
            // 
            // txtFilter
            // 
            this.txtFilter.Location = new System.Drawing.Point(254, 405);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(500, 20);
            this.txtFilter.TabIndex = 22;
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // lblNotesL
            // 
            this.lblNotesL.AutoSize = true;
            this.lblNotesL.Location = new System.Drawing.Point(254, 433);
            this.lblNotesL.Name = "lblNotesL";
            this.lblNotesL.Size = new System.Drawing.Size(30, 13);
            this.lblNotesL.TabIndex = 23;
            this.lblNotesL.Text = "Note";
            // 
            // txtNotes
            // 
            this.txtNotes.Location = new System.Drawing.Point(254, 451);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNotes.Size = new System.Drawing.Size(500, 51);
            this.txtNotes.TabIndex = 24;
            this.txtNotes.TextChanged += new System.EventHandler(this.txtNotes_TextChanged);
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.line1.Enabled = false;
            this.line1.Location = new System.Drawing.Point(0, 510);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(760, 1);
            this.line1.TabIndex = 25;
            // 
            // btnOK
            // 
            this.btnOK.Image = Quamezo.PNGx24.navigate_check_green;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(556, 518);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 36);
            this.btnOK.TabIndex = 26;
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
            this.btnCancel.Location = new System.Drawing.Point(658, 518);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 36);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // colName
            // 
            this.colName.Text = "Regola";
            this.colName.Width = 150;
            // 
            // colTags
            // 
            this.colTags.Text = "Etichette";
            this.colTags.Width = 86;
            // 
            // AuthRulesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(760, 560);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.txtNotes);
            this.Controls.Add(this.lblNotesL);
            this.Controls.Add(this.txtFilter);
            this.Controls.Add(this.lblFilterL);
            this.Controls.Add(this.cmbC);
            this.Controls.Add(this.cmbB);
            this.Controls.Add(this.cmbOperator);
            this.Controls.Add(this.cmbAttribute);
            this.Controls.Add(this.lblConditionL);
            this.Controls.Add(this.btnObjectRemove);
            this.Controls.Add(this.btnObjectAdd);
            this.Controls.Add(this.lstObjects);
            this.Controls.Add(this.lblObjectsL);
            this.Controls.Add(this.btnUserRemove);
            this.Controls.Add(this.btnUserAdd);
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.lblUsersL);
            this.Controls.Add(this.clbPermissions);
            this.Controls.Add(this.lblPermissionsL);
            this.Controls.Add(this.txtTags);
            this.Controls.Add(this.lblTagsL);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblNameL);
            this.Controls.Add(this.lstRules);
            this.Controls.Add(this.tlbRules);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthRulesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Autorizzazioni";
            this.tlbRules.ResumeLayout(false);
            this.tlbRules.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip tlbRules;
        private System.Windows.Forms.ToolStripButton tbtnAdd;
        private System.Windows.Forms.ToolStripButton tbtnRemove;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colTags;
        private System.Windows.Forms.ListView lstRules;
        private System.Windows.Forms.Label lblNameL;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblTagsL;
        private System.Windows.Forms.TextBox txtTags;
        private System.Windows.Forms.Label lblPermissionsL;
        private System.Windows.Forms.CheckedListBox clbPermissions;
        private System.Windows.Forms.Label lblUsersL;
        private System.Windows.Forms.ListBox lstUsers;
        private System.Windows.Forms.Button btnUserAdd;
        private System.Windows.Forms.Button btnUserRemove;
        private System.Windows.Forms.Label lblObjectsL;
        private System.Windows.Forms.ListBox lstObjects;
        private System.Windows.Forms.Button btnObjectAdd;
        private System.Windows.Forms.Button btnObjectRemove;
        private System.Windows.Forms.Label lblConditionL;
        private System.Windows.Forms.ComboBox cmbAttribute;
        private System.Windows.Forms.ComboBox cmbOperator;
        private System.Windows.Forms.ComboBox cmbB;
        private System.Windows.Forms.ComboBox cmbC;
        private System.Windows.Forms.Label lblFilterL;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.Label lblNotesL;
        private System.Windows.Forms.TextBox txtNotes;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip toolTips;
    }
}
