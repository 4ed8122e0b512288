/*
 * Supplies tree node tooltips: for a node element it fetches the owner tree's stored tip, applies
 * bidi correction and places the tip at the node's top-left corner in screen coordinates. Over any
 * other element the tip text is blanked.
 */
using Infragistics.Win;
using System.Drawing;
using Infragistics.Win.UltraWinTree;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class PELRETOTreeToolTipItem : IToolTipItem
    {
        private PELRETOUltraTree mOwner;

        public PELRETOTreeToolTipItem(PELRETOUltraTree owner)
        {
            this.mOwner = owner;
        }

        ToolTipInfo IToolTipItem.GetToolTipInfo(Point mousePosition, UIElement mouseOverElement, UIElement previousElement, ToolTipInfo suggestedToolTipInfo)
        {
            // Cleared first, so elements that are not nodes, or have no node context, get empty
            // tooltip text.
            suggestedToolTipInfo.ToolTipText = string.Empty;
            if (mouseOverElement is TreeNodeUIElement)
            {
                UltraTreeNode node = mouseOverElement.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
                if (node != null)
                {
                    suggestedToolTipInfo.ToolTipText = Utilities.CorrectForBiDirectionalCharacters(this.mOwner.GetTip(node));
                    suggestedToolTipInfo.Location = node.Control.PointToScreen(mouseOverElement.Rect.Location);
                }
            }
            return suggestedToolTipInfo;
        }
    }
}
