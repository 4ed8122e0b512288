using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's custom Ultra Grid control 
    /// </summary>
    public sealed class PELRETOUltraGrid : UltraGrid
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PELRETOUltraGrid()
        {
            // RightToLeft is taken at construction; a later change does not reach the filter.
            DrawFilter = new TextElementDrawFilter(RightToLeft);
        }

    }
}
