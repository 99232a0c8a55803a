namespace ValroVex.Forms
{
partial class LicenseForm
{
  private System.ComponentModel.IContainer components = null;

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      OnDispose();
      components?.Dispose();
    }
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    System.ComponentModel.ComponentResourceManager resources =
                              new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
    this.lstModules = new System.Windows.Forms.ListView();
    this.splitRegistries = new System.Windows.Forms.SplitContainer();
    this.lstCustomer = new System.Windows.Forms.ListView();
    this.lblCustomerL = new System.Windows.Forms.Label();
    this.lstIssuer = new System.Windows.Forms.ListView();
    this.lblIssuerL = new System.Windows.Forms.Label();
    ((System.ComponentModel.ISupportInitialize)(this.splitRegistries)).BeginInit();
    this.splitRegistries.Panel1.SuspendLayout();
    this.splitRegistries.Panel2.SuspendLayout();
    this.splitRegistries.SuspendLayout();
    this.SuspendLayout();
    //
    // lstModules
    //
    this.lstModules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top
                           | System.Windows.Forms.AnchorStyles.Bottom)
                           | System.Windows.Forms.AnchorStyles.Left)
                           | System.Windows.Forms.AnchorStyles.Right)));
    this.lstModules.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.lstModules.Location = new System.Drawing.Point(0, 150);
    this.lstModules.Name = "lstModules";
    this.lstModules.Size = new System.Drawing.Size(618, 282);
    this.lstModules.TabIndex = 2;
    this.lstModules.UseCompatibleStateImageBehavior = false;
    this.lstModules.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstModules_ColumnClick);
    this.lstModules.SelectedIndexChanged += new System.EventHandler(this.lstModules_SelectedIndexChanged);
    //
    // splitRegistries
    //
    this.splitRegistries.Dock = System.Windows.Forms.DockStyle.Top;
    this.splitRegistries.Location = new System.Drawing.Point(0, 0);
    this.splitRegistries.Name = "splitRegistries";
    //
    // splitRegistries.Panel1
    //
    this.splitRegistries.Panel1.Controls.Add(this.lstCustomer);
    this.splitRegistries.Panel1.Controls.Add(this.lblCustomerL);
    this.splitRegistries.Panel1MinSize = 198;
    //
    // splitRegistries.Panel2
    //
    this.splitRegistries.Panel2.Controls.Add(this.lstIssuer);
    this.splitRegistries.Panel2.Controls.Add(this.lblIssuerL);
    this.splitRegistries.Panel2MinSize = 198;
    this.splitRegistries.Size = new System.Drawing.Size(618, 144);
    this.splitRegistries.SplitterDistance = 307;
    this.splitRegistries.TabIndex = 0;
    this.splitRegistries.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitRegistries_SplitterMoved);
    //
    // lstCustomer
    //
    this.lstCustomer.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.lstCustomer.Dock = System.Windows.Forms.DockStyle.Fill;
    this.lstCustomer.Location = new System.Drawing.Point(0, 18);
    this.lstCustomer.Name = "lstCustomer";
    this.lstCustomer.Size = new System.Drawing.Size(307, 126);
    this.lstCustomer.TabIndex = 1;
    this.lstCustomer.UseCompatibleStateImageBehavior = false;
    this.lstCustomer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstCustomer_MouseClick);
    //
    // lblCustomerL
    //
    this.lblCustomerL.Dock = System.Windows.Forms.DockStyle.Top;
    this.lblCustomerL.Location = new System.Drawing.Point(0, 0);
    this.lblCustomerL.Name = "lblCustomerL";
    this.lblCustomerL.Size = new System.Drawing.Size(307, 18);
    this.lblCustomerL.TabIndex = 0;
    this.lblCustomerL.Text = "Cliente";
    this.lblCustomerL.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    //
    // lstIssuer
    //
    this.lstIssuer.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.lstIssuer.Dock = System.Windows.Forms.DockStyle.Fill;
    this.lstIssuer.Location = new System.Drawing.Point(0, 18);
    this.lstIssuer.Name = "lstIssuer";
    this.lstIssuer.Size = new System.Drawing.Size(307, 126);
    this.lstIssuer.TabIndex = 1;
    this.lstIssuer.UseCompatibleStateImageBehavior = false;
    //
    // lblIssuerL
    //
    this.lblIssuerL.Dock = System.Windows.Forms.DockStyle.Top;
    this.lblIssuerL.Location = new System.Drawing.Point(0, 0);
    this.lblIssuerL.Name = "lblIssuerL";
    this.lblIssuerL.Size = new System.Drawing.Size(307, 18);
    this.lblIssuerL.TabIndex = 0;
    this.lblIssuerL.Text = "Fornitore";
    this.lblIssuerL.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    //
    // LicenseForm
    //
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(618, 432);
    this.Controls.Add(this.lstModules);
    this.Controls.Add(this.splitRegistries);
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.MinimizeBox = false;
    this.MinimumSize = new System.Drawing.Size(634, 430);
    this.Name = "LicenseForm";
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    this.Text = "Licenza d'uso";
    this.splitRegistries.Panel1.ResumeLayout(false);
    this.splitRegistries.Panel2.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this.splitRegistries)).EndInit();
    this.splitRegistries.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  private System.Windows.Forms.ListView lstModules;
  private System.Windows.Forms.SplitContainer splitRegistries;
  private System.Windows.Forms.ListView lstCustomer;
  private System.Windows.Forms.Label lblCustomerL;
  private System.Windows.Forms.ListView lstIssuer;
  private System.Windows.Forms.Label lblIssuerL;
}
}
