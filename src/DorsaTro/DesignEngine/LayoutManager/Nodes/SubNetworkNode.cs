/*
 * A concrete, sealed subnetwork node drawn as a circle in the designer. Its constructor is
 * private, so instances come only from Construct, the factory registered under "SubNetworkNode",
 * which hands a new node and its attribute list to Node<SubNetworkNode>.FactoryConstruct.
 */
using DorsaTro.Attributes;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.Exceptions;
using DorsaTro.GuiComponents;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.PELRETOThreading;


namespace DorsaTro.DesignEngine.LayoutManager.Nodes
{
    /// <summary>
    /// Subnetwork node
    /// </summary>
    [DesignNode(ShapeType.Circle)]
    public sealed class SubNetworkNode : SubNetworkNode<SubNetworkNode>
    {
        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        private SubNetworkNode(Network owner, string name)
            : base(owner, name)
        {
        }
        #endregion

        #region Factory

        [NodeFactory("SubNetworkNode")]
        public static Node Construct(Network network, string name, AttributeList attributeList)
        {
            return Node<SubNetworkNode>.FactoryConstruct(new SubNetworkNode(network, name), attributeList);
        }

        #endregion
    }
}
