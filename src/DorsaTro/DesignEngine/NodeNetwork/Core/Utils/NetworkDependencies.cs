/*
 * Defines the protobuf-serialised model of a network's node dependencies: forward and reverse port
 * connections, per-port type and connectivity data, XML positions and binary lengths of settings,
 * default config values, preloaded and tagged nodes, and a checksum of the related assembly.
 * NetworkDependencies holds these collections and is the root type read back as one message; the
 * smaller classes are its entries. NodePortConnections keeps a node's outgoing links as
 * port/Connection pairs, and PopulateReverseConnections inverts a forward map into per-target
 * maps. XMLPath turns a live XML node into an absolute path plus a child index.
 */
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
    [ProtoContract]
    public class NetworkDependencies
    {
        /// <summary>
        /// The ProtoMember numbers are the field tags stored in dependency files; changing or
        /// reusing one stops existing files from reading back correctly.
        /// </summary>
        [ProtoMember(1)]
        private Dictionary<string, NodePortConnections> _connections;
        [ProtoMember(2)]
        private List<KeyValuePair<string, bool>> _preLoadedUnits;
        [ProtoMember(3)]
        private Dictionary<string, NodePortAttributes> _nodePortAttributes;
        [ProtoMember(4)]
        private Dictionary<int, List<BinaryLength>> _binaryLengths;
        [ProtoMember(5)]
        private Dictionary<string, XMLPath> _xmlPaths;
        [ProtoMember(6)]
        private Dictionary<int, byte[]> _defaultConfigValues;
        [ProtoMember(7)]
        private Dictionary<string, NodePortConnections> _reverseConnections;
        [ProtoMember(8)]
        private Dictionary<string, NodeUnconnectedPorts> _unconnectedPorts;
        [ProtoMember(9)]
        private List<string> _requiredAncillaryNodes;
        [ProtoMember(10)]
        private List<UnitTaggedNodeAttributes> _unitTaggedNodes;
        /// <summary>
        /// Set by neither constructor; it is assigned through RelatedAssemblyCRC and compared by
        /// NetworkDependencyHandler against the checksum of the assembly beside the dependency
        /// file.
        /// </summary>
        [ProtoMember(11)]
        private string relatedAssemblyCRC;

        /// <summary>
        /// Creates every collection empty except the default config values, which stay null;
        /// protobuf-net omits empty collections when writing, so after reading data with none,
        /// DefaultConfigValues is still null.
        /// </summary>
        public NetworkDependencies()
        {
            _connections = new Dictionary<string, NodePortConnections>();
            _reverseConnections = new Dictionary<string, NodePortConnections>();
            _preLoadedUnits = new List<KeyValuePair<string, bool>>();
            _nodePortAttributes = new Dictionary<string, NodePortAttributes>();
            _binaryLengths = new Dictionary<int, List<BinaryLength>>();
            _xmlPaths = new Dictionary<string, XMLPath>();
            _unconnectedPorts = new Dictionary<string, NodeUnconnectedPorts>();
            _requiredAncillaryNodes = new List<string>();
            _unitTaggedNodes = new List<UnitTaggedNodeAttributes>();
        }

        /// <summary>
        /// Stores the given collections by reference, so later changes made through the caller's
        /// references show through the properties, and null arguments stay null.
        /// </summary>
        public NetworkDependencies(
          Dictionary<string, NodePortConnections> connections,
          Dictionary<string, NodePortConnections> reverseConnections,
          List<KeyValuePair<string, bool>> preLoadedUnits,
          Dictionary<string, NodePortAttributes> nodePortAttributes,
          Dictionary<string, XMLPath> xmlPaths,
          Dictionary<int, List<BinaryLength>> binaryLengths,
          Dictionary<int, byte[]> defaultConfigValues,
          Dictionary<string, NodeUnconnectedPorts> unconnectedPorts,
          List<string> requiredAncilaryNodes,
          List<UnitTaggedNodeAttributes> nodeTagData)
        {
            _connections = connections;
            _reverseConnections = reverseConnections;
            _preLoadedUnits = preLoadedUnits;
            _nodePortAttributes = nodePortAttributes;
            _binaryLengths = binaryLengths;
            _xmlPaths = xmlPaths;
            _defaultConfigValues = defaultConfigValues;
            _unconnectedPorts = unconnectedPorts;
            _requiredAncillaryNodes = requiredAncilaryNodes;
            _unitTaggedNodes = nodeTagData;
        }

        public List<string> RequiredDownloadAncillaryNodeFQNames
        {
            get { return _requiredAncillaryNodes; }
        }

        public List<UnitTaggedNodeAttributes> UnitTaggedNodes
        {
            get { return _unitTaggedNodes; }
        }

        public Dictionary<string, NodePortAttributes> NodePortAttributes
        {
            get { return _nodePortAttributes; }
        }

        public Dictionary<string, XMLPath> XmlPaths
        {
            get { return _xmlPaths; }
        }

        public Dictionary<int, List<BinaryLength>> BinaryLengths
        {
            get { return _binaryLengths; }
        }

        public Dictionary<int, byte[]> DefaultConfigValues
        {
            get { return _defaultConfigValues; }
        }

        public Dictionary<string, NodePortConnections> Connections
        {
            get { return _connections; }
        }

        public List<KeyValuePair<string, bool>> PreLoadedNodes
        {
            get { return _preLoadedUnits; }
        }

        public Dictionary<string, NodePortConnections> ReverseConnections
        {
            get { return _reverseConnections; }
        }

        public Dictionary<string, NodeUnconnectedPorts> UnconnectedPorts
        {
            get { return _unconnectedPorts; }
        }

        public string RelatedAssemblyCRC
        {
            get
            {
                return relatedAssemblyCRC;
            }
            set
            {
                relatedAssemblyCRC = value;
            }
        }

        /// <summary>
        /// Builds a map from each target node to its incoming connections out of a map from each
        /// source node to its outgoing ones. For each source and each node it links to, every
        /// matching port pair is added to the target's entry under the source's port name, with a
        /// Connection naming the source node and the target's port. Example: forward A = [("out",
        /// B."in")] gives reverse B = [("out", A."in")].
        /// </summary>
        public static Dictionary<string, NodePortConnections> PopulateReverseConnections(
            Dictionary<string, NodePortConnections> connectionsForwads)
        {
            Dictionary<string, NodePortConnections> reverseConnections =
                new Dictionary<string, NodePortConnections>();

            foreach (KeyValuePair<string, NodePortConnections> kvp in connectionsForwads)
            {
                foreach (string connectedNode in kvp.Value.ConnectedNodes)
                {
                    // The target's entry is created the first time it is seen, so AddConnection
                    // below always has an entry to add to.
                    if (!reverseConnections.ContainsKey(connectedNode))
                    {
                        lock (reverseConnections)
                        {
                            reverseConnections[connectedNode] = new NodePortConnections();
                        }
                    }

                    // ConnectedPorts throws when no pair targets the node, but this name came from
                    // the same source's ConnectedNodes, so at least one pair always matches.
                    foreach (ConnectionDetails connectionDetails in kvp.Value.ConnectedPorts(connectedNode))
                    {
                        lock (reverseConnections)
                        {
                            // Passing true skips the one-connection-per-port check, so several
                            // incoming links can share a port key.
                            reverseConnections[connectedNode].AddConnection
                                (connectionDetails.From, kvp.Key, connectionDetails.To, true);
                        }
                    }
                }
            }
            return reverseConnections;
        }
    }

    /// <summary>
    /// Holds a tag, fully qualified node name and module id for a node; the parameterless
    /// constructor is the one protobuf-net uses, leaving fields null or zero until data is read.
    /// </summary>
    [ProtoContract]
    public class UnitTaggedNodeAttributes
    {
        [ProtoMember(1)]
        private string _unitTag;

        [ProtoMember(2)]
        private string _nodeFullyQualifiedName;

        [ProtoMember(3)]
        private int _moduleId;

        public UnitTaggedNodeAttributes()
        { }

        public UnitTaggedNodeAttributes(string unitTag, string nodeFullyQualifiedName, int moduleId)
        {
            _unitTag = unitTag;
            _nodeFullyQualifiedName = nodeFullyQualifiedName;
            _moduleId = moduleId;
        }

        public string Tag
        {
            get { return _unitTag; }
        }

        public string FullyQualifiedNodeName
        {
            get { return _nodeFullyQualifiedName; }
        }

        public int ModuleSpecificId
        {
            get { return _moduleId; }
        }
    }

    [ProtoContract]
    public class NodeUnconnectedPorts
    {
        [ProtoMember(1)]
        private List<string> _unconnectedPorts;

        public NodeUnconnectedPorts()
        {
            _unconnectedPorts = new List<string>();
        }

        /// <summary>
        /// Appends without checking, so the same port name can appear more than once.
        /// </summary>
        public void AddUnconnectedPort(string port)
        {
            _unconnectedPorts.Add(port);
        }

        public List<string> UnconnectedPorts
        {
            get { return _unconnectedPorts; }
        }
    }

    [ProtoContract]
    public class NodePortAttributes
    {
        [ProtoMember(1)]
        /// <summary>
        /// Cheaty.. maps port name to typespec alias
        /// </summary>
        private Dictionary<string, TypeSpecInfo> _typeSpecPorts;
        [ProtoMember(2)]
        /// <summary>
        /// Telling us if these ports are connectable
        /// </summary>
        private Dictionary<string, Connectivity> _portDir;

        public NodePortAttributes()
        {
            _typeSpecPorts = new Dictionary<string, TypeSpecInfo>();
            _portDir = new Dictionary<string, Connectivity>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the port already has a type spec, so each
        /// port can be registered only once.
        /// </summary>
        public void AddPortTypeSpec(string port, TypeSpecInfo typeSpec)
        {
            _typeSpecPorts.Add(port, typeSpec);
        }

        /// <summary>
        /// Likewise throws on a second connectivity entry for the same port.
        /// </summary>
        public void AddPortConnectivity(string port, Connectivity con)
        {
            _portDir.Add(port, con);
        }

        public Dictionary<string, Connectivity> PortConnectivities
        {
            get { return _portDir; }
        }

        public Dictionary<string, TypeSpecInfo> PortTypeSpecs
        {
            get { return _typeSpecPorts; }
        }
    }

    [ProtoContract]
    public class TypeSpecInfo
    {
        [ProtoMember(1)]
        private string _typeSpecFriendlyName;
        [ProtoMember(2)]
        private string _dataTypeAlias;
        [ProtoMember(3)]
        private string _networkAssemblyName;

        public TypeSpecInfo()
        {
        }

        /// <summary>
        /// The third argument is exposed as OwningNetwork.
        /// </summary>
        public TypeSpecInfo(string typeSpec, string dataType, string resolvedFilename)
        {
            _typeSpecFriendlyName = typeSpec;
            _dataTypeAlias = dataType;
            _networkAssemblyName = resolvedFilename;
        }

        public string TypeSpecFriendlyName
        {
            get { return _typeSpecFriendlyName; }
        }

        public string DataTypeAliasName
        {
            get { return _dataTypeAlias; }
        }

        public string OwningNetwork
        {
            get { return _networkAssemblyName; }
        }
    }

    /// <summary>
    /// Instructions to find the position in an xml file of prop we are looking for 
    /// </summary>
    [ProtoContract]
    public class XMLPath
    {
        [ProtoMember(1)]
        private string _path;
        [ProtoMember(2)]
        private int _position;
        [ProtoMember(3)]
        private NetworkValuePreProcessFactory.PreProcessMethod _precessor;

        public XMLPath()
        {
        }

        public XMLPath(string path, int position, NetworkValuePreProcessFactory.PreProcessMethod precessor)
        {
            _path = path;
            _position = position;
            _precessor = precessor;
        }

        public NetworkValuePreProcessFactory.PreProcessMethod PreProcessMethod
        {
            get { return _precessor; }
        }

        public string Path
        {
            get { return _path; }
        }

        public int Position
        {
            get { return _position; }
        }

        /// <summary>
        /// Records the absolute element path of node and the index, among all its child nodes, of
        /// the first child named subElementName. Text, comment and other child nodes count toward
        /// the index, and position stays 0 when subElementName is empty or no child matches, which
        /// cannot be told apart from a match at index 0.
        /// </summary>
        public static XMLPath FindXMLPath(XmlNode node, string subElementName,
            NetworkValuePreProcessFactory.PreProcessMethod prec)
        {
            string path = string.Empty;

            path = getNodePath(node);
            int position = 0;

            //cheat currently (as xml shows historically this is in the right order..)
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (subElementName != string.Empty)
                {
                    if (node.ChildNodes[i].Name == subElementName)
                    {
                        position = i;
                        break;
                    }
                }
            }

            return new XMLPath(path, position, prec);
        }

        private static string getNodePath(XmlNode xmlNode)
        {
            StringBuilder path = new StringBuilder();

            while (xmlNode != null)
            {
                switch (xmlNode.NodeType)
                {
                    case XmlNodeType.Attribute:
                        path.Insert(0, "/@" + xmlNode.Name);
                        xmlNode = ((XmlAttribute)xmlNode).OwnerElement;
                        break;
                    case XmlNodeType.Element:
                        path.Insert(0, "/" + xmlNode.Name);
                        xmlNode = xmlNode.ParentNode;
                        break;
                    case XmlNodeType.Document:
                        return path.ToString();
                    // Any other node type met on the way up, such as text or a document fragment,
                    // throws.
                    default:
                        throw new ArgumentException("Nodes can only be elements and attributes");
                }
            }
            // Reached only when the chain ends at null before a document node, as for a node not
            // attached to a document.
            return string.Empty;
        }
    }

    [ProtoContract]
    public class BinaryLength
    {
        [ProtoMember(1)]
        private string _fullyQualifiedSettingName;
        [ProtoMember(2)]
        private int _length;
        /// <summary>
        /// Starts at 0 from the two-argument constructor and changes only through the RollbackBytes
        /// setter.
        /// </summary>
        [ProtoMember(3)]
        private int _rollbackBytes;

        public BinaryLength()
        {
        }

        public BinaryLength(string fullyQualifiedName, int length)
        {
            _fullyQualifiedSettingName = fullyQualifiedName;
            _length = length;
            _rollbackBytes = 0;
        }

        public int Length
        {
            get { return _length; }
        }

        public string FullyQualfiedName
        {
            get { return _fullyQualifiedSettingName; }
        }

        public int RollbackBytes
        {
            get { return _rollbackBytes; }
            set { _rollbackBytes = value; }
        }
    }

    [ProtoContract]
    public class Connection
    {
        /// <summary>
        /// The fields are readonly, so values come only from the two-argument constructor or from
        /// protobuf-net when reading.
        /// </summary>
        [ProtoMember(1)]
        private readonly string nodeName;
        [ProtoMember(2)]
        private readonly string nodePort;

        public Connection()
        {
        }

        public Connection(string nodeName, string nodePort)
        {
            this.nodeName = nodeName;
            this.nodePort = nodePort;
        }

        public string NodeName
        {
            get { return nodeName; }
        }

        public string NodePort
        {
            get { return nodePort; }
        }
    }

    /// <summary>
    /// Not a protobuf contract; instances are built on demand by
    /// NodePortConnections.ConnectedPorts, with From as the local port and To as the port on the
    /// other node.
    /// </summary>
    public class ConnectionDetails
    {
        private string to;
        private string from;

        public ConnectionDetails(string from, string to)
        {
            this.from = from;
            this.to = to;
        }

        public string From
        {
            get { return from; }
        }

        public string To
        {
            get { return to; }
        }
    }

    [ProtoContract]
    public class NodePortConnections
    {
        /// <summary>
        /// Each pair maps a local port name to the node and port it links to; a port may appear in
        /// several pairs.
        /// </summary>
        [ProtoMember(1)]
        private readonly List<KeyValuePair<string, Connection>> _connectedPorts;

        public NodePortConnections()
        {
            _connectedPorts = new List<KeyValuePair<string, Connection>>();
        }

        /// <summary>
        /// Matching pairs are gathered first and removed afterwards, because removing from the list
        /// while enumerating it would throw; every pair on that port is removed, and an unknown
        /// port changes nothing.
        /// </summary>
        public void RemoveConnection(string port)
        {
            List<KeyValuePair<string, Connection>> delPairs = new List<KeyValuePair<string, Connection>>();

            foreach (KeyValuePair<string, Connection> pair in _connectedPorts)
            {
                if (pair.Key == port)
                {
                    delPairs.Add(pair);
                }
            }

            foreach (KeyValuePair<string, Connection> pair in delPairs)
            {
                _connectedPorts.Remove(pair);
            }
        }

        /// <summary>
        /// With allowNNConnection false, a port that already has any connection is left unchanged
        /// and the new link is dropped without notice; with true, pairs are appended without any
        /// duplicate check.
        /// </summary>
        public void AddConnection(string portName, string cNodeName, string cPortName, bool allowNNConnection)
        {
            if (!allowNNConnection)
            {
                foreach (KeyValuePair<string, Connection> pair in _connectedPorts)
                {
                    if (pair.Key == portName)
                    {
                        return;
                    }
                }
            }

            Connection cd = new Connection(cNodeName, cPortName);
            _connectedPorts.Add(new KeyValuePair<string, Connection>(portName, cd));
        }

        /// <summary>
        /// Returns one entry per pair whose target is nodeName, in list order, and throws
        /// DSEException when there is none, so callers should ask only about nodes this node links
        /// to.
        /// </summary>
        public List<ConnectionDetails> ConnectedPorts(string nodeName)
        {
            List<ConnectionDetails> connectedPorts = new List<ConnectionDetails>();

            foreach (KeyValuePair<string, Connection> d in _connectedPorts)
            {
                string fromport = d.Key;
                if (d.Value.NodeName == nodeName)
                {
                    connectedPorts.Add(new ConnectionDetails(fromport, d.Value.NodePort));
                }
            }

            if (connectedPorts.Count != 0) return connectedPorts;
            throw new DSEException(string.Format(Network_CoreNetwork_Resources.NoPortForNodeFoundConnectedIsThisRight , nodeName));
        }

        /// <summary>
        /// Builds a new list on every read with one name per pair, so a node linked through several
        /// ports appears several times.
        /// </summary>
        public List<string> ConnectedNodes
        {
            get
            {
                List<string> nodeNames = new List<string>();

                foreach(KeyValuePair<string, Connection> d in _connectedPorts)
                {
                    nodeNames.Add(d.Value.NodeName);
                }
                return nodeNames;
            }
        }
    }
}
