using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using DorsaTro.CommonGui;
using DorsaTro.CommonGui.Util;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.Units;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using System.Linq;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Abstract base for a node that embeds a sub-network loaded from a file and shows that
    /// network's proxy nodes as its own ports and its exported attributes as its own settings.
    /// </summary>
    public abstract class SubNetworkNodeBase<Derived> : Node<Derived>, ISubNetworkNode, IRDTNotify where Derived : SubNetworkNodeBase<Derived>
    {
        /// <summary>
        /// Kept apart from Owner so Dispose can still unhook the handlers that the constructor
        /// added to it.
        /// </summary>
        private Network _owner;
        private Network _network;
        private string _networkFilename;
        /// <summary>
        /// Interface ports already handed out through Port, so that they can be disconnected when
        /// the sub-network is cleared or replaced.
        /// </summary>
        private List<IDesignTimePortConnector> _connectedPorts;
        private DorsaTro.Common.Persistence.AttributeList _atts;

        public abstract void SaveToXML(XmlDocument doc);
        protected abstract Network LoadNetwork(string filename, string networkName);

        #region Constructors
        /// <summary>
        /// The handlers are wrapped to run on the main thread, and Dispose removes them by building
        /// a wrapper from the same handler methods.
        /// </summary>
        protected SubNetworkNodeBase(Network owner, string name) :
            base(owner, name)
        {
            _networkFilename = String.Empty;
            _connectedPorts = new List<IDesignTimePortConnector>();
            _owner = owner;
            //free handler on dispose
            owner.FilenameChanged += PELRETOThreading.EventSurrogate<NetworkFilenameChangedEventArgs>.ForMainThread(f_networkOwner_FilenameChanged);
            owner.NetworkNameChanged += PELRETOThreading.EventSurrogate<EventArgs>.ForMainThread(f_networkOwner_NetworkNameChanged);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event for when the node is modified in design time
        /// </summary>
        public event EventHandler<EventArgs> NodeChanged;

        #endregion Event Handlers

        #region Properties

        public IEnumerable<IDesignTimePortConnector> ConnectedPorts { get { return _connectedPorts; } }

        #endregion Properties

        #region Class Overridden Methods

        /// <summary>
        /// Disposes the Node
        /// </summary>
       public override void Dispose()
       {
           // The sub-network is dropped after the base dispose so that its connected ports are cut
           // and cannot keep running from ticking nodes.
           base.Dispose();

            //get a new network for this node with no connections
            //don't want the old network connections ticking away
            //in ticking nodes
            ClearNetwork();

            _owner.FilenameChanged -= PELRETOThreading.EventSurrogate<NetworkFilenameChangedEventArgs>.ForMainThread(f_networkOwner_FilenameChanged);
            _owner.NetworkNameChanged -= PELRETOThreading.EventSurrogate<EventArgs>.ForMainThread(f_networkOwner_NetworkNameChanged);
       }

        /// <summary>
        /// To stop node
        /// </summary>
        protected override void NodeStopped()
        {
            if(_network != null)
            {
                _network.StopRunning();
            }
            base.NodeStopped();
        }

        #endregion Class Overridden Methods

        #region Attributes Functions

        protected override IList<AttributeBase> FetchEditableAttributes()
        {
            List<AttributeBase> attrList = new List<AttributeBase>();

            // The file picker starts in the owner network's folder, and the filename can only be
            // edited while no through port is connected.
            string path = Path.GetDirectoryName(this.Owner.NetworkFilename);

            attrList.Add(new FilenameAttribute(Messages.DesignEngine_NodeNetwork_NetworkFileNode_Filename, Messages.Filter_NetworkAndCodeGenSpecFiles, path, _networkFilename, !HasAConnectedThroughPort));

            foreach(ExportedAttribute tuple in this.ExportedAttributes())
            {
                attrList.Add(tuple.Attribute);
            }

            return attrList;
        }
        public DorsaTro.Common.Persistence.AttributeList Atts
        {
            get { return _atts; }
        }

        /// <summary>
        /// Before a reload, this records what each interface port was wired to outside the node,
        /// keyed by proxy name. After the reload, the new ports with those names are wired back to
        /// the same places.
        /// </summary>
        protected override void SetAttributes(DorsaTro.Common.Persistence.AttributeList att)
        {
            base.SetAttributes(att);

            Dictionary<string, IDesignTimePortConnector> reroutablePorts = new Dictionary<string, IDesignTimePortConnector>();

            foreach(IDesignTimePortConnector port in _connectedPorts)
            {
                if(port.ConnectedToNode != null)
                    reroutablePorts[port.ParentName] = port.ConnectedToNode[port.ConnectedToPort];
            }

            // If the settings carry no filename, the current one is kept, and LoadNetwork then
            // reloads nothing.
            string filename = att.GetAttributeValueDefault(Messages.DesignEngine_NodeNetwork_NetworkFileNode_Filename, _networkFilename);
            bool createNetwork = LoadNetwork(filename);
            _atts = att;
            // When dependencies are loaded just in time, exported settings are not pushed down,
            // and the old connections are not restored.
            if(Owner.LoadedJITDependencies)
            {
                return;
            }

            // Exported settings are grouped by the inner node that owns them. A nested sub-network
            // gets its settings together in one call, so that it reloads only once, while other
            // nodes get them one at a time.
            List<IGrouping<Node, ExportedAttribute>> goingUp = ExportedAttributes().GroupBy(a => a.Node).ToList();

            //go up the chain (from the top)
            foreach(IGrouping<Node, ExportedAttribute> grouping in goingUp)
            {
                var toSet = grouping.Select(a => a).ToList();
                if(grouping.Key is ISubNetworkNode)
                {
                    AttributeList lst = new AttributeList();
                    foreach(var tuple in toSet)
                    {
                        Attr attr;
                        if(att.TryGetAttribute(tuple.Attribute.AttributeName, out attr))
                        {
                            // The inner node knows the setting by its original name, not by the
                            // exported name it has on this node.
                            lst.Add(tuple.OriginalName, attr.Value, attr.Persist);
                        }
                    }

                    grouping.Key.SetMultipleAttributes(lst);
                }
                else
                {
                    foreach(var tuple in toSet)
                    {
                        Attr attr;
                        if(att.TryGetAttribute(tuple.Attribute.AttributeName, out attr))
                        {
                            tuple.Node.SetSingleAttribute(tuple.OriginalName, attr.Value);
                        }
                    }
                }
            }

            // Rewiring and the change notice happen only when a different file was loaded in this
            // call.
            if(createNetwork)
            {
                //connect the old ports to the new ports made with the attribute changes
                foreach(var port in reroutablePorts)
                {
                    //the port we need to connect from
                    var sourcePort = Port(port.Key);

                    // A port that was recorded may not exist in the new network, and it is then
                    // skipped.
                    if(sourcePort != null)
                    {
                        //the port we need to connect to
                        var endPort = port.Value;

                        if(sourcePort.CanConnectTo(endPort))
                        {
                            // Passthrough or StatusReporter nodes can mismatch if they have been set.
                            // Ensure that the cast is valid before attempting to connect.
                            sourcePort.ConnectTo(endPort);
                        }
                    }
                }
                // Notify that we have been changed event (editing attributes calls setattributes, so this will be triggered).
                PELRETOThreading.EventSource.TriggerSync(NodeChanged, this, EventArgs.Empty);
            }
        }

        #endregion Attributes Functions

        #region Port/Connection Functions

        /// <summary>
        /// Override this if you need to set up output ports.
        /// </summary>
        protected override void InitialiseOutputPorts(NetworkErrorCollection errors)
        {
            // Do Nothing
        }

        /// <summary>
        /// Each node should override this such that is can handle possibly changing runtime connections
        /// Node::SubnetworkNode2 demonstrates this by checking whether it's underlying 
        /// network has been loaded or unloaded 
        /// </summary>
        /// <returns>Whether the port value is the same as what it was previously</returns>
        protected internal override bool PortValueHasChanged(RuntimePort port)
        {
            // Derived nodes must override this, because the base can't tell how its runtime ports
            // change.
            throw new DSEException(Messages.DesignEngine_NodeNetwork_PortChanged_UnhandledByNode);
        }

        /// <summary>
        /// Each node should override this such that is can handle possibly changing runtime connections
        /// Node::SubnetworkNode2 demonstrates this by checking whether it's underlying 
        /// network has been loaded or unloaded 
        /// </summary>
        ///  /// <returns>The possible connectivities of this port</returns>
        protected internal override PossibleConnectivityList PossibleConnectivityFor(DesigntimePort designPort) 
        {
            throw new DSEException(Messages.DesignEngine_NodeNetwork_PortPossibleConnectivityHandledByNode);
        }

        /// <summary>
        /// Each node should override this such that is can handle possibly changing runtime connections
        /// Node::SubnetworkNode2 demonstrates this by checking whether it's underlying 
        /// network has been loaded or unloaded 
        /// </summary>
        ///  /// <returns>The possible types of this port</returns>
        protected internal override PossibleTypesList PossibleTypesFor(DesigntimePort designPort)
        {
            throw new DSEException(Messages.DesignEngine_NodeNetwork_PortPossibleTypesHandledByNode);
        }

        /// <summary>
        /// Saves the connections between this port and the subnetwork and it's exported nodes
        /// </summary>
        /// <param name="nde">The xml element to add connection properties to</param>
        internal override bool SaveConnections(XmlElement nde)
        {
            // Each connected proxy is saved as proxy name to the first two dot-separated parts of
            // the qualified target and port. For example, "Root.A.Out" is saved as "Root.A".
            bool foundConnections = false;
            if (_network != null)
            {
                foreach (Node node in _network.Nodes)
                {
                    ProxyNode proxyNode = node as ProxyNode;
                    if (proxyNode != null)
                    {
                        IDesignTimePortConnector port = proxyNode.InterfacePort;
                        if (port.IsConnected)
                        {
                            string[] split = (port.ConnectedToNode.QualifiedName(Owner.NetworkName) + "." + port.ConnectedToPort).Split('.');
                            if (split.Length < 2) throw new DSEException("[SubNetworkNodeBase][SaveConnections] Detected an invalid network connection!");
                            string connectedTo = String.Join(".", split, 0, 2);
                            nde.SetAttribute(proxyNode.Name, connectedTo);
                            foundConnections = true;
                        }
                    }
                }
            }
            return foundConnections;
        }

        /// <summary>
        /// Forms the connections between ports that need to be connected
        /// </summary>
        internal override void CreateRuntimeConnections()
        {

        }

        internal override void DisconnectAllPorts()
        {
            base.DisconnectAllPorts();
            foreach (IDesignTimePortConnector item in _connectedPorts)
            {
                item.Disconnect();
            }
        }

        /// <summary>
        /// Get a design time port
        /// </summary>
        /// <param name="portName">The name of the port</param>
        /// <returns>port or null (if the port doesn't exist)</returns>
        public override IDesignTimePortConnector Port(string portName)
        {
            // Returns null when no network is loaded or the name is not a proxy node. A port found
            // here is remembered once in _connectedPorts.
            IDesignTimePortConnector port = null;
            if (_network != null)
            {
                ProxyNode proxyNode = _network.FindByName(portName) as ProxyNode;
                if (proxyNode != null)
                {
                    port = proxyNode.InterfacePort;
                    if (_connectedPorts.Contains(port) == false)
                    {
                        _connectedPorts.Add(port);
                    }
                }
                else
                {
                    Console.WriteLine(Messages.Port_Not_In_Subnetwork,portName,_network.NetworkName);
                }
            }
            return port;
        }

        public override bool PortNameExists(string portName)
        {
            // This checks the base node's own ports, not the proxies of the sub-network.
            return base.Port(portName) != null;
        }

        #endregion Port/Connection Functions

        #region Network Functions

        /// <summary>
        /// Loads a network into this subnetwork
        /// </summary>
        private bool LoadNetwork(string filename)
        {
            bool hasChanged = false;
            // Nothing happens when the filename is the same, so setting the same file again keeps
            // the loaded network and its connections.
            if (_networkFilename != filename)
            {
                ClearNetwork();
                //update the file name if this is a compiled network
                Uri thisNetworkFileNameUri = new Uri("file://" + this.Owner.NetworkFilename);

                //get the relative url
                if (DorsaTro.CommonGui.Util.NetworkFile.IsCompiled(filename))
                {
                    string rootDir = ProjectRoot.FindUnderRoot(new[] { "Designer Source Control", "Designer Compiled Networks" });
                    thisNetworkFileNameUri = new Uri("file://" + rootDir + @"\");
                }

                Uri subUri = new Uri(thisNetworkFileNameUri, filename);
                // The filename is stored relative to the base folder, so it stays valid if the
                // whole project is moved.
                Uri relUri = thisNetworkFileNameUri.MakeRelativeUri(subUri);
                _networkFilename = relUri.ToString();


                Uri subNetworkFilenameUri = new Uri(thisNetworkFileNameUri, relUri);

                // The sub-network is named after this node's fully qualified name, and
                // setSubNetworkName keeps that name in step when this node or its owner is
                // renamed.
                _network = LoadNetwork(subNetworkFilenameUri.LocalPath,FullyQualifiedName);
                setSubNetworkName();
                hasChanged = true;
            }

            return hasChanged;
        }

        /// <summary>
        /// Get the exported attribute
        /// </summary>
        private List<ExportedAttribute> ExportedAttributes()
        {
            return _network == null ? new List<ExportedAttribute>() : _network.ExportedSubAttributes(Owner.NetworkName);
        }

        private void setSubNetworkName()
        {
            if(_network != null)
            {
                string newName = FullyQualifiedName;

                _network.NetworkName = newName;
            }
        }

        #endregion Network Functions

        #region Event Handlers

        /// <summary>
        /// Called when the filename changes
        /// </summary>
        private void f_networkOwner_FilenameChanged(object sender, NetworkFilenameChangedEventArgs e)
        {
            // When the owner file moves, the stored relative path is rebased to the new location.
            // If the path can't be rebased, the old value is kept.
            try
            {
                Uri oldFilename = new Uri(new Uri("file://" + e.OldFilename), _networkFilename);
                Uri newFilename = new Uri("file://" + e.NewFilename);
                Uri syncFiles = newFilename.MakeRelativeUri(oldFilename);

                _networkFilename = syncFiles.ToString();
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Called when the network name changes
        /// </summary>
        private void f_networkOwner_NetworkNameChanged(object sender, EventArgs e)
        {
            setSubNetworkName();
        }

        #endregion Event Handlers

        #region Functions

        /// <summary>
        /// Free up the current network
        /// </summary>
        protected virtual void ClearNetwork()
        {
            // Ports are cut and the network name is blanked before the reference is dropped. After
            // this call the node has no network, so Port returns null.
            if (_network != null)
            {
                //disconnect all connected ports
                foreach (IDesignTimePortConnector port in _connectedPorts)
                {
                    port.Disconnect();
                }
                _connectedPorts.Clear();

                _network.NetworkName = string.Empty;
            }
            _network = null;
        }

        protected override void Renamed(string oldName, string newName)
        {
            base.Renamed(oldName, newName);
            setSubNetworkName();
        }

        #endregion Functions

        #region ISubNetworkNode

        //accessor 
        Network ISubNetworkNode.SubNetwork { get { return _network; } }

        /// <summary>
        /// Whether the SubNetwork is Compiled or not
        /// </summary>
        public bool IsCompiled { get { return NetworkFile.IsCompiled(_networkFilename); } }

        ///<summary>
        /// Get the fully qualified file path of the subnetwork.
        /// </summary>
        string ISubNetworkNode.SubNetworkFileFQN
        {
            get
            {
                // This uses the same base-folder rule as LoadNetwork, so a compiled file resolves
                // under the project root and any other file resolves next to the owner network.
                Uri thisNetworkFileNameUri = new Uri("file://" + this.Owner.NetworkFilename);

                if (NetworkFile.IsCompiled(_networkFilename))
                {
                    string rootDir = ProjectRoot.FindUnderRoot(new[] { "Designer Source Control", "Designer Compiled Networks" });
                    thisNetworkFileNameUri = new Uri("file://" + rootDir + @"\");
                }

                Uri subUri = new Uri(thisNetworkFileNameUri, _networkFilename);
                return subUri.LocalPath;
            }
        }

        #endregion ISubNetworkNode
    }
}
