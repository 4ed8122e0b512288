/*
 * Redraws image-and-text captions that contain a right-to-left embedding mark after default
 * drawing. The button control toggles the Offset flag on press and release, and while it is set
 * the drawn text shifts one pixel right and one pixel down.
 */
using Infragistics.Win;
using System.Windows.Forms;

/// <summary>
/// PELRETO's draw filter for the ultra button control
/// </summary>
internal partial class OffsetTextDrawFilter : IUIElementDrawFilter
{
    private readonly RightToLeft mRightToLeft;
    /// <summary>
    /// Defaults to false, so controls that never set Offset draw unshifted text.
    /// </summary>
    private bool mOffsetRight = false;
    public OffsetTextDrawFilter(RightToLeft pRightToLeft)
    {
        mRightToLeft = pRightToLeft;
    }

    public bool Offset
    {
        get
        {
            return mOffsetRight;
        }
        set
        {
            mOffsetRight = value;
        }
    }

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
        DrawPhase drawPhase = DrawPhase.None;
        if (drawParams.Element is ImageAndTextUIElement.ImageAndTextDependentTextUIElement)
        {         
            drawPhase = DrawPhase.AfterDrawElement;
        }
        return drawPhase;
    }

    public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
        string text = ((TextUIElementBase)drawParams.Element).Text;
        if (!DorsaTro.PELRETOInfragisticsControls.Utilities.ContainsRLE(text)) return false;
        // Offset comes before direction here, selecting the overload that forwards both values.
        DorsaTro.PELRETOInfragisticsControls.Utilities.DrawText(drawParams, text, mOffsetRight, mRightToLeft);
        return true;
    }
}
