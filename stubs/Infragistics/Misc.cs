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
        private readonly AppearanceSlot appearance = new AppearanceSlot();
        private Color imageTransparentColor = Color.Empty;

        /// <summary>The button's colours and image; changes to it show at once.</summary>
        public Appearance Appearance
        {
            get { return appearance.Get(Appearance_Changed); }
            set { appearance.Set(value, Appearance_Changed); }
        }

        /// <summary>The colour of the appearance image that shows as transparent.</summary>
        public Color ImageTransparentColor
        {
            get { return imageTransparentColor; }
            set
            {
                imageTransparentColor = value;
                if (appearance.Current != null) Appearance_Changed(appearance.Current, EventArgs.Empty);
            }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (!Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
            if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
            Bitmap bitmap = Appearance.Image as Bitmap;
            if (bitmap != null && !imageTransparentColor.IsEmpty)
            {
                bitmap = new Bitmap(bitmap);
                bitmap.MakeTransparent(imageTransparentColor);
            }
            Image = bitmap ?? Appearance.Image as Image;
            if (Appearance.ImageHAlign != HAlign.Default)
            {
                ImageAlign = Appearance.ImageHAlign == HAlign.Left ? ContentAlignment.MiddleLeft
                    : Appearance.ImageHAlign == HAlign.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
            }
            AutoEllipsis = Appearance.TextTrimming != TextTrimming.None;
        }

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
        private readonly AppearanceSlot appearance = new AppearanceSlot();

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        /// <summary>The label's colours and text alignment; changes to it show at once.</summary>
        public Appearance Appearance
        {
            // A first read leaves the label as it is, until the appearance is changed.
            get { return appearance.Get(Appearance_Changed); }
            set { appearance.Set(value, Appearance_Changed); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            ForeColor = Appearance.ForeColor;
            BackColor = Appearance.BackColor;
            if (Appearance.TextHAlign != HAlign.Default || Appearance.TextVAlign != VAlign.Default)
            {
                TextAlign = Appearance.ToContentAlignment();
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

        /// <summary>Milliseconds after which a shown alert closes by itself.</summary>
        public int AutoCloseDelay { get; set; }

        public DefaultableBoolean TreatCaptionAsLink { get; set; }
        public DefaultableBoolean TreatFooterTextAsLink { get; set; }
        public DefaultableBoolean TreatTextAsLink { get; set; }

        /// <summary>Shows the caption and text in a small window at the bottom right of the screen, closed after AutoCloseDelay.</summary>
        public void Show(string caption, string text)
        {
            var form = new System.Windows.Forms.Form
            {
                Text = caption,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = System.Windows.Forms.FormStartPosition.Manual,
                Size = new System.Drawing.Size(300, 120)
            };
            form.Controls.Add(new System.Windows.Forms.Label { Text = text, Dock = System.Windows.Forms.DockStyle.Fill });
            System.Drawing.Rectangle area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            form.Location = new System.Drawing.Point(area.Right - form.Width, area.Bottom - form.Height);
            if (AutoCloseDelay > 0)
            {
                var timer = new System.Windows.Forms.Timer { Interval = AutoCloseDelay };
                timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
                timer.Start();
            }
            form.Show();
        }
    }

    /// <summary>Texts the controls show by resource name; customised texts replace the built-in ones.</summary>
    public static class Resources
    {
        public static readonly ResourceCustomizer Customizer = new ResourceCustomizer();
    }

    public class ResourceCustomizer
    {
        private readonly System.Collections.Generic.Dictionary<string, string> customized = new System.Collections.Generic.Dictionary<string, string>();

        public void SetCustomizedString(string resourceName, string value)
        {
            customized[resourceName] = value;
        }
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
