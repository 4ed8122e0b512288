// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinStatusBar and UltraWinProgressBar - a status bar on a StatusStrip,
// whose text panels are status labels and whose progress panels are bars the strip paints, and
// a progress bar on ProgressBar.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
    public enum ProgressBarStyle
    {
        Default
    }

    public class UltraProgressBar : System.Windows.Forms.ProgressBar
    {
    }
}

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelStyle
    {
        Text,
        Progress
    }

    /// <summary>The progress shown by a progress panel, from 0 to 100.</summary>
    public class ProgressBarInfo
    {
        private readonly UltraStatusPanel panel;
        private int value;

        internal ProgressBarInfo(UltraStatusPanel panel)
        {
            this.panel = panel;
        }

        /// <summary>Values outside 0 to 100 are taken as the nearer end.</summary>
        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(0, Math.Min(100, value));
                panel.UpdateItem();
            }
        }

        public Infragistics.Win.UltraWinProgressBar.ProgressBarStyle Style { get; set; }
    }

    /// <summary>
    /// A panel of a status bar. It keeps its settings until it is added to a bar, which then
    /// shows it as a status label or, for a progress panel, a progress bar.
    /// </summary>
    public class UltraStatusPanel
    {
        private PanelStyle style;
        private int width = 100;
        private bool visible = true;
        private string text = string.Empty;
        private ToolStripItem item;

        public UltraStatusPanel()
        {
            ProgressBarInfo = new ProgressBarInfo(this);
        }

        public string Key { get; set; }

        public PanelStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                if (Owner != null) Owner.ShowPanels();
            }
        }

        public int Width
        {
            get { return width; }
            set { width = value; UpdateItem(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; UpdateItem(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; UpdateItem(); }
        }

        public ProgressBarInfo ProgressBarInfo { get; private set; }

        internal UltraStatusBar Owner { get; set; }

        /// <summary>The item showing the panel, made anew for its current style.</summary>
        internal ToolStripItem CreateItem()
        {
            if (style == PanelStyle.Progress)
            {
                item = new ProgressItem();
            }
            else
            {
                ToolStripStatusLabel label = new ToolStripStatusLabel();
                label.TextAlign = ContentAlignment.MiddleLeft;
                item = label;
            }
            item.AutoSize = false;
            UpdateItem();
            return item;
        }

        internal ToolStripItem Item
        {
            get { return item; }
        }

        internal void UpdateItem()
        {
            if (item == null) return;
            ProgressItem bar = item as ProgressItem;
            if (item.Available != visible)
            {
                item.Available = visible;
                // The strip does not place an item that shows after it was laid out.
                if (Owner != null) Owner.PerformLayout();
            }
            if (bar != null) bar.Value = ProgressBarInfo.Value;
            else item.Text = text;
            // A text panel widens to its text where this system's font draws it wider.
            int newWidth = bar != null ? width : Math.Max(width, TextRenderer.MeasureText(text, item.Font).Width + 8);
            if (item.Width != newWidth)
            {
                item.Width = newWidth;
                if (Owner != null && Owner.Parent != null) Owner.Parent.Invalidate(true);
            }
        }
    }

    /// <summary>
    /// A progress panel's item: a bar the strip paints itself. A hosted ProgressBar would be a
    /// window of its own, which Mono shows and repaints from whichever thread's message loop reads
    /// the display, racing the window's own thread.
    /// </summary>
    internal class ProgressItem : ToolStripStatusLabel
    {
        private int value;

        public int Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle frame = new Rectangle(2, 3, Width - 5, Height - 7);
            e.Graphics.FillRectangle(SystemBrushes.Window, frame);
            e.Graphics.FillRectangle(SystemBrushes.Highlight, frame.X, frame.Y, frame.Width * value / 100, frame.Height);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, frame);
        }
    }

    /// <summary>The panels of a status bar, found by key.</summary>
    public class StatusPanelsCollection
    {
        private readonly List<UltraStatusPanel> panels = new List<UltraStatusPanel>();
        private readonly UltraStatusBar owner;

        internal StatusPanelsCollection(UltraStatusBar owner)
        {
            this.owner = owner;
        }

        public UltraStatusPanel this[string key]
        {
            get
            {
                foreach (UltraStatusPanel panel in panels)
                {
                    if (panel.Key == key) return panel;
                }
                throw new ArgumentException("No status panel has the key '" + key + "'.", "key");
            }
        }

        public void AddRange(UltraStatusPanel[] newPanels)
        {
            foreach (UltraStatusPanel panel in newPanels)
            {
                panel.Owner = owner;
                panels.Add(panel);
            }
            owner.ShowPanels();
        }

        internal List<UltraStatusPanel> List
        {
            get { return panels; }
        }
    }

    public class UltraStatusBar : StatusStrip, ISupportInitialize, IUltraControl
    {
        private readonly StatusPanelsCollection panels;
        private DefaultableBoolean sizeGripVisible = DefaultableBoolean.Default;
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        public UltraStatusBar()
        {
            panels = new StatusPanelsCollection(this);
        }

        public StatusPanelsCollection Panels
        {
            get { return panels; }
        }

        /// <summary>The size grip shows unless this is False.</summary>
        public DefaultableBoolean SizeGripVisible
        {
            get { return sizeGripVisible; }
            set
            {
                sizeGripVisible = value;
                SizingGrip = value != DefaultableBoolean.False;
            }
        }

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

        /// <summary>Shows each panel, in order, as an item of the strip.</summary>
        internal void ShowPanels()
        {
            SuspendLayout();
            Items.Clear();
            foreach (UltraStatusPanel panel in panels.List)
            {
                Items.Add(panel.CreateItem());
            }
            ResumeLayout();
        }

        /// <summary>
        /// Takes the font of the form it is put on, as other controls do (a strip otherwise keeps
        /// the menu font, whose larger text clips the panels).
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null) Font = Parent.Font;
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
                foreach (UltraStatusPanel panel in panels.List)
                {
                    if (panel.Item is ToolStripStatusLabel && panel.Item.Available) UltraElements.AddImageAndText(parent, panel.Item.Bounds, panel);
                }
            }
            else if (parent is ImageAndTextUIElement)
            {
                UltraStatusPanel panel = (UltraStatusPanel)parent.GetContext(typeof(UltraStatusPanel));
                UltraElements.AddDependentText(parent, panel.Text);
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }
    }
}
