/*
 * Lets a caller obtain the toolbars manager that an implementer exposes.
 */
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.CommonGui.Utils
{
    public interface IToolbarsDiscoverable
    {
        PELRETOUltraToolbarsManager GetToolbarsManager { get; }
    }
}
