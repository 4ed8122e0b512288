using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Infragistics.Win.UltraWinTree;
using DorsaTro.PELRETOThreading;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.DesignEngine.NodeNetwork.Core;

/*
 * NOTE: When setting the Active node we need to make sure we are setting it
 * in the GUIThread that the control owns. We cannot set it from another thread
 * that all modem processes might be done in.
 */

namespace DorsaTro.GuiComponents
{
    [System.ComponentModel.ToolboxItem(false)]
	public abstract class StructureTreeDisplayerBase : Control
    {
        #region Fields

        private PELRETOUltraTree m_pelretoTree;
        protected UltraTreeNode rootNode;
        private INode m_activeTreeItem;
        private bool backgroundChange;
        private readonly DisplayMode m_displayMode;
        private Network m_network;
        private IDSEContainerControl m_iContainer;
        private bool m_IgnoreNodeChanges;

        #region public Events
        event EventHandler<EventArgs> TreeStructureArgsChanged;
        public event EventHandler<EventArgs> TreeStructureChanged
        {
            add { TreeStructureArgsChanged += value; }
            remove { TreeStructureArgsChanged -= value; }
        }
        #endregion

        #region private Events
        event EventHandler<TreeClickEventArgs> m_pageClickArgsChanged;
        public event EventHandler<TreeClickEventArgs> PageClick
        {
            add { m_pageClickArgsChanged += value; }
            remove { m_pageClickArgsChanged -= value; }
        }
        #endregion

		public PELRETOUltraTree Tree
        {
            get { return m_pelretoTree; }
        }

        public void Collapse()
        {
            m_pelretoTree.CollapseAll();
        }
        #endregion

        

        #region Constructor
        /// <summary>
        /// Builds the tree inside this control and opens the root. The root node always wraps the
        /// container control passed in, so Nodes[0] is the only top-level node.
        /// </summary>
        internal StructureTreeDisplayerBase(Network network, IDSEContainerControl pelretoControl, PELRETOUltraTree tree, DisplayMode displayMode)
		{
            m_displayMode = displayMode;

            // Set up the tree control
            m_pelretoTree = tree;
            m_pelretoTree.Parent = this;
            m_pelretoTree.Dock = DockStyle.Fill;
			m_pelretoTree.Override.HotTracking = Infragistics.Win.DefaultableBoolean.True;

            m_network = network;
            m_iContainer = pelretoControl;

			// set some attributes that made it different from the default tree view
			m_pelretoTree.NodeConnectorColor = Color.FromArgb(21, 66, 139);
			m_pelretoTree.ExpansionIndicatorColor = Color.FromArgb(21, 66, 139);
			m_pelretoTree.NodeConnectorStyle = NodeConnectorStyle.Dashed;
			m_pelretoTree.Override.ActiveNodeAppearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.False;
			m_pelretoTree.Override.HotTrackingNodeAppearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.False;

            // The root is built recursively from the container, so the whole chapter and page
            // structure exists before the first paint.
            m_pelretoTree.Nodes.Add(new PELRETOUltraTreeNode(network, pelretoControl, displayMode));
            if(this.m_pelretoTree.Nodes[0] != null)
                this.m_pelretoTree.Nodes[0].Expanded = true;
            

			// AfterSelect and AfterActivate both route to HandleSelectionChange; the check against
			// m_activeTreeItem there keeps one user click from firing PageClick twice.
			m_pelretoTree.AfterSelect += new AfterNodeSelectEventHandler(OnAfterTreeNodeSelected);
			m_pelretoTree.AfterActivate += new AfterNodeChangedEventHandler(OnAfterTreeNodeSelected);
			// BeforeActivate vetoes activation unless the tree has focus or SetActiveNode is
			// driving it, so programmatic or stray activations cannot change the page.
			m_pelretoTree.BeforeActivate += new BeforeNodeChangedEventHandler(OnTreeNodeBeforeSelect);
            // The handler is wrapped by EventSurrogate.For for the global flag event; Dispose
            // unsubscribes with a newly built wrapper for the same handler.
            NetworkFlags<bool>.Global.Changed += EventSurrogate<NetworkFlags<bool>.FlagChangedEventArgs>.For(new EventHandler<NetworkFlags<bool>.FlagChangedEventArgs>(this.OnGuiFlagChanged));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                NetworkFlags<bool>.Global.Changed -= EventSurrogate<NetworkFlags<bool>.FlagChangedEventArgs>.For(new EventHandler<NetworkFlags<bool>.FlagChangedEventArgs>(this.OnGuiFlagChanged));
                m_pelretoTree.Dispose();
            }
        }

