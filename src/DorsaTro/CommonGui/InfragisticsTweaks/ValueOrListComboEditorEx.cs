/*
 * A combo editor that installs itself as draw filter and takes over each TextUIElement before its
 * text phase. In List mode it shows the stored Value, otherwise the element's own text. A shared
 * helper draws the text using the control's RightToLeft. Setting either property invalidates the
 * control so it repaints.
 */
using Infragistics.Win;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class ValueOrListComboEditorEx : UltraComboEditorEx, IUIElementDrawFilter
{
	//
	// Private data
	//
	private DisplayType _displayType = DisplayType.List;
	private string _value = "";

	//
	// Constructors
	//
	public ValueOrListComboEditorEx() : base()
	{
		DrawFilter = this;
	}

	//
	// IUIElementDrawFilter members
	//
	public DrawPhase GetPhasesToFilter(
		ref UIElementDrawParams drawParams
		)
	{
		DrawPhase drawPhase = DrawPhase.None;
		if (drawParams.Element is TextUIElement)
		{
			drawPhase = DrawPhase.BeforeDrawText;
		}
		return drawPhase;
	}
	public bool DrawElement(
		DrawPhase drawPhase,
		ref UIElementDrawParams drawParams
		)
	{
		bool rc = false;
		if (drawParams.Element is TextUIElement)
		{
			// In List mode Value replaces the element's item text, so an empty Value, the default,
			// draws blank text.
			string text = _displayType == DisplayType.List ?
					_value :
					((TextUIElement)drawParams.Element).Text;

			DorsaTro.PELRETOInfragisticsControls.Utilities.DrawText(
				drawParams,
				text,
				RightToLeft);

			// True skips the default text drawing so only the helper's output appears.
			rc = true;
		}
		return rc;
	}

	//
	// Public Members
	//
	public DisplayType DisplayType
	{
		get
		{
			return _displayType;
		}
		set
		{
			_displayType = value;
			Invalidate();
		}
	}

	public string Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
			Invalidate();
		}
	}
}
