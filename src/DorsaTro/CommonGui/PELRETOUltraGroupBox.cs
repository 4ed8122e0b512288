using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.Misc;
using System.Windows.Forms;

namespace DorsaTro.CommonGui
{
    /// <summary>
    /// PELRETO changed this control to fix a problem with Infragistics incorrectly positioning/sizing
    /// this control when the tabpage under which this control is placed is switched back and forth
    /// when the DrawFilter is enabled.
    /// The SetBoundsCore method fixes the Infragistics error.
    /// </summary>
    public partial class PELRETOUltraGroupBox : UltraGroupBox, IUIElementDrawFilter
    {
        /// <summary>
        /// Holds the back colour last reported for the content area while drawing; it stays
        /// Color.Empty until the first paint.
        /// </summary>
        private Color mBackColor = Color.Empty;

        public PELRETOUltraGroupBox()
        {
            this.DrawFilter = this;
        }

        #region IUIElementDrawFilter Members

        /// <summary>
        /// Called per element during painting, so mBackColor is refreshed as a side effect of any
        /// paint of the content area background.
        /// </summary>
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            DrawPhase drawPhase = DrawPhase.None;
            if (drawParams.Element is GroupBoxContentAreaBackgroundUIElement)
            {
                mBackColor = drawParams.AppearanceData.BackColor;
            }
            if (drawParams.Element is UltraGroupBoxUIElement)
            {
                drawPhase = DrawPhase.AfterDrawBorders;
            }
            // This check comes after the group box check, so a text element gets AfterDrawElement
            // even if both tests matched.
            if (drawParams.Element is ImageAndTextUIElement.ImageAndTextDependentTextUIElement)
            {
                drawPhase = DrawPhase.AfterDrawElement;
            }
            return drawPhase;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            TextUIElementBase textElement = drawParams.Element as TextUIElementBase;
            if (textElement == null || !DorsaTro.PELRETOInfragisticsControls.Utilities.ContainsRLE(textElement.Text)) return false;
            // The caption is cleared with the captured content colour before the corrected text goes over it.
            using (Brush brush = new SolidBrush(mBackColor))
                drawParams.Graphics.FillRectangle(brush, textElement.RectInsideBorders);
            DorsaTro.PELRETOInfragisticsControls.Utilities.DrawText(drawParams, textElement.Text, RightToLeft);
            return true;
        }

        #endregion

        /// <summary>
        /// The getter returns the captured drawing colour, not the value last set, so reading
        /// straight after a set can give a different colour.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return mBackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);

            // Dirty all the child elements so that the UI gets updated after the new
            // location and dimensions has been applied.
            //
            this.UIElement.DirtyChildElements();
        }
    }
}
