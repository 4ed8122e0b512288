/*
 * Shared draw filter for plain text elements: after default drawing, text containing a
 * right-to-left embedding mark is redrawn with bidi correction and the direction given at
 * construction.
 */
using Infragistics.Win;
using System.Windows.Forms;

/// <summary>
/// Draw filter for text elements
/// </summary>
internal partial class TextElementDrawFilter : IUIElementDrawFilter
{
    private readonly RightToLeft mRightToLeft;

    /// <summary>
    /// Leaves the direction at RightToLeft.No, the enum's default value.
    /// </summary>
    public TextElementDrawFilter() { }

    public TextElementDrawFilter(RightToLeft pRightToLeft)
    {
        mRightToLeft = pRightToLeft;
    }

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
        DrawPhase drawPhase = DrawPhase.None;
        if (drawParams.Element is TextUIElement)
        {
            drawPhase = DrawPhase.AfterDrawElement;
        }
        return drawPhase;
    }

    public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
        // Null or empty text makes ContainsRLE false, so only the default drawing shows.
        string text = ((TextUIElementBase)drawParams.Element).Text;
        if (!DorsaTro.PELRETOInfragisticsControls.Utilities.ContainsRLE(text)) return false;
        DorsaTro.PELRETOInfragisticsControls.Utilities.DrawText(drawParams, text, mRightToLeft);
        return true;
    }
}
