/*
 * Creation filter that attaches one shared tooltip item, built for the owning tree, to each tree
 * node element after its children are created. Returning false from BeforeCreateChildElements
 * leaves child creation itself to run as normal.
 */
using
 System;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class ToolTipItemCreationFilter : IUIElementCreationFilter
    {
        private IToolTipItem mTip;

        public ToolTipItemCreationFilter(PELRETOUltraTree owner)
        {
            this.mTip = new PELRETOTreeToolTipItem(owner);
        }

        void IUIElementCreationFilter.AfterCreateChildElements(UIElement parent)
        {
            if (parent is TreeNodeUIElement)
            {
                parent.ToolTipItem = this.mTip;
            }
        }

        bool IUIElementCreationFilter.BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }
    }
}
