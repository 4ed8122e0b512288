/*
 * Check editor that redraws marked text through a text draw filter, using its construction-time
 * direction.
 */
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class PELRETOUltraCheckEditor : UltraCheckEditor
    {
        public PELRETOUltraCheckEditor()
        {
            DrawFilter = new TextElementDrawFilter(RightToLeft);
        }
    }

}