        #region Methods
        /// <summary>
        /// Flag changes may arrive from a non-GUI thread, so tree work is posted onto the GUI queue
        /// once the control has a handle.
        /// </summary>
        private void OnGuiFlagChanged(object Sender, NetworkFlags<bool>.FlagChangedEventArgs e)
        {
            switch (e.Name)
            {
                case Gui.GuiRefreshRequired:
                    if (IsHandleCreated)
                    {
                        ThreadUtils.VoidDelegate method = this.RebuildTree;
                        ThreadUtils.PostOntoGUIQueue(this, method);
                    }
                    break;
                case Gui.GuiCheckTreeForChangesRequest:
                    // Without a handle there is no GUI queue to post to, so the check runs
                    // synchronously on the calling thread.
                    if (IsHandleCreated)
                    {
                        ThreadUtils.VoidDelegate method = this.CaseGuiCheckTreeRequest;
                        ThreadUtils.PostOntoGUIQueue(this, method);
                    }
                    else
                    {
                        CaseGuiCheckTreeRequest();
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds tree nodes for newly contained children anywhere below the root and raises
        /// TreeStructureChanged only if any were added.
        /// </summary>
        private void CaseGuiCheckTreeRequest()
        {
            var root = m_pelretoTree.Nodes[0] as PELRETOUltraTreeNode;
            if (root.CheckForChanges())
                OnTreeStructureChanged();
        }

        /// <summary>
        /// Discards every node and builds a fresh root, so the active node and expansion state are
        /// lost; the root is expanded again afterwards.
        /// </summary>
        public void RebuildTree()
        {
            this.m_pelretoTree.Nodes.Clear();
            this.m_pelretoTree.Nodes.Add(new PELRETOUltraTreeNode(this.m_network, this.m_iContainer, this.m_displayMode));
            OnTreeStructureChanged();//fire it right away, since the above will have triggered an update 	
            if (this.m_pelretoTree.Nodes[0] != null)
                this.m_pelretoTree.Nodes[0].Expanded = true;
        }

		private void OnTreeNodeBeforeSelect(object sender, CancelableNodeEventArgs e)
		{
			// Cancels activation unless the tree itself is focused or m_IgnoreNodeChanges is set
			// by SetActiveNode.
			bool toBeForced = m_pelretoTree.Focused || m_IgnoreNodeChanges;
            e.Cancel = !toBeForced;
		}

		private void OnAfterTreeNodeSelected(object sender, NodeEventArgs e)
		{
			HandleSelectionChange();
		}

		private void OnAfterTreeNodeSelected(object sender, SelectEventArgs e)
		{
			HandleSelectionChange();
		}

		/// <summary>
		/// Assumes every node is a PELRETOUltraTreeNode and that ActiveNode is set. Reactivating
		/// the same INode does not fire PageClick, and while backgroundChange is set the active
		/// item is only recorded.
		/// </summary>
		private void HandleSelectionChange()
		{
			INode pelretoActiveItem = (this.m_pelretoTree.ActiveNode as PELRETOUltraTreeNode).PELRETOControl;
			if (pelretoActiveItem != m_activeTreeItem && pelretoActiveItem != null)
			{
				this.m_activeTreeItem = pelretoActiveItem;
				if (!this.backgroundChange)
					FireClickFromTree(m_activeTreeItem);
			}
		}

		/// <summary>
		/// Depth-first pre-order walk: each node comes before its children, which is the order
		/// Previous and Next move through.
		/// </summary>
		private IEnumerable<UltraTreeNode> AllNodesInSubTree(TreeNodesCollection nodes)
		{
            foreach (var node in nodes)
			{
				yield return node;
				foreach (var child in AllNodesInSubTree(node.Nodes))
				{
					yield return child;
				}
			}
		}

		/// <summary>
		/// Previous in pre-order: the first child goes up to its parent; otherwise the deepest last
		/// descendant of the preceding sibling. The root yields null.
		/// </summary>
		private UltraTreeNode GetPreviousNode()
		{
			UltraTreeNode retVal = null;
			UltraTreeNode currentNode = this.m_pelretoTree.ActiveNode;

			if (currentNode != null && currentNode.ParentNodesCollection != null)
			{
				if (currentNode.ParentNodesCollection.IndexOf(currentNode) == 0)//this is the first node at this level
				{
					if (currentNode.Parent != null) //not a root node
						retVal = currentNode.Parent;
				}
				else//their r nodes! get the previous one
				{
					UltraTreeNode prevNode = currentNode.ParentNodesCollection[currentNode.Index - 1];
					// Descends through last children to the deepest visible-order predecessor; the
					// root check stops the walk from ever landing on the root.
					while (prevNode.Nodes.Count > 0 && prevNode != this.m_pelretoTree.Nodes[0])
					{
						prevNode = prevNode.Nodes[prevNode.Nodes.Count - 1];
					}
					if (prevNode != this.m_pelretoTree.Nodes[0])
						retVal = prevNode;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Next in pre-order: the first child if any, else the next sibling, else the next sibling
		/// of the nearest ancestor that has one.
		/// </summary>
		private UltraTreeNode GetNextNode()
		{
			UltraTreeNode nextNode = null;
			UltraTreeNode currentNode = this.m_pelretoTree.ActiveNode;
			if (currentNode == null)
				return null;

			if (currentNode.Nodes.Count > 0)
			{
				nextNode = currentNode.Nodes[0];
			}
			else if (currentNode.ParentNodesCollection[currentNode.ParentNodesCollection.Count - 1] == this.m_pelretoTree.ActiveNode)
			{
				UltraTreeNode nextSibling = FindNextSibling(currentNode);
				if (nextSibling != null)
					nextNode = nextSibling;
			}
			else
				nextNode = currentNode.ParentNodesCollection[currentNode.Index + 1];
			
			return nextNode;
		}

		protected IEnumerable<UltraTreeNode> AllNodes
		{
            get { return AllNodesInSubTree(this.m_pelretoTree.Nodes); }
		}

		/// <summary>
		/// In Run mode a chapter node also matches when the chapter's ChapterPage is the requested
		/// page, so showing that page highlights its chapter. The first match in pre-order wins.
		/// </summary>
		private UltraTreeNode FindTreeItem(INode linkItem)
		{
			UltraTreeNode mileHighItem = null;
			foreach (PELRETOUltraTreeNode node in this.AllNodes)
			{
				IChapter testChapter = node.PELRETOControl as IChapter;
				if (this.m_displayMode == DisplayMode.Run && testChapter != null && testChapter.ChapterPage == linkItem)
				{
					mileHighItem = node;
					break;
				}
				else if (node.PELRETOControl == linkItem)
				{
					mileHighItem = node;
					break;
				}
			}
			return mileHighItem;
		}

		/// <summary>
		/// m_IgnoreNodeChanges lets the activation pass the BeforeActivate veto. The finally clears
		/// it even if activation throws. HandleSelectionChange is then called directly because the
		/// veto or event order may not have raised it.
		/// </summary>
		public void SetActiveNode(UltraTreeNode node)
		{
			if (this.m_pelretoTree.ActiveNode != node)
			{
				this.m_IgnoreNodeChanges = true;

				try
				{
					this.m_pelretoTree.ActiveNode = node;
				}
				finally
				{
					this.m_IgnoreNodeChanges = false;
				}
                HandleSelectionChange();
			}
		}
        public void DisplayPage(INode page)
		{
			UltraTreeNode item = this.FindTreeItem(page);
			if (item != null)
			{
				SetActiveNode(item);

				// Resetting the active appearance undoes the transparent colours set by
				// HideActiveNode.
				this.m_pelretoTree.ActiveNode.Selected = true;
				this.m_pelretoTree.Override.ActiveNodeAppearance.Reset();

				this.m_pelretoTree.Invalidate();
				this.m_pelretoTree.Update();
			}
		}

		public void HideActiveNode()
		{
			this.m_pelretoTree.Override.ActiveNodeAppearance.BackColor = Color.Transparent;
			this.m_pelretoTree.Override.ActiveNodeAppearance.BackColor2 = Color.Transparent;
			this.m_pelretoTree.Invalidate();
			this.m_pelretoTree.Update();
		}

		/// <summary>
		/// Return the current active item in the tree as a INode.
		/// </summary>
		public INode ActiveNode
		{
			get { return (this.m_pelretoTree.ActiveNode as PELRETOUltraTreeNode).PELRETOControl; }
		}

		/// <summary>
		/// Return the root item in the tree as a INode.
		/// </summary>
        public INode RootNode
		{
			get { return (this.m_pelretoTree.Nodes[0] as PELRETOUltraTreeNode).PELRETOControl; }
		}

		/// <summary>
		/// When switchTo is true the node is activated without raising PageClick; the flag is
		/// cleared afterwards. It is not restored if DisplayPage throws.
		/// </summary>
		public void DisplayPage(INode page, bool switchTo)
		{
			this.backgroundChange = switchTo;
			DisplayPage(page);
			this.backgroundChange = false;
		}

		/// <summary>
		/// Get a value indicating if the currently active node has something
		/// before it in the tree (under the same parent). This is used for
		/// knowing whether to enable the Previous button or not.
		/// </summary>
		/// <returns>True if Previous should be enabled, false otherwise.</returns>
		public bool HavePrevious
		{
			get { return GetPreviousNode() != null; }
		}

		/// <summary>
		/// Get a value indicating if the currently active node has something
		/// after it in the tree (under the same parent). This is used for
		/// knowing whether to enable the Next button or not.
		/// </summary>
		/// <returns>True if Next should be enabled, false otherwise.</returns>
		public bool HaveNext
		{
			get { return GetNextNode() != null; }
		}

		public void GoPrevious()
		{
			UltraTreeNode other = GetPreviousNode();
			if (other != null)
				SetActiveNode(other);
		}

		public void GoNext()
		{
			UltraTreeNode other = GetNextNode();
			if (other != null)
				SetActiveNode(other);
		}

		/// <summary>
		/// Goes through the tree looking for an INode that has the DisplayOnIncomingModem
		/// flag set and then displays it. This might be a page or a chapter. The first one
		/// it finds is displayed. 
		/// </summary>
		public void DisplayOnIncomingModem()
		{
            // Pre-order search: the first page or chapter with the flag set wins. A page without
            // the flag is skipped without being tested as a chapter.
            foreach (PELRETOUltraTreeNode other in AllNodes)
			{
				INode check = other.PELRETOControl;
				//see if we have a page object with the flag on
				IPage page = check as IPage;
				if (page != null)
				{
					if (page.DisplayOnIncomingModem)
					{
						SetActiveNode(other);
						return;
					}
					continue;
				}
				//see if we have a chapter object with the flag on
				IChapter chapter = check as IChapter;
				if (chapter != null)
				{
					if (chapter.DisplayOnIncomingModem)
					{
						SetActiveNode(other);
						return;
					}					
				}
			}
		}

		/// <summary>
		/// The next sub node is the sibling of the parent that comes after
		/// node or null if no more siblings at that level.
		/// </summary>
		private UltraTreeNode FindNextSibling(UltraTreeNode node)
		{
			// Climbs ancestors until one has a following sibling; reaching the root means there is
			// no next node.
			if (node == this.m_pelretoTree.Nodes[0]) //no siblings
				return null;
			if (node.Parent.Index < node.Parent.ParentNodesCollection.Count - 1)
				return node.Parent.ParentNodesCollection[node.Parent.Index + 1];
			return FindNextSibling(node.Parent);
		}


		#endregion

		#region ClickEvents

		private void FireClickFromTree(INode item)
		{
			if (this.m_pageClickArgsChanged != null)
				this.m_pageClickArgsChanged(this, new TreeClickEventArgs(item));
		}
		#endregion

		private void OnTreeStructureChanged()
		{
			if (this.TreeStructureArgsChanged != null)
				this.TreeStructureArgsChanged(this, new EventArgs());
		}

        #region Constants
        const string GuiRefreshRequest = "G_GuiRefreshRequired";
        const string GuiCheckTreeForChangesRequest = "G_GuiCheckTreeForChangesRequest";
        #endregion
	}
}
