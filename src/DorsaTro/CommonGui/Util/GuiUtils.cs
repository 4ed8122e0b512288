/*
 * Centres a width of 'by' horizontally inside original; e.g. width 100, by 40 gives left +30,
 * width 40.
 */
using System.Drawing;

namespace DorsaTro.CommonGui.Util;


public static class GuiUtils
{
	//
	// Public members
	//
	public static Rectangle CentreH(Rectangle original, int by)
	{
		int W = original.Width - by;
		int cx = W / 2; // Centre width

		return new Rectangle(
				original.Left + cx,
				original.Top,
				original.Width - W,
				original.Height);
	}
}
