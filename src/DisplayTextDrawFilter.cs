/*
 * Redraws an editor's display text after its default drawing, but only when the text holds a
 * right-to-left embedding mark; the redraw applies bidi correction and the direction given at
 * construction.
 */
using System.Windows.Forms;
using Infragistics.Win;

/// <summary>
/// PELRETO's custom draw filter for editor display text
/// </summary>
internal partial class DisplayTextDrawFilter : IUIElementDrawFilter
{
    /// <summary>
    /// Captured once, so later RightToLeft changes on the control do not reach this filter.
    /// </summary>
    private readonly RightToLeft mRightToLeft;

    public DisplayTextDrawFilter(RightToLeft pRightToLeft)
    {
        mRightToLeft = pRightToLeft;
    }

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
        DrawPhase drawPhase = DrawPhase.None;
        if (drawParams.Element is EditorWithTextDisplayTextUIElement)
        {
            drawPhase = DrawPhase.AfterDrawElement;
        }
        return drawPhase;
    }

    public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
        string text = ((TextUIElementBase)drawParams.Element).Text;
        if (!DorsaTro.PELRETOInfragisticsControls.Utilities.ContainsRLE(text)) return false;
        DorsaTro.PELRETOInfragisticsControls.Utilities.DrawText(drawParams, text, mRightToLeft);
        return true;
    }
}
