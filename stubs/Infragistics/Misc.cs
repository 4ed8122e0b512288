// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.Misc - button, label, group boxes, panel and desktop alert, each sitting on
// the WinForms control that does the same work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public TextRenderingMode TextRenderingMode
        {
            get { return UseCompatibleTextRendering ? TextRenderingMode.GDIPlus : TextRenderingMode.GDI; }
            set { UseCompatibleTextRendering = value == TextRenderingMode.GDIPlus; }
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
            if (parent == uiElement) UltraElements.AddImageAndText(parent, UltraElements.TextRect(this, new Padding(3)));
            else if (parent is ImageAndTextUIElement) UltraElements.AddDependentText(parent, Text);
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, TextAlign);
        }
    }

    public class UltraLabel : Label, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;
        private Appearance appearance;

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        /// <summary>The label's colours and text alignment; changes to it show at once.</summary>
        public Appearance Appearance
        {
            get
            {
                // A first read leaves the label as it is, until the appearance is changed.
                if (appearance == null)
                {
                    appearance = new Appearance();
                    appearance.Changed += Appearance_Changed;
                }
                return appearance;
            }
            set
            {
                if (appearance != null) appearance.Changed -= Appearance_Changed;
                appearance = value ?? new Appearance();
                appearance.Changed += Appearance_Changed;
                Appearance_Changed(appearance, EventArgs.Empty);
            }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            ForeColor = appearance.ForeColor;
            BackColor = appearance.BackColor;
            if (appearance.TextHAlign != HAlign.Default || appearance.TextVAlign != VAlign.Default)
            {
                TextAlign = appearance.ToContentAlignment();
            }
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
            if (parent == uiElement) UltraElements.AddImageAndText(parent, UltraElements.TextRect(this, Padding));
            else if (parent is ImageAndTextUIElement) UltraElements.AddDependentText(parent, Text);
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            AppearanceData data = AppearanceData.FromControl(this, TextAlign);
            if (AutoEllipsis) data.TextTrimming = TextTrimming.EllipsisCharacter;
            return data;
        }
    }

    /// <summary>The root element of a group box.</summary>
    public class UltraGroupBoxUIElement : UIElement
    {
        internal UltraGroupBoxUIElement(Control control)
            : base(control)
        {
        }
    }

    /// <summary>The area inside a group box's frame, where its controls sit.</summary>
    public class GroupBoxContentAreaBackgroundUIElement : UIElement
    {
        internal GroupBoxContentAreaBackgroundUIElement(UIElement parent, Rectangle rect)
            : base(parent, rect, null)
        {
        }
    }

    public class UltraGroupBox : GroupBox, IUltraControl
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
            get { return uiElement ?? (uiElement = new UltraGroupBoxUIElement(this)); }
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
                // The content area comes first, so its colour is known by the time the caption is
                // drawn. The caption sits on the top edge, just in from the left, as GroupBox draws it.
                parent.ChildElements.Add(new GroupBoxContentAreaBackgroundUIElement(parent, DisplayRectangle));
                Size captionSize = TextRenderer.MeasureText(Text, Font);
                UltraElements.AddImageAndText(parent, new Rectangle(6, 0, Math.Min(captionSize.Width + 4, Math.Max(0, Width - 12)), captionSize.Height));
            }
            else if (parent is ImageAndTextUIElement)
            {
                UltraElements.AddDependentText(parent, Text);
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            AppearanceData data = AppearanceData.FromControl(this, ContentAlignment.TopLeft);
            // The colour set on the group box itself, even where a derived box reports another.
            data.BackColor = base.BackColor;
            return data;
        }
    }

    public class UltraExpandableGroupBox : UltraGroupBox
    {
    }

    /// <summary>A panel whose controls go in its client area, a panel filling it.</summary>
    public class UltraPanel : Panel
    {
        public UltraPanel()
        {
            ClientArea = new Panel();
            ClientArea.Dock = DockStyle.Fill;
            Controls.Add(ClientArea);
        }

        public Panel ClientArea { get; private set; }
    }

    /// <summary>The settings of a desktop alert window.</summary>
    public class UltraDesktopAlert : Component
    {
        public TextRenderingMode TextRenderingMode { get; set; }

        public IUIElementDrawFilter DrawFilter { get; set; }
    }
}

namespace Infragistics.Win.FormattedLinkLabel
{
    /// <summary>A section of formatted text.</summary>
    public class TextSectionUIElement : TextUIElementBase
    {
        internal TextSectionUIElement(UIElement parent, Rectangle rect, string text)
            : base(parent, rect, text)
        {
        }
    }
}
