using Infragistics.Win.UltraWinStatusBar;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's Ultra status bar control
    /// </summary>
    public class PELRETOUltraStatusBar : UltraStatusBar
    {
        public PELRETOUltraStatusBar()
        {
            DrawFilter = new OffsetTextDrawFilter(RightToLeft);
        }
    }
}
