/*
 * Tree whose nodes are dragged with the left button and selected with the right. OnMouseDown
 * records the pressed node and a small rectangle around the press point. OnMouseMove starts the
 * drag only once the cursor leaves that rectangle. A right click selects the node under the cursor
 * and shows the stored context menu at that point.
 */
#region includes
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win;
#endregion

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// A tree view whose nodes can be dragged onto other controls.
	/// Allows items to be selected with right mouse click.
	/// </summary>
	public class DraggableTreeView : DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTree
	{
		/// <summary>
		/// Keeps the menu in its own field; OnMouseDown shows it itself after selecting the clicked
		/// node.
		/// </summary>
		public override ContextMenu ContextMenu
		{
			get { return _contextMenu; }
			set { _contextMenu = value; }
		}

		/// <summary>
		/// By default the menu shows only over a node; overrides can veto it or allow it on empty
		/// space.
		/// </summary>
		protected virtual bool BeforePopup(UltraTreeNode node)
		{
			return node != null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button == MouseButtons.Left)
			{
				System.Drawing.Size dragSize = SystemInformation.DragSize;
				int width = dragSize.Width;
				dragSize = SystemInformation.DragSize;
				int height = dragSize.Height;
				// Centred on the press point. With a 4x4 drag size and a press at (100,50), the
				// rectangle is (98,48) and 4 wide by 4 high.
				beginDrag = new Rectangle(e.X - width / 2, e.Y - height / 2, width, height);
				// Null when the press lands on empty space, and no drag then starts.
				mouseDownNode = GetNodeFromPoint(new Point(e.X, e.Y));
			}
			else if (e.Button == MouseButtons.Right && _contextMenu != null)
			{
				UltraTreeNode node = GetNodeFromPoint(new Point(e.X, e.Y));
				if (node != null)
					ActivateAndSelectNode(node);
				if (BeforePopup(node))
					_contextMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		public void ActivateAndSelectNode(UltraTreeNode node)
		{
			// The node must not be null; clearing first leaves it as the only selected node.
			SelectedNodes.Clear();
			node.Selected = true;
			ActiveNode = node;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (e.Button == MouseButtons.Left)
				if (!beginDrag.Contains(e.X, e.Y) && mouseDownNode != null)
				{
					ActivateAndSelectNode(mouseDownNode); // select the desired node
					OnStartDragging(mouseDownNode);
				}
		}

		/// <summary>
		/// Virtual hook; by default the node itself is the drag data and all effects are allowed.
		/// </summary>
		protected virtual void OnStartDragging(UltraTreeNode node)
		{
			DoDragDrop(node, DragDropEffects.All);
		}

		#region private class fields
		UltraTreeNode mouseDownNode;
		Rectangle beginDrag;
		ContextMenu _contextMenu;
		#endregion class fields
	}
}
