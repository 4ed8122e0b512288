/*
 * Keeps the caller's text in _text and gives the base label a right-to-left-mark prefix when
 * RightToLeft is Yes. Setting RightToLeft re-sets Text, so the prefix is added or dropped to
 * match.
 */
using System.Windows.Forms;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class UltraRTLLabel : PELRETOUltraLabel
{
	//
	// Private data
	//
	private string _text = "";

	//
	// Overrides
	//
	public override string Text
	{
		get
		{
			// Returns the text without the prefix.
			return _text;
		}
		set
		{
			if (RightToLeft == RightToLeft.Yes)
			{
				base.Text = "\u200f" + value;
			}
			else
			{
				base.Text = value;
			}
			_text = value;
		}
	}

	public override RightToLeft RightToLeft
	{
		set
		{
			base.RightToLeft = value;
			Text = _text;
		}
	}
}
