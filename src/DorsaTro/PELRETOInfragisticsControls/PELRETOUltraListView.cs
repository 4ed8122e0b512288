/*
 * List view acting as its own draw filter: editor display text and plain text elements are redrawn
 * after default drawing when their text holds a right-to-left embedding mark, with the control's
 * RightToLeft read at draw time.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's Ultra list view control
    /// </summary>
    public partial class PELRETOUltraListView : UltraListView, IUIElementDrawFilter
    {
        public PELRETOUltraListView()
            : base()
        {
            DrawFilter = this;
        }

        #region IUIElementDrawFilter Members

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            DrawPhase drawPhase = DrawPhase.None;
            if ((drawParams.Element is Infragistics.Win.EditorWithTextDisplayTextUIElement) || (drawParams.Element is Infragistics.Win.TextUIElement))
            {
                drawPhase = DrawPhase.AfterDrawElement;
            }
            return drawPhase;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            // Both filtered element types are read through the TextUIElementBase cast; null or
            // empty text makes ContainsRLE false, so the method returns false and only the default
            // drawing shows.
            string text = ((TextUIElementBase)drawParams.Element).Text;
            if (!Utilities.ContainsRLE(text)) return false;
            Utilities.DrawText(drawParams, text, RightToLeft);
            return true;
        }


        #endregion
    }

}
