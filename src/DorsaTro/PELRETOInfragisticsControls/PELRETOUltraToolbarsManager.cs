/*
 * Toolbars manager that installs a text draw filter in both constructors.
 */
using Infragistics.Win.UltraWinToolbars;
using System.ComponentModel;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's custom Ultra toolbar manager control
    /// </summary>
    public class PELRETOUltraToolbarsManager : UltraToolbarsManager
    {
        public PELRETOUltraToolbarsManager(IContainer container)
            : base(container)
        {
            // The parameterless filter leaves its direction at the enum default, RightToLeft.No,
            // so marked text is drawn left to right.
            DrawFilter = new TextElementDrawFilter();
        }

        public PELRETOUltraToolbarsManager()
            : base()
        {
            DrawFilter = new TextElementDrawFilter();         
        }
    }
}
