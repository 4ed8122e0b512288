/*
 * Suppresses focus rectangles: it filters only the before-draw-focus phase and returns true, so
 * the default focus drawing is skipped.
 */
using Infragistics.Win;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class NoFocusRectangle : IUIElementDrawFilter
{
	//
	// IUIElementDrawFilter members
	//
	public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
	{
		return true;
	}

	public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
	{
		return DrawPhase.BeforeDrawFocus;
	}
}
