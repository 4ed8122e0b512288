/*
 * A grid that works out right-to-left per cell and paints cell text itself. The direction comes
 * from the CellRTL override, else the ColumnRTL override, else the grid's own RightToLeft. Any
 * change to either store invalidates the grid. The draw filter repaints cell display text and, for
 * Yes, adds a right-to-left mark and right-aligns it. Entering edit mode gives the editor's text
 * box the same direction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public sealed class UltraRTLGrid : UltraGrid, IUIElementDrawFilter
{
	//
	// Private data
	//
	private RTLColumnInfo _columnInfo;
	private RTLInfo<UltraGridCell> _cellInfo;

	//
	// Constructors
	//
	public UltraRTLGrid()
	{
		_columnInfo = new RTLColumnInfo(this);
		_columnInfo.Changed += HandleRTLChanged;
		_cellInfo = new RTLInfo<UltraGridCell>();
		_cellInfo.Changed += HandleRTLChanged;

		this.DrawFilter = this;
	}

	//
	// Public members
	//
	public RTLColumnInfo ColumnRTL
	{
		get
		{
			return _columnInfo;
		}
	}

	public RTLInfo<UltraGridCell> CellRTL
	{
		get
		{
			return _cellInfo;
		}
	}

	//
	// Private members
	//
	private bool HandleRTLForCell(UltraGridCell cell)
	{
		// E.g. cell Inherit and column No gives No even when the grid is Yes; only when both are
		// Inherit is the grid value used.
		RightToLeft rtl = _cellInfo[cell];
		if (rtl == RightToLeft.Inherit)
		{
			rtl = _columnInfo[cell.Column];
			if (rtl == RightToLeft.Inherit)
			{
				rtl = RightToLeft;
			}
		}

		return (rtl == RightToLeft.Yes);
	}

	private void HandleRTLChanged(object? sender, EventArgs e)
	{
		// Repaints so the draw filter picks up the new resolved direction.
		Invalidate();
	}

	//
	// IUIElementDrawFilter members
	//
	DrawPhase IUIElementDrawFilter.GetPhasesToFilter(
		ref UIElementDrawParams drawParams)
	{
		DrawPhase phasesToFilter = DrawPhase.None;
		if (drawParams.Element is EditorWithTextDisplayTextUIElement)
		{
			phasesToFilter = DrawPhase.BeforeDrawElement;
		}
		return phasesToFilter;
	}

	bool IUIElementDrawFilter.DrawElement(
		DrawPhase drawPhase,
		ref UIElementDrawParams drawParams)
	{
		// Display-text elements outside a cell, where the context has no UltraGridCell, return
		// false and keep the default drawing.
		UltraGridCell? cell = drawParams.Element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
		bool isRTL;

		if (cell != null)
		{
			// Paint the text directly onto the Graphics object.
			Rectangle rect = drawParams.Element.RectInsideBorders;
			int rectOffset = 0;
			string text;
			if (HandleRTLForCell(cell))
			{
				text = "\u200F" + cell.Text;
				SizeF textSize = drawParams.Graphics.MeasureString(text, drawParams.Font);
				float width = textSize.Width;

				// Same right-alignment as the text editor, but here the text is drawn at the
				// rect's top with no vertical centring.
				rectOffset = (int)(rect.Width - width);
			}
			else
			{
				text = cell.Text;
			}

			RectangleF clipRect = drawParams.Graphics.ClipBounds;
			drawParams.Graphics.SetClip(rect);
			drawParams.Graphics.DrawString(
				text,
				drawParams.Font,
				drawParams.TextBrush,
				rect.Left + rectOffset, rect.Top);
			drawParams.Graphics.SetClip(clipRect);

			// True tells the grid the text was painted here, so its own text drawing is skipped.
			isRTL = true;
		}
		else
		{
			isRTL = false;
		}
		return isRTL;
	}
	protected override void OnAfterEnterEditMode()
	{
		base.OnAfterEnterEditMode();

		UltraGridCell activeCell = base.ActiveCell;
		if (activeCell != null)
		{
			EditorWithText? editor = base.ActiveCell.EditorResolved as EditorWithText;
			if (editor != null)
			{
				// Both branches assign, so the text box always gets this cell's resolved direction
				// rather than one left over from before.
				if (HandleRTLForCell(activeCell))
				{
					editor.TextBox.RightToLeft = RightToLeft.Yes;
				}
				else
				{
					editor.TextBox.RightToLeft = RightToLeft.No;
				}
			}
		}
	}
}
