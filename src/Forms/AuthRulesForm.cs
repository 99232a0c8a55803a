using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ValroVex.Data;
using ValroVex.EDM;

namespace ValroVex.Forms
{
    /// <summary>
    /// Regole di autorizzazione di un tipo (<see cref="AuthRules"/>): per ogni regola nome,
    /// attivazione, permessi, etichette, note, le condizioni che scelgono utenti e oggetti e, per
    /// gli archivi, il filtro dei record. Le modifiche sono salvate tutte insieme.
    /// </summary>
    internal partial class AuthRulesForm : Form
    {
        private readonly AuthType m_type;
        private readonly EDMConfig m_config;
        private readonly ControlFlag m_updating = new ControlFlag();

        private AuthRules m_rules;
        private AuthRulesRecord m_rule;
        private IAuthDefinition m_usersDef;
        private IAuthDefinition m_objectsDef;
        /// <summary>
        /// The condition list whose selection is shown in the condition editor.
        /// </summary>
        private ListBox m_conditions;

        public AuthRulesForm(AuthType type, EDMConfig config = null)
        {
            m_type = type;
            m_config = config ?? EDMConfig.Current;
            InitializeComponent();
        }

        //----------------------------------------------------------------------
        private ListViewItem SelectedItem => lstRules.GetSelectedItem();

        private IAuthDefinition ConditionsDef => m_conditions == lstUsers ? m_usersDef : m_conditions == lstObjects ? m_objectsDef : null;

        private IAuthCondition SelectedCondition => m_conditions != null && m_conditions.SelectedIndex >= 0
            ? ConditionsDef?[m_conditions.SelectedIndex] as IAuthCondition : null;

        //----------------------------------------------------------------------
        private void CheckControls()
        {
            var hasRule = m_rule != null;
            tbtnRemove.Enabled = hasRule;
            txtName.Enabled = hasRule;
            txtTags.Enabled = hasRule;
            clbPermissions.Enabled = hasRule;
            txtFilter.Enabled = hasRule;
            txtNotes.Enabled = hasRule;
            lstUsers.Enabled = m_usersDef != null;
            btnUserAdd.Enabled = m_usersDef != null;
            btnUserRemove.Enabled = m_usersDef != null && lstUsers.SelectedIndex >= 0;
            lstObjects.Enabled = m_objectsDef != null;
            btnObjectAdd.Enabled = m_objectsDef != null;
            btnObjectRemove.Enabled = m_objectsDef != null && lstObjects.SelectedIndex >= 0;

            // Nested definitions are shown and can be removed, but only plain conditions are
            // edited here.
            var condition = SelectedCondition;
            cmbAttribute.Enabled = condition != null;
            cmbOperator.Enabled = condition != null;
            cmbB.Enabled = condition != null && !condition.HasNullOperator && !condition.HasNullOrEmptyOperator;
            cmbC.Enabled = condition != null && condition.HasBetweenOperator;
        }

        //----------------------------------------------------------------------
        private static string ItemText(IAuthDefinition def, int index)
        {
            var item = def[index];
            var text = item.ToString(QueryView.Descriptive);
            if (item.IsDefinition)
                text = "(" + text + ")";
            else if (!((IAuthCondition)item).IsValid)
                text += " [non valida]";
            // The first item has no junction before it.
            return index == 0 ? text : EnumStringAttribute.FirstStringByIdOf(item.Junction, QueryView.Descriptive) + " " + text;
        }

        private static void FillConditions(ListBox list, IAuthDefinition def, int selected = -1)
        {
            list.Items.Clear();
            if (def == null)
                return;
            for (var i = 0; i < def.Count; i++)
                list.Items.Add(ItemText(def, i));
            list.SelectedIndex = selected < list.Items.Count ? selected : -1;
        }

