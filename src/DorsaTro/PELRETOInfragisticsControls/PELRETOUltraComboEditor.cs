/*
 * Combo editor that acts as its own draw filter: text elements are redrawn after default drawing
 * only when they contain a right-to-left embedding mark, using the control's RightToLeft as read
 * at draw time.
 */
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public partial class PELRETOUltraComboEditor : UltraComboEditor, IUIElementDrawFilter
    {
        public PELRETOUltraComboEditor()
            : base()
        {
            DrawFilter = this;
        }

        #region IUIElementDrawFilter Members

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
            // The cast matches the type test in GetPhasesToFilter, since only elements given a
            // phase there are handed to this method.
            string text = ((TextUIElement)drawParams.Element).Text;
            if (!Utilities.ContainsRLE(text)) return false;
            Utilities.DrawText(drawParams, text, RightToLeft);
            return true;
        }

        #endregion        
    }

}
