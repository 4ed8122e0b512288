/*
 * Disposable layout manager contract exposing a node network, its config manager, a root container
 * and an Updated event.
 */
using System;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    public interface ILayoutManager : IDisposable
    {
        Network Network { get; }

        event EventHandler<EventArgs> Updated;
        IDSEContainerControl RootContainer { get; }
        NetworkConfigManager NetworkConfigManager { get; }
    }
}
