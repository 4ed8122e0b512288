/*
 * Bindable sub-network node that looks up GUI and config layout managers by name, lists the config
 * names, selects a page and raises PageSelected.
 */
using System;
using System.Collections.Generic;

using Infragistics.Win;

using Cog = DorsaTro.GuiComponents.Cog;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.GuiComponents;
namespace DorsaTro.DesignEngine.LayoutManager.Nodes
{
    public interface IConfigSubNetworkNode : ISubNetworkNode, IBindableNode
    {
        GUILayoutManager GUI(string name);
        ConfigLayoutMgr Config(string name);
        IEnumerable<string> ConfigNames { get; }
        void SelectPage(IPage p);
        event EventHandler<PageSelectedEventArgs> PageSelected;
    }
}
