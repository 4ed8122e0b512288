// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinEditors - combo editor, text editor, check editor and option set,
// each sitting on the WinForms control that does the same work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>Tells about text typed into a combo that matches none of its items.</summary>
    public class ValidationErrorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A combo whose items are value list items: each stands for a data value and shows its
    /// display text. Value is the selected item's data value.
    /// </summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize, IUltraControl
    {
        public delegate void ItemNotInListEventHandler(object sender, ValidationErrorEventArgs e);

        private readonly ValueListItemsCollection items;
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        private EditorWithText editor;

        public UltraComboEditor()
        {
            items = new ValueListItemsCollection(base.Items);
        }

        /// <summary>Empties the edit text, leaving no item selected.</summary>
        public void Clear()
        {
            SelectedIndex = -1;
            Text = string.Empty;
        }

        /// <summary>True while the combo has the input focus, the time its text can be edited.</summary>
        public bool IsInEditMode
        {
            get { return Focused; }
        }

        /// <summary>The editor that works the combo's text and list, made once when first asked for.</summary>
        public EditorWithText Editor
        {
            get { return editor ?? (editor = CreateEditorWithText()); }
        }

        protected virtual EditorWithText CreateEditorWithText()
        {
            return new EditorWithCombo(this);
        }

        /// <summary>The editor for an owner that embeds the combo's editing, such as a grid cell.</summary>
        protected virtual EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner)
        {
            return new EditorWithCombo(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (editor == null) editor = CreateEditorWithText();
        }

        public event EventHandler ValueChanged;

        public event ItemNotInListEventHandler ItemNotInList;

        public new ValueListItemsCollection Items
        {
            get { return items; }
        }

        /// <summary>The selected item, or null when none is.</summary>
        public new ValueListItem SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                return index < 0 || index >= items.Count ? null : items[index];
            }
            set { SelectedIndex = value == null ? -1 : items.IndexOf(value); }
        }

        /// <summary>
        /// The selected item's data value. Setting it selects the first item whose data value
        /// equals it, or no item when none does.
        /// </summary>
        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.DataValue; }
            set
            {
                int index = -1;
                for (int i = 0; i < items.Count && index < 0; i++)
                {
                    if (Equals(items[i].DataValue, value)) index = i;
                }
                SelectedIndex = index;
            }
        }

        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public ValueListSortStyle SortStyle
        {
            get { return items.SortStyle; }
            set { items.SortStyle = value; }
        }

        /// <summary>When set, typed text must match an item's display text before the combo can be left.</summary>
        public bool LimitToList { get; set; }

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new EditorWithComboUIElement(this)); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>Typed text that matches no item's display text is reported before validating.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (DropDownStyle == DropDownStyle.DropDown && SelectedItem == null && Text.Length > 0)
            {
                bool found = false;
                for (int i = 0; i < items.Count && !found; i++)
                {
                    found = items[i].DisplayText == Text;
                }
                if (!found && ItemNotInList != null) ItemNotInList(this, new ValidationErrorEventArgs());
                if (!found && LimitToList) e.Cancel = true;
            }
            base.OnValidating(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return null; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent == uiElement)
            {
                Rectangle rect = ClientRectangle;
                rect.Width = Math.Max(0, rect.Width - SystemInformation.VerticalScrollBarWidth);
                parent.ChildElements.Add(new EditorWithTextUIElement(parent, rect));
            }
            else if (parent is EditorWithTextUIElement)
            {
                parent.ChildElements.Add(new TextUIElement(parent, parent.Rect, Text));
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }
    }

    /// <summary>
    /// What the text editors share: a text box whose Value is its text, with an appearance.
    /// </summary>
    public abstract class TextEditorControlBase : TextBox
    {
        private readonly AppearanceSlot appearance = new AppearanceSlot();

        public event EventHandler ValueChanged;

        /// <summary>The editor's colours and alignment; changes to it show at once.</summary>
        public Appearance Appearance
        {
            get { return appearance.Get(Appearance_Changed); }
            set { appearance.Set(value, Appearance_Changed); }
        }

        /// <summary>True while the editor has the input focus, the time its text is edited.</summary>
        public bool IsInEditMode
        {
            get { return Focused; }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (!Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
            if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
            if (Appearance.TextHAlign != HAlign.Default)
            {
                TextAlign = Appearance.TextHAlign == HAlign.Center ? HorizontalAlignment.Center
                    : Appearance.TextHAlign == HAlign.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }
    }

    public class UltraTextEditor : TextEditorControlBase, ISupportInitialize, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new EditorWithTextUIElement(this)); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return null; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent == uiElement) parent.ChildElements.Add(new EditorWithTextDisplayTextUIElement(parent, ClientRectangle, Text));
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            HorizontalAlignment align = TextAlign;
            return AppearanceData.FromControl(this, align == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter
                : align == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft);
        }
    }

    public class UltraCheckEditor : CheckBox, ISupportInitialize, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        /// <summary>Raised after Checked has changed, as CheckedChanged is.</summary>
        public event EventHandler CheckedValueChanged;

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (CheckedValueChanged != null) CheckedValueChanged(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return null; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent == uiElement) parent.ChildElements.Add(new TextUIElement(parent, OptionTextRect(this), Text));
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, TextAlign);
        }

        /// <summary>Where a check box or radio button draws its text: beside its glyph.</summary>
        internal static Rectangle OptionTextRect(ButtonBase button)
        {
            const int glyph = 17;
            Rectangle rect = button.ClientRectangle;
            if (button.RightToLeft == RightToLeft.Yes) return new Rectangle(rect.X, rect.Y, Math.Max(0, rect.Width - glyph), rect.Height);
            return new Rectangle(rect.X + glyph, rect.Y, Math.Max(0, rect.Width - glyph), rect.Height);
        }
    }

    /// <summary>
    /// A set of radio buttons, one per item, stacked in a panel. CheckedIndex is the checked
    /// one's place in Items, or -1 when none is checked.
    /// </summary>
    public class UltraOptionSet : Panel, ISupportInitialize, IUltraControl
    {
        private readonly ValueListItemsCollection items;
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;
        private bool rebuilding;

        public UltraOptionSet()
        {
            items = new ValueListItemsCollection(null);
            items.Changed += Items_Changed;
        }

        /// <summary>Raised when another option is checked, by the user or through CheckedIndex.</summary>
        public event EventHandler ValueChanged;

        public ValueListItemsCollection Items
        {
            get { return items; }
        }

        public int CheckedIndex
        {
            get
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (((RadioButton)Controls[i]).Checked) return i;
                }
                return -1;
            }
            set
            {
                if (value < -1 || value >= Controls.Count) throw new ArgumentOutOfRangeException("value");
                if (value == CheckedIndex) return;
                if (value >= 0)
                {
                    // The radio button raises ValueChanged as it becomes checked.
                    ((RadioButton)Controls[value]).Checked = true;
                }
                else
                {
                    rebuilding = true;
                    foreach (RadioButton radio in Controls) radio.Checked = false;
                    rebuilding = false;
                    OnValueChanged();
                }
            }
        }

        /// <summary>The checked item, or null when none is checked.</summary>
        public ValueListItem CheckedItem
        {
            get
            {
                int index = CheckedIndex;
                return index < 0 ? null : items[index];
            }
        }

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(true); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        /// <summary>Lays out one radio button per item again, keeping the checked one checked.</summary>
        private void Items_Changed(object sender, EventArgs e)
        {
            int checkedIndex = CheckedIndex;
            ValueListItem checkedItem = checkedIndex < 0 || checkedIndex >= items.Count ? null : items[checkedIndex];
            rebuilding = true;
            SuspendLayout();
            while (Controls.Count > 0)
            {
                Control old = Controls[0];
                Controls.RemoveAt(0);
                old.Dispose();
            }
            int top = 0;
            for (int i = 0; i < items.Count; i++)
            {
                RadioButton radio = new RadioButton();
                radio.Text = items[i].DisplayText;
                radio.AutoSize = true;
                radio.Location = new Point(0, top);
                radio.CheckedChanged += Radio_CheckedChanged;
                radio.Paint += Radio_Paint;
                Controls.Add(radio);
                top += radio.PreferredSize.Height + 2;
            }
            if (checkedItem != null && items.IndexOf(checkedItem) >= 0)
            {
                ((RadioButton)Controls[items.IndexOf(checkedItem)]).Checked = true;
            }
            ResumeLayout();
            rebuilding = false;
        }

        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (!rebuilding && ((RadioButton)sender).Checked) OnValueChanged();
        }

        private void OnValueChanged()
        {
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>Offers the draw filter the text element of the option being painted.</summary>
        private void Radio_Paint(object sender, PaintEventArgs e)
        {
            if (drawFilter == null) return;
            RadioButton radio = (RadioButton)sender;
            UIElement.VerifyChildElements();
            int index = Controls.IndexOf(radio);
            if (index < 0 || index >= UIElement.ChildElements.Count) return;
            e.Graphics.TranslateTransform(-radio.Left, -radio.Top);
            UIElement.ChildElements[index].Draw(e.Graphics, drawFilter);
            e.Graphics.TranslateTransform(radio.Left, radio.Top);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return null; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent != uiElement) return;
            foreach (RadioButton radio in Controls)
            {
                Rectangle rect = UltraCheckEditor.OptionTextRect(radio);
                rect.Offset(radio.Location);
                parent.ChildElements.Add(new TextUIElement(parent, rect, radio.Text));
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }
    }

    public enum NumericType
    {
        Integer,
        Double
    }

    /// <summary>
    /// A spin editor for a number held between MinValue and MaxValue. Value, MinValue and
    /// MaxValue are an int for NumericType.Integer and a double for NumericType.Double.
    /// </summary>
    public class UltraNumericEditor : NumericUpDown
    {
        private NumericType numericType = NumericType.Integer;

        public UltraNumericEditor()
        {
            base.Minimum = int.MinValue;
            base.Maximum = int.MaxValue;
        }

        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }

        /// <summary>A double shows two decimal places; an integer none.</summary>
        public NumericType NumericType
        {
            get { return numericType; }
            set
            {
                numericType = value;
                DecimalPlaces = value == NumericType.Double ? 2 : 0;
            }
        }

        public new object Value
        {
            get { return FromDecimal(base.Value); }
            set { base.Value = Math.Min(Math.Max(Convert.ToDecimal(value), base.Minimum), base.Maximum); }
        }

        public object MinValue
        {
            get { return FromDecimal(base.Minimum); }
            set { base.Minimum = Convert.ToDecimal(value); }
        }

        public object MaxValue
        {
            get { return FromDecimal(base.Maximum); }
            set { base.Maximum = Convert.ToDecimal(value); }
        }

        private object FromDecimal(decimal value)
        {
            if (numericType == NumericType.Double) return (double)value;
            return (int)value;
        }
    }
}
