using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's custom ultra text editor control
    /// </summary>
    public class PELRETOUltraTextEditor : UltraTextEditor
    {
        public PELRETOUltraTextEditor()
            : base()
        {
            // Filters editor display text elements only, with RightToLeft taken at construction.
            DrawFilter = new DisplayTextDrawFilter(RightToLeft);
        }
    }
}