        /// <summary>
        /// The definitions are kept in the rule as query text, so every change is written back.
        /// </summary>
        private void WriteDefinitions()
        {
            if (m_usersDef != null)
                m_rule.UsersDef = m_usersDef.ToString();
            if (m_objectsDef != null)
                m_rule.ObjectsDef = m_objectsDef.ToString();
        }

        //----------------------------------------------------------------------
        private void AddRuleItem(AuthRulesRecord rule, bool select = false)
        {
            var item = new ListViewItem(rule.Name) { Tag = rule, Checked = rule.Enabled };
            item.SubItems.Add((string)rule.GetValue(AuthRulesRecord._Tags_));
            lstRules.Items.Add(item);
            item.Selected = select;
        }

        private void SelectRule()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (m_updating.Set(CheckControls))
                {
                    m_rule = (AuthRulesRecord)SelectedItem?.Tag;
                    m_conditions = null;
                    m_usersDef = m_rule?.ParseUsersDef();
                    m_objectsDef = m_rule?.ParseObjectsDef();
                    FillConditions(lstUsers, m_usersDef);
                    FillConditions(lstObjects, m_objectsDef);
                    txtName.Text = m_rule?.Name;
                    txtTags.Text = m_rule == null ? "" : (string)m_rule.GetValue(AuthRulesRecord._Tags_);
                    txtFilter.Text = m_rule?.RecordFilter;
                    txtNotes.Text = m_rule?.Notes;
                    var perms = m_rule == null ? 0u : (uint)m_rule.Permissions;
                    for (var i = 0; i < clbPermissions.Items.Count; i++)
                    {
                        var value = (uint)((IItemData)clbPermissions.Items[i]).Value;
                        clbPermissions.SetItemChecked(i, m_rule != null && (perms & value) == value);
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
            ShowCondition();
        }

        //----------------------------------------------------------------------
        private void ShowCondition()
        {
            var condition = SelectedCondition;
            using (m_updating.Set(CheckControls))
            {
                cmbAttribute.Items.Clear();
                cmbOperator.Items.Clear();
                cmbB.Items.Clear();
                cmbC.Items.Clear();
                cmbB.Text = "";
                cmbC.Text = "";
                if (condition == null)
                    return;

                foreach (var attribute in ConditionsDef.Attributes())
                    cmbAttribute.AddData(attribute.Attribute, attribute.Params.Description);
                cmbAttribute.SelectData(condition.Attribute);
                foreach (var op in condition.Params.Operators)
                    cmbOperator.AddData(op, EnumStringAttribute.FirstStringByIdOf(op, QueryView.Descriptive));
                cmbOperator.SelectData(condition.Operator);

                // The values of the attribute are offered; a value that is not among them (a year,
                // for example) is typed.
                var values = condition.AttributeValues();
                cmbB.AddData(values, ItemDataOptions.Nested);
                cmbC.AddData(values, ItemDataOptions.Nested);
                if (!cmbB.SelectData(condition.B))
                    cmbB.Text = (string)condition.B;
                if (!cmbC.SelectData(condition.C))
                    cmbC.Text = (string)condition.C;
            }
        }

        /// <summary>
        /// Refreshes the text of the edited condition and writes the definitions to the rule.
        /// </summary>
        private void ConditionChanged()
        {
            using (m_updating.Set(CheckControls))
            {
                var index = m_conditions.SelectedIndex;
                m_conditions.Items[index] = ItemText(ConditionsDef, index);
                m_conditions.SelectedIndex = index;
            }
            WriteDefinitions();
        }

        private void SelectConditions(ListBox list)
        {
            if (m_updating)
                return;
            // Only one condition at a time is in the editor, so the other list loses its
            // selection.
            using (m_updating.Set())
            {
                m_conditions = list;
                (list == lstUsers ? lstObjects : lstUsers).SelectedIndex = -1;
            }
            ShowCondition();
        }

        private void AddCondition(ListBox list, IAuthDefinition def)
        {
            // New conditions widen the rule, like those added by AuthUser.AddArchivioPermissions.
            def.Or(def.NewCondition());
            WriteDefinitions();
            using (m_updating.Set())
            {
                FillConditions(list, def, def.Count - 1);
                m_conditions = null;
            }
            SelectConditions(list);
        }

        private void RemoveCondition(ListBox list, IAuthDefinition def)
        {
            var index = list.SelectedIndex;
            if (index < 0)
                return;
            // The definition is rebuilt without the item, then read back from the rule, so its
            // items are bound to the rule again.
            var rest = def.NewDefinition();
            for (var i = 0; i < def.Count; i++)
                if (i != index)
                    rest.Add(def[i].Junction, def[i]);
            if (list == lstUsers)
                m_rule.UsersDef = rest.ToString();
            else
                m_rule.ObjectsDef = rest.ToString();
            using (m_updating.Set())
            {
                if (list == lstUsers)
                    FillConditions(list, m_usersDef = m_rule.ParseUsersDef());
                else
                    FillConditions(list, m_objectsDef = m_rule.ParseObjectsDef());
            }
            SelectConditions(list);
        }

        //----------------------------------------------------------------------
        private void AddRule()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    var rule = m_rules.AddNewRow(new AuthRulesRecord { Name = "Nuova regola", UsersDef = "", ObjectsDef = "", Tags = new string[0], Permissions = 0 });
                    lstRules.SelectedItems.Clear();
                    AddRuleItem(rule, true);
                    txtName.Focus();
                    txtName.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        private void RemoveRule()
        {
            var item = SelectedItem;
            if (item == null)
                return;
            var rule = (AuthRulesRecord)item.Tag;
            if (Msg.Question("Confermi l'eliminazione della regola '" + rule.Name + "'?", MsgButton.YesNo, MsgDefault.Btn2) != DialogResult.Yes)
                return;
            using (Fault.ActionMessage())
                if (rule.Delete())
                    item.Remove();
            SelectRule();
        }

        private static bool IsValid(IAuthDefinition def) => def != null && def.All(_item => _item.IsDefinition || ((IAuthCondition)_item).IsValid);

        private void Save()
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                {
                    foreach (AuthRulesRecord rule in m_rules)
                    {
                        if (rule.IsDeleted)
                            continue;
                        if (rule.Name.IsNullOrEmpty(true))
                            throw new InvalidOperationException("Nome della regola non specificato");
                        if (!IsValid(rule.ParseUsersDef()) || !IsValid(rule.ParseObjectsDef()))
                            throw new InvalidOperationException("La regola '" + rule.Name + "' contiene condizioni non valide");
                        // A filter that does not parse raises its error here.
                        if (!rule.RecordFilter.IsNullOrEmpty(true))
                            rule.ParseRecordFilter();
                    }
                    m_rules.Update();
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
            }
        }

