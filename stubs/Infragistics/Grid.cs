// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinGrid - a grid on DataGridView and a grid combo on ComboBox.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum UltraComboStyle
    {
        DropDown,
        DropDownList
    }

    /// <summary>A grid whose displayed cells are text elements offered to its draw filter.</summary>
    public class UltraGrid : DataGridView, IUltraControl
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
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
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
            if (parent != uiElement) return;
            foreach (DataGridViewRow row in Rows)
            {
                if (!row.Displayed) continue;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (!cell.Displayed) continue;
                    object value = cell.FormattedValue;
                    parent.ChildElements.Add(new TextUIElement(parent, GetCellDisplayRectangle(cell.ColumnIndex, row.Index, true), value == null ? null : value.ToString()));
                }
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            DataGridViewCellStyle style = DefaultCellStyle;
            AppearanceData data = AppearanceData.FromControl(this, style.Alignment == DataGridViewContentAlignment.NotSet ? ContentAlignment.MiddleLeft : (ContentAlignment)style.Alignment);
            if (!style.BackColor.IsEmpty) data.BackColor = style.BackColor;
            if (!style.ForeColor.IsEmpty) data.ForeColor = style.ForeColor;
            return data;
        }
    }

    /// <summary>
    /// A combo that raises BeforeDropDown as its list is about to open; cancelling it keeps the
    /// list closed.
    /// </summary>
    public class UltraCombo : ComboBox, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;
        private IUIElementCreationFilter creationFilter;
        private readonly AppearanceSlot appearance = new AppearanceSlot();

        public event CancelEventHandler BeforeDropDown;

        public new UltraComboStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? UltraComboStyle.DropDownList : UltraComboStyle.DropDown; }
            set { base.DropDownStyle = value == UltraComboStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        /// <summary>The combo's colours; changes to it show at once.</summary>
        public Appearance Appearance
        {
            get { return appearance.Get(Appearance_Changed); }
        }

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public IUIElementCreationFilter CreationFilter
        {
            get { return creationFilter; }
            set { creationFilter = value; UIElement.DirtyChildElements(); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new EditorWithComboUIElement(this)); }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            BackColor = Appearance.BackColor;
            ForeColor = Appearance.ForeColor;
        }

        protected override void OnDropDown(EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (BeforeDropDown != null) BeforeDropDown(this, args);
            if (args.Cancel)
            {
                DroppedDown = false;
                return;
            }
            base.OnDropDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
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
}
