/*
 * ProxyNode joins two points of a network without a wire. Each node owns three proxy ports, and
 * two nodes of opposite direction are linked by connecting their DesigntimeOutProxyPorts, chosen
 * through the PROXY_NODE attribute. Type and connectivity questions about a port are answered by
 * the port it is proxied from. Runtime ports are found by looking past this node or its partner to
 * the real ports wired to them. It creates no runtime ports or connections itself; InProxyNode and
 * OutProxyNode only fix the direction flag and register factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DorsaTro.DesignEngine.DataValues;
using DorsaTro.CommonGui;
using DorsaTro.Common.Persistence;

using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public abstract class ProxyNode : Node<ProxyNode>
	{
		/// <summary>
		/// m_OutPort holds the DesigntimeInterfacePort and m_InterfacePort the
		/// DesigntimeOutProxyPort, which is the port that links this node to its partner.
		/// </summary>
		private DesigntimeInterfacePort m_OutPort;
		private DesigntimeInProxyPort m_InPort;
		private DesigntimeOutProxyPort m_InterfacePort;

		protected ProxyNode(bool input, Network network, string name)
			: base( network, name)
		{
			// With input true the interface port faces Out and the other two In; false swaps all
			// three.
			m_OutPort = new DesigntimeInterfacePort(this, input ? Direction.Out : Direction.In, StringDecoder.Decode("NDU5JRI7", 84771235));
			m_InPort = new DesigntimeInProxyPort(this, input ? Direction.In : Direction.Out, StringDecoder.Decode("OygqFBU8LhM=", 1419391560));
			m_InterfacePort = new DesigntimeOutProxyPort(this, input ? Direction.In : Direction.Out, StringDecoder.Decode("IT87EDEzLCgvNjUmEz4iLBU1PQ==", 1331740821));
		}

		/// <summary>
		/// Empty when the port currently proxies from nothing.
		/// </summary>
		protected internal override PossibleConnectivityList PossibleConnectivityFor(DesigntimePort port)
		{
			PossibleConnectivityList possibleConnectivity = PossibleConnectivityList.Empty;

			DesigntimePort proxiedFrom = ProxiedFrom(port);

			if (proxiedFrom != null)
			{
				possibleConnectivity = proxiedFrom.PossibleConnectivityForOtherEnd();
			}

			return possibleConnectivity;
		}
		
		protected internal override PossibleTypesList PossibleTypesFor(DesigntimePort port)
		{
			PossibleTypesList possibleTypes = PossibleTypesList.Empty;

            DesigntimePort proxiedFrom = ProxiedFrom(port);

			if (proxiedFrom != null)
            {
				possibleTypes = proxiedFrom.PossibleTypesForOtherEnd();
            }

            ClearPossibleTypesCache();

			return possibleTypes;
		}

		protected override void InitialiseOutputPorts( NetworkErrorCollection errors )
		{

		}

		/// <summary>
		/// Proxy nodes own no runtime ports, so a value-change notification is rejected with
		/// DSEException.
		/// </summary>
		protected internal override bool PortValueHasChanged(RuntimePort port)
		{
			throw new DSEException(StringDecoder.Decode("GHcVKB16P195OQBlAXUTMyYXay5kP0UTPQEYISA2BjBsDEUTPQALODcK", 1201752550));
		}

		protected override IList<AttributeBase> FetchEditableAttributes()
		{
            List<AttributeBase> attributes = new List<AttributeBase>();

            IEnumerable<string> connectedToNodes = DeterminePossibleProxies();

            attributes.Add(new StringComboAttribute(SystemAttr.PROXY_NODE, SystemAttr.P_PROXY_NODE, connectedToNodes, CurrentProxyConnection, true, false));

            return attributes;
		}

		/// <summary>
		/// An absent attribute defaults to the current partner's name, so the link is dropped and
		/// remade to that same node. A name that is not found, or is not a proxy, leaves the
		/// existing link untouched.
		/// </summary>
		protected override void SetAttributes(AttributeList attrList)
		{
            base.SetAttributes(attrList);

            string remote = attrList.GetAttributeValueDefault(SystemAttr.P_PROXY_NODE, CurrentProxyConnection);

            if (string.IsNullOrEmpty(remote) || remote == NoConnectionName)
            {
                m_InterfacePort.Connect(null); //disconnection
            }
            else
            {
                ProxyNode connectingToNode = this.Owner.FindByName(remote) as ProxyNode;

                if (connectingToNode != null)
                {
                    // Disconnecting first lets a node switch partners without holding two links.
                    m_InterfacePort.Connect(null); //disconnection
                    m_InterfacePort.Connect(connectingToNode.m_InterfacePort.Connector); //connect
                }
            }                
		}

        public string RemoteProxy
        {
            get { return CurrentProxyConnection; } 
	    }

        /// <summary>
        /// Name of the node wired to the partner's interface port, the real endpoint on the far
        /// side; NoConnectionName when unlinked or when that port is unwired.
        /// </summary>
        public string RemoteProxyNode
        {
            get
            {
                string node = NoConnectionName;

                ProxyNode connected = ConnectedToProxy;

                if (connected != null)
                {
                    DesigntimePort proxy = connected.m_OutPort.IsConnectedTo;

                    if (proxy != null)
                        node = proxy.Owner.Name;
                }

                return node;
            }
        }

        /// <summary>
        /// For m_OutPort: m_InPort if wired, else m_InterfacePort. Each of m_InterfacePort and
        /// m_InPort proxies from m_OutPort only while the other one is unwired. Every other case
        /// gives null.
        /// </summary>
        private DesigntimePort ProxiedFrom( DesigntimePort port )
        {
			DesigntimePort proxiedFrom = null;

			if (ReferenceEquals(port, m_OutPort))
			{
				proxiedFrom = m_InPort.IsConnected ? (DesigntimePort)m_InPort : m_InterfacePort;
			}
			else if (ReferenceEquals(port, m_InterfacePort) && m_InPort.IsConnected == false)
			{
				proxiedFrom = m_OutPort;
			}
			else if (ReferenceEquals(port, m_InPort) && m_InterfacePort.IsConnected == false)
			{
				proxiedFrom = m_OutPort;
			}

			return proxiedFrom;
		}

        /// <summary>
        /// Lists NoConnectionName, then proxies of opposite initial direction whose link port is
        /// free and accepts this node's connector. The current partner fails the free test, so it
        /// is inserted at index 1.
        /// </summary>
        private IEnumerable<string> DeterminePossibleProxies()
        {
            List<string> timeWastingGets = new List<string>();

            timeWastingGets.Add(NoConnectionName);

            foreach (Node node in this.Owner.Nodes)
            {
                ProxyNode proxyNode = node as ProxyNode;

				if (proxyNode != null && proxyNode.m_OutPort.InitialDirection != this.m_OutPort.InitialDirection)
                {
                    if (proxyNode.m_InterfacePort.IsConnected == false)
                    {
                        if (proxyNode.m_InterfacePort.IsValidConnecion(m_InterfacePort.Connector))
                        {
                            timeWastingGets.Add(node.Name);
                        }
                    }
                }
            }

            string cur = this.CurrentProxyConnection;

            if( timeWastingGets.Contains( cur ) == false )
                timeWastingGets.Insert(1, cur);
 
            return timeWastingGets;
        }

        /// <summary>
        /// Null when unlinked or when the link leads to a node that is not a ProxyNode.
        /// </summary>
        private ProxyNode ConnectedToProxy
        {
            get
            {
                ProxyNode proxyNode = null;

                if (m_InterfacePort.IsConnected)
                {
                    proxyNode = m_InterfacePort.Connector.ConnectedToNode as ProxyNode;
                }

                return proxyNode;
            }
        }

        public bool ProxyConnnected
        {
            get
            {
            	return ConnectedToProxy != null;
           	}
        }

		private string CurrentProxyConnection
		{
			get
			{
				string connected = NoConnectionName;

				if (m_InterfacePort.IsConnected)
				{
					connected = m_InterfacePort.Connector.ConnectedToNode.Name;
				}

				return connected;
			}
		}

		/// <summary>
		/// Requires m_OutPort to be connected, since the connected port's RuntimePort is read
		/// directly.
		/// </summary>
		internal RuntimePort LocalConnectedRuntimePort
		{
			get { return m_OutPort.IsConnectedTo.RuntimePort; }
		}

        /// <summary>
        /// Returns the connector of the DesigntimeInProxyPort, not of m_InterfacePort.
        /// </summary>
        internal IDesignTimePortConnector InterfacePort
        {
            get { return m_InPort.Connector; }
        }

		internal override void CreateRuntimeConnections()
		{
		}
		
		/// <summary>
		/// Always empty; the ports on either side of the proxy supply runtime ports through the
		/// proxy ports' RuntimePort lookups.
		/// </summary>
		internal override List<KeyValuePair<DesigntimePort, IDataValue>> CreateRuntimePorts(Dictionary<String, Connectivity> connectivityMap)
		{
            List<KeyValuePair<DesigntimePort, IDataValue>> to_add = new List<KeyValuePair<DesigntimePort, IDataValue>>();

            return to_add;
		}

		/// <summary>
		/// Open only if its proxied-from port is wired to something that is not a dead end; for
		/// proxy ports that check calls back into IsPortOpen, so it can walk a chain of proxies.
		/// </summary>
		internal bool IsPortOpen( DesigntimePort port )
		{
			DesigntimePort proxiedFrom = ProxiedFrom( port );

			return proxiedFrom != null && proxiedFrom.IsConnected && proxiedFrom.IsConnectedTo.IsDeadEndPort == false;
		}

		/// <summary>
		/// Prefers the port wired to this node's in-port; failing that, the port wired to the
		/// partner's interface port. Null if neither exists.
		/// </summary>
		internal RuntimePort CacheRuntimePort(DesigntimePort port)
		{
			RuntimePort runtimePort = null;

			DesigntimePort input = m_InPort.IsConnectedTo;

			if (input == null)
			{
				ProxyNode proxyNode = ConnectedToProxy;
				if (proxyNode != null)
				{
					input = proxyNode.m_OutPort.IsConnectedTo;
				}
			}

			if (input != null)
			{
				runtimePort = input.RuntimePort;
			}

			return runtimePort;
		}
	}

	public class InProxyNode : ProxyNode
	{
		/// <summary>
		/// Passing true makes this the input end of a proxy pair.
		/// </summary>
		protected InProxyNode(Network network, string name) : base(true, network, name)
		{
		}

        [NodeFactoryAttribute("InProxyNode", NoInitialAttributeDialog = true)]
		public static Node Construct(Network network, string name, AttributeList attribs)
		{
			return FactoryConstruct(new InProxyNode(network, name), attribs );
		}
	}

	public class OutProxyNode : ProxyNode
	{
		/// <summary>
		/// Passing false makes this the output end, so it pairs with InProxyNode nodes.
		/// </summary>
		protected OutProxyNode(Network network, string name) : base(false, network, name)
		{
		}

        [NodeFactoryAttribute("OutProxyNode", NoInitialAttributeDialog = true)]
		public static Node Construct(Network network, string name, AttributeList attribs)
		{
			return FactoryConstruct(new OutProxyNode(network, name), attribs);
		}
	}
}
