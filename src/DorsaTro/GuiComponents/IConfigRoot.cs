/*
 * Config root that combines persistence, node, container and disposal, with a settable Name.
 */
using System;

using Infragistics.Win;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using Cog=DorsaTro.GuiComponents.Cog;

namespace DorsaTro.GuiComponents
{
    public interface IConfigRoot : IConfigPersist, IDisposable, INode, IDSEContainerControl
    {
        string Name { get; set; }
    }
}
