/*
 * Provides a window for managing user accounts and, in an optional side panel, the roles or groups
 * linked to each user. OnLoad runs Init, which checks the login, reads whether the current user is
 * an administrator, prepares the data tables, builds both list views and fills them through
 * RefreshUsers, which in turn calls RefreshRuoli. A user selection change runs SyncRuoli, which
 * ticks the roles the selected user holds, and then CheckControls, which enables toolbar buttons
 * from the admin flag and the selected record. Every editing action saves with Update and calls
 * CancelUpdate on failure. The shared m_updating flag is raised around programmatic list changes
 * so the list event handlers skip their work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ValroVex;
using ValroVex.Data;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    //==========================================================================
    internal partial class AuthUsersForm : Form
    {
        /// <summary>
        /// Fore colours for list rows: SUColor marks users with IsSU and system roles (Sistema),
        /// CurrentColor marks the logged-in user, and DisabledColor marks users that are not
        /// enabled.
        /// </summary>
        public static Color SUColor { get; } = Color.DarkRed;
        public static Color CurrentColor { get; } = Color.Blue;
        public static Color DisabledColor { get; } = Color.DimGray;

        /// <summary>
        /// Passed to AuthUserForm when adding or editing a user. Init filters it to rows with
        /// FlagPF true, sorted by Alias, and it is closed again after each saved add or edit.
        /// </summary>
        readonly EDM.Anag01Anagrafica m_anagrafica;
        /// <summary>
        /// Init opens it with SkipLoad set, so its rows are only read when RefreshUsers calls
        /// Reload.
        /// </summary>
        readonly EDM.AnagUsers m_users;

        /// <summary>
        /// Read in Init before InitUsers runs, which matters because InitRuoli reads it to decide
        /// whether role labels can be edited. It also gates every editing button in CheckControls
        /// and CheckRuoli.
        /// </summary>
        bool                    m_isAdmin;
        /// <summary>
        /// True only when a config exists, GDPR is activated and the DisableTsid license flag is
        /// absent. Its only effect is to keep the settings button disabled even for administrators.
        /// </summary>
        readonly bool	        m_isTsidOnly;

        /// <summary>
        /// Raised for the span of a using block around programmatic changes to the lists.
        /// tbtnRuoliFilter_SelectedIndexChanged, lstRuoli_ItemChecked and
        /// lstUsers_SelectedIndexChanged test it and do nothing while it is set, so filling a list
        /// never writes role links or starts a nested refresh.
        /// </summary>
        ControlFlag             m_updating = new ControlFlag();

        /// <summary>
        /// Holds the 16x16 icons for the user rows and the flag column headers, looked up by the
        /// key constants below. It is disposed in OnDispose.
        /// </summary>
        readonly ImageList      m_il = new ImageList();

        /// <summary>
        /// These keys name both the header images of the three flag columns and the entries in
        /// m_il.
        /// </summary>
        const string            _Admin = "Admin";
        const string            _Tsid = "Tsid";
        const string            _Web = "Web";

        /// <summary>
        /// Status icon keys that UpdateUserItem picks for each user row.
        /// </summary>
        const string            _Enabled = "Enabled";
        const string            _Disabled = "Disabled";
        const string            _Suspended = "Suspended";

        /// <summary>
        /// Starts on column 4, which is the "Nome" column in the layout built by InitUsers, sorted
        /// ascending.
        /// </summary>
        readonly UsersSorter    m_sorter = new UsersSorter(4);

        // Ruoli/Gruppi
        bool                    m_viewRuoli;
        /// <summary>
        /// Role type GUID of the filter entry last loaded by RefreshRuoli. AddRuolo stamps it on
        /// new roles.
        /// </summary>
        Guid                    m_tipoRuolo;
        /// <summary>
        /// "gruppo" when the Gruppi filter is active, otherwise "ruolo". It is only used in
        /// messages.
        /// </summary>
        string                  m_ruoloDesc;

        /// <summary>
        /// m_ruoli holds the roles of the current type, while m_anagRuoli holds the links between
        /// an anagrafica and a role, filtered to the selected user by SyncRuoli.
        /// </summary>
        readonly AnagRuoli      m_ruoli;
        readonly AnagAnagruoli  m_anagRuoli;

        /// <summary>
        /// CheckRuoli and tbtnRuoloRename_Click test it for null before use.
        /// </summary>
        ListViewItem SelectedRuolo => lstRuoli.GetSelectedItem();

        //----------------------------------------------------------------------
        public AuthUsersForm(EDMConfig config = null)
        {
            // A null argument falls back to EDMConfig.Current.
            if (config == null)
                config = EDMConfig.Current;

            m_anagrafica = new EDM.Anag01Anagrafica(config);

            m_users = new AnagUsers(config);
            m_users.EnableLogging = true;

            // Computed once, for example with GDPR activated and no DisableTsid flag it is true
            // for the whole life of the form.
            m_isTsidOnly = config != null && config.IsGdprActivated && !config.HasLicenseFlag(EdmLicenseFlags.DisableTsid);

            m_ruoli = new AnagRuoli(config);
            m_ruoli.EnableLogging = true;

            m_anagRuoli = new AnagAnagruoli(config);
            m_anagRuoli.EnableLogging = true;

            // The data objects are created before the controls, but nothing is opened or loaded
            // until OnLoad calls Init.
            InitializeComponent();
        }
        
        //------------------------------------------------------------------
        private void OnDispose()
        {
            // Called only from Dispose when disposing is true, and releases the image list and all
            // four data objects created in the constructor.
            m_il.Dispose();

            m_anagRuoli.Dispose();
            m_ruoli.Dispose();

            m_anagrafica.Dispose();
            m_users.Dispose();
        }

        //==========================================================================
        // Ruoli/Gruppi
        //==========================================================================

        //----------------------------------------------------------------------
        private void CheckRuoli()
        {
            // Brings the role toolbar and the splitter in line with m_viewRuoli. When the panel is
            // hidden it returns before touching the Enabled states.
            tbtnRuoli.Checked = m_viewRuoli;

            tbtnRuoliFilter.Visible = m_viewRuoli;
            tbtnRuoloAdd.Visible = m_viewRuoli;
            tbtnRuoloRename.Visible = m_viewRuoli;
            tbtnRuoloRemove.Visible = m_viewRuoli;

            splitUsers.Panel2Collapsed = !m_viewRuoli;

            if (!m_viewRuoli)
                return;

            var item = SelectedRuolo;
            // Renaming and removing need an administrator and a selected role that is not a system
            // role. For example, an admin who selects a system role keeps Add enabled, but Rename
            // and Remove are disabled.
            var canManage = m_isAdmin && (item != null && !((AnagRuoliRecord)item.Tag).Sistema);

            tbtnRuoloAdd.Enabled = m_isAdmin;
            tbtnRuoloRename.Enabled = canManage;
            tbtnRuoloRemove.Enabled = canManage;
        }

        //----------------------------------------------------------------------
        private void InitRuoli()
        {
            // The filter entries are added under m_updating so that setting SelectedIndex to 0
            // does not fire RefreshRuoli before the list is set up. "Ruoli" becomes the default
            // filter.
            using (m_updating.Set())
            {
                tbtnRuoliFilter.Items.Add(new ItemData(AnagTipoRuolo.Anagrafica, "Ruoli"));
                tbtnRuoliFilter.Items.Add(new ItemData(AnagTipoRuolo.Gruppi, "Gruppi"));
                tbtnRuoliFilter.Items.Add(new ItemData(AnagTipoRuolo.Conservazione, "Conservazione"));
                tbtnRuoliFilter.SelectedIndex = 0;
            }

            // The check boxes show which roles the selected user holds. Ascending sorting keeps
            // names in order, including roles added later, and label editing is allowed only for
            // administrators.
            lstRuoli.View = View.Details;
            lstRuoli.HeaderStyle = ColumnHeaderStyle.None;
            lstRuoli.DisableColumnSizing();
            lstRuoli.MultiSelect = false;
            lstRuoli.FullRowSelect = true;
            lstRuoli.CheckBoxes = true;
            lstRuoli.HideSelection = false;
            lstRuoli.Sorting = SortOrder.Ascending;
            lstRuoli.LabelEdit = m_isAdmin;

            lstRuoli.Columns.Add("Ruoli");

            // Keeps the single column fitted to the list width whenever the list is resized.
            lstRuoli.Resize += (_sender, _e) =>
            {
                lstRuoli.FitColumn(-1);
            };
        }

        //----------------------------------------------------------------------
        private Data.QueryCondition UserCondition(AnagUsersRecord user)
        {
            // Matches link rows on GUID_Anag against the user's GuidAnag, not the user's own Guid.
            // It is used as the filter in SyncRuoli and as half of the lookup in SelectRuolo.
            return new Data.QueryCondition().SetColumn("GUID_Anag", QueryOperator.Equal, user.GuidAnag);
        }

        //----------------------------------------------------------------------
        private Data.QueryCondition RuoloCondition(AnagRuoliRecord ruolo)
        {
            // Matches link rows on GUID_Ruolo against the role's GUID.
            return new Data.QueryCondition().SetColumn("GUID_Ruolo", QueryOperator.Equal, ruolo.GUID);
        }

        //----------------------------------------------------------------------
        private void SyncRuoli()
        {
            // Does nothing while the roles panel is hidden, so selection changes cost no queries
            // in that state.
            if (!m_viewRuoli)
                return;

            try
            {
                using (Fault.ActionThrow())
                {
                    // The link table is closed first so it is always reopened with the current
                    // user's filter, or left closed when no user is selected.
                    m_anagRuoli.Close();

                    AnagUsersRecord user;
                    if ((user = (AnagUsersRecord)SelectedUser?.Tag) == null)
                        return;

                    // The check marks are set under m_updating so that lstRuoli_ItemChecked does
                    // not turn them into SelectRuolo writes. lstRuoli_ItemCheck also lets them
                    // through for non-admins because the flag is set.
                    using (new WaitCursor(this))
                    using (m_updating.Set())
                    {
                        m_anagRuoli.Filter = UserCondition(user);
                        m_anagRuoli.Open();

                        // A role is ticked exactly when the user-filtered link table has a row for
                        // it. For example, with links to roles A and C, only A and C end up
                        // checked.
                        foreach (ListViewItem xitem in lstRuoli.Items)
                        {
                            var xruolo = (AnagRuoliRecord)xitem.Tag;
                            var userRuolo = m_anagRuoli.SelectRow(RuoloCondition(xruolo));

                            xitem.Checked = userRuolo != null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here go to Fault.Catch, while the other actions use
                // Fault.CatchAndMessage.
                Fault.Catch(e);
            }
        }

        //----------------------------------------------------------------------
        private ListViewItem AddRuoloItem(AnagRuoliRecord ruolo, bool selected = false)
        {
            // The item's Tag carries the role record, which every role handler casts back. System
            // roles are drawn in SUColor.
            return lstRuoli.Items.Add(new ListViewItem()
            {
                Text = ruolo.Ruolo,
                ForeColor = ruolo.Sistema ? SUColor : lstRuoli.ForeColor,
                Tag = ruolo,
                Selected = selected
            });
        }

        //----------------------------------------------------------------------
        private void RefreshRuoli()
        {
            // Rebuilds the role list from the database for the type chosen in the filter, then
            // restores the check marks for the selected user.
            if (!m_viewRuoli)
                return;

            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                using (m_updating.Set(CheckRuoli))
                {
                    m_ruoli.Close();

                    lstRuoli.Items.Clear();

                    // Anagrafica is passed to To as the fallback type.
                    var tipoRuolo = ((IItemData)tbtnRuoliFilter.SelectedItem).Value.To(AnagTipoRuolo.Anagrafica);

                    m_tipoRuolo = AnagManager.TipoRuoloGuid(tipoRuolo);
                    // Both the Ruoli and Conservazione filters produce "ruolo", and only Gruppi
                    // produces "gruppo".
                    m_ruoloDesc = (tipoRuolo == AnagTipoRuolo.Gruppi) ? "gruppo" : "ruolo";

                    m_ruoli.Filter = new QueryCondition().SetColumn("GUID_TipoRuolo", QueryOperator.Equal, m_tipoRuolo);
                    m_ruoli.Open();

                    while (m_ruoli.MoveNext())
                        AddRuoloItem(m_ruoli.Row);

                    lstRuoli.FitColumn(-1);

                    // This runs inside the m_updating block, so the ticks it sets are not treated
                    // as user changes.
                    SyncRuoli();
                }
            }
            catch (Exception e)
            {
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void ToggleRuoli()
        {
            // The flag is taken from the inverse of the button's Checked state and is set before
            // RefreshRuoli, so that call loads when the panel is being opened. When the panel is
            // being closed, RefreshRuoli returns at once, and the explicit CheckRuoli afterwards
            // is what collapses the panel and unchecks the button.
            m_viewRuoli = !tbtnRuoli.Checked;

            RefreshRuoli();

            CheckRuoli();
        }

        //----------------------------------------------------------------------
        private void AddRuolo()
        {
            // Holds the new role until it has been saved and shown in the list. If anything throws
            // after AddNewRow, it is still set and finally deletes it.
            AnagRuoliRecord tmpruolo = null;

            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                using (m_updating.Set(CheckRuoli))
                {
                    // Cerca un nome disponibile
                    var condRuolo = new Data.QueryCondition().SetColumn("Ruolo", QueryOperator.Equal);
                    // Tries "Nuovo 1", "Nuovo 2" and so on until no role matches through
                    // condRuolo. For example, if "Nuovo 1" and "Nuovo 2" exist, the new role is
                    // named "Nuovo 3".
                    for (var i = 1; ; ++i)
                    {
                        condRuolo.B.Value = string.Format("Nuovo {0}", i);
                        var row = m_ruoli.SelectRow(condRuolo);
                        if (row != null)
                            continue;
                        
                        // The new role gets the type currently selected in the filter.
                        tmpruolo = m_ruoli.AddNewRow(new AnagRuoliRecord()
                        {
                            GUID_TipoRuolo = m_tipoRuolo,
                            Ruolo = (string)condRuolo.B.Value
                        });

                        break;
                    }

                    m_ruoli.Update();

                    // The item is added selected and put straight into label editing, so the user
                    // can type the real name. lstRuoli_AfterLabelEdit then saves it through
                    // UpdateRuolo.
                    AddRuoloItem(tmpruolo, true).BeginEdit();

                    // Clearing the reference stops finally from deleting the role once it is saved
                    // and listed.
                    tmpruolo = null;
                }
            }
            catch (Exception e)
            {
                m_ruoli.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
            finally
            {
                if (tmpruolo != null)
                    using (Fault.ActionDebug())
                        tmpruolo.Delete();
            }
        }

        //----------------------------------------------------------------------
        private void SelectRuolo(ListViewItem item)
        {
            // Writes one check box change to the link table. A tick inserts a link row for the
            // selected user and role, and an untick finds the matching row and deletes it. Without
            // a selected user it returns before touching anything.
            AnagUsersRecord user;
            if ((user = (AnagUsersRecord)SelectedUser?.Tag) == null)
                return;

            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                using (m_updating.Set())
                {
                    var ruolo = (AnagRuoliRecord)item.Tag;
                    if (item.Checked)
                    {
                        m_anagRuoli.AddNewRow(new AnagAnagruoliRecord()
                        {
                            GUID_Anag = user.GuidAnag,
                            GUID_Ruolo = ruolo.GUID
                        });
                    }
                    else
                    {
                        var expr = new Data.QueryExpression();
                        expr.Add(UserCondition(user));
                        expr.And(RuoloCondition(ruolo));

                        var userRuolo = m_anagRuoli.SelectRow(expr);
                        // If no link row exists there is nothing to delete, and the method returns
                        // without calling Update.
                        if (userRuolo == null)
                            return;

                        userRuolo.Delete();
                    }
                    m_anagRuoli.Update();
                }
            }
            catch (Exception e)
            {
                m_anagRuoli.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void UpdateRuolo(LabelEditEventArgs e)
        {
            // Saves a label edit as the role name. Roles whose row is Detached are not in the
            // table any more, so the edit is ignored.
            var item = lstRuoli.Items[e.Item];
            var ruolo = (AnagRuoliRecord)item.Tag;

            if (ruolo.Row.RowState == System.Data.DataRowState.Detached)
                return;

            try
            {
                using (Fault.ActionThrow())
                {
                    // System roles are refused here as well, even though BeforeLabelEdit already
                    // blocks editing them through the Rename button state.
                    if (ruolo.Sistema)
                        throw new InvalidOperationException("Impossibile modificare un " + m_ruoloDesc + " di sistema");

                    using (new WaitCursor(this))
                    using (m_updating.Set())
                    {
                        // WinForms passes a null Label when an edit is cancelled, and the item's
                        // current text is given as the fallback.
                        ruolo.Ruolo = e.Label.ValidTrimmedString(item.Text.ValidTrimmedString(""));

                        m_ruoli.Update();
                    }
                }
            }
            catch (Exception x)
            {
                m_ruoli.CancelUpdate();

                // Cancelling the edit puts the old label back, so the list keeps matching the
                // database after a failed save.
                e.CancelEdit = true;
                
                Fault.CatchAndMessage(x);
            }
        }

        //----------------------------------------------------------------------
        private void RemoveRuolo()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    // Asks for confirmation first, with the second button (No) as the default.
                    var item = SelectedRuolo;

                    var ruolo = (AnagRuoliRecord)item.Tag;
                    if (ruolo.Sistema)
                        throw new InvalidOperationException("Impossibile eliminare un " + m_ruoloDesc + " di sistema");

                    if (Msg.Question("Confermi l'eliminazione del " + m_ruoloDesc + " '" + ruolo.Ruolo + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                        return;

                    using (new WaitCursor(this))
                    using (m_updating.Set(CheckRuoli))
                    {
                        // The list item is removed only after Update succeeds, so a failed delete
                        // leaves the role visible while CancelUpdate restores it.
                        ruolo.Delete();

                        m_ruoli.Update();

                        item.Remove();
                    }
                }
            }
            catch (Exception e)
            {
                m_ruoli.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void tbtnRuoliFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while InitRuoli fills the filter.
            if (!m_updating)
                RefreshRuoli();
        }

        //----------------------------------------------------------------------
        private void tbtnRuoloAdd_Click(object sender, EventArgs e)
        {
            AddRuolo();
        }

        //----------------------------------------------------------------------
        private void tbtnRuoloRename_Click(object sender, EventArgs e)
        {
            // Renaming is done through in-place label editing, which lstRuoli_BeforeLabelEdit and
            // UpdateRuolo control.
            SelectedRuolo?.BeginEdit();
        }

        //----------------------------------------------------------------------
        private void tbtnRuoloRemove_Click(object sender, EventArgs e)
        {
            RemoveRuolo();
        }

        //----------------------------------------------------------------------
        private void lstRuoli_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckRuoli();
        }

        //----------------------------------------------------------------------
        private void lstRuoli_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Resetting NewValue to CurrentValue leaves the check state unchanged, so ItemChecked
            // does not fire and nothing is written. Non-admin clicks are refused, as are all
            // clicks when no user is selected. Programmatic ticks from SyncRuoli pass because
            // m_updating is set.
            if ((!m_updating && !m_isAdmin) || SelectedUser == null)
                e.NewValue = e.CurrentValue; // vietato modificare se non è admin o non ho selezionato un utente
        }

        //----------------------------------------------------------------------
        private void lstRuoli_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only changes made by the user reach the database.
            if (!m_updating)
                SelectRuolo(e.Item);
        }

        //----------------------------------------------------------------------
        private void lstRuoli_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Label editing follows the Rename button, which CheckRuoli enables only for admins on
            // roles that are not system roles.
            if (!tbtnRuoloRename.Enabled)
                e.CancelEdit = true;
        }

        //----------------------------------------------------------------------
        private void lstRuoli_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            UpdateRuolo(e);
        }

        //==========================================================================
        // Gestione utenti
        //==========================================================================

        //----------------------------------------------------------------------
        private ListViewItem SelectedUser
        {
            // The item's Tag holds the AnagUsersRecord that AddUserItem attached.
            get { return lstUsers.GetSelectedItem(); }
        }

        //----------------------------------------------------------------------
        private void CheckControls()
        {
            // Each button's state is derived from the admin flag and the selected record. For
            // example, an admin selecting a disabled or expired user makes canStatus true, so the
            // status button offers "Attiva utente". Selecting the current enabled user leaves both
            // canRemove and canStatus false, so the button is disabled.
            var user = ((AnagUsersRecord)SelectedUser?.Tag);
            var hasUser = user != null;
            var canEdit = hasUser && m_isAdmin;
            var canRemove = canEdit && !user.IsSU && !user.IsCurrent;
            var canStatus = canEdit && (!user.Enabled || user.IsSupended || user.IsExpired);

            tbtnAdd.Enabled = m_isAdmin;

            tbtnEdit.Enabled = canEdit;
            tbtnCert.Enabled = canEdit;

            // The status button either disables a user who could be removed or reactivates one who
            // is disabled, suspended or expired.
            tbtnStatus.Enabled = canRemove | canStatus;
            if (canStatus)
            {
                tbtnStatus.Image = Quamezo.PNGx24.lock_open;
                tbtnStatus.Text = "Attiva utente";
                tbtnStatus.ToolTipText = "Attiva l'utente";
            }
            else
            {
                tbtnStatus.Image = Quamezo.PNGx24.lock_closed;
                tbtnStatus.Text = "Disattiva utente";
                tbtnStatus.ToolTipText = "Disattiva l'utente";
            }

            // Non-admins may unlink the TeamSystem ID of their own account only. With no user, the
            // left side is false and short-circuits before user.IsTsidLinked is read.
            tbtnUnlinkTsid.Enabled = (canEdit || (hasUser && user.IsCurrent)) && user.IsTsidLinked;
            tbtnResetPassword.Enabled = canEdit;
            tbtnRemove.Enabled = canRemove;

            tbtnRules.Enabled = m_isAdmin;
            // Settings are also unavailable in the TSID-only mode computed in the constructor.
            tbtnSettings.Enabled = m_isAdmin && !m_isTsidOnly;

            // The role toolbar is refreshed too, because its button states depend on the same
            // admin flag.
            CheckRuoli();
        }

        //----------------------------------------------------------------------
        private void InitUsers()
        {
            // The image list is filled before being attached, and the keys match the constants
            // used by the flag columns and UpdateUserItem.
            m_il.ColorDepth = ColorDepth.Depth32Bit;
            m_il.ImageSize = new System.Drawing.Size(16, 16);
            m_il.Images.Add(_Admin, Quamezo.PNGx16.shield);
            m_il.Images.Add(_Tsid, Quamezo.PNGx16.ts);
            m_il.Images.Add(_Web, Quamezo.PNGx16.earth);
            m_il.Images.Add(_Enabled, Quamezo.PNGx16.nav_plain_green);
            m_il.Images.Add(_Disabled, Quamezo.PNGx16.nav_plain_red);
            m_il.Images.Add(_Suspended, Quamezo.PNGx16.nav_plain_yellow);
            lstUsers.SmallImageList = m_il;
            lstUsers.DisableColumnSizing();

            lstUsers.View = View.Details;
            lstUsers.FullRowSelect = true;
            lstUsers.MultiSelect = false;
            lstUsers.HideSelection = false;
            // The sorter is used by lstUsers_ColumnClick through Sort.
            lstUsers.ListViewItemSorter = m_sorter;

            // The column layout is 0 "Utente", then the Admin, Tsid and Web flag columns (1 to 3)
            // headed only by images, and 4 "Nome". m_sorter's starting column depends on this
            // order.
            lstUsers.Columns.Add("Utente", 150);
            lstUsers.Columns.Add(null, null, 30, HorizontalAlignment.Center, _Admin);
            lstUsers.Columns.Add(null, null, 30, HorizontalAlignment.Center, _Tsid);
            lstUsers.Columns.Add(null, null, 30, HorizontalAlignment.Center, _Web);
            lstUsers.Columns.Add("Nome");

            lstUsers.Resize += (_sender, _e) =>
            {
                lstUsers.FitColumn(-1);
            };

            // Called here so the role list is built after m_isAdmin has been set by Init.
            InitRuoli();
        }

        //----------------------------------------------------------------------
        private void UpdateUserItem(ListViewItem item)
        {
            // Rebuilds every cell of a user row from the record in its Tag. AddUserItem, EditUser,
            // ToggleStatus and UnlinkTsid all call it.
            ListViewItem.ListViewSubItem _Item(string _text, object _tag)
            {
                return new ListViewItem.ListViewSubItem()
                {
                    Text = _text,
                    Tag = _tag,
                };
            }

            // The cell shows a bullet when the flag is set, and its Tag holds the inverse flag as
            // a bool, which UsersSorter compares instead of the text. For example, an admin gets
            // Tag false, and false sorts before true, so in ascending order flagged users come
            // first.
            ListViewItem.ListViewSubItem _Flag(bool _flag)
            {
                return _Item(string.Format("{0}", _flag ? '•' : ' '), !_flag);
            }

            var user = (AnagUsersRecord)item.Tag;

            var subitems = item.SubItems;
            // Clearing first lets repeated calls avoid appending duplicate cells. Text is set
            // before the flag cells are added, so column 0 exists first.
            subitems.Clear();

            // Enabled and not expired gives green, or yellow when suspended. Anything else,
            // including an enabled but expired user, gives red.
            item.ImageKey = (user.Enabled && !user.IsExpired) ? (user.IsSupended ? _Suspended : _Enabled) : _Disabled;
            item.Text = user.Name;

            subitems.Add(_Flag(user.IsAdmin));
            subitems.Add(_Flag(user.IsTsidLinked));
            subitems.Add(_Flag(user.WebEnabled));
            // The "Nome" column shows the TSID info for linked users and the full name otherwise.
            subitems.Add(user.IsTsidLinked ? "TSID: " + user.TsidInfo : user.FullName);

            // Colour precedence is disabled gray, then superuser, then current user, then the
            // list's default colour.
            item.ForeColor = user.Enabled ? (user.IsSU ? SUColor : user.IsCurrent ? CurrentColor : lstUsers.ForeColor) : DisabledColor;
        }

        //----------------------------------------------------------------------
        private void AddUserItem(AnagUsersRecord user, bool select = false)
        {
            var item = new ListViewItem();
            // Tag must be set before UpdateUserItem, which reads the record from it.
            item.Tag = user;

            UpdateUserItem(item);

            item.Selected = select;

            lstUsers.Items.Add(item);
        }

        //----------------------------------------------------------------------
        private void AddUser()
        {
            // The new record from NewRow is only added to the table after the dialog returns OK.
            // On cancel or failure tmpUser is still set, so finally calls Delete on it.
            AnagUsersRecord tmpUser = null;
            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                using (m_updating.Set(CheckControls))
                {
                    // Inserisco nuovo utente
                    using (var dialog = new AuthUserForm(m_anagrafica, tmpUser = m_users.NewRow()))
                    {
                        if (dialog.ShowDialog(this) != DialogResult.OK)
                            return;
                    }

                    m_users.Add(tmpUser);
                    m_users.Update();
                    // The anagrafica table that the dialog worked with is closed once the user
                    // table has been saved.
                    m_anagrafica.Close();

                    AddUserItem(tmpUser, true);

                    // The selection changes under m_updating, so lstUsers_SelectedIndexChanged
                    // skips its work, and the role ticks are synced here instead.
                    SyncRuoli();

                    tmpUser = null; // Evito l'eliminazione in finally{}
                }
            }
            catch (Exception e)
            {
                m_users.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
            finally
            {
                if (tmpUser != null)
                    using (Fault.ActionDebug())
                        tmpUser.Delete();
            }
        }

        //----------------------------------------------------------------------
        private void EditUser()
        {
            // The dialog edits the selected record in place, and only an OK result leads to Update
            // and a redrawn row.
            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                {
                    var item = SelectedUser;
                    var user = (AnagUsersRecord)item.Tag;
                    using (var dialog = new AuthUserForm(m_anagrafica, user))
                    {
                        if (dialog.ShowDialog(this) != DialogResult.OK)
                            return;
                    }

                    m_users.Update();
                    m_anagrafica.Close();

                    UpdateUserItem(item);

                    SyncRuoli();
                }
            }
            catch (Exception e)
            {
                m_users.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void RemoveUser()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    var item = SelectedUser;
                    var user = (AnagUsersRecord)item.Tag;
                    // These guards match canRemove in CheckControls: the superuser and the
                    // logged-in user cannot be removed.
                    if (user.IsSU)
                        throw new InvalidOperationException("Impossibile eliminare l'amministratore generale");
                    if (user.IsCurrent)
                        throw new InvalidOperationException("Impossibile eliminare l'utente corrente");
                    if (Msg.Question("Confermi l'eliminazione dell'utente '" + user.Name + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                        return;

                    using (new WaitCursor(this))
                    using (m_updating.Set(CheckControls))
                    {
                        // The steps run in order: delete the record, save, then drop the row. The
                        // role ticks are synced again because the selection has gone.
                        user.Delete();
                        m_users.Update();
                        item.Remove();
                        SyncRuoli();
                    }
                }
            }
            catch (Exception e)
            {
                m_users.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void ToggleStatus()
        {
            // Only disabling is guarded: the superuser and the current user cannot be disabled.
            try
            {
                using (Fault.ActionThrow())
                {
                    var item = SelectedUser;

                    var user = (AnagUsersRecord)item.Tag;
                    var enabled = user.Enabled;
                    if (enabled)
                    {
                        if (user.IsSU)
                            throw new InvalidOperationException("Impossibile disattivare l'amministratore generale");
                        if (user.IsCurrent)
                            throw new InvalidOperationException("Impossibile disattivare l'utente corrente");
                    }

                    using (new WaitCursor(this))
                    using (m_updating.Set(CheckControls))
                    {
                        var isExpired = user.IsExpired;
                        // Enabled flips only for users who are neither suspended nor expired. For
                        // example, an enabled, expired user stays enabled, but LoginTime is moved
                        // to now. A disabled user that is not suspended or expired becomes
                        // enabled.
                        if (!user.IsSupended && !isExpired)
                            user.Enabled = !enabled;

                        // The lock time and retry count are cleared whichever way the status goes,
                        // so a reactivated user starts with no lock.
                        user.LockedUntil = Any.Null;
                        user.LoginRetries = 0;
                        if (isExpired)
                            user.LoginTime = DateTime.Now;

                        m_users.Update();

                        UpdateUserItem(item);
                    }
                }
            }
            catch (Exception e)
            {
                m_users.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void UnlinkTsid()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    var item = SelectedUser;

                    var user = (AnagUsersRecord)item.Tag;

                    if (Msg.Question("Confermi l'eliminazione del collegamento al TeamSystem ID di '" + user.Name + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                        return;

                    using (new WaitCursor(this))
                    using (m_updating.Set(CheckControls))
                    {
                        // The record method does the unlinking, and the row is redrawn so the Tsid
                        // flag and the "Nome" column change.
                        user.UnlinkTsid();
                        UpdateUserItem(item);
                    }
                }
            }
            catch (Exception e)
            {
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void ResetPassword()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    var item = SelectedUser;
                    var user = (AnagUsersRecord)item.Tag;

                    if (Msg.Question("Confermi il reset della password per l'utente '" + user.Name + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                        return;

                    using (new WaitCursor(this))
                    {
                        // The new password is the uppercased CodFisc of the user's anagrafica, as
                        // the button's tooltip states.
                        user.SetPassword(user.Anagrafica.CodFisc.ToUpper(), false);
                        m_users.Update();
                    }
                }
            }
            catch (Exception e)
            {
                m_users.CancelUpdate();
                Fault.CatchAndMessage(e);
            }
        }

        //----------------------------------------------------------------------
        private void EditCert()
        {
            // Opens the AgID attributes dialog for the selected user, and the dialog result is not
            // used.
            using (var dialog = new AuthUserAgIDForm((AnagUsersRecord)SelectedUser.Tag))
                dialog.ShowDialog(this);
        }

        //----------------------------------------------------------------------
        private void ViewRules()
        {
            // Shows the rules dialog for AuthType.Archivi, with null as the second argument.
            using (var dialog = new AuthRulesForm(AuthType.Archivi, null))
                dialog.ShowDialog(this);
        }

        //----------------------------------------------------------------------
        private void Settings()
        {
            // Opens the settings dialog on the same config the user table uses.
            using (var dialog = new AuthSettingsForm(m_users.Config))
                dialog.ShowDialog(this);
        }

        //----------------------------------------------------------------------
        private bool RefreshUsers()
        {
            // Reloads every user and keeps the previous selection by matching record Guid. It
            // returns false on error so Init can close the form.
            try
            {
                using (Fault.ActionThrow())
                using (new WaitCursor(this))
                using (m_updating.Set(CheckControls))
                {
                    var currGuid = ((AnagUsersRecord)SelectedUser?.Tag)?.Guid ?? Guid.Empty;

                    lstUsers.Items.Clear();

                    m_users.Reload();
                    while (m_users.MoveNext())
                    {
                        var user = m_users.Row;

                        AddUserItem(user, user.Guid.Equals(currGuid));
                    }

                    lstUsers.FitColumn(-1);

                    // Reloads the roles and their ticks for the reselected user, and returns at
                    // once when the panel is hidden.
                    RefreshRuoli();

                    return true;
                }
            }
            catch (Exception e)
            {
                Fault.CatchAndMessage(e);
                return false;
            }
        }

        //----------------------------------------------------------------------
        private void Init()
        {
            // The order matters: the login check and admin flag come first, then table setup, then
            // InitUsers (which needs m_isAdmin), then the first load. Any failure closes the form.
            try
            {
                using (Fault.ActionThrow())
                {
                    m_users.Config.IsNotLoginException();

                    // Determino se utente corrente è admin
                    m_isAdmin = m_users.Config.User.IsAdmin;

                    m_anagrafica.Access = DataAccess.Updatable;
                    m_anagrafica.Sort = "Alias";
                    m_anagrafica.Filter = new Data.QueryCondition().SetColumn("FlagPF", QueryOperator.Equal, true);

                    m_users.Access = DataAccess.Updatable;
                    // SkipLoad defers reading rows, and RefreshUsers fills them through Reload.
                    m_users.SkipLoad = true;
                    m_users.Open();

                    m_ruoli.Access = DataAccess.Updatable;

                    m_anagRuoli.Access = DataAccess.Updatable;

                    InitUsers();

                    if (RefreshUsers())
                        lstUsers.Focus();
                    else
                        Close();
                }
            }
            catch (Exception e)
            {
                Fault.CatchAndMessage(e);
                Close();
            }
        }

        //----------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            // The data is loaded before base.OnLoad raises the Load event.
            Init();

            base.OnLoad(e);
        }

        //==========================================================================
        // Events
        //==========================================================================

        //----------------------------------------------------------------------
        private void tbtnAdd_Click(object sender, EventArgs e)
        {
            AddUser();
        }

        //----------------------------------------------------------------------
        private void tbtnEdit_Click(object sender, EventArgs e)
        {
            EditUser();
        }

        //----------------------------------------------------------------------
        private void tbtnRemove_Click(object sender, EventArgs e)
        {
            RemoveUser();
        }

        //----------------------------------------------------------------------
        private void tbtnStatus_Click(object sender, EventArgs e)
        {
            ToggleStatus();
        }

        //----------------------------------------------------------------------
        private void tbtnUnlinkTsid_Click(object sender, EventArgs e)
        {
            UnlinkTsid();
        }

        //----------------------------------------------------------------------
        private void tbtnResetPassword_Click(object sender, EventArgs e)
        {
            ResetPassword();
        }

        //----------------------------------------------------------------------
        private void tbtnCert_Click(object sender, EventArgs e)
        {
            EditCert();
        }

        //----------------------------------------------------------------------
        private void tbtnRuoli_Click(object sender, EventArgs e)
        {
            ToggleRuoli();
        }

        //----------------------------------------------------------------------
        private void tbtnRules_Click(object sender, EventArgs e)
        {
            ViewRules();
        }

        //----------------------------------------------------------------------
        private void tbtnSettings_Click(object sender, EventArgs e)
        {
            Settings();
        }

        //----------------------------------------------------------------------
        private void tbtnRefresh_Click(object sender, EventArgs e)
        {
            RefreshUsers();
        }

        //----------------------------------------------------------------------
        private void lstUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes caused by refilling the list are ignored.
            if (m_updating)
                return;
            
            SyncRuoli();

            CheckControls();
        }
        
        //----------------------------------------------------------------------
        private void lstUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the same column again reverses the order, and any other column sorts
            // ascending.
            m_sorter.SetColumn(e.Column);
            lstUsers.Sort();
        }

        //----------------------------------------------------------------------
        private void lstUsers_DoubleClick(object sender, EventArgs e)
        {
            // Double-click editing follows the same rule as the Edit button.
            if (tbtnEdit.Enabled)
                EditUser();
        }
        
        //==========================================================================
        class UsersSorter : IComparer
        {
            /// <summary>
            /// Compares list rows on one column, holding the column and its direction.
            /// </summary>
            int         m_column;
            bool        m_descending;

            public UsersSorter(int column)
            {
                m_column = column;
            }

            /// <summary>
            /// For example, starting on column 4 ascending: clicking 4 switches to descending, and
            /// clicking 1 then sorts column 1 ascending.
            /// </summary>
            public void SetColumn(int column)
            {
                if (column == m_column)
                    m_descending = !m_descending;
                else
                {
                    m_column = column;
                    m_descending = false;
                }
            }

            IComparable Item(object obj)
            {
                var subitem = ((ListViewItem)obj).SubItems[m_column];

                // The Tag is used when present, which for the flag columns is a bool. Otherwise
                // the cell text is compared.
                return (subitem.Tag ?? subitem.Text) as IComparable;
            }

            public int Compare(object x, object y)
            {
                // When the left value is not IComparable the result is -1. Descending order just
                // negates the result.
                var res = Item(x)?.CompareTo(Item(y)) ?? -1;

                return m_descending ? -res : res;
            }
        }

        //==========================================================================
        protected override void Dispose(bool disposing)
        {
            // Managed resources, including the data objects through OnDispose, are released only
            // on an explicit dispose.
            if (disposing)
            {
                OnDispose();
                
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
