// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// the element tree. Each Ultra control describes the parts it paints (its text, its caption,
// its nodes...) as elements; the tree is built anew before each use, passing through the
// control's creation filter, and after the WinForms control has painted itself its draw filter
// is offered the after-drawing phases of each element.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>What an Ultra control gives its element tree.</summary>
    internal interface IUltraControl
    {
        IUIElementCreationFilter CreationFilter { get; }

        /// <summary>Adds to the element the children this control's structure gives it.</summary>
        void CreateChildElements(UIElement parent);

        AppearanceData ResolveAppearance(UIElement element);
    }

    public abstract class UIElement
    {
        private readonly Control control;
        private readonly object context;
        private readonly List<UIElement> childElements = new List<UIElement>();
        private bool dirty = true;

        /// <summary>Makes the root element of a control.</summary>
        internal UIElement(Control control)
        {
            this.control = control;
        }

        internal UIElement(UIElement parent, Rectangle rect, object context)
        {
            Parent = parent;
            Rect = rect;
            this.context = context;
        }

        public UIElement Parent { get; private set; }

        public Rectangle Rect { get; private set; }

        public virtual Rectangle RectInsideBorders
        {
            get { return Rect; }
        }

        public bool Enabled
        {
            get { return Control == null || Control.Enabled; }
        }

        public IToolTipItem ToolTipItem { get; set; }

        public Control Control
        {
            get { return control ?? (Parent == null ? null : Parent.Control); }
        }

        /// <summary>The children, built first if the element was marked dirty.</summary>
        public List<UIElement> ChildElements
        {
            get
            {
                if (dirty && Parent == null) VerifyChildElements();
                return childElements;
            }
        }

        /// <summary>The nearest object of the type that this element or an ancestor stands for.</summary>
        public object GetContext(Type type)
        {
            for (UIElement element = this; element != null; element = element.Parent)
            {
                if (element.context != null && type.IsInstanceOfType(element.context)) return element.context;
            }
            return null;
        }

        /// <summary>Marks the children out of date and has the control paint again.</summary>
        public void DirtyChildElements()
        {
            dirty = true;
            if (Control != null) Control.Invalidate();
        }

        /// <summary>Builds the children of this element and of theirs, through the creation filter.</summary>
        public void VerifyChildElements()
        {
            dirty = false;
            if (Parent == null) Rect = Control.ClientRectangle;
            IUltraControl owner = Control as IUltraControl;
            if (owner == null) return;
            childElements.Clear();
            IUIElementCreationFilter filter = owner.CreationFilter;
            if (filter == null || !filter.BeforeCreateChildElements(this))
            {
                owner.CreateChildElements(this);
            }
            if (filter != null) filter.AfterCreateChildElements(this);
            foreach (UIElement child in childElements.ToArray())
            {
                child.VerifyChildElements();
            }
        }

        /// <summary>The first element of the type among the children and theirs, depth first, or null.</summary>
        public UIElement GetDescendant(Type type)
        {
            foreach (UIElement child in ChildElements)
            {
                if (type.IsInstanceOfType(child)) return child;
                UIElement found = child.GetDescendant(type);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The deepest element under the point, or null when it is outside this one.</summary>
        internal UIElement ElementFromPoint(Point point)
        {
            if (!Rect.Contains(point)) return null;
            foreach (UIElement child in childElements)
            {
                UIElement found = child.ElementFromPoint(point);
                if (found != null) return found;
            }
            return this;
        }

        /// <summary>Rebuilds the tree and offers the draw filter each element's phases.</summary>
        internal void DrawFiltered(Graphics graphics, IUIElementDrawFilter filter)
        {
            if (filter == null) return;
            VerifyChildElements();
            Draw(graphics, filter);
        }

        /// <summary>
        /// Offers the draw filter this element's phases, its children coming in between. An element
        /// that the filter draws itself after the control has drawn it (returning true) is shown as
        /// the filter drew it alone: the filter draws it apart, and only then does it replace what
        /// the control drew there. The control has painted before any filtering, so a filter that
        /// asks to draw an element, or a text element's text, in its stead (BeforeDrawElement,
        /// BeforeDrawText) is treated the same way. Focus cues are WinForms' own, so BeforeDrawFocus
        /// is not offered.
        /// </summary>
        internal void Draw(Graphics graphics, IUIElementDrawFilter filter)
        {
            IUltraControl owner = (IUltraControl)Control;
            AppearanceData appearance = owner.ResolveAppearance(this);
            using (SolidBrush textBrush = new SolidBrush(appearance.ForeColor))
            {
                UIElementDrawParams drawParams = new UIElementDrawParams(this, graphics, appearance, Control.Font, textBrush);
                DrawPhase phases = filter.GetPhasesToFilter(ref drawParams);
                if ((phases & DrawPhase.AfterDrawBorders) != 0) filter.DrawElement(DrawPhase.AfterDrawBorders, ref drawParams);
                foreach (UIElement child in childElements)
                {
                    child.Draw(graphics, filter);
                }
                DrawPhase replacing = (phases & DrawPhase.BeforeDrawElement) != 0 ? DrawPhase.BeforeDrawElement
                    : (phases & DrawPhase.BeforeDrawText) != 0 && this is TextUIElementBase ? DrawPhase.BeforeDrawText
                    : phases & DrawPhase.AfterDrawElement;
                if (replacing == DrawPhase.None) return;
                if (Rect.Width <= 0 || Rect.Height <= 0)
                {
                    filter.DrawElement(replacing, ref drawParams);
                    return;
                }
                using (Bitmap bitmap = new Bitmap(Rect.Width, Rect.Height))
                using (Graphics apart = Graphics.FromImage(bitmap))
                {
                    apart.TranslateTransform(-Rect.X, -Rect.Y);
                    UIElementDrawParams apartParams = new UIElementDrawParams(this, apart, appearance, Control.Font, textBrush);
                    if (!filter.DrawElement(replacing, ref apartParams)) return;
                    using (SolidBrush backBrush = new SolidBrush(appearance.BackColor))
                    {
                        graphics.FillRectangle(backBrush, Rect);
                    }
                    graphics.DrawImage(bitmap, Rect.Location);
                }
            }
        }
    }

    /// <summary>What a draw filter gets to draw an element with.</summary>
    public struct UIElementDrawParams
    {
        public UIElementDrawParams(UIElement element, Graphics graphics, AppearanceData appearanceData, Font font, Brush textBrush)
        {
            Element = element;
            Graphics = graphics;
            AppearanceData = appearanceData;
            Font = font;
            TextBrush = textBrush;
        }

        public UIElement Element { get; private set; }

        public Graphics Graphics { get; private set; }

        public AppearanceData AppearanceData { get; private set; }

        public Font Font { get; private set; }

        public Brush TextBrush { get; private set; }
    }

    /// <summary>An element that shows a piece of text.</summary>
    public abstract class TextUIElementBase : UIElement
    {
        internal TextUIElementBase(UIElement parent, Rectangle rect, string text)
            : base(parent, rect, null)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; private set; }
    }

    /// <summary>Plain text, such as a cell's, an option's or a combo's shown value.</summary>
    public class TextUIElement : TextUIElementBase
    {
        internal TextUIElement(UIElement parent, Rectangle rect, string text)
            : base(parent, rect, text)
        {
        }
    }

    /// <summary>The text shown by a text editor.</summary>
    public class EditorWithTextDisplayTextUIElement : TextUIElementBase
    {
        internal EditorWithTextDisplayTextUIElement(UIElement parent, Rectangle rect, string text)
            : base(parent, rect, text)
        {
        }
    }

    /// <summary>The edit area of an editor; a text editor's root element.</summary>
    public class EditorWithTextUIElement : UIElement
    {
        internal EditorWithTextUIElement(Control control)
            : base(control)
        {
            Editor = new EditorWithText(control);
        }

        /// <summary>The editor working this area's text, or null for an area of a control without one.</summary>
        public object Editor { get; private set; }

        internal EditorWithTextUIElement(UIElement parent, Rectangle rect)
            : base(parent, rect, null)
        {
        }
    }

    /// <summary>The root element of a combo: its edit area and its drop-down button.</summary>
    public class EditorWithComboUIElement : UIElement
    {
        internal EditorWithComboUIElement(Control control)
            : base(control)
        {
        }
    }

    /// <summary>The image and text of a button, label, caption or status panel.</summary>
    public class ImageAndTextUIElement : UIElement
    {
        internal ImageAndTextUIElement(UIElement parent, Rectangle rect, object context)
            : base(parent, rect, context)
        {
        }

        /// <summary>The text part of an image and text element.</summary>
        public class ImageAndTextDependentTextUIElement : TextUIElementBase
        {
            internal ImageAndTextDependentTextUIElement(UIElement parent, Rectangle rect, string text)
                : base(parent, rect, text)
            {
            }
        }
    }

    /// <summary>A vertical scrollbar that the control shows.</summary>
    public class VerticalScrollbarUIElement : UIElement
    {
        internal VerticalScrollbarUIElement(UIElement parent, Rectangle rect)
            : base(parent, rect, null)
        {
        }
    }

    /// <summary>The root element of a control whose root callers do not name.</summary>
    internal class ControlUIElement : UIElement
    {
        internal ControlUIElement(Control control)
            : base(control)
        {
        }
    }

    /// <summary>Builds the elements every text-showing control has.</summary>
    internal static class UltraElements
    {
        /// <summary>Adds an image and text element, standing for the context object if one is given.</summary>
        internal static void AddImageAndText(UIElement parent, Rectangle rect, object context = null)
        {
            parent.ChildElements.Add(new ImageAndTextUIElement(parent, rect, context));
        }

        /// <summary>Gives an image and text element its text part.</summary>
        internal static void AddDependentText(UIElement parent, string text)
        {
            parent.ChildElements.Add(new ImageAndTextUIElement.ImageAndTextDependentTextUIElement(parent, parent.Rect, text));
        }

        /// <summary>The client area less the padding, where a control's text goes.</summary>
        internal static Rectangle TextRect(Control control, Padding padding)
        {
            Rectangle rect = control.ClientRectangle;
            return new Rectangle(rect.X + padding.Left, rect.Y + padding.Top,
                Math.Max(0, rect.Width - padding.Horizontal), Math.Max(0, rect.Height - padding.Vertical));
        }
    }
}
