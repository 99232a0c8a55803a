/*
 * Hosts one input control for a single typed value and shows only the child control that fits the
 * value type and the chosen input style. CheckControls picks the child and its height,
 * UpdateControls pushes the stored value into the visible child, and each child's change event
 * feeds user input back through InputValue. SetValue converts every incoming value to the current
 * type, and it replaces an empty or failed value with a default before raising DataValueChanged.
 * The m_updating flag separates values written by code from values typed by the user, so the two
 * paths do not trigger each other.
 */
using ValroVex.OS;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [ToolboxBitmap(typeof(MaskedTextBox))]
    [DefaultEvent("DataValueChanged")]
    [DefaultBindingProperty("DataValue")]
    [Designer(typeof(AnyControlDesigner))]
    internal class AnyControl : Control
    {
        /// <summary>
        /// Every child control is created once and added to Controls, and CheckControls only
        /// changes which of them is visible.
        /// </summary>
        private readonly TextBox m_txt = new TextBox();
        private readonly ComboBox m_cmb = new ComboBox();
        private readonly ItemDataControl m_tree = new ItemDataControl();
        private readonly RadioButton m_rad1 = new RadioButton();
        private readonly RadioButton m_rad0 = new RadioButton();
        private readonly CheckBox m_chk = new CheckBox();
        private readonly DateTimePicker m_date = new DateTimePicker();

        /// <summary>
        /// Held while UpdateControls writes into the children, so that their change events are
        /// ignored in InputValue.
        /// </summary>
        private readonly ControlFlag m_updating = new ControlFlag();

        /// <summary>
        /// Height forced on the whole control when the active child has a fixed height, or -1 when
        /// the height is free.
        /// </summary>
        private int m_height = -1;

        /// <summary>
        /// Current value, which SetValue keeps converted to m_type and replaces with a default when
        /// it is empty.
        /// </summary>
        private Any m_value = Any.Null;
        private Type m_type = typeof(string);

        /// <summary>
        /// Which child is active. CheckControls clears all six flags and then sets one at most, and
        /// UpdateControls and SetValue read them.
        /// </summary>
        private bool m_isTxt;
        private bool m_isCmb;
        private bool m_isTree;
        private bool m_isRad;
        private bool m_isChk;
        private bool m_isDate;

        private InputControlType m_controlType;
        private BooleanInputType m_boolType;

        public AnyControl()
        {
            InitControls();
        }

        internal bool IsFixedHeight { get; private set; }

        /// <summary>
        /// Sets 96 x 20 on the first call, or the child height when one is known, and afterwards
        /// snaps only the height back to m_height. Because the heights then match, the nested
        /// OnSizeChanged does not resize again.
        /// </summary>
        private void UpdateSize(bool init = false)
        {
            if (init || ((m_height >= 0) && (m_height != Size.Height)))
            {
                Size = new Size(init ? 96 : Size.Width,
                                (m_height >= 0) ? m_height : (init ? 20 : Size.Height));
            }

            // Splits the width between the two radio buttons, which are docked left and right, so
            // a width of 110 gives each 55.
            m_rad1.Width = m_rad0.Width = Size.Width / 2;
        }

        /// <summary>
        /// Turns the value type and the chosen control type into one active child and a height
        /// rule, then applies visibility and size.
        /// </summary>
        private void CheckControls(bool init = false)
        {
            if (IsDisposed)
                return;

            m_isTxt = m_isCmb = m_isTree = m_isRad = m_isChk = m_isDate = false;

            // Assumed fixed until a branch below picks a child whose height can grow.
            IsFixedHeight = true;
            m_height = -1;

            switch (Any.GetTypeKind(m_type))
            {
                case TypeKind.Numeric:
                case TypeKind.String:
                    switch (m_controlType)
                    {
                        case InputControlType.TextBox:
                            m_isTxt = true;
                            // A multiline text box can grow, so only a single-line one pins the
                            // control's height to the text box height.
                            if (m_txt.Multiline)
                                IsFixedHeight = false;
                            else
                                m_height = m_txt.Height;
                            break;

                        case InputControlType.ComboBox:
                            m_isCmb = true;
                            m_height = m_cmb.Height;
                            break;

                        case InputControlType.TreeView:
                            m_isTree = true;
                            IsFixedHeight = false;
                            break;
                    }
                    break;

                case TypeKind.Boolean:
                    // Radio buttons and check boxes both leave the height free.
                    IsFixedHeight = false;
                    if (m_boolType == BooleanInputType.RadioButton)
                        m_isRad = true;
                    else
                        m_isChk = true;
                    break;

                case TypeKind.DateTime:
                    m_isDate = true;
                    m_height = m_date.Height;
                    break;

                // Object values are shown as data items, either in the tree or in the combo box
                // list.
                case TypeKind.Object:
                    if (m_controlType == InputControlType.TreeView)
                    {
                        m_isTree = true;
                        IsFixedHeight = false;
                    }
                    else
                    {
                        m_isCmb = true;
                        m_height = m_cmb.Height;
                    }
                    break;

                // Other kinds set no flag, so every child stays hidden, but the height still
                // follows the combo box.
                default:
                    m_height = m_cmb.Height;
                    break;
            }

            m_txt.Visible = m_isTxt;
            m_cmb.Visible = m_isCmb;
            m_tree.Visible = m_isTree;

            m_rad1.Visible = m_isRad;
            m_rad0.Visible = m_isRad;
            m_chk.Visible = m_isChk;
            m_date.Visible = m_isDate;

            UpdateSize(init);
        }

        /// <summary>
        /// Configures and adds each child, wires its change event to InputValue, and then chooses
        /// the visible child and loads a default value.
        /// </summary>
        private void InitControls()
        {
            SuspendLayout();

            // TextBox
            m_txt.TabIndex = 0;
            m_txt.Dock = DockStyle.Fill;
            // Selecting all text on entry lets typing replace the whole value.
            m_txt.Enter += (_sender, _e) => m_txt.SelectAll();
            m_txt.TextChanged += (_sender, _e) => InputValue(m_txt.Text);
            Controls.Add(m_txt);

            // ComboBox
            m_cmb.TabIndex = 1;
            // Fixed drop-down size, and IntegralHeight off, so that DropDownHeight is applied as
            // set.
            m_cmb.DropDownHeight = 300;
            m_cmb.DropDownWidth = 280;
            m_cmb.IntegralHeight = false;
            m_cmb.AutoCompleteSource = AutoCompleteSource.ListItems;
            m_cmb.AutoCompleteMode = AutoCompleteMode.Suggest;

            m_cmb.Dock = DockStyle.Fill;
            m_cmb.Enter += (_sender, _e) => m_cmb.SelectAll();
            m_cmb.DropDown += (_sender, _e) => DropDown?.Invoke(this, _e);
            m_cmb.TextChanged += (_sender, _e) =>
            {
                var val = m_cmb.GetValue();
                // Uses the data of the selected item. When the text matches no item, the typed
                // text itself becomes the value.
                InputValue(val.IsNull ? m_cmb.Text.ToAny() : val);
            };
            Controls.Add(m_cmb);

            // TreeView
            m_tree.TabIndex = 2;
            m_tree.Dock = DockStyle.Fill;
            // A node without item data gives Any.Null, which SetValue then replaces with the type
            // default.
            m_tree.AfterSelect += (_sender, _e) => InputValue(m_tree.GetNodeData()?.Value ?? Any.Null);
            Controls.Add(m_tree);

            // RadioButton
            m_rad1.TabIndex = 3;

            m_rad1.Text = "Sì";
            m_rad1.Dock = DockStyle.Left;
            m_rad1.CheckedChanged += (_sender, _e) => InputValue(m_rad1.Checked);

            m_rad0.TabIndex = 4;

            m_rad0.Text = "No";
            m_rad0.Dock = DockStyle.Right;
            // Both handlers pass m_rad1.Checked, so the value is true when the first button is
            // checked, whichever button raised the event.
            m_rad0.CheckedChanged += (_sender, _e) => InputValue(m_rad1.Checked);

            Controls.Add(m_rad1);
            Controls.Add(m_rad0);

            // CheckBox
            m_chk.TabIndex = 5;

            m_chk.Text = "Sì";
            m_chk.Dock = DockStyle.Fill;
            m_chk.CheckedChanged += (_sender, _e) => InputValue(m_chk.Checked);

            Controls.Add(m_chk);

            // DateTimePicker
            m_date.TabIndex = 6;
            m_date.Format = DateTimePickerFormat.Short;
            m_date.Dock = DockStyle.Fill;
            m_date.ValueChanged += (_sender, _e) => InputValue(m_date.Value);
            Controls.Add(m_date);

            // Temporary size; CheckControls(true) below sets the real size through
            // UpdateSize(true).
            Size = new Size(110, 128);

            ResumeLayout(false);
            PerformLayout();

            CheckControls(true);

            // Runs through SetValue, so the control starts with the default of its type shown in
            // the active child.
            Value = Any.Null;
        }

        /// <summary>
        /// Writes m_value into the active child. The m_updating flag stays set while this runs, so
        /// the change events it raises do not call SetValue again.
        /// </summary>
        private void UpdateControls()
        {
            using (m_updating.Set())
            {
                if (m_isTxt)
                {
                    m_txt.Text = (string) m_value;
                    m_txt.SelectAll();
                }

                if (m_isCmb)
                {
                    // If no list item carries the value, a DropDownList combo cannot show free
                    // text, so it is cleared; other styles show the value as text.
                    if (!m_cmb.SelectData(m_value))
                        if (ComboBoxDropDownStyle == ComboBoxStyle.DropDownList)
                        {
                            m_cmb.SelectedIndex = -1;
                        }
                        else
                        {
                            m_cmb.Text = (string) m_value;
                            m_cmb.SelectAll();
                        }
                }

                if (m_isTree)
                {
                    // When the first search finds no node, it tries again with the extra flag set
                    // to true.
                    if (!m_tree.SelectNode(m_value))
                        m_tree.SelectNode(m_value, true);
                }

                if (m_isRad)
                    (((bool) m_value) ? m_rad1 : m_rad0).Checked = true;

                if (m_isChk)
                    m_chk.Checked = (bool) m_value;

                // DateTimePicker
                if (m_isDate)
                    m_date.Value = (DateTime) m_value;
            }
        }

        [System.ComponentModel.Description("Evento valore cambiato")]
        [System.ComponentModel.Category("Data")]
        public event System.EventHandler DataValueChanged;

        /// <summary>
        /// Raised through Fault.Invoke instead of calling the handler directly.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            Fault.Invoke(DataValueChanged, this, null);
        }

        /// <summary>
        /// Stores a value converted to m_type and then refreshes the children when update is true.
        /// It raises DataValueChanged after both success and failure. It returns false when
        /// disposed, in which case it does not refresh or raise the event, and also when conversion
        /// or the range check fails.
        /// </summary>
        private bool SetValue(Any value, bool update = true)
        {
            if (IsDisposed)
                return false;

            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // Valore non vuoto: lo converte al tipo voluto
                    if (!value.IsEmpty)
                    {
                        // Converte al tipo voluto
                        value = value.ConvertTo(m_type);

                        // Controlli data
                        if (m_isDate)
                        {
                            var dt = (DateTime) value;

                            // DateTimePicker.Value rejects dates outside MinDate..MaxDate, so the
                            // range is checked here before the value is stored.
                            if ((dt < m_date.MinDate) || (dt > m_date.MaxDate))
                                throw new ArgumentOutOfRangeException("value");
                        }
                    }

                    m_value = value;
                    return true;
                }
            }
            catch (Exception e)
            {
                // After a failure the children are always rewritten from the kept value, which
                // discards the rejected user input.
                update = true;
                Fault.Catch(e);
                return false;
            }
            finally
            {
                // Valore vuoto: cerca di rimetterne uno di default
                if (m_value.IsEmpty)
                    if (m_isDate)
                    {
                        var dt = DateTime.Today;

                        if (dt < m_date.MinDate)
                            dt = m_date.MinDate;

                        if (dt > m_date.MaxDate)
                            dt = m_date.MaxDate;

                        m_value = dt;
                    }
                    else
                    {
                        m_value = Any.Default(m_type);
                    }

                if (update)
                    UpdateControls();

                // Raised after every stored or defaulted value, and also after a failed
                // conversion.
                OnValueChanged();
            }
        }

        [System.ComponentModel.Description("Tipo di bordo")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue(BorderStyle.Fixed3D)]
        public BorderStyle BorderStyle
        {
            // The getter reads the tree, and the setter changes the text box and the tree but
            // leaves the combo box as it is.
            get { return m_tree.BorderStyle; }
            set
            {
                m_txt.BorderStyle
                = m_tree.BorderStyle = value;
            }
        }

        [System.ComponentModel.Description("Tipo di controllo di input")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue(InputControlType.TextBox)]
        public InputControlType ControlType
        {
            get { return m_controlType; }
            set
            {
                if (value == m_controlType)
                    return;

                m_controlType = value;

                // The input style changes which child is active, so the layout is recomputed and
                // the current value is loaded into the new child.
                CheckControls();
                UpdateControls();
            }
        }

        [System.ComponentModel.Description("Tipo di input Boolean")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.DefaultValue(BooleanInputType.RadioButton)]
        public BooleanInputType BooleanInputType
        {
            get { return m_boolType; }
            set
            {
                if (value == m_boolType)
                    return;

                m_boolType = value;

                CheckControls();
                UpdateControls();
            }
        }

        [System.ComponentModel.Description("Flag di TextBox sola lettura")]
        [System.ComponentModel.Category("TextBox")]
        [System.ComponentModel.DefaultValue(false)]
        public bool TextBoxReadOnly
        {
            get { return m_txt.ReadOnly; }
            set { m_txt.ReadOnly = value; }
        }

        [System.ComponentModel.Description("Visualizzazione TextBox multilinea")]
        [System.ComponentModel.Category("TextBox")]
        [System.ComponentModel.DefaultValue(false)]
        public bool TextBoxMultiline
        {
            get { return m_txt.Multiline; }
            set
            {
                if (value == m_txt.Multiline)
                    return;

                m_txt.Multiline = value;
                // Multiline switches the text box between fixed and free height.
                CheckControls();
            }
        }

        [System.ComponentModel.Description("Evento ComboBox aperto")]
        [System.ComponentModel.Category("ComboBox")]
        public event System.EventHandler DropDown;

        [System.ComponentModel.Description("Tipo di ComboBox")]
        [System.ComponentModel.Category("ComboBox")]
        [System.ComponentModel.DefaultValue(ComboBoxStyle.DropDown)]
        public ComboBoxStyle ComboBoxDropDownStyle
        {
            get { return m_cmb.DropDownStyle; }
            set { m_cmb.DropDownStyle = value; }
        }

        [System.ComponentModel.Description("Flag icone grandi (24x24)")]
        [System.ComponentModel.Category("TreeView")]
        [System.ComponentModel.DefaultValue(false)]
        public bool TreeLargeIcons
        {
            get { return m_tree.LargeIcons; }
            set { m_tree.LargeIcons = value; }
        }

        public void SetTreeCustomIcons(ItemCustomIconHandler handler = null)
        {
            m_tree.SetCustomIcons(handler);
        }

        [System.ComponentModel.Description("Testo del RadioButton del valore True")]
        [System.ComponentModel.Category("RadioButton")]
        [System.ComponentModel.DefaultValue("Sì")]
        public string RadioButtonTrueText
        {
            get { return m_rad1.Text; }
            set { m_rad1.Text = value; }
        }

        [System.ComponentModel.Description("Testo del RadioButton del valore False")]
        [System.ComponentModel.Category("RadioButton")]
        [System.ComponentModel.DefaultValue("No")]
        public string RadioButtonFalseText
        {
            get { return m_rad0.Text; }
            set { m_rad0.Text = value; }
        }

        [System.ComponentModel.Description("Testo del CheckBox")]
        [System.ComponentModel.Category("CheckBox")]
        [System.ComponentModel.DefaultValue("Sì")]
        public string CheckBoxText
        {
            get { return m_chk.Text; }
            set { m_chk.Text = value; }
        }

        [System.ComponentModel.Description("Formato del DateTimePicker")]
        [System.ComponentModel.Category("DateTimePicker")]
        [System.ComponentModel.DefaultValue(DateTimePickerFormat.Short)]
        public DateTimePickerFormat DateTimePickerFormat
        {
            get { return m_date.Format; }
            set { m_date.Format = value; }
        }

        [System.ComponentModel.Description("Data minima del DateTimePicker")]
        [System.ComponentModel.Category("DateTimePicker")]
        public DateTime DateTimePickerMinDate
        {
            get { return m_date.MinDate; }
            set { m_date.MinDate = value; }
        }

        [System.ComponentModel.Description("Data massima del DateTimePicker")]
        [System.ComponentModel.Category("DateTimePicker")]
        public DateTime DateTimePickerMaxDate
        {
            get { return m_date.MaxDate; }
            set { m_date.MaxDate = value; }
        }

        public void ClearContent()
        {
            m_cmb.Items.Clear();
            m_tree.ClearContent();
        }

        /// <summary>
        /// Loads the same items into both list controls, so switching ControlType between ComboBox
        /// and TreeView keeps the same choices. The combo box always expands the root and adds the
        /// root item itself only when rootElement is true.
        /// </summary>
        public void SetContent(IItemData elements, bool rootElement = false)
        {
            ClearContent();

            m_cmb.AddData(elements, ItemDataOptions.ExpandRoot | (rootElement ? ItemDataOptions.Root : 0));
            m_tree.SetContent(elements, rootElement);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Any Value { get { return m_value; }
                           set { SetValue(value); } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public object DataValue { get { return m_value.Value; }
                                  set { SetValue(value.ToAny()); } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type DataType { get { return m_type; }
                               set
                               {
                                   // Changing the type discards the old value, because it may not
                                   // convert. The child is chosen again and the new type's default
                                   // is loaded.
                                   if (value == m_type)
                                       return;

                                   m_type = value;
                                   CheckControls();
                                   Value = Any.Null;
                               } }

        [System.ComponentModel.Description("Tipo di dati")]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue(TypeCode.String)]
        public TypeCode DataTypeCode
        {
            // Maps the designer-visible TypeCode to and from DataType.
            get { return Any.GetTypeCode(m_type); }
            set { DataType = Any.GetType(value); }
        }

        /// <summary>
        /// Receives values typed or picked by the user in a child. Events raised while
        /// UpdateControls runs are ignored. It passes update as false so the child that supplied
        /// the value is not rewritten while the user is working in it.
        /// </summary>
        private void InputValue(Any value)
        {
            if (m_updating)
                return;

            // Input valore da parte dell'Utente
            using (Fault.ActionMessage(SeverityLevel.Warning))
                SetValue(value, false);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text { get { return (string) Value; }
                                      set { SetValue(value); } }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            // Snaps a manual resize back to the fixed height, if there is one.
            UpdateSize();
            base.OnSizeChanged(e);
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            // Child heights follow the font, so the fixed height is recomputed after the base
            // class has applied the new font.
            CheckControls();
        }
    }

    /// <summary>
    /// Offers the designer only horizontal resize handles while the control has a fixed height.
    /// </summary>
    internal class AnyControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public override System.Windows.Forms.Design.SelectionRules SelectionRules
        {
            get
            {
                var ctrl = Control as AnyControl;

                return System.Windows.Forms.Design.SelectionRules.Moveable
                       | ((ctrl != null && ctrl.IsFixedHeight) ? (System.Windows.Forms.Design.SelectionRules.LeftSizeable |
                                                                  System.Windows.Forms.Design.SelectionRules.RightSizeable)
                                                               : System.Windows.Forms.Design.SelectionRules.AllSizeable)
                       | System.Windows.Forms.Design.SelectionRules.Visible;
            }
        }
    }
}
