using System;
using System.ComponentModel;
using System.Windows.Forms;
using ValroVex.DB;

namespace ValroVex.Forms
{
    /// <summary>
    /// Impostazioni di un database SQL Server: server, autenticazione, utente, password e nome del
    /// database. I valori modificati vanno direttamente nel <see cref="Database"/> assegnato.
    /// </summary>
    internal partial class DatabaseSqlControl : UserControl
    {
        private DatabaseSql m_database = new DatabaseSql();
        private readonly ControlFlag m_updating = new ControlFlag();
        private bool m_lockServer;
        private bool m_lockSecurity;
        private bool m_lockName;
        private bool m_enumerated;

        public DatabaseSqlControl()
        {
            InitializeComponent();
            UpdateControls();
        }

        /// <summary>
        /// The settings shown and edited. The object is kept, not copied, so the caller sees each
        /// change at once.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseSql Database
        {
            get { return m_database; }
            set
            {
                m_database = value ?? new DatabaseSql();
                UpdateControls();
            }
        }

        [DefaultValue(false)]
        public bool LockServer
        {
            get { return m_lockServer; }
            set { m_lockServer = value; CheckControls(); }
        }

        [DefaultValue(false)]
        public bool LockSecurity
        {
            get { return m_lockSecurity; }
            set { m_lockSecurity = value; CheckControls(); }
        }

        [DefaultValue(false)]
        public bool LockName
        {
            get { return m_lockName; }
            set { m_lockName = value; CheckControls(); }
        }

        private void CheckControls()
        {
            cmbServer.Enabled = !m_lockServer;
            radWindows.Enabled = !m_lockSecurity;
            radSql.Enabled = !m_lockSecurity;
            // User and password count only with SQL Server authentication.
            var login = !m_lockSecurity && !m_database.IntegratedSecurity;
            txtUser.Enabled = login;
            txtPassword.Enabled = login;
            txtName.Enabled = !m_lockName;
        }

        private void UpdateControls()
        {
            using (m_updating.Set(CheckControls))
            {
                cmbServer.Text = m_database.Server;
                radWindows.Checked = m_database.IntegratedSecurity;
                radSql.Checked = !m_database.IntegratedSecurity;
                txtUser.Text = m_database.User;
                txtPassword.Text = m_database.Password;
                txtName.Text = m_database.Name;
            }
        }

        private void cmbServer_DropDown(object sender, EventArgs e)
        {
            // The network scan is slow, so it runs once, the first time the list is opened. A
            // failed scan leaves the list empty and the name can still be typed.
            if (m_enumerated)
                return;
            m_enumerated = true;
            using (new WaitCursor(this))
            using (Fault.ActionDebug())
            {
                var instances = DatabaseSql.EnumInstances();
                if (instances != null)
                    cmbServer.Items.AddRange(instances);
            }
        }

        private void cmbServer_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_database.Server = cmbServer.Text;
        }

        private void OnSecurityChanged(object sender, EventArgs e)
        {
            if (m_updating)
                return;
            m_database.IntegratedSecurity = radWindows.Checked;
            CheckControls();
        }

        private void txtUser_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_database.User = txtUser.Text;
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_database.Password = txtPassword.Text;
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                m_database.Name = txtName.Text;
        }
    }
}
