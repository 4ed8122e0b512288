/*
 * A text editor that installs itself as its own draw filter and repaints only the display-text
 * element before it draws. When RightToLeft is Yes, it prepends a right-to-left mark and
 * right-aligns the text by its measured width. It then centres the text vertically, clips it to
 * the element and returns true to skip default drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public sealed class UltraRTLEdit : UltraTextEditor, IUIElementDrawFilter
{
	//
	// Public members
	//
	public UltraRTLEdit()
	{
		this.DrawFilter = this;
	}

	//
	// IUIElementDrawFilter members
	//
	DrawPhase Infragistics.Win.IUIElementDrawFilter.GetPhasesToFilter(
		ref UIElementDrawParams drawParams)
	{
		DrawPhase phasesToFilter = DrawPhase.None;
		if (drawParams.Element is EditorWithTextDisplayTextUIElement)
		{
			phasesToFilter = DrawPhase.BeforeDrawElement;
		}
		return phasesToFilter;
	}

	bool Infragistics.Win.IUIElementDrawFilter.DrawElement(
		DrawPhase drawPhase, 
		ref UIElementDrawParams drawParams)
	{
		// Paint the text directly onto the Graphics object.
		Rectangle rect = drawParams.Element.RectInsideBorders;
		int rectOffset = 0;
		string text;
		if (RightToLeft == RightToLeft.Yes)
		{
			text = "\u200F" + base.Text;
			SizeF textSize = drawParams.Graphics.MeasureString(text, drawParams.Font);
			float width = textSize.Width;

			// E.g. a 100-pixel rect and 60-pixel text give offset 40; text wider than the rect
			// gives a negative offset, so its start is clipped off on the left.
			rectOffset = (int)(rect.Width - width);
		}
		else
		{
			text = base.Text;
		}
		SizeF size = drawParams.Graphics.MeasureString(text, drawParams.Font);
		float height = size.Height;

		// E.g. rect height 20 and text height 15 give 2.5, which rounds away from zero to 3.
		int yOffset = (int)Math.Round((rect.Height - height) / 2f, MidpointRounding.AwayFromZero);

		RectangleF clipRect = drawParams.Graphics.ClipBounds;
		drawParams.Graphics.SetClip(rect);
		drawParams.Graphics.DrawString(
			text,
			drawParams.Font,
			drawParams.TextBrush,
			rect.Left + rectOffset,
			rect.Top + yOffset);
		// Restores the earlier clip so later painting on this Graphics isn't confined to the rect.
		drawParams.Graphics.SetClip(clipRect);
		return true;
	}
}
