/*
 * Supplies the two trees of a GUI designer and the drag-and-drop between them. ToolsTree lists
 * registered controls in category folders and the network's nodes grouped by design page; dragging
 * a tool sends a DragAndDropHelper, and dragging a network node sends the Node itself.
 * ApplicationDraggableTreeView shows the designed control hierarchy and accepts those payloads,
 * plus its own ApplicationTreeNode when an existing control is moved. For every drag it resolves a
 * target container and insert index in _getDragInfo, checks them in OnDragOver and inserts or
 * moves in OnDragDrop. DesignLayoutManager.IsOrContains stops a control being moved into its own
 * subtree, and ToolsTree's event handlers just set its _refresh or _rebuild flag and request a
 * repaint.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;
using Common = DorsaTro.Common.Persistence;
using DorsaTro.CommonGui.Dialogs;

/// <summary>
/// Design-time tree of the control hierarchy under _parentControl, editable by context menu,
/// keyboard, double-click and drag-and-drop.
/// </summary>
[ToolboxItem(false)]
internal class ApplicationDraggableTreeView: DorsaTro.CommonGui.DraggableTreeView {
    private MenuItem _deleteMenu;
    private MenuItem _editAttrMenu;
    private MenuItem _positionMenu;
    private MenuItem _expandMenu;
    /// <summary>
    /// Root container of the tree; the delete menu is disabled and the Delete key ignored while the
    /// active node wraps this control.
    /// </summary>
    private DorsaTro.GuiComponents.IDSEContainerControl _parentControl;
    /// <summary>
    /// Handed to GuiFactory.Instance lookups, EditAttributes and the constructors of new controls.
    /// </summary>
    private DorsaTro.DesignEngine.NodeNetwork.Core.Network _network;
    private DorsaTro.GuiComponents.NetworkConfigManager _configManager;
    public ApplicationDraggableTreeView(DorsaTro.GuiComponents.IDSEContainerControl parent, DorsaTro.DesignEngine.NodeNetwork.Core.Network network, DorsaTro.GuiComponents.NetworkConfigManager configManager) {
        _parentControl = parent;
        _network = network;
        _configManager = configManager;
        this.KeyPress += new KeyPressEventHandler(_onKeyPress);
        this.KeyDown += new KeyEventHandler(_onKeyDown);
        this.AllowDrop = true;
        // All four items are created enabled here; BeforePopup resets each item's Enabled state
        // for the node the menu opens on.
        ContextMenu cm = new ContextMenu();
        _deleteMenu = new MenuItem(Strings.M12730, new EventHandler(_deleteClick));
        cm.MenuItems.Add(_deleteMenu);
        _editAttrMenu = new MenuItem(Strings.M12731, new EventHandler(_editClick));
        cm.MenuItems.Add(_editAttrMenu);
        _positionMenu = new MenuItem(Strings.M12732, new EventHandler(_alignElementClick));
        cm.MenuItems.Add(_positionMenu);
        _expandMenu = new MenuItem(Strings.M12733, new EventHandler(_expandAllClick));
        cm.MenuItems.Add(_expandMenu);
        this.ContextMenu = cm;
    }
    /// <summary>
    /// Double-click, Enter and the edit menu item all reach the same parameterless _editClick.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseEventArgs e) {
        base.OnMouseDoubleClick(e);
        _editClick();
    }
    /// <summary>
    /// Every flag starts false, so when the node is not an ApplicationTreeNode all items stay
    /// disabled and returning false suppresses the menu.
    /// </summary>
    protected override bool BeforePopup(UltraTreeNode node) {
        bool showMenu = false;
        bool attrStatus = false;
        bool deleteStatus = false;
        bool colPosStatus = false;
        bool expandStatus = false;
        ApplicationTreeNode unode = node as ApplicationTreeNode;
        if (unode != null) {
            // Delete only works on non-root controls.
            deleteStatus = (unode.DSEControl != _parentControl);

            // The control's friendly name selects its factory attribute, which decides whether
            // editing attributes is offered.
            string friendlyName = DorsaTro.GuiComponents.GuiFactory.Instance(_network).FriendlyNameFor(unode.DSEControl);
            attrStatus = DorsaTro.GuiComponents.GuiFactory.Instance(_network).AttributeFor(friendlyName).ContainsEditableAttributes;
            colPosStatus = (unode.DSEControl is DorsaTro.GuiComponents.GuiNode);
            showMenu = true;
            // Expand All is offered only for a collapsed node that has children.
            expandStatus = (unode.HasNodes && !unode.Expanded);
        }
        _deleteMenu.Enabled = deleteStatus;
        _editAttrMenu.Enabled = attrStatus;
        _positionMenu.Enabled = colPosStatus;
        _expandMenu.Enabled = expandStatus;
        return showMenu;
    }
    /// <summary>
    /// The payload is keyed by the ApplicationTreeNode type, which _getDragInfo recognises as a
    /// move of an existing control; other node types start no drag.
    /// </summary>
    protected override void OnStartDragging(UltraTreeNode uNode) {
        ApplicationTreeNode node = uNode as ApplicationTreeNode;
        if (node != null) {
            DataObject dragData = new DataObject();
            dragData.SetData(typeof(ApplicationTreeNode), node);
            this.DoDragDrop(dragData, DragDropEffects.Copy);
        }
    }
    private void _onKeyDown(Object sender, KeyEventArgs e) {
        // Delete proceeds unless the active node wraps the root; with no ApplicationTreeNode
        // active, _deleteClick still asks for confirmation but then changes nothing.
        if (e.KeyCode == Keys.Delete) {
            ApplicationTreeNode active = this.ActiveNode as ApplicationTreeNode;
            if (active == null || active.DSEControl != _parentControl) {
                _deleteClick();
            }
        }
        if (e.Control && e.KeyCode == Keys.A) {
            _alignElementClick();
        }
    }
    private void _onKeyPress(Object sender, KeyPressEventArgs e) {
        // Character 13 is carriage return, sent by the Enter key.
        if (e.KeyChar == (char)13) {
            _editClick();
        }
    }

    /// <summary>
    /// The event-handler overloads only forward, so menu clicks and key presses run the same code
    /// path.
    /// </summary>
    private void _alignElementClick(Object sender, EventArgs e) {
        _alignElementClick();
    }
    private void _alignElementClick() {
        ApplicationTreeNode node = this.ActiveNode as ApplicationTreeNode;
        if (node != null) {
            DorsaTro.GuiComponents.GuiNode guiNode = node.DSEControl as DorsaTro.GuiComponents.GuiNode;
            if (guiNode != null) {
                // Only GuiNode controls can be aligned; any other control is ignored.
                DorsaTro.GuiComponents.AlignElementEditor.Process(guiNode);
            }
        }
    }
    private void _deleteClick(Object sender, EventArgs e) {
        _deleteClick();
    }
    private void _deleteClick() {
        // After OK the tree node goes first, then the control is detached through its ParentLink
        // and disposed last, since ParentLink is read before Dispose runs.
        if (ConfirmDialogue.Show(Strings.C10292, Strings.C9928, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK) {
            ApplicationTreeNode node = this.ActiveNode as ApplicationTreeNode;
            if (node != null) {
                DorsaTro.GuiComponents.INode control = node.DSEControl;

                // Dispose of the control and remove the node.
                node.Remove();
                control.ParentLink.Parent.RemoveControl(control);
                control.Dispose();
            }
        }
    }
    private void _editClick(System.Object sender, System.EventArgs e) {
        _editClick();
    }
    private void _editClick() {
        ApplicationTreeNode node = this.ActiveNode as ApplicationTreeNode;
        if (node != null) {
            node.DSEControl.EditAttributes(_network);
        }
    }
    private void _expandAllClick(System.Object sender, System.EventArgs e) {
        ApplicationTreeNode node = this.ActiveNode as ApplicationTreeNode;
        if (node != null) {
            node.ExpandAll();
        }
    }
    /// <summary>
    /// Turns a drag event into a target container, insert index and payload; it returns null when
    /// no container parent can be found, for example over empty space or over a top-level node,
    /// which OnDragOver shows as no drop and OnDragDrop ignores.
    /// </summary>
    private DragInfo _getDragInfo(DragEventArgs e) {
        // Retrieve the insertion position from the drag location.
        Point clientPoint = this.PointToClient(new Point(e.X, e.Y));
        ApplicationTreeNode destNode = this.GetNodeFromPoint(clientPoint) as ApplicationTreeNode;

        // Initialize the drag information based on the data type.
        DorsaTro.GuiComponents.GuiFactory.GuiConstructor constructor = null;
        DorsaTro.GuiComponents.GuiFactoryAttribute attribute = null;
        ApplicationTreeNode sourceNode = null;
        DorsaTro.DesignEngine.NodeNetwork.Core.Node measNode = null;
        // Payload types are tried in this order and the first match wins, so at most one of
        // constructor, sourceNode and measNode is set.
        if (e.Data.GetDataPresent(typeof(DragAndDropHelper))) {
            DragAndDropHelper helper = e.Data.GetData(typeof(DragAndDropHelper)) as DragAndDropHelper;
            constructor = helper.Constructor;
            attribute = helper.Attribute;
        }
        else if (e.Data.GetDataPresent(typeof(ApplicationTreeNode))) {
            sourceNode = e.Data.GetData(typeof(ApplicationTreeNode)) as ApplicationTreeNode;
            attribute = sourceNode.Attribute;
        }
        else if (e.Data.GetDataPresent(typeof(DorsaTro.DesignEngine.NodeNetwork.Core.Node))) {
            measNode = e.Data.GetData(typeof(DorsaTro.DesignEngine.NodeNetwork.Core.Node)) as DorsaTro.DesignEngine.NodeNetwork.Core.Node;
        }

        // Determine the insert parent and position.
        DorsaTro.GuiComponents.IDSEContainerControl parent = null;
        // Bit 4 of KeyState is the Shift key; while it is held, a container under the cursor is
        // not used as the parent, so the drop lands beside the target instead of inside it.
        bool dupDrag = (e.KeyState & 4) !=  0;
        if (destNode != null && !dupDrag) {
            parent = destNode.DSEControl as DorsaTro.GuiComponents.IDSEContainerControl;
        }

        int index = 0;
        // Dropping onto a container appends at its end. Example: a container with 3 children gives
        // index 3; if one of those children is being moved it is removed first, so index becomes
        // 2, the end of the remaining two.
        if (parent != null) {
            index = parent.ContainedCount;
            // If containment in our own parent, allow for the fact that one will be removed
            // (when we perform the drag).

            if (sourceNode != null  && sourceNode.DSEControl.ParentLink.Parent == parent) {
                index--;
            }
        }
        else if (destNode != null) {
            // Otherwise the drop goes at the target's position among its siblings, and the
            // target's tree parent becomes both the tree node and the container.
            index = destNode.Index;
            destNode = destNode.Parent as ApplicationTreeNode;
            if (destNode != null) {
                parent = destNode.DSEControl as DorsaTro.GuiComponents.IDSEContainerControl;
            }
            // When moving within the same container from an earlier slot, removal shifts later
            // items down. Example: moving index 1 onto the sibling at index 3 gives 2, just before
            // that sibling; a source at index 4 leaves 3.
            if (parent != null && sourceNode != null && parent == sourceNode.DSEControl.ParentLink.Parent && parent.IndexOfControl(sourceNode.DSEControl) < index) {
                index--;
            }
        }
        DragInfo info = null;
        if (parent != null) {
            info = new DragInfo(destNode, parent, index, constructor, attribute, sourceNode, measNode);
        }
        return info;
    }
    /// <summary>
    /// Recomputes the drag information at the drop point and acts on whichever payload is set: a
    /// new tool instance, a moved control or a control built for a network node.
    /// </summary>
    protected override void OnDragDrop(DragEventArgs e) {
        DragInfo info = _getDragInfo(e);
        if (info != null) {
            if (info.Constructor != null) {
                // We are inserting a new control.
                DorsaTro.GuiComponents.INode node = info.Constructor(_network, DorsaTro.GuiComponents.GuiConstructionMethod.NewInstance, new DorsaTro.GuiComponents.GuiConstructorDetails(_configManager));
                if (node != null) {
                    // Add the control and create a new tree node.
                    int added = info.Parent.InsertChild(node, info.Index);
                    this._insertNode(info.Node, node, added);

                    // Bind the new node.
                    DorsaTro.GuiComponents.IBindableControl bindable = node as DorsaTro.GuiComponents.IBindableControl;
                    if (bindable != null) {
                        bindable.Binder.Start();
                    }
                }
                else {
                    ConfirmDialogue.Show(Strings.C10293);
                }
            }
            else if (info.SourceNode != null) {
                // We are dragging an existing control within _network.
                DorsaTro.GuiComponents.INode node = info.SourceNode.DSEControl;
                // The old parent and index are captured before removal, because RemoveControl
                // changes ParentLink.Parent and they are needed for the Move call below.
                DorsaTro.GuiComponents.IDSEContainerControl oldParent = node.ParentLink.Parent;
                int oldIndex = node.ParentLink.Parent.IndexOfControl(node);

                node.ParentLink.Parent.RemoveControl(node);
                info.SourceNode.Remove();

                int added = info.Parent.InsertChild(node, info.Index);
                _insertNode(info.Node, node, added);
                node.ParentLink.Move(oldParent, oldIndex, info.Parent, added);

            }
            else if (info.MeasNode != null) {
                // We are adding a new control for a dragged Measurement Node.
                DorsaTro.DesignEngine.NodeNetwork.Core.Node measNode = info.MeasNode;
                List<string> candidateControls = new List<string>();
                // Collects every registered control name whose attribute accepts the dragged
                // network node.
                foreach (KeyValuePair<string, DorsaTro.GuiComponents.GuiFactoryAttribute> pair in DorsaTro.GuiComponents.GuiFactory.Instance(_network).RegisteredItemAttributes()) {
                    if (pair.Value.AcceptsNode(measNode)) {
                        candidateControls.Add(pair.Key);
                    }
                }

                string selection = null;
                // With no candidates selection stays null, so the C8497 message at the end follows
                // this one.
                if (candidateControls.Count == 0) {
                    ConfirmDialogue.Show(Strings.C11217, Strings.C11219);
                }
                else if (candidateControls.Count == 1) {
                    selection = candidateControls[0];
                }
                else {
                    // Prompt developer to select the control to use.
                    selection = DorsaTro.GuiComponents.ControlSelector.Select(candidateControls);
                }
                if (!String.IsNullOrEmpty(selection)) {
                    // Instantiate the new control.
                    DorsaTro.GuiComponents.INode node = DorsaTro.GuiComponents.GuiFactory.Instance(_network).CreateControl(_network, selection, measNode);
                    if (node != null) {
                        // OnDragOver only checked the general INode type, so the concrete type and
                        // instance are checked here; a rejected control is disposed and never
                        // inserted.
                        if (info.Parent.CanAcceptChild(node.GetType(), node)) {
                            // Add the control and create a new tree node.
                            int added = info.Parent.InsertChild(node, info.Index);
                            this._insertNode(info.Node, node, added);

                            // Bind the new node.
                            DorsaTro.GuiComponents.IBindableControl bindable = node as DorsaTro.GuiComponents.IBindableControl;
                            if (bindable != null) {
                                bindable.Binder.Start();
                            }
                        }
                        else {
                            ConfirmDialogue.Show(Strings.C8474);
                            node.Dispose();
                        }
                    }
                    else {
                        ConfirmDialogue.Show(Strings.C10293);
                    }
                }
                else {
                    ConfirmDialogue.Show(Strings.C8497);
                }
            }
        }
    }
    /// <summary>
    /// Runs on each drag movement and sets Copy only when the resolved container accepts the
    /// payload; a null drag result leaves None.
    /// </summary>
    protected override void OnDragOver(DragEventArgs e) {
        bool ok = false;
        DragInfo info = _getDragInfo(e);
        if (info != null) {
            if (info.Constructor != null) {
                // No instance exists yet for a new tool, so the type declaring the constructor
                // delegate's method stands in for the control type and null is passed as the
                // instance.
                Type nodeType = info.Constructor.Method.DeclaringType;
                ok = (info.Parent.CanAcceptChild(nodeType, null) && info.Attribute.CanDropOnto(info.Parent));
            }
            else if (info.SourceNode != null) {
                DorsaTro.GuiComponents.INode node = info.SourceNode.DSEControl;
                // A move also requires that the target container is neither the moved control nor
                // inside it.
                ok = (info.Parent.CanAcceptChild(node.GetType(), node) && info.Attribute.CanDropOnto(info.Parent)
                      && !DesignLayoutManager.IsOrContains(node, info.Parent as DorsaTro.GuiComponents.INode));
            }
            else if (info.MeasNode != null) {
                // For network nodes only a general INode check is possible here, because the
                // concrete control is chosen at drop time.
                ok = info.Parent.CanAcceptChild(typeof(DorsaTro.GuiComponents.INode), null);
            }
        }
        @e.Effect = ok ? DragDropEffects.Copy : DragDropEffects.None;
    }
    /// <summary>
    /// parent is the tree node resolved in _getDragInfo; the new node is built in Design mode,
    /// scrolled into view and made active and selected.
    /// </summary>
    private void _insertNode(global::Infragistics.Win.UltraWinTree.UltraTreeNode parent, DorsaTro.GuiComponents.INode child, int insertAt) {
        UltraTreeNode node = new ApplicationTreeNode(_network, child, DorsaTro.GuiComponents.DisplayMode.Design);
        parent.Nodes.Insert(insertAt, node);
        node.BringIntoView();
        this.ActivateAndSelectNode(node);
    }
    /// <summary>
    /// Immutable result of _getDragInfo; Node is the tree node that receives the new tree node, and
    /// Parent is the container paired with it.
    /// </summary>
    private class DragInfo
    { 
        public readonly ApplicationTreeNode Node;
        public readonly DorsaTro.GuiComponents.IDSEContainerControl Parent;
        public readonly int Index;
        public readonly DorsaTro.GuiComponents.GuiFactory.GuiConstructor Constructor;
        public readonly DorsaTro.GuiComponents.GuiFactoryAttribute Attribute;
        public readonly ApplicationTreeNode SourceNode;
        public readonly DorsaTro.DesignEngine.NodeNetwork.Core.Node MeasNode;

        public DragInfo(ApplicationTreeNode node, DorsaTro.GuiComponents.IDSEContainerControl parent, int index, DorsaTro.GuiComponents.GuiFactory.GuiConstructor constructor, DorsaTro.GuiComponents.GuiFactoryAttribute attribute,
                        ApplicationTreeNode sourceNode, DorsaTro.DesignEngine.NodeNetwork.Core.Node measNode) {
            this.Parent = parent;
            Node = node;
            Index = index;
            Constructor = constructor;
            Attribute = attribute;
            SourceNode = sourceNode;
            MeasNode = measNode;
        }
    }
}
internal static class DesignLayoutManager
{
    /// <summary>
    /// True when node is candidator or appears anywhere below it. Example: A holds B, which holds
    /// C; IsOrContains(A, C) misses A's direct children, recurses into B and finds C. A candidator
    /// that is not a container and not equal gives false.
    /// </summary>
    public static bool IsOrContains(DorsaTro.GuiComponents.INode candidator, DorsaTro.GuiComponents.INode node) {
        bool result = (node == candidator);
        if (!result) {
            DorsaTro.GuiComponents.IDSEContainerControl cc = candidator as DorsaTro.GuiComponents.IDSEContainerControl;
            if (cc != null) {
                result = (cc.IndexOfControl(node) != -1);
                if (!result) {
                    foreach (DorsaTro.GuiComponents.INode child in cc.Contained) {
                        if (IsOrContains(child, node)) {
                            result = true;
                            break;
                        }
                    }
                }
            }
        }
        return result;
    }
}
/// <summary>
/// Used to Attach GuiFactory information to a tree node when dragging to
/// the Design Layout Manger.
/// </summary>
internal class DragAndDropHelper
{
    private readonly DorsaTro.GuiComponents.GuiFactory.GuiConstructor _constructor;
    private readonly DorsaTro.GuiComponents.GuiFactoryAttribute _attribute;
    /// <summary>
    /// ToolsTree creates one per tool node and passes it straight to DoDragDrop; the designed-tree
    /// view reads it back by its type.
    /// </summary>
    public DragAndDropHelper(DorsaTro.GuiComponents.GuiFactory.GuiConstructor constructor, DorsaTro.GuiComponents.GuiFactoryAttribute attribute) {
        _constructor = constructor;
        _attribute = attribute;
    }

    public DorsaTro.GuiComponents.GuiFactory.GuiConstructor Constructor {
        get { return _constructor; }
    }

    public DorsaTro.GuiComponents.GuiFactoryAttribute Attribute {
        get { return _attribute; }
    }

}

namespace DorsaTro.GuiComponents
{
	[ToolboxItem(false)]
	public partial class ToolsTree : DorsaTro.CommonGui.DraggableTreeView
	{
		/// <summary>
		/// Set by binding changes, layout manager updates and each _makeTree run.
		/// </summary>
		private bool _rebuild;
		/// <summary>
		/// Starts true, is set again by network changes and HideUnavailableNodes changes, and is
		/// cleared by _makeTree.
		/// </summary>
		private bool _refresh;
		private UltraTreeNode _networkNode;
		private UltraTreeNode _userNode;
		/// <summary>
		/// Supplies the network used for the factory lookups and the listed nodes, and raises
		/// Updated.
		/// </summary>
		private ILayoutManager _layoutMgr;
		private bool _hideUnavailableNodes;

		/// <summary>
		/// Keeps track of created nodes to avoid duplicates.
		/// </summary>
		private Dictionary<string, UltraTreeNode> _treeNodes = new Dictionary<string, UltraTreeNode>();

		/// <summary>
		/// Creates an instance of the ToolsTree class.
		/// </summary>
		public ToolsTree() {
		}

		/// <summary>
		/// Creates an instance of the ToolsTree class.
		/// </summary>
		/// <param name="layoutMgr">The layout manager.</param>
		/// <param name="designMode">design or analysis mode?</param>
		public ToolsTree(ILayoutManager layoutMgr, string designMode) {
			// The dictionary is keyed by full category path, such as "A/B", with the matching
			// folder node under _userNode as value.
			_treeNodes = new Dictionary<string, UltraTreeNode>();
			this.SetStyle(ControlStyles.UserPaint, true);
			// Ascending sort orders folders and tools by text regardless of insertion order.
			this.Override.Sort = SortType.Ascending;
			_layoutMgr = layoutMgr;
			_refresh = true;
			layoutMgr.Updated += new EventHandler<EventArgs>(_onLayoutMgrUpdated);

			// This handler on a static event is removed in Dispose.
			Binder.BindingChanged += new EventHandler<EventArgs>(_onBinding);

			// Create the base user and network nodes.
			_userNode = new UltraTreeNode(Strings.C9828); // Tools
			_networkNode = new UltraTreeNode(Strings.C9442); // Network

			this.Nodes.Add(_userNode);
			this.Nodes.Add(_networkNode);

			// Folder that holds tools with an empty category; _getCreateTreeNode returns it for
			// them.
			UltraTreeNode transformFilterTreeNode = this._getCreateTreeNode(Strings.C10917, null); // top level entry for tools without a category.

			// Create tool nodes based on available controls.
			foreach (KeyValuePair<string, GuiFactory.GuiConstructor> pair in GuiFactory.Instance(layoutMgr.Network).RegisteredItems()) {
				string categoryName = GuiFactory.Instance(layoutMgr.Network).AttributeFor(pair.Key).Category;
				// Categories use '|' as separator; converting to '/' matches the split in
				// _addNodeToTree, so "A|B" becomes folder B inside folder A.
				categoryName = categoryName.Replace('|', '/');
				DorsaTro.GuiComponents.GuiFactoryAttribute attr = GuiFactory.Instance(layoutMgr.Network).AttributeFor(pair.Key);
				// Tools whose attribute does not display in the given mode are left out.
				if (attr.Display(designMode)) {
					ToolTreeNode node = new ToolTreeNode(pair.Key, pair.Value, attr);

					this._getCreateTreeNode(categoryName, transformFilterTreeNode).Nodes.Add(node);
				}
			}

			// Refresh the network nodes when the network changes.
			layoutMgr.Network.NodeChanged += new EventHandler<EventArgs>(_onNetworkChanged);

		}
		/// <summary>
		/// Releases the resources used by the tree.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The static binding handler is removed so the event stops referring to this disposed
			// tree.
			base.Dispose(disposing);
			if (disposing) {
				Binder.BindingChanged -= new EventHandler<EventArgs>(_onBinding);
				_networkNode.Dispose();
				_userNode.Dispose();
			}
		}
		/// <summary>
		/// Marks the tree for rebuild and requests a repaint.
		/// </summary>
		void _onBinding(Object sender, EventArgs e) {
			_rebuild = true;
			this.Invalidate();
		}
		/// <summary>
		/// Marks the network branch for refresh and requests a repaint.
		/// </summary>
		void _onNetworkChanged(object sender, EventArgs e) {
			_refresh = true;
			this.Invalidate();
		}
		/// <summary>
		/// Returns the treenode in the tree for the given category.
		/// </summary>
		private UltraTreeNode _getCreateTreeNode(string categoryName, UltraTreeNode parentNode) {
			// An empty category returns parentNode unchanged; otherwise the folder is created on
			// first use and then reused from _treeNodes.
			UltraTreeNode result = parentNode;
			if (!string.IsNullOrEmpty(categoryName)) {
				if (!_treeNodes.ContainsKey(categoryName)) {
					this._addNodeToTree(categoryName);
				}
				result = _treeNodes[categoryName];
			}
			return result;
		}

		/// <summary>
		/// Recursively adds nodes to the tree if they do not exist yet.
		/// </summary>
		/// <param name="categoryName">Category or group name.</param>
		private void _addNodeToTree(string categoryName) {
			// Append the node to the tree, add subfolders if needed.
			string[] nodeNames = categoryName.Split('/');
			// Example "A/B": curName "A" creates folder A under Tools, becomes "A/", then "A/B"
			// creates B inside A. Existing prefixes are reused, so shared parents are never
			// duplicated.
			string curName = string.Empty;
			UltraTreeNode curNode = _userNode;
			foreach (string newNodeName in nodeNames) {
				curName += newNodeName;
				if (!_treeNodes.ContainsKey(curName)) {
					// Created with an empty key and the segment as display text.
					UltraTreeNode newNode = new UltraTreeNode(string.Empty, newNodeName);
					curNode.Nodes.Add(newNode);

					_treeNodes[curName] = newNode;
				}
				curNode = _treeNodes[curName];
				curName += "/";
			}
		}

		/// <summary>
		/// Indicates whether nodes representing unavailable controls will be added to the tree.
		/// </summary>
		public bool HideUnavailableNodes {
			get {
				return _hideUnavailableNodes;
			}
			set {
				// Setting the same value does nothing; a change forces the network branch to
				// refresh.
				if (_hideUnavailableNodes != value) {
					_hideUnavailableNodes = value;

					// cause repaint, as if we're rebuilding the tree.
					_refresh = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Rebuilds the network branch from scratch, putting each network node into a folder named
		/// by its design page, or the C9924 folder when it has none.
		/// </summary>
		private void _makeTree() {
			_networkNode.Nodes.Clear();

			foreach (DorsaTro.DesignEngine.NodeNetwork.Core.Node nwNode in _layoutMgr.Network.Nodes) {
				bool available = GuiFactory.Instance(_layoutMgr.Network).ControlAvailableFor(nwNode.GetType());
				// Nodes with an available control are always listed; the rest only while
				// HideUnavailableNodes is false, flagged through NetworkTreeNode.
				if (available || !_hideUnavailableNodes) {
					NetworkTreeNode child = new NetworkTreeNode(nwNode, available);
					string folderName = nwNode.DesignPageName;
					if (string.IsNullOrEmpty(folderName)) {
						folderName = Strings.C9924; // Unassigned
					}

					UltraTreeNode folder;
					// Lookup by folderName finds a folder already created in this pass, so each
					// page gets one folder.
					int idx = _networkNode.Nodes.IndexOf(folderName);
					if (idx == -1) {
						folder = new UltraTreeNode(folderName);
						_networkNode.Nodes.Add(folder);
					}
					else {
						folder = _networkNode.Nodes[idx];
					}
					folder.Nodes.Add(child);
				}
			}
			// Clears the refresh request and marks the tree for rebuild.
			_refresh = false;
			_rebuild = true;
		}
		/// <summary>
		/// Direct when a bound node is nwNode itself, which also stops the scan; Indirect when a
		/// bound node's fully qualified name begins with nwNode's name, e.g. "Pump1.Speed" for a
		/// node named "Pump1"; otherwise Unbound. Null entries are skipped.
		/// </summary>
		private static BindState _scanBinding(INode node, DorsaTro.DesignEngine.NodeNetwork.Core.Node nwNode) {
			BindState bs = BindState.Unbound;
			IBindableControl bindable = node as IBindableControl;
			if (bindable != null) {
				for (int bi = 0; bi < bindable.Binder.BoundNodeCount; bi++) {
					DorsaTro.DesignEngine.NodeNetwork.IBindableNode bn = bindable.Binder.BoundNode(bi);
					if (bn != null) {
						if (bn == nwNode) {
							bs = BindState.Direct;
							break;
						}
						if (bn.FullyQualifiedName.Split('.')[0] == nwNode.Name) {
							bs = BindState.Indirect;
						}
					}
				}
			}
			return bs;
		}
		void _onLayoutMgrUpdated(object sender, EventArgs e) {
			_rebuild = true;
			this.Invalidate();
		}
		/// <summary>
		/// Tool nodes drag their DragAndDropHelper, network nodes drag their Node under that type,
		/// and folder nodes start no drag.
		/// </summary>
		protected override void OnStartDragging(UltraTreeNode uNode) {
			ToolTreeNode toolNode = uNode as ToolTreeNode;
			NetworkTreeNode networkNode = uNode as NetworkTreeNode;
			if (toolNode != null) {
				this.DoDragDrop(toolNode.Info, DragDropEffects.Copy);
			}
			else if (networkNode != null) {
				DataObject dragData = new DataObject();
				dragData.SetData(typeof(DorsaTro.DesignEngine.NodeNetwork.Core.Node), networkNode.NetworkNode);
				this.DoDragDrop(dragData, DragDropEffects.Copy);
			}
		}
		/// <summary>
		/// Shows a registered control name and carries its constructor and attribute for dragging.
		/// </summary>
		private sealed class ToolTreeNode : UltraTreeNode {
			private readonly DragAndDropHelper _info;
			public ToolTreeNode(string name, DorsaTro.GuiComponents.GuiFactory.GuiConstructor constructor, DorsaTro.GuiComponents.GuiFactoryAttribute attribute) {
				_info = new DragAndDropHelper(constructor, attribute);
				this.Text = name;
			}
			public DragAndDropHelper Info {
				get { return _info; }
			}
		}
		/// <summary>
		/// Shows a network node by name and records whether a control was available for its type.
		/// </summary>
		private sealed class NetworkTreeNode : UltraTreeNode {
			private readonly DorsaTro.DesignEngine.NodeNetwork.Core.Node _networkNode;
			private readonly bool _controlAvailable;
			public NetworkTreeNode(DorsaTro.DesignEngine.NodeNetwork.Core.Node networkNode, bool controlAvailable) {
				_networkNode = networkNode;
				this.Text = networkNode.Name;
				_controlAvailable = controlAvailable;
			}
			public DorsaTro.DesignEngine.NodeNetwork.Core.Node NetworkNode {
				get { return _networkNode; }
			}
			public bool ControlAvailable {
				get { return _controlAvailable; }
			}
		}

	}
}
