using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using System.Windows.Forms;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's Ultra Tree control
    /// </summary>
    /// <remarks>
    /// Currently contains some methods/properties that might be suited better for the Ultra Tree itself
    /// and not just for the PELRETO System
    /// </remarks>
    public class PELRETOUltraTree : UltraTree
    {
        /// <summary>
        /// Tips are keyed by node instance; nodes that are removed stay in the map until the tree
        /// is disposed.
        /// </summary>
        private Dictionary<UltraTreeNode, string> mTips;
        private ToolTipItemCreationFilter mFilter;

        public PELRETOUltraTree()
        {
            this.mTips = new Dictionary<UltraTreeNode, string>();
            this.mFilter = new ToolTipItemCreationFilter(this);
            this.CreationFilter = this.mFilter;
            this.DrawFilter = new TextElementDrawFilter(this.RightToLeft);
        }

        /// <summary>
        /// PELRETO Moved from OrderBookForm.cs to serve well the Ultra Tree control itself rather than just the orderbook:
        /// Handles an occasional "diappearing rows" scinario (issue with scroll), by setting the TopNode property back to the first
        /// node.
        /// </summary>
        protected override void OnAfterCollapse(NodeEventArgs e)
        {
            base.OnAfterCollapse(e);

            // PELRETO fix to this occasional problem with the UltraTree control (seems like a bug in the ultra code)
            // scenario  - problem: When collapsing an UltraTree control, an occasional "diappering rows" is produced
            //             reason: When a tree is collapsed, the vertical scrollbar is hidden and the TopNode index property
            //                     is possibly stale and no longer applies causing the above screnario
            //             solution: set the TopNode property to the first node when the tree collapses

            // get if the scroll bar is shown
            bool bScrollVisible = false;
            // Only the direct children of the tree element are searched for the vertical
            // scrollbar.
            foreach (Infragistics.Win.UIElement childElement in this.UIElement.ChildElements)
            {
                if (childElement is VerticalScrollbarUIElement && childElement.Enabled)
                {
                    bScrollVisible = true;
                    break;
                }
            }
            if (!bScrollVisible)
            {
                // An empty tree has no node to scroll to, so it is left as it is.
                if (this.Nodes.Count > 0)
                    this.TopNode = this.Nodes[0];
            }
        }

        /// <summary>
        /// Assign a new rollover tip to the tree node
        /// </summary>
        public void SetTip(UltraTreeNode key, string tip)
        {
            // Setting a tip again for the same node replaces the old one.
            this.mTips[key] = tip;
        }

        /// <summary>
        /// Get the rollover tip for the specified node
        /// </summary>
        internal string GetTip(UltraTreeNode key)
        {
            if (!this.mTips.TryGetValue(key, out string temp))
            {
                temp = string.Empty;
            }
            // A missing node or a null tip both give an empty string, so callers never receive
            // null.
            return temp ?? string.Empty;
        }
    }
}
