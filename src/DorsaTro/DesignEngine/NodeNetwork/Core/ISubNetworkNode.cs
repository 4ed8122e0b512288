/*
 * Node that holds a nested Network, with its file path, XML saving, a compiled flag, connected
 * ports and an attribute list.
 */
using System.Collections.Generic;
using System.Xml;

using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface ISubNetworkNode
    {
        Network SubNetwork { get;}
        string SubNetworkFileFQN { get; }

        void SaveToXML(XmlDocument doc);
        bool IsCompiled { get; }

        IEnumerable<IDesignTimePortConnector> ConnectedPorts { get; }

        AttributeList Atts { get; }
    }
}
