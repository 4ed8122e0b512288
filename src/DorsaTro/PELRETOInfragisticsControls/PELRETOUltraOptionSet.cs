/*
 * Option set whose text elements containing a right-to-left embedding mark are redrawn with its
 * construction-time direction.
 */
using Infragistics.Win.UltraWinEditors;
using System.Windows.Forms;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class PELRETOUltraOptionSet : UltraOptionSet
    {
        public PELRETOUltraOptionSet()
        {
            this.DrawFilter = new TextElementDrawFilter(this.RightToLeft);
        }

    }
}
