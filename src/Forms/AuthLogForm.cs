/*
 * Shows authentication log records in a sortable list with two views: local entries read through
 * AuthLog, and sent records read through AuthSentLog. OnLoad calls Init, which runs the config
 * check, prepares the shared image list, font and context menu once through InitLog, and then
 * builds the columns and rows with RefreshLog(true). The toolbar buttons flip m_sent and rebuild
 * the columns, while the refresh button reloads only the rows. LogSorter is shared by every view
 * and orders rows by each cell's Tag when it has one. In the sent view, a double-click or the
 * context menu copies the selected row's UUID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.Forms
{
    internal class AuthLogForm : Form
    {
        /// <summary>
        /// Sorts rows by one column. Clicking the same column again reverses the order; clicking a
        /// new column starts ascending, except column 0, which starts descending.
        /// </summary>
        private class LogSorter : IComparer
        {
            private int m_column;
            private bool m_descending;
            public LogSorter(int column)
            {
                // With init true, the column is always set, even when it equals the current
                // m_column. For column 0, this gives descending order.
                SetColumn(column, true);
            }
            public void SetColumn(int column, bool init = false)
            {
                // Example: with column 3 active and ascending, SetColumn(3) turns it descending.
                // SetColumn(0) then switches to column 0 and descending.
                if (init || (column != m_column))
                {
                    m_column = column;
                    m_descending = (column == 0);
                }
                else
                {
                    m_descending = !m_descending;
                }
            }
            /// <summary>
            /// Prefers the cell's Tag, so cells tagged with timestamps compare by date instead of
            /// by their formatted text. Cells without a Tag compare by their Text.
            /// </summary>
            private IComparable Item(object obj)
            {
                ListViewItem.ListViewSubItem item = ((ListViewItem)obj).SubItems[m_column];
                return (item.Tag ?? item.Text) as IComparable;
            }
            public int Compare(object x, object y)
            {
                // If the left item yields no IComparable, the result is -1 before the direction is
                // applied.
                int result = Item(x)?.CompareTo(Item(y)) ?? -1;
                return m_descending ? -result : result;
            }

        }

        private readonly EDMConfig m_config;
        /// <summary>
        /// Defaults to false when there is no config or no flag. It decides whether the Sent button
        /// can be used.
        /// </summary>
        private readonly bool m_isGdprActivated;
        private readonly ImageList m_il = new ImageList();
        private readonly LogSorter m_sorter = new LogSorter(0);
        private readonly System.Windows.Forms.ContextMenu m_cm = new System.Windows.Forms.ContextMenu();
        private Font m_courier = null;
        /// <summary>
        /// Selects the view: false for local entries, true for sent records. It is read by
        /// RefreshLog and CopyUuid.
        /// </summary>
        private bool m_sent = false;

        private const string _Success = "Success";

        private const string _Failed = "Failed";

        private IContainer components = null;
        private ToolStrip tlbLog;
        private ListView lstLog;
        private ToolStripButton tbtnRefresh;
        private ToolStripButton tbtnLocal;
        private ToolStripButton tbtnSent;

        public AuthLogForm(EDMConfig config = null)
        {
            // A null argument falls back to the current global configuration.
            m_config = config ?? EDMConfig.Current;
            m_isGdprActivated = (m_config?.IsGdprActivated).GetValueOrDefault();
            InitializeComponent();
        }
        /// <summary>
        /// Called only from Dispose(true). m_courier is created in InitLog, so it may still be null
        /// here if InitLog never ran.
        /// </summary>
        private void OnDispose()
        {
            m_courier.DisposeIfValid();
            m_il.Dispose();
            m_cm.Dispose();
        }

        /// <summary>
        /// Must run once before RefreshLog, because rows use these image keys and the list sorts
        /// through m_sorter.
        /// </summary>
        private void InitLog()
        {
            m_il.ColorDepth = ColorDepth.Depth32Bit;
            m_il.ImageSize = new Size(16, 16);
            m_il.Images.Add(_Success, Quamezo.PNGx16.nav_plain_green);
            m_il.Images.Add(_Failed, Quamezo.PNGx16.nav_plain_red);
            Font font = lstLog.Font;
            // The UUID cells in the sent view use this font: Consolas, bold, one unit larger than
            // the list font.
            m_courier = new Font("Consolas", font.Size + 1, FontStyle.Bold, font.Unit);
            lstLog.SmallImageList = m_il;
            lstLog.View = View.Details;
            lstLog.FullRowSelect = true;
            lstLog.MultiSelect = false;
            lstLog.HideSelection = false;
            lstLog.ListViewItemSorter = m_sorter;
            m_cm.MenuItems.Add("Copia UUID", (_sender, _e) => CopyUuid());
        }

        /// <summary>
        /// Without init, it keeps the current columns and only reloads the rows for the view chosen
        /// by m_sent. With init, it first syncs the toolbar buttons, resets sorting and rebuilds
        /// the columns to match that view.
        /// </summary>
        private void RefreshLog(bool init = false)
        {
            // Builds a cell whose Tag holds the raw value, so LogSorter compares dates instead of
            // strings.
            ListViewItem.ListViewSubItem _Item(string _text, object _tag) => new ListViewItem.ListViewSubItem { Text = _text, Tag = _tag };
            lstLog.Items.Clear();
            if (init)
            {
                tbtnLocal.Checked = !m_sent;
                tbtnSent.Enabled = m_isGdprActivated;
                tbtnSent.Checked = m_sent;
                // The column layout changes between views, so sorting goes back to column 0,
                // descending.
                m_sorter.SetColumn(0, true);
                lstLog.Columns.Clear();
                lstLog.Columns.Add("Timestamp", 140);
                if (m_sent)
                {
                    lstLog.Columns.Add("Dal", 130);
                    lstLog.Columns.Add("Al", 130);
                    lstLog.Columns.Add("Qt", 50);
                    lstLog.Columns.Add("UUID", 300);
                    lstLog.Columns.Add("Note", 300);
                    lstLog.ContextMenu = m_cm; // context menu for sent logs only
                }
                else
                {
                    lstLog.Columns.Add("Azione", 80);
                    lstLog.Columns.Add("Messaggio", 300);
                    lstLog.Columns.Add("Host", 150);
                    lstLog.Columns.Add("Utente", 100);
                    lstLog.Columns.Add("TeamSystem ID", 130);
                    lstLog.Columns.Add("Funzione", 120);
                    lstLog.ContextMenu = null;
                }
            }
            try
            {
                // Any exception raised while reading is handled by the catch below. Rows added
                // before the failure stay in the list.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    if (m_sent)
                    {
                        using (AuthSentLog log = new AuthSentLog(m_config))
                        {
                            log.Sequential = true;
                            log.Open();
                            while (log.MoveNext())
                            {
                                AuthSentLogRecord row = log.Row;
                                var item = new ListViewItem();
                                var uuid = row.Uuid;
                                string uuidLabel = uuid.ToString("D");
                                // CopyUuid reads this Tag. The "D" format gives the hyphenated
                                // 36-character form.
                                item.Tag = uuidLabel;
                                // Needed so the blue Consolas style on the UUID cell is shown;
                                // otherwise the row style would apply to every cell.
                                item.UseItemStyleForSubItems = false;
                                var subitems = item.SubItems;
                                // Compromised records get the red icon; all others get the green
                                // one.
                                item.ImageKey = row.Compromised ? _Failed : _Success;
                                item.Text = row.Timestamp.ToString("G");
                                // Tagging the first cell makes column 0 sort by the actual
                                // timestamp.
                                subitems[0].Tag = row.Timestamp;
                                subitems.Add(_Item(row.First.ToString("G"), row.First));
                                subitems.Add(_Item(row.Last.ToString("G"), row.Last));
                                subitems.Add(row.Count.ToString("N0"));
                                subitems.Add(new ListViewItem.ListViewSubItem { Text = uuidLabel, ForeColor = Color.Blue, Font = m_courier });
                                subitems.Add(row.Notes ?? "-");
                                lstLog.Items.Add(item);
                            }
                        }
                    }
                    else
                    {
                        using (AuthLog log = new AuthLog(m_config))
                        {
                            log.Sequential = true;
                            log.Open();
                            while (log.MoveNext())
                            {
                                AlbenixLogData data = log.Row.DeserializeData();
                                var item = new ListViewItem();
                                var subitems = item.SubItems;
                                // Only LoginFailed entries get the red icon; every other action
                                // gets the green one.
                                item.ImageKey = data.Action == AlbenixLogAction.LoginFailed ? _Failed : _Success;
                                item.Text = data.Timestamp.ToString("G");
                                subitems[0].Tag = data.Timestamp;
                                subitems.Add(data.Action.ToString());
                                // Empty values are shown as "-", which keeps the cells from
                                // looking blank.
                                subitems.Add(data.Message.ValidTrimmedString("-"));
                                subitems.Add(data.Host.ValidTrimmedString("-"));
                                subitems.Add(data.User.ValidTrimmedString("-"));
                                subitems.Add(data.Tsid.ValidTrimmedString("-"));
                                subitems.Add(data.Function.ValidTrimmedString("-"));
                                lstLog.Items.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                e.CatchAndMessage();
            }
        }

        /// <summary>
        /// Works only in the sent view, because only sent rows carry the UUID in their Tag.
        /// </summary>
        private void CopyUuid()
        {
            if (!m_sent)
            {
                return;
            }

            ListView.SelectedListViewItemCollection selected = lstLog.SelectedItems;
            // MultiSelect is off, so at most one row can be selected.
            if (selected.Count == 1)
            {
                var item = selected[0];
                Clipboard.SetText((item.Tag as string) ?? "");
            }
        }

        /// <summary>
        /// If the admin check, InitLog or the first load throws, the error is passed to
        /// CatchAndMessage and the form closes.
        /// </summary>
        private void Init()
        {
            try
            {
                m_config.IsNotAdminException();
                InitLog();
                RefreshLog(true);
            }
            catch (Exception e)
            {
                e.CatchAndMessage();
                Close();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Init runs before base.OnLoad, so the list is already filled when the Load event
            // fires.
            Init();

            base.OnLoad(e);
        }

        private void tbtnRefresh_Click(object sender, EventArgs e)
        {
            RefreshLog();
        }

        private void lstLog_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Updates the column and direction first; Sort then reorders the rows with the shared
            // m_sorter.
            m_sorter.SetColumn(e.Column);
            lstLog.Sort();
        }

        private void tbtnLocal_Click(object sender, EventArgs e)
        {
            // Rebuilds only when the view actually changes, so clicking the active button does not
            // reload.
            if (m_sent)
            {
                m_sent = false;
                RefreshLog(true);
            }
        }

        private void tbtnSent_Click(object sender, EventArgs e)
        {
            // This button is enabled only when GDPR is active (see RefreshLog init).
            if (!m_sent)
            {
                m_sent = true;
                RefreshLog(true);
            }
        }

        private void lstLog_DoubleClick(object sender, EventArgs e)
        {
            // Does nothing in the local view; CopyUuid checks m_sent itself.
            CopyUuid();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the image list, font and context menu, which are not part of
                // components.
                OnDispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the toolbar and the list and wires the click handlers. lstLog fills the space
        /// left below the toolbar.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AuthLogForm));
            tlbLog = new ToolStrip();
            tbtnRefresh = new ToolStripButton();
            tbtnLocal = new ToolStripButton();
            tbtnSent = new ToolStripButton();
            lstLog = new ListView();
            tlbLog.SuspendLayout();
            SuspendLayout();
            // 
            // tlbLog
            // 
            tlbLog.GripStyle = ToolStripGripStyle.Hidden;
            tlbLog.ImageScalingSize = new Size(24, 24);
            tlbLog.Items.AddRange(new ToolStripItem[] { tbtnRefresh, tbtnLocal, tbtnSent });
            tlbLog.Location = new Point(0, 0);
            tlbLog.Name = "tlbLog";
            tlbLog.Size = new Size(618, 31);
            tlbLog.TabIndex = 0;
            tlbLog.Text = "Regole";
            // 
            // tbtnRefresh
            // 
            tbtnRefresh.Alignment = ToolStripItemAlignment.Right;
            tbtnRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tbtnRefresh.Image = Quamezo.PNGx24.cursor_refresh;
            tbtnRefresh.ImageTransparentColor = Color.Magenta;
            tbtnRefresh.Name = "tbtnRefresh";
            tbtnRefresh.Size = new Size(28, 28);
            tbtnRefresh.Text = "Aggiorna utenti";
            tbtnRefresh.ToolTipText = "Aggiorna la lista degli utenti";
            tbtnRefresh.Click += new EventHandler(tbtnRefresh_Click);
            // 
            // tbtnLocal
            // 
            tbtnLocal.Image = Quamezo.PNGx24.clipboard_empty;
            tbtnLocal.ImageTransparentColor = Color.Magenta;
            tbtnLocal.Name = "tbtnLocal";
            tbtnLocal.Size = new Size(66, 28);
            tbtnLocal.Text = "Locali";
            tbtnLocal.ToolTipText = "Visualizza i log locali";
            tbtnLocal.Click += new EventHandler(tbtnLocal_Click);
            // 
            // tbtnSent
            // 
            tbtnSent.Image = Quamezo.PNGx24.clipboard_next;
            tbtnSent.ImageTransparentColor = Color.Magenta;
            tbtnSent.Name = "tbtnSent";
            tbtnSent.Size = new Size(67, 28);
            tbtnSent.Text = "Inviati";
            tbtnSent.Click += new EventHandler(tbtnSent_Click);
            // 
            // lstLog
            // 
            lstLog.BorderStyle = BorderStyle.None;
            lstLog.Dock = DockStyle.Fill;
            lstLog.Location = new Point(0, 31);
            lstLog.Name = "lstLog";
            lstLog.Size = new Size(618, 350);
            lstLog.TabIndex = 1;
            lstLog.UseCompatibleStateImageBehavior = false;
            lstLog.ColumnClick += new ColumnClickEventHandler(lstLog_ColumnClick);
            lstLog.DoubleClick += new EventHandler(lstLog_DoubleClick);
            // 
            // AuthLogForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(618, 381);
            Controls.Add(lstLog);
            Controls.Add(tlbLog);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            MinimumSize = new Size(300, 300);
            Name = "AuthLogForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Visualizzazione log";
            tlbLog.ResumeLayout(false);
            tlbLog.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
