using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Always builds a Run mode tree on a new PELRETOUltraTree that the base control owns and
    /// disposes.
    /// </summary>
    public class PageTreeDisplayer : StructureTreeDisplayerBase
    {
        public PageTreeDisplayer(Network network, IDSEContainerControl pelretoControl) :
            base(network, pelretoControl, new PELRETOUltraTree(), DisplayMode.Run) { }
    }
}
