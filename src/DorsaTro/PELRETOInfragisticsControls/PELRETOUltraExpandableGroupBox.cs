using Infragistics.Win.Misc;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO Ultra Expandable group box control
    /// </summary>
    public class PELRETOUltraExpandableGroupBox : UltraExpandableGroupBox
    {
        public PELRETOUltraExpandableGroupBox()
        {
            // Takes the RightToLeft value at construction; a later change is not seen by the
            // filter.
            DrawFilter = new OffsetTextDrawFilter(RightToLeft);
        }
    }
}
