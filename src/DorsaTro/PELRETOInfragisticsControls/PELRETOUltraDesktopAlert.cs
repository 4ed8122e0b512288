/*
 * Desktop alert that switches to GDI+ text rendering and acts as its own draw filter, redrawing
 * text sections that contain a right-to-left embedding mark after their default drawing.
 */
using Infragistics.Win.Misc;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's Ultra Desktop alert control
    /// </summary>
    public class PELRETOUltraDesktopAlert : UltraDesktopAlert, IUIElementDrawFilter
    {
        public PELRETOUltraDesktopAlert()
            : base()
        {
            // PELRETO 23.10.2012 V1.4.0.5 Fix slowness in UltraDesktopAlert 
            this.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;

            DrawFilter = this;
        }

        #region IUIElementDrawFilter Members

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            DrawPhase drawPhase = DrawPhase.None;
            // Only formatted text sections are filtered; other alert elements keep their default
            // drawing.
            if (drawParams.Element is TextSectionUIElement)
            {
                drawPhase = DrawPhase.AfterDrawElement;
            }
            return drawPhase;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            bool bHandled = false;
            string text = ((TextSectionUIElement)drawParams.Element).Text;

            if (Utilities.ContainsRLE(text))
            {
                // This overload draws with RightToLeft.No and passes true as the offset, so the
                // text rectangle moves one pixel right and one pixel down while keeping its size.
                Utilities.DrawText(drawParams, text, true);
                bHandled = true;
            }
            return bHandled;
        }

        #endregion

    }
}
