using System;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
	/// <summary>
	/// The tree node used in the tree on the left side of the application.
	/// It manages the INode object it points to.
	/// </summary>
    sealed class PELRETOUltraTreeNode : UltraTreeNode
	{
		#region Fields.
		private readonly INode m_pelretoControl = null;
        private readonly string m_pelretoIdentifier;
        private readonly GuiFactoryAttribute m_pelretoAttribute;
        private readonly DisplayMode m_displayMode;
        private readonly Network m_network;
		#endregion

		#region Constructor.
		/// <summary>
		/// Create a tree node that points to some INode in the IContainer.
		/// A node is created for every child that the container displays in the tree.
		/// </summary>
		/// <param name="network">The network that we are building for.</param>
		/// <param name="pelretoControl">The INode managed by this node.</param>
		/// <param name="displayMode">The mode the tree is displayed in.</param>
        public PELRETOUltraTreeNode(Network network, INode pelretoControl, DisplayMode displayMode)
		{
            m_displayMode = displayMode;
            m_pelretoControl = pelretoControl;
            m_pelretoIdentifier = GuiFactory.Instance(network).FriendlyNameFor(m_pelretoControl);
            m_pelretoAttribute = GuiFactory.Instance(network).AttributeFor(m_pelretoIdentifier);
            m_network = network;
            // The label comes from the INode and is refreshed on DescriptionChanged. The lambda
            // keeps this tree node reachable from the INode, and no code shown removes it.
            this.Text = m_pelretoControl.ControlDescription(displayMode);

            m_pelretoControl.DescriptionChanged += (x, y) => this.Text = m_pelretoControl.ControlDescription(displayMode);

			// Add a TreeNode as a child of this node for each PELRETO control
			// on the container
            IDSEContainerControl container = m_pelretoControl as IDSEContainerControl;
            // Children appear only when the container opts in for this mode and approves each
            // child, so the tree can be a filtered subset of Contained.
            if (container != null && container.DisplayChildrenInTree(displayMode))
                foreach (INode subControl in container.Contained)
                    if (container.DisplayChildInTree(subControl, displayMode))
                        this.Nodes.Add(new PELRETOUltraTreeNode(network, subControl, displayMode));
		}
		#endregion

        /// <summary>
        /// This examines the current nodes collection and the set of subcontrols found in the
        /// current control and keeps them synchronized. It returns true if there were any changes.
        /// </summary>
        public bool CheckForChanges()
        {
            bool changesMade = false;

            // This node is synchronised before its children, so new nodes are also checked, which
            // is harmless because they were just built complete.
            changesMade = CheckForChangesThisNode();

            foreach (PELRETOUltraTreeNode node in this.Nodes)
                changesMade |= node.CheckForChanges();
            return changesMade;
        }


        private bool CheckForChangesThisNode()
        {
            bool changesMade = false;
            IDSEContainerControl container = m_pelretoControl as IDSEContainerControl;
            if (container != null && container.DisplayChildrenInTree(m_displayMode))
            {
                foreach (INode subControl in container.Contained)
                    if (container.DisplayChildInTree(subControl, m_displayMode) &&
                        !this.Nodes.Cast<PELRETOUltraTreeNode>().Any(x => x.PELRETOControl == subControl))
                    {
                        this.Nodes.Add(new PELRETOUltraTreeNode(m_network, subControl, m_displayMode));
                        changesMade = true;
                    }
            }
            var staleNodes = this.Nodes.Cast<PELRETOUltraTreeNode>().Where(x =>
                container == null || !container.DisplayChildrenInTree(m_displayMode) ||
                !container.Contained.Cast<INode>().Any(c => c == x.PELRETOControl) ||
                !container.DisplayChildInTree(x.PELRETOControl, m_displayMode)).ToList();
            foreach (PELRETOUltraTreeNode staleNode in staleNodes)
            {
                this.Nodes.Remove(staleNode);
                changesMade = true;
            }
            return changesMade;
        }

		#region Properties.
		/// <summary>
		/// Return the INode object managed by this node.
		/// </summary>
		public INode PELRETOControl
		{
			get { return m_pelretoControl; }
		}

		/// <summary>
		/// Return the text that refers to the remote object in the workspace.
		/// </summary>
		public string FriendlyName
		{
			get { return m_pelretoIdentifier; }
		}

		/// <summary>
		/// Returns the attribute for the control managed by this node.
		/// </summary>
		public GuiFactoryAttribute Attribute
		{
			get { return m_pelretoAttribute; }
		}

        /// <summary>
        /// Hides the Text property.
        /// </summary>
        public sealed override string Text { get { return base.Text; } set { base.Text = value; } }
		#endregion
	}
}
