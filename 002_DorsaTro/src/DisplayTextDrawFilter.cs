using System.Windows.Forms;
using Infragistics.Win;

/// <summary>
/// PELRETO's custom draw filter for editor display text
/// </summary>
internal partial class DisplayTextDrawFilter : IUIElementDrawFilter
{
    private readonly RightToLeft mRightToLeft;

    public DisplayTextDrawFilter(RightToLeft pRightToLeft)
    {
        mRightToLeft = pRightToLeft;
    }

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
        DrawPhase drawPhase = DrawPhase.None;
        // Matches only editor display text, not the other text elements.
        if (drawParams.Element is EditorWithTextDisplayTextUIElement)
        {
            drawPhase = DrawPhase.AfterDrawElement;
        }
        return drawPhase;
    }
}
