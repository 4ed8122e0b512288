// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinTree - a tree on TreeView whose shown nodes are elements, with the
// tooltips that its elements' tooltip items give.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public class UltraTreeNode : TreeNode
    {
        /// <summary>The tree the node is in, or null while it is in none.</summary>
        public UltraTree Control
        {
            get { return TreeView as UltraTree; }
        }

        /// <summary>True for the tree's selected node; setting it selects the node in its tree.</summary>
        public bool Selected
        {
            get { return TreeView != null && TreeView.SelectedNode == this; }
            set
            {
                if (TreeView == null) return;
                if (value) TreeView.SelectedNode = this;
                else if (TreeView.SelectedNode == this) TreeView.SelectedNode = null;
            }
        }
    }

    /// <summary>The selected nodes of a tree, which selects one node at a time.</summary>
    public class SelectedNodesCollection
    {
        private readonly TreeView tree;

        internal SelectedNodesCollection(TreeView tree)
        {
            this.tree = tree;
        }

        public int Count
        {
            get { return tree.SelectedNode == null ? 0 : 1; }
        }

        public void Clear()
        {
            tree.SelectedNode = null;
        }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node)
        {
            Node = node;
        }

        public UltraTreeNode Node { get; private set; }
    }

    /// <summary>A node shown in the tree; its context is the node.</summary>
    public class TreeNodeUIElement : UIElement
    {
        internal TreeNodeUIElement(UIElement parent, Rectangle rect, TreeNode node)
            : base(parent, rect, node)
        {
        }
    }

    public class UltraTree : TreeView, IUltraControl
    {
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;
        private IUIElementCreationFilter creationFilter;
        private ToolTip toolTip;
        private UIElement toolTipElement;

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
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        public SelectedNodesCollection SelectedNodes
        {
            get { return new SelectedNodesCollection(this); }
        }

        /// <summary>The node the tree's keyboard actions go to, its selected node.</summary>
        public UltraTreeNode ActiveNode
        {
            get { return SelectedNode as UltraTreeNode; }
            set { SelectedNode = value; }
        }

        /// <summary>The node shown at the point, or null over empty space.</summary>
        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            UIElement.DirtyChildElements();
            OnAfterCollapse(new NodeEventArgs(e.Node as UltraTreeNode));
        }

        /// <summary>Called after a node has collapsed, with the elements marked out of date.</summary>
        protected virtual void OnAfterCollapse(NodeEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
        }

        /// <summary>Shows the tooltip of the element under the mouse, from the nearest tooltip item.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            UIElement.VerifyChildElements();
            UIElement element = UIElement.ElementFromPoint(e.Location);
            if (element == toolTipElement) return;
            UIElement previous = toolTipElement;
            toolTipElement = element;
            IToolTipItem item = null;
            for (UIElement candidate = element; candidate != null && item == null; candidate = candidate.Parent)
            {
                item = candidate.ToolTipItem;
            }
            if (toolTip == null) toolTip = new ToolTip();
            ToolTipInfo info = null;
            if (item != null)
            {
                ToolTipInfo suggested = new ToolTipInfo();
                suggested.Location = PointToScreen(new Point(e.X, e.Y + Cursor.Size.Height));
                info = item.GetToolTipInfo(e.Location, element, previous, suggested);
            }
            if (info != null && !string.IsNullOrEmpty(info.ToolTipText))
            {
                toolTip.Show(info.ToolTipText, this, PointToClient(info.Location));
            }
            else
            {
                toolTip.Hide(this);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            toolTipElement = null;
            if (toolTip != null) toolTip.Hide(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTip != null) toolTip.Dispose();
            base.Dispose(disposing);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return creationFilter; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent != uiElement) return;
            for (TreeNode node = TopNode; node != null; node = node.NextVisibleNode)
            {
                Rectangle bounds = node.Bounds;
                if (bounds.Top >= ClientSize.Height) break;
                parent.ChildElements.Add(new TreeNodeUIElement(parent, bounds, node));
            }
            if (ShownRowCount(Nodes) * ItemHeight > ClientSize.Height)
            {
                int width = SystemInformation.VerticalScrollBarWidth;
                parent.ChildElements.Add(new VerticalScrollbarUIElement(parent, new Rectangle(ClientSize.Width - width, 0, width, ClientSize.Height)));
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }

        /// <summary>How many rows the nodes take: each node, and the rows of an expanded one's children.</summary>
        private static int ShownRowCount(TreeNodeCollection nodes)
        {
            int count = 0;
            foreach (TreeNode node in nodes)
            {
                count++;
                if (node.IsExpanded) count += ShownRowCount(node.Nodes);
            }
            return count;
        }
    }
}
