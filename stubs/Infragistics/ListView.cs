// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinListView - a list view on ListView whose shown item texts are text
// elements offered to its draw filter.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    public class UltraListView : ListView, IUltraControl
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
            foreach (ListViewItem item in Items)
            {
                Rectangle rect = GetItemRect(item.Index, ItemBoundsPortion.Label);
                if (rect.IntersectsWith(ClientRectangle)) parent.ChildElements.Add(new TextUIElement(parent, rect, item.Text));
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }
    }
}
