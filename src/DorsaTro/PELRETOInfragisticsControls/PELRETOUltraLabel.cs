using Infragistics.Win.Misc;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's custom Ultra label control
    /// </summary>
    public class PELRETOUltraLabel : UltraLabel
    {
        public PELRETOUltraLabel()
            : base()
        {
            // Text is drawn by the offset filter, but the offset stays false because nothing on
            // the label sets it.
            DrawFilter = new OffsetTextDrawFilter(RightToLeft);
        }

        /// <summary>
        /// Exposes the default size of the control.
        /// </summary>
        public Size DefaultSize
        {
            get
            {
                return base.DefaultSize;
            }
        }
    }
}
