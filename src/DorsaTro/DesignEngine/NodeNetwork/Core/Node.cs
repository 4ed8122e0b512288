#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.Exceptions;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Utils;
using DorsaTro.CommonGui;


namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Node's are the objects which may be connected together on a network diagram.  Each node will contain ports (which hold the connections).
    /// Ports are simply container objects, whilst NODES contain both the GUI, runtime and business code.
    /// </summary>
	public abstract class Node : IDisposable
    {
        public enum StartupPriority
        {
            Standard,
            Enhanced
        }

        #region Members

        private List<DesigntimePort> mPorts = new List<DesigntimePort>();

        // Nodes can exist in two states.  In DEBUG, the node contains no data, it is simply a container for information about the network.
        // when EXECUTE is pressed, the network design is translated into a RUNTIME network which then behaves as the user requested.
        // A node may behave in different ways (or may offer different settable attributes) depending on whether it is DEBUGing or EXECUTEing.
        private NodeState mState = NodeState.Designing;

        public EventHandler BeingRemoved;

        private Network mOwner; // the owning network (null if we've been removed).
        private string mName; // node's can be freely renamed (though we insist that they are unique on a network page).  We store a copy of the
        // name here (rather than using mOwner.GetName(this) when we need to retrieve it, as this class needs to implement IRuntimeBase, so should be identifiable
        // even once it has been removed from the owning network.
        private string mDesignPageName; // some nodes have their own design pages within them.  So we can connect an Inherits Composite node, then 
        // double click to see its sub design page, and double click again to edit the sub design page for it.  This is how we record the name of
        // our internal design page (if we have one!) - nodes that don't have their won design page don't need it)... This is used to identify 
        // the type of tab to insert when the Node is double clicked on.
        private ExportedAttributeHelper mExportedAttributeHelper = new ExportedAttributeHelper();
        private NodePortConnections mReverseConnections = new NodePortConnections();
        private NodeUnconnectedPorts mUnconnectedPorts = new NodeUnconnectedPorts();

        // JIT Dependency Optimisation Help -
        // exported attributes are really handled before all nodes are created on the network, in order so that dependency attributes which could change
        // the complete type of the node are configure beforehand.
        // HOWEVER - this after deserialisation of the node, so the list of exported attributes can be collected
        // within this list exportedAttributesSet is used to determine if it is indeed the initial set of attributes (called immediately after the complete
        // node has been deserialised) or a later set being applied when the node has e.g. been reconfigured in the network.
        private bool exportedAttributesSet = false;
        public bool ExportedAttributesSet
        {
            get { return exportedAttributesSet; }
            set { exportedAttributesSet = value; }
        }

        // This remembers if an editor is currently opened for this object
        private bool isBoundToGUI = false;

        [ReadOnly(true)]
        public bool IsBoundToGui
        {
            get { return isBoundToGUI; }
            set { isBoundToGUI = value; }
        }

        #endregion

        #region Constructors

        protected Node(Network network, string nodeName)
        {
            // spaces cannot be inserted into names as they cause the reverse connection algorithm to get confused.
            // This is because the connection details are specified as <connection network=NetworkName> portName="NodeName.PortName"
            mName = nodeName.Replace(' ', '_');
            mOwner = network;
            // The network's AddNode runs before the derived constructor body, so the node is
            // registered before any subclass fields are set up.
            network.AddNode(this);
        }
        #endregion

        #region Drag and Drop Support

        public virtual void Dispose()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get/Set the node name
        /// </summary>
        [Category("Node")]
        public string Name
        {
            get { return mName; }

            set
            {
                // remove any spaces.
                string trimmedName = value.Replace(' ', '_');
                // Renaming is only allowed in Designing state; in any other state it throws.
                if (State == NodeState.Designing)
                {
                    if (mOwner.ChangeName(this, mName, trimmedName))
                    {
                        string oldName = mName;
                        mName = trimmedName;
                        Renamed(oldName, mName);
                    }
                    else
                    {
                        throw new DorsaTro.Exceptions.DSEException("Node Rename failed, new node name " + trimmedName + " contains invalid characters OR this name is already in use on the network");
                    }
                }
                else
                {
                    throw new DorsaTro.Exceptions.DSEException("Cannot rename a node unless the network is in design mode");
                }
            }
        }

        public NodePortConnections ReverseConnections
        {
            get { return mReverseConnections; }
            set { mReverseConnections = value; }
        }

        public NodeUnconnectedPorts UnconnectedPorts
        {
            get { return mUnconnectedPorts; }
            set { mUnconnectedPorts = value; }
        }

        //Functions to return Fully Qualified names
        public string QualifiedName(string networkName)
        {
            string fullyQualifiedName = FullyQualifiedName;
            if (!string.IsNullOrEmpty(networkName))
            {
                //Node belongs to this network
                //Set node name to just be NodeName
                if (!fullyQualifiedName.StartsWith(networkName))
                {
                    throw new DorsaTro.Exceptions.DSEException("Attempting to find the name of this node in a network which does not contain it!");
                }
                else
                {
                    // This removes the network prefix and then any leading dots. For example,
                    // "Net.Sub.A" with network "Net" gives "Sub.A".
                    fullyQualifiedName = fullyQualifiedName.Remove(0, networkName.Length);
                    fullyQualifiedName = fullyQualifiedName.TrimStart(new char[] { '.' });
                }
            }

            return fullyQualifiedName;
        }

        public string QualifiedName(Network network)
        {
            return QualifiedName(network.NetworkName);
        }

        [Category("Node"),
        Description("Fully Qualified Name")]
        public string FullyQualifiedName
        {
            get { return FullyQualifiedNameS(Owner, Name); }
        }

        // searches for reverse connections on the given node, connecting them to the task "that"
        public void ConnectReverseConnections(ref Dictionary<string, Node> linkedConnections)
        {
            foreach (string nodeName in mReverseConnections.ConnectedNodes)
            {
                foreach (ConnectionDetails connInfo in mReverseConnections.ConnectedPorts(nodeName))
                {
                    // Only ports that are not yet connected are linked, which stops the recursion
                    // from looping between two nodes that list each other.
                    if (Port(connInfo.To).IsConnected == false)
                    {
                        Node toNode = Owner.NetworkRoot.FindByName(nodeName);
                        // The dictionary collects every node reached. The duplicate check stops
                        // Add from throwing when a node is reached by more than one path.
                        if (!linkedConnections.ContainsKey(FullyQualifiedName))
                        {
                            linkedConnections.Add(FullyQualifiedName, this);
                        }

                        Port(connInfo.To).ConnectTo(toNode.Port(connInfo.From));

                        // Recursing into the target node carries the linking across the whole
                        // chain of reverse connections reachable from this node.
                        toNode.ConnectReverseConnections(ref linkedConnections);
                    }
                }
            }
        }

        // returns the fully qualified name for the given string (in the given network)
        public static string FullyQualifiedNameS(Network network, string name)
        {
            string fullname = string.Empty;
            if (network != null)
            {
                // A node with no owner, for example one that has been detached, gets an empty
                // fully qualified name. An owner with an empty network name gives just the node
                // name.
                fullname = (string.IsNullOrEmpty(network.NetworkName)) ? name : network.NetworkName + "." + name;
            }

            return fullname;
        }

        /// <summary>
        /// first find the runtime port, then get the data type name
        /// </summary>
        /// <param name="nPortName">name of node port to work on</param>
        /// <returns>TypeSpecification of node's port</returns>
        public TypeSpecInfo RuntimePortTypeSpecDataTypeName(string nPortName)
        {
            DesigntimePort port = mPorts.Find(
                (DesigntimePort desPort) => { return (desPort.Name == nPortName); }
            );

            // Only running ports qualify, and only when their type is something other than a
            // data-type name, a Number alias or a Dataless alias. All other ports get null.
            if ((port != null) 
                && (port.IsRunning) 
                && (port.RuntimePort.TypeSpec.FriendlyName != InternalTypeSpecificationNames.DataTypeName) 
                && (port.RuntimePort.TypeSpec.DataType.Alias.Contains(InternalDataTypeNames.Number) == false) 
                && (port.RuntimePort.TypeSpec.DataType.Alias.Contains(InternalDataTypeNames.Dataless) == false))
            {
                // We need to find out what Network this TypeSpecification is based on, which we can determine by the owning Network's NetworkName.
                string typeSpecName = port.RuntimePort.TypeSpec.FriendlyName;
                string dataTypeName = port.RuntimePort.TypeSpec.DataType.Alias;
                var owningNetwork = port.Network;
                string typeSpecOwningNetworkName = string.Empty;

                // A lookup failure on the port's network falls back to the network of the data
                // type itself, the same as when the lookup finds nothing.
                try
                {
                    if (owningNetwork.RetrieveTypeSpecification(typeSpecName, dataTypeName) != null)
                    {
                        typeSpecOwningNetworkName = owningNetwork.NetworkName;
                    }
                    else
                    {
                        typeSpecOwningNetworkName = port.RuntimePort.TypeSpec.DataType.Network.NetworkName;
                    }
                }
                catch
                {
                    typeSpecOwningNetworkName = port.RuntimePort.TypeSpec.DataType.Network.NetworkName;
                }

                // An empty network name is stored as NullNetwork, so
                // FindTypeSpecificationFromDependencies can recognise the root network when these
                // entries are read back.
                if (typeSpecOwningNetworkName == string.Empty)
                {
                    typeSpecOwningNetworkName = InternalNames.NullNetwork;
                }
                return new TypeSpecInfo(typeSpecName, dataTypeName, typeSpecOwningNetworkName);
            }
            // "Not running" no need to continue!
            return null;
        }

        /// <summary>
        /// One - line accessor to get the runtime port connectivty from the desightime port name accessor
        /// </summary>
        /// <param name="nPortName">name of port to query</param>
        /// <returns></returns>
        public Connectivity RuntimePortCurrentConnectivity(string nPortName)
        {
            DesigntimePort port = mPorts.Find(
                   (DesigntimePort desPort) => { return (desPort.Name == nPortName); }
               );

            if ((port != null) && (port.IsRunning))
            {
                return port.RuntimePort.Connectivity;
            }

            // Return Unknown Value for connectivity if the Node/Port cannot be found or is not running
            return Connectivity.Unknown;
        }

        /// <summary>
        /// The type name (friendly name) of this node.
        /// </summary>
        [Category("Type")]
		public string FriendlyName
		{
			get { return mOwner.NodeFactory.FriendlyNameFor(this); }
		}

        /// <summary>
        /// The name of any internal Design Page, this node may contain (NULL if there isn't one)
        /// </summary>
        [ReadOnly(true)]
        [Category("Node"), Description("Design Page")]
        public string DesignPageName
        {
            get { return mDesignPageName; }
            set { mDesignPageName = value; }
        }

        /// <summary>
        /// Gets the current state of this node.
        /// </summary>
        [Category("Node")]
		public NodeState State
		{
			get { return mState; }
		}


        [Category("Ports"), Description("Port Count")]
		public int PortCount
		{
			get { return mPorts.Count; }
		}

        [Category("Ports"), Description("Has a connected through port")]
        public bool HasAConnectedThroughPort
        {
            get
            {
                bool hasAConnectedThroughPort = false;

                foreach (DesigntimePort port in mPorts)
                {
                    if (port.IsConnectedThrough)
                    {
                        hasAConnectedThroughPort = true;
                        break;
                    }
                }

                return hasAConnectedThroughPort;
            }
        }

        /// <summary>
        /// one - line accessor to get the runtime port value from the desightime accessor
        /// </summary>
        /// <param name="nPortName">name of port to query</param>
        /// <returns></returns>
        public IDataValue RuntimePortCurrentValue(string nPortName)
        {
            DesigntimePort port = mPorts.Find(
                    (DesigntimePort desPort) => { return (desPort.Name == nPortName); }
                );

            // A matching port is dereferenced without a running check, so RuntimePort is accessed
            // even when the port is not running.
            if (port != null)
            {
                return port.RuntimePort.CurrentValue;
            }

            // Return null if the value cannot rbe fetched because the port cannot be found
            return null;
        }

        internal RuntimePort FindRuntimePort(string nPortName)
		{
            DesigntimePort port = mPorts.Find(
                (DesigntimePort desPort) => { return (desPort.Name == nPortName); }
            );

            // There is no null check here, so an unknown port name throws a
            // NullReferenceException. FindDesigntimePort returns null instead.
            return port.RuntimePort;
		}

        /// <summary>
        /// find design time port
        /// </summary>
        /// <param name="nPortName">name of port to find</param>
        /// <returns> port, or null if not found</returns>
        internal DesigntimePort FindDesigntimePort(string nPortName)
        {
            DesigntimePort port = mPorts.Find(
                (DesigntimePort desPort) => { return (desPort.Name == nPortName); }
            );

            return port;
        }

        /// <summary>
        /// Get a port connector for the given index (uses Port(string)
        /// </summary>
        /// <param name="index">position in list</param>
        /// <returns>port, or null if not found</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public IDesignTimePortConnector Port(int index)
        {
            // The index is not range-checked and throws ArgumentOutOfRangeException, unlike
            // Port(string), which returns null.
            return mPorts[index].Connector;
        }

        /// <summary>
        /// Get a port connector for a given node name
        /// </summary>
        /// <param name="portName">name of node to find</param>
        /// <returns>port, or null if not found</returns>
        public virtual IDesignTimePortConnector Port(string portName)
        {
            IDesignTimePortConnector port = null;
            DesigntimePort desigPort =
               mPorts.Find(
                    (DesigntimePort nodePort) => { return (nodePort.Name == portName); }
                );
            if (desigPort != null)
            {
                port = desigPort.Connector;
            }
            return port;
        }

        /// <summary>
        /// check to see if the port name exists
        /// </summary>
        /// <param name="portName">name to test for existence</param>
        /// <returns>true if port exists</returns>
        public virtual bool PortNameExists(string portName)
        {
            return (Port(portName) != null);
        }

        /// <summary>
        /// Index operator. Retrieves the N'th IDesigntime port connector.
        /// </summary>
        /// <param name="index">index to return</param>
        /// <returns>IDesignTimePortConnector</returns>
        public IDesignTimePortConnector this[int index]
        {
            get { return Port(index); }
        }

        /// <summary>.
        /// Index operator. Retrieves the named IDesigntime port connector.
        /// </summary>
        /// <param name="index">name of port to retrieve</param>
        /// <returns>IDesignTimePortConnector</returns>
        public IDesignTimePortConnector this[string index]
        {
            get { return Port(index); }
        }

        /// <summary>
        /// Remove node from network.  If the node isn't in the network, you'll get a DorsaTro exception!
        /// </summary>

        public void RemoveFromNetwork()
        {
            if (State != NodeState.Designing)
            {
                throw new DSEException("Cannot remove nodes from a network unless the network is in design mode");
            }

            // The event is raised before the owner removes the node, so handlers still see the
            // node attached to the network.
            if (BeingRemoved != null)
            {
                BeingRemoved(this, EventArgs.Empty);
            }

            // Remove this node from the network
            mOwner.RemoveNode(this);                    
        }

        /// <summary>
        /// get owning network
        /// </summary>
        [Browsable(false)]
		public Network Owner
		{
			get { return mOwner; }
		}
        
        /// <summary>
        /// Check connectivity error analysis on all nodes.  This is only called when a complete network (with all nodes) has been built up, 
        /// and a net error checking validation is called.
        /// </summary>
        /// <param name="terminatingNodesAllowed">if FALSE, this is NOT a root network, and we forbid terminating nodes</param>
		public string Validate(bool terminatingNodesAllowed)
		{
            string error = string.Empty;

            // Ports are checked in order, and only the first non-empty error is returned.
            foreach (DesigntimePort port in mPorts)
            {
                error = port.Validate(terminatingNodesAllowed);
                if (!string.IsNullOrEmpty(error))
                    break;
            }

            return error;
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// disconnect all ports from all connections
        /// </summary>
        internal virtual void DisconnectAllPorts()
        {
            foreach (DesigntimePort port in mPorts)
            {
                port.SetConnection(null);
            }
        }

        /// <summary>
        /// disconnect all ports and remove from owner
        /// </summary>
        internal void Detach()
        {
            // The ports are disconnected while mOwner is still set. After this, FullyQualifiedName
            // is empty and any member that uses Owner will fail.
            DisconnectAllPorts();
            mOwner = null;
        }


        // Hitting the dependency files at run-time for type spec references.  Not currently the most elegant solution, but lets see how it works
        // for different scenarios
        public TypeSpecification FindTypeSpecificationFromDependencies(DesigntimePort port)
        {
            TypeSpecification foundTypeSpecification = null;

            if (Owner.LoadedJITDependencies == true && 
                NetworkDependencyHandler.Dependencies.NodePortAttributes.ContainsKey(FullyQualifiedName))
            {
                var nodePortAttributes = NetworkDependencyHandler.Dependencies.NodePortAttributes[FullyQualifiedName];
                if (nodePortAttributes.PortTypeSpecs.ContainsKey(port.Name) == true)
                {
                    var portTypeSpecInfo = nodePortAttributes.PortTypeSpecs[port.Name];

                    // Get the type specification off the current network
                    if (portTypeSpecInfo.OwningNetwork == InternalNames.NullNetwork)
                    {
                        // This is the root - search the root for the type spec
                        foundTypeSpecification = Owner.NetworkRoot.RetrieveTypeSpecification(portTypeSpecInfo.TypeSpecFriendlyName, portTypeSpecInfo.DataTypeAliasName);
                    }
                    else
                    {
                        // This is not the root node therefore we need to find the sub-network node that holds the dependecy and search its internal
                        // network for the relevant type specification
                        var subnetworknode = Owner.NetworkRoot.FindByName(portTypeSpecInfo.OwningNetwork, false) as ISubNetworkNode;
                        foundTypeSpecification = subnetworknode.SubNetwork.RetrieveTypeSpecification(portTypeSpecInfo.TypeSpecFriendlyName, portTypeSpecInfo.DataTypeAliasName);
                    }
                }
            }
            return foundTypeSpecification;
        }

        /// <summary>
        /// given a desigialtime port, and a second
        /// designtime port which it is connected to,
        /// return the lowest common denomenator type
        /// specification.
        /// 
        /// This function is provided (rather than using
        /// bs.MakeConcrete() on the thePossibnleTYpes
        /// list), as we need to be able to override this 
        /// within inner class networks.
        /// </summary>
        /// <param name="oneport">one port</param>
        /// <param name="twoport">another port</param>
        /// <returns></returns>
        private TypeSpecification LowestCommonDenomenatorTypeSpecification(DesigntimePort oneport, DesigntimePort twoport)
        {
            TypeSpecification foundTypeSpecification = null;
            PossibleTypesList thePossiblePorts = null;

            // Search dependencies for possibly runtime built types
            foundTypeSpecification = FindTypeSpecificationFromDependencies(oneport);
            
            // JIT Dependency Optomisation - Don't calculate port types if they come from the dependency
            if (foundTypeSpecification == null)
            {
                if (thePossiblePorts == null)
                {
                    thePossiblePorts = IntersectPossibleTypes(oneport, twoport);
                }

                foundTypeSpecification = thePossiblePorts.CalculateLCD(Owner);
                foundTypeSpecification = foundTypeSpecification.MakeConcrete(Owner);
                Logger.Instance.Log(Logger.Level.Debug, "Node: {0} Port: {1} Found Type Specification: {2} Is it Concrete: {3}", Name, oneport.Name, foundTypeSpecification.GetType().Name, foundTypeSpecification.IsConcrete);
            }
            
            return foundTypeSpecification;
        }


        /// <summary>
        /// Runtime helper to run the connectivity algorithm against TWO connected designtime ports and find out
        /// what the result connectivity is, for initialisation into the run-time port...
        /// </summary>
        /// <param name="oneport">port to analyse on this side of the connection</param>
        /// <param name="twoport">port connected to on other side of the connection</param>
        private Connectivity LowestCommonDenomentorConnectivity(DesigntimePort oneport, DesigntimePort twoport, Dictionary<string, Connectivity> connectionsSetByUser)
        {
            // Get "possible connectivities" for both ports involved
            PossibleConnectivityList oneConnectivity = PossibleConnectivityFor(oneport);
            PossibleConnectivityList twoConnectivity = twoport.Owner.PossibleConnectivityFor(twoport);

            // exclude ports that are flagged as connectivity custom value from runtime calculated
            bool oneIsSource = (oneport.InitialDirection == Direction.In);
            
            Connectivity connOut;

            // A connectivity the user chose for this port name overrides the calculated one.
            if (connectionsSetByUser.ContainsKey(oneport.Name))
            {
                connOut = connectionsSetByUser[oneport.Name];
            }
            else
            {
                // ResolveConnectivity is given the source side's list first. An In port is the
                // source here, so its list goes second and the other port's list goes first.
                if (oneIsSource)
                {
                    connOut = DesigntimePort.ResolveConnectivity(true, twoConnectivity, oneConnectivity);
                }
                else
                {
                    connOut = DesigntimePort.ResolveConnectivity(false, oneConnectivity, twoConnectivity);
                }
            }
            return connOut;
        }

        private PossibleTypesList IntersectPossibleTypes(DesigntimePort one, DesigntimePort two)
        {
            PossibleTypesList possl = CachedPossibleTypesFor(one);
            PossibleTypesList rtn = two.Owner.CachedPossibleTypesFor(two);

            return PossibleTypesList.Intersect(possl, rtn);
        }


        /// <summary>
        /// Create the instances of real objects which will handle the core algorithms for IDataValues and VALUE ChANGE HANDLING.
        /// In THIEVETHEVING the old order of execution was DataValue (created here) then ValueChange. (code made relatively difficult to comprehend...)
        /// In MIGRANT I simplified the termniology and just made the connections here, leaving the connect up of VALUE CHANGE and IDATAVALUE to be done transparently within the RuntimePort class.
        /// </summary>
        internal virtual List<KeyValuePair<DesigntimePort, IDataValue>> CreateRuntimePorts(Dictionary<string, Connectivity> connectionsSetByUser)
        {
            var dataValues = new List<KeyValuePair<DesigntimePort, IDataValue>>();

            // loop for each port on this node
            foreach (DesigntimePort port in mPorts)
            {
                DesigntimePort connectedTo = port.IsConnectedTo;
                if (connectedTo != null && !connectedTo.IsDeadEndPort)
                {
                    // JIT Dependency Optimisation
                    IDataValue existingDataValue;
                    // With JIT dependencies loaded, a port that is not a stub and already has a
                    // data value is only marked Running. No type or connectivity is worked out for
                    // it, and CreateRuntimeConnections later skips it because of that Running
                    // state.
                    if (Owner.LoadedJITDependencies == true && !port.IsPortStub(out existingDataValue) && existingDataValue != null)
                    {
                        // Use this as create Runtime is called during the optimisation process to indicate which ports are fully instaitated
                        // and which ports would also need instantiating if the demand exists.  By setting the state we may alter the logic
                        // in the analyse connections. DISC-10942
                        port.PortState = PortState.Running;
                    }
                    else
                    {
                        // Determine the two Type specifications involved in this connection.
                    
                        // Determine the connectivity for this connection.
                        TypeSpecification typeSpecification = LowestCommonDenomenatorTypeSpecification(port, connectedTo);
                        Connectivity connectivity = LowestCommonDenomentorConnectivity(port, connectedTo, connectionsSetByUser);

                        // create the DataValue, so this also configure the whole thing for doing runtime         
                        // Have to do this regardless, as we need the runtimePort[] to exist (for the external GUI to work
                        IDataValue createdDataValue = port.CreateRuntimePort(typeSpecification, connectivity);
                        // The created data values are only returned when JIT dependencies are
                        // loaded. Otherwise the list always comes back empty, even though runtime
                        // ports were created.
                        if (Owner.LoadedJITDependencies == true)
                        {
                            if (createdDataValue != null)
                            {
                                dataValues.Add(new KeyValuePair<DesigntimePort, IDataValue>(port, createdDataValue));
                            }
                        }
                    }
                }
                else if (Owner.LoadedJITDependencies == true && port.InitialDirection == Direction.Out)
                {
                    RuntimePort runtimePort = port.RuntimePort;
                }
            }

            return dataValues;
        }

        /// <summary>
        /// Called during transformation from DESIGNER state to RUNTIME, to setup finalise port "linkages" (simply puts references to the runtime version of the the 
        /// port we are connected to, directly into here).  This saves us doing a search every time we wish to move from one to the other (PERFORMANCE) !
        /// </summary>
        internal virtual void CreateRuntimeConnections()
        {
            // loop for each port on this node
            foreach (DesigntimePort port in mPorts)
            {
                // These ports were marked Running in CreateRuntimePorts from stored dependencies,
                // so their runtime linkage is assumed to exist already and is not rebuilt.
                if (port.PortState == PortState.Running && Owner.LoadedJITDependencies == true)
                {
                    continue;
                }

                DesigntimePort them = port.IsConnectedTo;
                if (them != null && !them.IsDeadEndPort)
                {
                    port.CreateRuntimeConnection();
                }
            }
        }

        /// <summary>
        /// Builds the order in which nodes are started: nodes feeding our input ports come before us.
        /// </summary>
        /// <param name="startOrder">list receiving the nodes in start order</param>
        /// <param name="visited">nodes already placed in the list</param>
        internal void CollectStartOrder(List<Node> startOrder, Dictionary<Node, bool> visited)
        {
            // The node is added to visited before its upstream nodes are collected, so a cycle of
            // input connections stops when it comes back to this node.
            if (!visited.ContainsKey(this))
            {
                visited.Add(this, true);
                foreach (DesigntimePort port in mPorts)
                {
                    if (port.InitialDirection == Direction.In)
                    {
                        DesigntimePort them = port.IsConnectedTo;
                        if (them != null)
                        {
                            // Without JIT dependencies, every upstream node is collected. With
                            // them, an upstream node is skipped only if it is already Running and
                            // all of its ports are running, so stored dependencies can prune work
                            // that is already started.
                            if (!Owner.LoadedJITDependencies || them.Owner.State != NodeState.Running || !them.Owner.AllPortsRunning)
                            {
                                them.Owner.CollectStartOrder(startOrder, visited);
                            }
                        }
                    }
                }
                // Adding this node after recursing into its inputs puts every feeding node earlier
                // in the list. For example, with A -> B -> C, calling this on C gives the order A,
                // B, C.
                startOrder.Add(this);
            }
        }

        /// <summary>
        /// Initialises the node (and its output ports) ready for running.
        /// </summary>
        /// <param name="errors">collection receiving network errors</param>
        internal void Initialise(NetworkErrorCollection errors)
        {
            try
            {
                // With JIT dependencies loaded, a node that is already running or already
                // initialised returns early, so repeated initialisation during a partial start-up
                // is harmless. Without dependencies, any state other than Designing throws.
                if (mState == NodeState.Running && Owner.LoadedJITDependencies)
                {
                    return;
                }

                // This check is skipped when JIT dependencies are loaded, so in that mode a node
                // can get past it in any state; the Running and Initialised cases are then handled
                // by the early returns on either side of it.
                if (mState != NodeState.Designing && !Owner.LoadedJITDependencies)
                {
                    throw new DorsaTro.Exceptions.DSEException("Node cannot be initialised in its current state");
                }

                if (mState == NodeState.Initialised && Owner.LoadedJITDependencies)
                {
                    return;
                }

                if (mOwner == null)
                {
                    throw new DorsaTro.Exceptions.DSEException("Cannot initialise a node which is not on a network");
                }

                InitialiseOutputPorts(errors);
                mState = NodeState.Initialised;
            }
            catch (Exception ex)
            {
                // Every failure, including the state checks above, is rethrown as a DSEException
                // whose message has the node name appended on a new line. The original exception
                // type and stack trace are not kept.
                throw new DorsaTro.Exceptions.DSEException(string.Format("{0}{1}Node: {2}", ex.Message, Environment.NewLine, Name));
            }
        }

        /// <summary>
        /// Checks whether the given node can be reached by following the output ports of this node.
        /// </summary>
        internal bool IsConnectedDownstreamTo(Node node)
        {
            return SearchDownstreamFor(node);
        }

        internal bool SearchDownstreamFor(Node node)
        {
            // Breadth-first search along Out ports only. The visited set makes cycles terminate,
            // and the starting node can count as found if a cycle leads back to it.
            HashSet<Node> visited = new HashSet<Node>();
            Queue<Node> toVisit = new Queue<Node>();
            toVisit.Enqueue(this);
            while (toVisit.Count > 0)
            {
                foreach (DesigntimePort port in toVisit.Dequeue().mPorts)
                {
                    if (port.InitialDirection == Direction.Out)
                    {
                        DesigntimePort them = port.IsConnectedTo;
                        if (them != null)
                        {
                            Node toNode = them.Owner;
                            if (!visited.Contains(toNode))
                            {
                                visited.Add(toNode);
                                if (toNode == node)
                                {
                                    return true;
                                }
                                toVisit.Enqueue(toNode);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// add port - Create port with given names and owned by this node..
        /// </summary>
        /// <param name="port"></param>
        internal void AddPort(DesigntimePort port)
        {
            // Port names are unique within a node, and all lookups here match by name.
            if (PortNameExists(port.Name))
            {
                throw new DorsaTro.Exceptions.DSEException("Cannot add port to node with the same name as an existing port");
            }
            else
            {
                mPorts.Add(port);
            }
        }

        /// <summary>
        /// removes a given port from this node.  You'll get a DorsaTro exception if the port isn't on this node, so check beforehand
        /// (yeah, I know it seems overkill, but makes the graphical part of this project easier.).
        /// </summary>
        /// <param name="port">port to remove</param>
        /// <exception cref="DorsaTro.Exceptions.DSEException">N</exception>
        public void RemovePort(DesigntimePort port)
        {
            // A port must belong to this node and must be disconnected before it can be removed.
            if (!mPorts.Contains(port))
            {
                throw new DorsaTro.Exceptions.DSEException("Cannot remove port, port does not exist");
            }
            else if (port.IsConnected)
            {
                throw new DorsaTro.Exceptions.DSEException("Cannot remove ports with connections");
            }
            else
            {
                mPorts.Remove(port);
            }
        }

        /// <summary>
        /// Saves this node to the given XML element in the given document.
        /// </summary>
        /// <param name="outputElement">element, in which to store this information.</param>
        internal virtual bool SaveConnections(System.Xml.XmlElement outputElement)
        {
            bool savedSomething = false;

            // Now loop for each port on this node
            foreach (DesigntimePort port in mPorts)
            {
                if (port.InitialDirection == Direction.Out)
                {
                    DesigntimePort them = port.IsConnectedTo;
                    // Only the Out side of a connection is saved, so each link is written once.
                    // Links to a port on another network are not written.
                    if (them != null && them.Network == (Owner))
                    {
                        // The value is "NodeName.PortName", which is why node names cannot contain
                        // spaces and why LoadConnections splits on '.'.
                        string connection = string.Format("{0}.{1}", them.Owner.Name, them.Name);
                        outputElement.SetAttribute(port.Name, connection);
                        savedSomething = true;
                    }
                }
            }


            return savedSomething;
        }

		public virtual bool SaveConnections(out XElement outputElement)
		{
            bool savedSomething = false;
            // The element is named after the node, so the node name must be a valid XML name or
            // the XElement constructor throws.
            outputElement = new XElement(Name);
            
            
            // Now loop for each port on this node
			foreach(DesigntimePort port in mPorts)
			{
				if (port.InitialDirection == Direction.Out)
				{
					DesigntimePort them = port.IsConnectedTo;
					if (them != null && them.Network == (Owner))
					{
						string connection = string.Format("{0}.{1}", them.Owner.Name, them.Name);
						outputElement.Add(new XAttribute(port.Name, connection));
                        savedSomething = true;
					}
				}
			}

            return savedSomething;
		}


		[SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Xml.XmlNode")]
        internal bool LoadConnections(XmlNode nodeAndPorts)
        {
            bool succeeded = true;
            
            // Loop for each port on this node... 
            foreach (XmlAttribute xPort in nodeAndPorts.Attributes)
            {
                IDesignTimePortConnector fromPort = Port(xPort.Name);
                // Exactly two parts are required, so a node or port name containing '.' makes the
                // load throw.
                string[] outwardConnection = xPort.Value.Split(new char[] { '.' });
                if (outwardConnection.Length != 2)
                {
                    throw new DorsaTro.Exceptions.DSEException("Attempting to set network connections and not finding a well formed connection in the loaded file");
                }
                else
                {
                    Node toNode = Owner.FindByName(outwardConnection[0]);
                    // A missing node or port does not stop the load. It is reported to the console
                    // and the method returns false.
                    if (toNode == null || fromPort == null)
                    {
                        succeeded = false;
                        if (toNode == null)
                        {
                            Console.WriteLine("ERROR!! Attempting to create a connection to a node which does NOT exist in the loaded file {0}", outwardConnection[0]);
                        }
                        if (fromPort == null)
                        {
                            Console.WriteLine("ERROR!! Attempting to find an exisiting port on node <{0}>, to make a connection from port <{1}>", FullyQualifiedName, xPort.Name);
                        }
                    }
                    else
                    {
                        IDesignTimePortConnector toPort = toNode.Port(outwardConnection[1]);
                        // toPort can be null here when the port name is not found on the target
                        // node. In that case the error message uses the name from the file.
                        if (toPort != null && fromPort.CanConnectTo(toPort) == true)
                        {
                            fromPort.ConnectTo(toPort);
                        }
                        else
                        {
                            succeeded = false;
                            Console.WriteLine("ERROR!! Cannot connect {0}.{1} to {2}.{3}, because one of the ports specified does not exist", FullyQualifiedName, fromPort.Name, toNode.FullyQualifiedName, outwardConnection[1]);
                        }
                    }
                }      
            }
            return succeeded;
        }

        /// <summary>
        /// Connect one port (in this node), to a port on hte specified node
        /// </summary>
        /// <param name="fromNodeName">name of node to find the output port on</param>
        /// <param name="fromPortName">name of output port on remote node</param>
        /// <param name="outputPortName">name of node port to connect to remote port</param>
        internal void ConnectPort(string fromNodeName, string fromPortName, string outputPortName)
        {
            // No null checks here: an unknown node name or a missing port throws.
            IDesignTimePortConnector fromPort = Owner.FindByName(fromNodeName).Port(fromPortName);
            IDesignTimePortConnector outputPort = this.Port(outputPortName);
            if (outputPort.CanConnectTo(fromPort))
            {
                outputPort.ConnectTo(fromPort);
            }
        }

        /// <summary>
        /// Saves this node's attributes into the given XML element.
        /// </summary>
		internal void SaveAttributes(System.Xml.XmlElement result)
		{
            AttributeList attributes = FetchAllAttributes();

			{
				if (attributes != null)
				{
					attributes.Save(result);
				}
			}
		}

        /// <summary>
        /// saves the node connectivity information as an ASCII file.
        /// </summary>
        /// <param name="output">stream to write file contents</param>
        internal void SaveConnectivity(System.IO.TextWriter output)
        {
            // loop for each port on this node
            foreach (DesigntimePort port in mPorts)
            {
                DesigntimePort them = port.IsConnectedTo;
                if (them == null)
                {
                    // The hash code is used to make a distinct placeholder identifier in the text
                    // output. It is not stable between runs.
                    int hash = port.GetHashCode();
                    output.WriteLine("   Node k_1{0}__{1}__0 = null; // No Connection");
                    if (port.InitialDirection == Direction.In)
                    {
                        output.WriteLine("   k_1{0}.{2} = {1};  //  No connection", Name, hash, port.Name);
                    }
                    else
                    {
                        output.WriteLine("   k_1{0}.{2} = {1};  //  No connection", Name, hash, port.Name);
                    }
                }
                else
                {
                    // Only need to save once, otherwise we'll get duplicate connections
                    if (port.InitialDirection == Direction.Out)
                    {
                        output.WriteLine("   {0}.{2} = {1}.{3};", Name, them.Owner.Name, port.Name, them.Name);
                    }
                }
            }
        }


        /// <summary>
        /// put all ports into running state
        /// </summary>
        internal void Start()
        {
            // Under loaded JIT dependencies a node already running is left alone, so a partial
            // start-up can call Start again on the whole start order without the initialised-state
            // check below throwing.
            if (State == NodeState.Running && Owner.LoadedJITDependencies == true)
            {
                return;
            }

            if (mState != NodeState.Initialised)
            {
                throw new DorsaTro.Exceptions.DSEException("cannot start a node which has not been successfully initialised");
            }

            mState = NodeState.Running;            
            NodeStarted();
        }

        /// <summary>
        /// put all ports into stopped state
        /// </summary>
        internal void Stop()
        {
            // The node returns to Designing before NodeStopped runs and before its ports are
            // stopped.
            mState = NodeState.Designing;
            NodeStopped();

            // That got the children, now stop us
            foreach (DesigntimePort port in mPorts)
            {
                port.Stop();
            }
        }

        /// <summary>
        /// seek support
        /// </summary>
        protected internal virtual void Suspend()
        {
        }

        /// <summary>
        /// seek support - resume etc.
        /// </summary>
        protected internal virtual void Resume()
        {
        }

        /// <summary>
        /// Allows a node to request a pass down through the connected network.
        /// </summary>
        /// <param name="port">port which wants to recursively update</param>
        /// <returns>true if recursion is required</returns>
        protected internal virtual bool AllowRecursivePortChange(RuntimePort port)
        {
            return false;
            }
		#endregion

        #region describeable

        [Category("Type")]
        public virtual string Description
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// "ports right on" - convey messages for port values to all connected ports (for those ports which are outputs only)
        /// </summary>
        private bool HasLeadTo(Node us, List<Node> checked_nodes)
        {
            // Depth-first search along Out ports. checked_nodes stops revisits and keeps growing
            // across branches.
            bool hasLeadToUs = (this == us);
            if (!hasLeadToUs)
            {
                // loop for each port on this node
                foreach (DesigntimePort port in mPorts)
                {
                    if (port.InitialDirection == Direction.Out)
                    {
                        DesigntimePort them = port.IsConnectedTo;
                        if (them != null)
                        {
                            Node to_node = them.Owner;
                            if (!checked_nodes.Contains(to_node))
                            {
                                checked_nodes.Add(to_node);
                                if (to_node.HasLeadTo(us, checked_nodes))
                                {
                                    hasLeadToUs = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return hasLeadToUs;
        }

        protected void ClearPossibleTypesCache()
        {
            // Setting the stored count to one below the owner's forces a mismatch, so the next
            // CachedPossibleTypesFor call clears the cache. This only has an effect when JIT
            // dependencies are not loaded.
            mConnectionChangeCount = Owner.ConnectionChangeCount - 1;
        }

        private int mConnectionChangeCount = 0;
        private Dictionary<DesigntimePort, PossibleTypesList> mPossibleTypesCache = new Dictionary<DesigntimePort, PossibleTypesList>();
        /// <summary>
        /// returns the possible types for a given port
        /// </summary>
        /// <param name="port">port to check</param>
        /// <returns>list of possible type specs for</returns>
        internal PossibleTypesList CachedPossibleTypesFor(DesigntimePort port)
        {
            // With JIT dependencies loaded, the cache is never invalidated, so entries survive any
            // later change to the network's connections. Without them, the cache is cleared
            // whenever the owner's ConnectionChangeCount differs from the count last seen.
            if (!Owner.LoadedJITDependencies && mConnectionChangeCount != Owner.ConnectionChangeCount)
            {
                mPossibleTypesCache.Clear();
                mConnectionChangeCount = Owner.ConnectionChangeCount;
            }

            PossibleTypesList types;
            if (!mPossibleTypesCache.TryGetValue(port, out types))
            {
                types = PossibleTypesFor(port);
                mPossibleTypesCache[port] = types;
            }
            return types;
        }

        // Abstract and virtue function declaration.

        /// <summary>
        /// Returns the type specifications which can be connected through this node.
        /// </summary>
        /// <param name="p">port to check</param>
        /// <returns>list of valid typespecs for that port</returns>
		protected internal abstract PossibleTypesList PossibleTypesFor(DesigntimePort p);

        /// <summary>
        /// Determines the connectivity available for a given port on this node
        /// Connectivity is used once all Port links have been created within the network, in order to determine whether this can be AA, AB, BA, or BB - as seen client side on the port!  AA is A to A, which is effectively UNCONNECTED.
        /// connectivities are calculated according to Type Specification and Data Type negotiation rules (See PortOutputSemantics)
        ///
        /// Note : The reality is that the majority of nodes will simply be BA by default since they are stock architecture!  Other nodes in the future may permit on-the-fly reconfiguration of ports as inputs and outputs, which must be determined via attribute settings within that node...
        /// </summary>
        /// <param name="p">port to check</param>
        /// <returns>existing logic to determine connectivities, according to the port's name</returns>
        protected internal abstract PossibleConnectivityList PossibleConnectivityFor(DesigntimePort p);

        /// <summary>
        /// Initialises the output ports of this node, reporting problems into the given collection.
        /// </summary>
        /// <param name="errors">collection receiving network errors</param>
        protected abstract void InitialiseOutputPorts(NetworkErrorCollection errors);

        /// <summary>
        /// Called when the value of a runtime port on this node has changed.
        /// </summary>
        /// <param name="port">port whose value changed</param>
        protected internal abstract bool PortValueHasChanged(RuntimePort port);

        /// <summary>
        /// edit attributes on each node...
        /// </summary>
        public void EditAttributes()
        {
            EditNodeAttributes();
        }

        protected abstract IList<AttributeBase> FetchEditableAttributes();

        /// <summary>
        /// set attributes from a given attribute list.  Note that this virtual function MUST be over-ridden
        /// </summary>        
        /// <param name="attributes"></param>
        protected virtual void SetAttributes(AttributeList attributes)
        {
            if (attributes != null)
            {
                // When the list has no "DesignPageName" entry, the current value is kept as the
                // default.
                mDesignPageName = attributes.GetAttributeValueDefault("DesignPageName", mDesignPageName);

                // Do the generic exported attribute Assignement
                mExportedAttributeHelper.SetAttributes(attributes);
            }
        }

        /// <summary>
        /// Public interface method for setting attributes on a network
        /// </summary>
        /// <param name="attributeValue">Value to set attribute to</param>
        /// <param name="attributes">Attributes to be set</param>
        public void SetMultipleAttributes(AttributeList attributeValue)
        {
            SetAttributes(attributeValue);
        }

        public void SetSingleAttribute(string attributeName, string attributeValue)
        {
            // Update the attribute
            IList<AttributeBase> attributes = FetchEditableAttributes();
            AttributeList attributeSet = SingleAttributeHelper.Prepare(attributes, attributeName, attributeValue);
            SetAttributes(attributeSet);
        }


        /// <summary>
        /// FOr generic network support - decides which attributes the user can "export" to the top of the network description..
        /// </summary>
        /// <returns>Editable attribute list, with exported attributes identified (so the user can edit them and select them for export)</returns>
        internal IList<AttributeBase> FetchExportableAttributes()
        {
            // child classes do the main work of defining attributes...
            IList<AttributeBase> attributes = FetchEditableAttributes();

            // We decide which are exporteable...
            return mExportedAttributeHelper.FetchExportedAttributes(attributes);
        }


        /// <summary>
        /// edit node attributes
        /// </summary>
        /// <returns>True if the edit was cancelled</returns>
		private bool EditNodeAttributes()
		{
			bool cancelled = true;
			IList<AttributeBase> attributes = FetchEditableAttributes();

            // With no editable attributes, the editor is not shown and the result counts as not
            // cancelled.
            if ((attributes == null) || (attributes.Count == 0))
            {
                cancelled = false;
            }
            else
            {
                GenericAttributeEditor editor = new GenericAttributeEditor(string.Format("Edit {0} Attributes", Name), true);

                // Tag network exported attributes
                mExportedAttributeHelper.SortOutAtributeFlags(attributes);

                attributes = editor.Edit(attributes);
                if (attributes != null)
                {
                    AttributeList dialogAttributes = new AttributeList();
                    // Export flags are taken from the edited list before it is converted into the
                    // AttributeList that is applied.
                    mExportedAttributeHelper.ExtractExportedAttributes(attributes);
                    foreach (AttributeBase attribute in attributes)
                    {
                        dialogAttributes.Add(attribute.AttributeName, attribute.AttributeValue, attribute.PersistToXML);
                    }

                    SetAttributes(dialogAttributes);

                    cancelled = false;
                }
                editor.Dispose();
            }
			return cancelled;
		}

        /// <summary>
        /// edit user visible node parameters, returns null if the user pressed cancel!
        /// </summary>
        /// <param name="node">node to editr</param>
        /// <param name="parameters">node's existing parameters</param>
        /// <returns>edited node's parameters, or null if cancelled</returns>
		internal static Node EditOrSetAttributes(Node node, AttributeList parameters)
        {
            if (parameters == null)
            {
                // A cancelled edit removes the node from the network and returns null to the
                // caller. This is only allowed in Designing state, because RemoveFromNetwork
                // throws otherwise.
                if (node.EditNodeAttributes())
                {
                    node.RemoveFromNetwork();
                    node = null;
                }
            }
            else
            {
                node.SetAttributes(parameters);
            }
            return node;
        }

        internal AttributeList FetchAllAttributes()
        {
            AttributeList cached = new AttributeList();

            // General extra attributes
            cached.Add("DesignPageName", mDesignPageName);

            // Exported attributes
            mExportedAttributeHelper.FetchEditableAttributes(cached);

            IList<AttributeBase> attributes = FetchEditableAttributes();
            if (attributes != null)
            {
                foreach (AttributeBase a in attributes)
                {
                    cached.Add(a.AttributeName, a.AttributeValue, a.PersistToXML);
                }
            }

            return cached;
        }

        /// <summary>
        /// Called whenever a node is renamed.  Virtual for over riding.
        /// </summary>
        /// <param name="oldName">old node name</param>
        /// <param name="newName">new node name</param>
        protected virtual void Renamed(string oldName, string newName)
        {
        }

        /// <summary>
        /// called when the node is started.... Virtual for developers to over ride, of course!
        /// </summary>
        protected virtual void NodeStarted()
        {
        }

        /// <summary>
        /// called when the node is stopped.... Virtual for developers to over ride, of course!
        /// </summary>
        protected virtual void NodeStopped()
        {
        }

        protected void CheckDesignTime()
        {
            if (State != NodeState.Designing)
            {
                throw new DorsaTro.Exceptions.DSEException("Port connections can only be changed in drawing mode");
            }
        }

        /// <summary>
        /// Provides accessor to query the start up priority of the running node - used if there are any special initialisation requirements on a per node basis.
        /// </summary>
        public virtual StartupPriority StartupPriotity
        {
            get { return StartupPriority.Standard; }
        }

        public bool AllPortsRunning
        {
            get
            {
                foreach (DesigntimePort port in mPorts)
                {
                    if (port.PortState != PortState.Running)
                    {
                        // A port that is listed in UnconnectedPorts counts as running even if its
                        // state says otherwise.
                        if (!UnconnectedPorts.UnconnectedPorts.Contains(port.Name))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        #region NetworkSerialization Implementatioin

        public XElement Xml
        {
            get 
            {
                XElement nodeElement = new XElement(mName);
                // The first child records the factory's friendly type name, so the node's type can
                // be recognised when the element is read back.
                nodeElement.Add(new XElement(mOwner.NodeTypeElementName));
                nodeElement.Element(mOwner.NodeTypeElementName).Value = mOwner.NodeFactory.FriendlyNameFor(this);

                // Generic/persistable attributes
                foreach (Attr attribute in FetchAllAttributes().Where(m => m.Persist).ToList())
                {
                    nodeElement.Add(new XAttribute(attribute.Name, attribute.Value));
                }

                return nodeElement;
            }
        }

        #endregion
    }
}