        //----------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (new WaitCursor(this))
                using (m_updating.Set())
                {
                    m_config.IsNotAdminException();
                    var title = EnumStringAttribute.FirstStringOf(m_type);
                    Text = "Autorizzazioni - " + title;
                    lblObjectsL.Text = title;
                    // Only archive rules filter the records.
                    lblFilterL.Visible = m_type == AuthType.Archivi;
                    txtFilter.Visible = m_type == AuthType.Archivi;

                    foreach (var permission in AuthRules.EnumeratePermissions(m_type))
                        if (!permission.Value.IsZeroFlag())
                            clbPermissions.Items.Add(permission);

                    m_rules = new AuthRules(m_type, m_config);
                    m_rules.EnableLogging = true;
                    m_rules.Access = DataAccess.Updatable;
                    m_rules.Sort = AuthRulesRecord._Name_;
                    m_rules.Open();
                    foreach (AuthRulesRecord rule in m_rules)
                        AddRuleItem(rule);
                    lstRules.FitColumn(0);
                }
            }
            catch (Exception ex)
            {
                Fault.CatchAndMessage(ex);
                Close();
            }
            base.OnLoad(e);
            SelectRule();
        }

        //----------------------------------------------------------------------
        private void lstRules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_updating)
                SelectRule();
        }

        private void lstRules_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!m_updating)
                ((AuthRulesRecord)e.Item.Tag).Enabled = e.Item.Checked;
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            if (m_updating || m_rule == null)
                return;
            m_rule.Name = txtName.Text.Trim();
            SelectedItem.Text = m_rule.Name;
        }

        private void txtTags_TextChanged(object sender, EventArgs e)
        {
            if (m_updating || m_rule == null)
                return;
            m_rule.Tags = txtTags.Text.Split(',');
            SelectedItem.SubItems[1].Text = (string)m_rule.GetValue(AuthRulesRecord._Tags_);
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating && m_rule != null)
                m_rule.RecordFilter = txtFilter.Text.Trim();
        }

        private void txtNotes_TextChanged(object sender, EventArgs e)
        {
            if (!m_updating && m_rule != null)
                m_rule.Notes = txtNotes.Text;
        }

        private void clbPermissions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_updating || m_rule == null)
                return;
            // The event comes before the change, so the new state of the item is taken from it.
            uint perms = 0;
            for (var i = 0; i < clbPermissions.Items.Count; i++)
                if (i == e.Index ? e.NewValue == CheckState.Checked : clbPermissions.GetItemChecked(i))
                    perms |= (uint)((IItemData)clbPermissions.Items[i]).Value;
            m_rule.Permissions = unchecked((int)perms);
        }

        private void lstUsers_SelectedIndexChanged(object sender, EventArgs e) => SelectConditions(lstUsers);

        private void lstObjects_SelectedIndexChanged(object sender, EventArgs e) => SelectConditions(lstObjects);

        private void btnUserAdd_Click(object sender, EventArgs e) => AddCondition(lstUsers, m_usersDef);

        private void btnUserRemove_Click(object sender, EventArgs e) => RemoveCondition(lstUsers, m_usersDef);

        private void btnObjectAdd_Click(object sender, EventArgs e) => AddCondition(lstObjects, m_objectsDef);

        private void btnObjectRemove_Click(object sender, EventArgs e) => RemoveCondition(lstObjects, m_objectsDef);

        private void cmbAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            var condition = SelectedCondition;
            if (m_updating || condition == null)
                return;
            condition.Attribute = cmbAttribute.GetValue<int>(condition.Attribute);
            // The operator is kept when the new attribute allows it.
            if (Array.IndexOf(condition.Params.Operators, condition.Operator) < 0)
                condition.Operator = condition.Params.Operators[0];
            ConditionChanged();
            ShowCondition();
        }

        private void cmbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            var condition = SelectedCondition;
            if (m_updating || condition == null)
                return;
            condition.Operator = cmbOperator.GetValue<QueryOperator>(condition.Operator);
            ConditionChanged();
        }

        private void cmbB_TextChanged(object sender, EventArgs e)
        {
            var condition = SelectedCondition;
            if (m_updating || condition == null)
                return;
            condition.B = cmbB.SelectedIndex >= 0 ? cmbB.GetValue() : (Any)cmbB.Text;
            ConditionChanged();
        }

        private void cmbC_TextChanged(object sender, EventArgs e)
        {
            var condition = SelectedCondition;
            if (m_updating || condition == null)
                return;
            condition.C = cmbC.SelectedIndex >= 0 ? cmbC.GetValue() : (Any)cmbC.Text;
            ConditionChanged();
        }

        private void tbtnAdd_Click(object sender, EventArgs e) => AddRule();

        private void tbtnRemove_Click(object sender, EventArgs e) => RemoveRule();

        private void btnOK_Click(object sender, EventArgs e) => Save();

        //----------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_rules?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
