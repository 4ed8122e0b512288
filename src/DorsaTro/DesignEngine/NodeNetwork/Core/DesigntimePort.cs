/*
 * Models a node's design-time port: its single connection, its lifecycle state and the runtime
 * port built from a concrete type spec. ConnectTo validates a connector with CanConnectTo and then
 * builds a DesignTimeConnection, which registers itself on both ports. At build time,
 * SetDataTypeAndConnectivity creates each runtime port (state CreatedPorts), then
 * CreateConnectionsAndValidate links output runtime ports to their peers (state ConnectedPorts).
 * When the network has LoadedJITDependencies, the state checks are relaxed and RuntimePortStub
 * objects stand in for runtime ports. DesignTimePortConnectorForNormalPort exposes a port as an
 * IDesignTimePortConnector and forwards calls to it.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics;

using System.Diagnostics.CodeAnalysis;

using DorsaTro.Exceptions;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.DataValues;
using System.IO;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.TypeSpecs;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public class DesigntimePort : Port
	{
		/// <summary>
		/// The connection this port belongs to, or null; it changes only through SetConnection,
		/// which DesignTimeConnection calls on both ends.
		/// </summary>
		private DesignTimeConnection _isConnectedTo;
		private PortState _state;
		private RuntimePort _runtimePort;		

		private readonly string _name;
		private readonly IDesignTimePortConnector _connector;

		/// <summary>
		/// Re-entrancy guard for the two ForOtherEnd queries: while the peer's node is being asked,
		/// a call that comes back into this port returns the unconstrained answer instead of
		/// recursing.
		/// </summary>
		private bool _checkingConnectivity;

		private readonly bool _optional;

		public event EventHandler<EventArgs> ConnectionChanged;

        /// <summary>
        /// Returns an empty string when the port is optional or connected through. Otherwise it
        /// formats the port name, the node's full name and the design page file name without
        /// extension. For an unconnected port it does this only when includeUnconnectedFailures is
        /// true. A required port linked to a dead-end port produces a message whatever the flag.
        /// </summary>
        public virtual string Validate(bool includeUnconnectedFailures)
        {
            string message = string.Empty;
            if (!this.Optional && !this.IsConnectedThrough)
            {
                if (this.IsConnected || includeUnconnectedFailures)
                {
					message = string.Format(StringDecoder.Decode("ᒹᓘᓛᓝᒉᒐᓤᒙᓦᒐᒉᓘᓏᒉᓗᓘᓍᓎᒉᒐᓤᒚᓦᒐᒉᓘᓗᒉᓍᓒᓊᓐᓛᓊᓖᒉᒐᓤᒛᓦᒐᒉᓒᓜᒉᓗᓘᓝᒉᓌᓘᓗᓗᓎᓌᓝᓎᓍ"),
						Name,
						Owner.FullyQualifiedName,
						Path.GetFileNameWithoutExtension(Owner.DesignPageName));
                }
            }
            return message;
        }

        [SuppressMessage("Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods")]
        public DesigntimePort
            (Node node, Direction initialDirection, string name, bool optional) : base(node, initialDirection)
        {
            // Spaces become underscores, so "in value" is stored as "in_value".
            _name = name.Replace(' ', '_');
            _optional = optional;
            node.AddPort(this);
            _connector = new DesignTimePortConnectorForNormalPort(this);
        }

		public DesigntimePort(Node node, Direction initialDirection, string name)
			: this(node, initialDirection, name, false)
		{
		}

		/// <summary>
		/// Static and only ever set to true here; once set, CanConnectTo accepts every connector
		/// for all ports in the process.
		/// </summary>
		private static bool _ignoreConnectionChecks;

		public static void IgnoreConnectionChecks()
		{
			_ignoreConnectionChecks = true;
		}

		public IDesignTimePortConnector Connector
		{
			[DebuggerStepThrough]
			get { return _connector; }
		}

		public string Name
		{
			[DebuggerStepThrough]
			get { return _name; }
		}

		public Network Network
		{
			[DebuggerStepThrough]
			get { return Owner.Owner; }
		}

		public bool IsConnected
		{
			[DebuggerStepThrough]
			get { return IsConnectedTo != null; }
		}


		/// <summary>
		/// Latched the first time IsConnectedThrough finds this port in the dependency data's
		/// unconnected list; after that, with JIT dependencies loaded, the property answers false
		/// without looking again.
		/// </summary>
		private bool haveChecked;

		/// <summary>
		/// With JIT dependencies loaded, a port listed as unconnected gives false and a stub
		/// runtime port gives true. In all other cases the result is true only if the peer exists
		/// and is not a dead end.
		/// </summary>
		public bool IsConnectedThrough
		{
			get
			{
				if (Owner.Owner.LoadedJITDependencies)
				{
					if (haveChecked)
					{
						return false;
					}
					else if (NetworkDependencyHandler.Dependencies.UnconnectedPorts.ContainsKey(Owner.FullyQualifiedName) &&
						NetworkDependencyHandler.Dependencies.UnconnectedPorts[Owner.FullyQualifiedName].UnconnectedPorts.Contains(Name))
					{
						haveChecked = true;
						return false;
					}
					if (_runtimePort != null && _runtimePort is IPortStubbable && (_runtimePort as IPortStubbable).IsStub)
					{
						return true;
					}
				}
				var d = IsConnectedTo;
				return d != null && !d.IsDeadEndPort;
			}
		}

		/// <summary>
		/// Overridable; when the peer returns true, IsConnectedThrough counts the link as not
		/// connected through.
		/// </summary>
		public virtual bool IsDeadEndPort
		{
			get { return false; }
		}

		/// <summary>
		/// With no peer, or during a re-entrant call, returns Any with no specs; otherwise asks the
		/// peer's node which types the peer can take, and the finally clears the guard even when
		/// that call throws.
		/// </summary>
		public PossibleTypesList PossibleTypesForOtherEnd()
		{
			var isConnected = IsConnectedTo;
			if (isConnected == null || _checkingConnectivity)
			{
				return new PossibleTypesList(Any.Instance(Owner.Owner), new TypeSpecification[0]);
			}
			_checkingConnectivity = true;
			try
			{
				return isConnected.Owner.PossibleTypes(isConnected);
			}
			finally
			{
				_checkingConnectivity = false;
			}
		}

		/// <summary>
		/// Same pattern as PossibleTypesForOtherEnd, but for connectivity, falling back to
		/// PossibleConnectivityList.Any.
		/// </summary>
		public PossibleConnectivityList PossibleConnectivityForOtherEnd()
		{
			var isConnected = IsConnectedTo;
			if (isConnected == null || _checkingConnectivity)
			{
				return PossibleConnectivityList.Any;
			}
			_checkingConnectivity = true;
			try
			{
				return isConnected.Owner.PossibleConnectivityFor(isConnected);
			}
			finally
			{
				_checkingConnectivity = false;
			}
		}

		/// <summary>
		/// Checks run in order: Designing state (unless JIT dependencies are loaded), then an
		/// existing connection, then a concrete spec. The state moves to CreatedPorts before
		/// creation, so a creation failure still leaves CreatedPorts.
		/// </summary>
		internal IDataValue SetDataTypeAndConnectivity(TypeSpecification typespec, Connectivity connectivity)
		{
			if (_state != PortState.Designing && !Owner.Owner.LoadedJITDependencies)
			{
				throw new DSEException(StringDecoder.Decode("ᒫᓊᓍᒉᓜᓝᓊᓝᓎᒉᓏᓘᓛᒉᒬᓛᓎᓊᓝᓎᒻᓞᓗᓝᓒᓖᓎᒹᓘᓛᓝᒉᓤᒙᓦᒗᓤᒚᓦ"),
					    Owner.FullyQualifiedName, Name);
			}
			if (_isConnectedTo == null)
			{
				throw new DSEException(StringDecoder.Decode("ᒹᓘᓛᓝᒉᓗᓘᓝᒉᓌᓘᓗᓗᓎᓌᓝᓎᓍᒉᓤᒙᓦᒗᓤᒚᓦ"),
				                       Owner.FullyQualifiedName, Name);
			}
			if (!typespec.IsConcrete)
			{
				throw new DSEException(string.Format(StringDecoder.Decode("ᒷᓘᓗᒖᓌᓘᓗᓌᓛᓎᓝᓎᒉᓝᓢᓙᓎᒉᓜᓙᓎᓌᒉᓘᓗᒉᓙᓘᓛᓝᒉᓤᒙᓦᒉᓘᓏᒉᓗᓘᓍᓎᒉᓤᒚᓦ"),
				                       Name, Owner.FullyQualifiedName));
			}
			Logger.Instance.Log(Logger.Level.Debug, StringDecoder.Decode("ᓤᒙᓦᒗᓤᒚᓦᒉᓌᓘᓗᓗᓎᓌᓝᓒᓟᓒᓝᓢᒉᓜᓎᓕᓎᓌᓝᓎᓍᒉᓊᓜᒉᓤᒛᓦ"), Owner.FullyQualifiedName, Name, connectivity);
			_state = PortState.CreatedPorts;

			// If an earlier runtime port has a current value, the port is rebuilt and that value
			// is returned for the caller to apply; otherwise the result is null.
			if (Owner.Owner.LoadedJITDependencies)
			{
				IDataValue val;
				IsPortStub(out val);
				if (val != null)
				{
					return SetValueFromStubAndLoad(val, typespec, connectivity);
				}
			}

			_runtimePort = DoCreateRuntimePort(typespec, connectivity);
			ValidateRuntimePort(_runtimePort);
			return null;
		}

		/// <summary>
		/// currentValue is read from any existing runtime port, stub or not; the result is true
		/// only for an IPortStubbable that reports IsStub, and such a stub without a value throws.
		/// </summary>
		public bool IsPortStub(out IDataValue currentValue)
		{
			currentValue = _runtimePort == null ? null : _runtimePort.CurrentValue;
			bool issStub = false;
			//Need this if so that we can skip ports that are links to other nodes
			if (_runtimePort is IPortStubbable)
			{
				issStub = (_runtimePort as IPortStubbable).IsStub;
                if (issStub && currentValue == null)
                {
                    throw new DSEException(StringDecoder.Decode("ᒼᓝᓞᓋᒉᓙᓘᓛᓝᒉᓜᓑᓘᓞᓕᓍᒉᓑᓊᓟᓎᒉᓟᓊᓕᓞᓎ"));
                }
			}
			return issStub;
		}

		/// <summary>
		/// The value was captured before this call, so replacing _runtimePort does not lose it.
		/// </summary>
		private IDataValue SetValueFromStubAndLoad(IDataValue val, TypeSpecification typespec, Connectivity connectivity)
		{
			_runtimePort = DoCreateRuntimePort(typespec, connectivity);
			ValidateRuntimePort(_runtimePort);
			
			return val;
		}

		/// <summary>
		/// The type spec's data type must share this network's NetworkRoot; the spec then builds
		/// the port using this port's initial direction.
		/// </summary>
		protected virtual RuntimePort DoCreateRuntimePort(TypeSpecification typespec, Connectivity connectivity)
		{
			if (typespec.DataType.Network.NetworkRoot != Owner.Owner.NetworkRoot)
			{
				throw new DSEException(StringDecoder.Decode("ᒽᓢᓙᓎᒉᓜᓙᓎᓌᒉᓋᓎᓕᓘᓗᓐᓜᒉᓝᓘᒉᓠᓛᓘᓗᓐᒉᓗᓎᓝᓠᓘᓛᓔᒉᓘᓗᒉᓙᓘᓛᓝᒉᓤᒙᓦᒗᓤᒚᓦ"),
				                       Owner.FullyQualifiedName, Name);
			}
			return typespec.CreatePort(this, InitialDirection, connectivity);
		}

		/// <summary>
		/// Returns the port to Designing and drops its runtime port, which re-enables
		/// SetConnection, ConnectTo and a later SetDataTypeAndConnectivity.
		/// </summary>
		internal void ReportSerialising()
		{
			_state = PortState.Designing;
			_runtimePort = null;
		}

		/// <summary>
		/// Second build phase, after every port has had SetDataTypeAndConnectivity. Under JIT
		/// dependencies, a port not in CreatedPorts is skipped silently; otherwise it throws.
		/// </summary>
		internal void CreateConnectionsAndValidate()
		{
			if (_state != PortState.CreatedPorts && Owner.Owner.LoadedJITDependencies)
			{
				return;
			}

			if (_state != PortState.CreatedPorts)
			{
				throw new DSEException(StringDecoder.Decode("ᒫᓊᓍᒉᓜᓝᓊᓝᓎᒉᓏᓘᓛᒉᒬᓛᓎᓊᓝᓎᒻᓞᓗᓝᓒᓖᓎᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒉᓤᒙᓦᒗᓤᒚᓦ"), Owner.FullyQualifiedName,
				                       Name);
			}
			_state = PortState.ConnectedPorts;
			// Only the Out end creates the runtime link, so each connection is linked once.
			// Reading the peer's RuntimePort throws if that port was never created, unless JIT
			// dependencies supply a stub.
			if (InitialDirection == Direction.Out)
			{
				_runtimePort.CreateConnectionTo(_isConnectedTo.OtherEnd(this).RuntimePort);
			}
		}

		internal void SetConnection(DesignTimeConnection designTimeConnection)
		{
			if (_state != PortState.Designing && !Owner.Owner.LoadedJITDependencies)
			{
				throw new DSEException(StringDecoder.Decode("ᒫᓊᓍᒉᓜᓝᓊᓝᓎᒉᓏᓘᓛᒉᓌᓛᓎᓊᓝᓒᓗᓐᒉᓍᓎᓜᓒᓐᓗᒖᓝᓒᓖᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗᓜᒉᓤᒙᓦᒗᓤᒚᓦ"), Owner.FullyQualifiedName,
				            Name);
			}
			_isConnectedTo = designTimeConnection;
			// Raised synchronously after the field changes, both when connecting and when clearing
			// with null.
			EventSource.TriggerSync(ConnectionChanged, this, EventArgs.Empty);
		}


		/// <summary>
		/// A non-normal connector is accepted without checks. Otherwise, because &amp;= does not
		/// short-circuit, every check runs: the directions must differ, connectivity must be
		/// compatible, the struct-link rule must hold, network roots must be compatible in both
		/// directions, and there must be no direction clash.
		/// </summary>
		internal bool CanConnectTo(IDesignTimePortConnector connector)
		{
			bool ok = true;

			if (_ignoreConnectionChecks)
			{
				return ok;
			}

			var other = connector as DesignTimePortConnectorForNormalPort;
			if (other == null)
			{
				return ok;
			}

			ok = InitialDirection != connector.InitialDirection;
			trace(ok);
			ok &= areCompatible(this, other.ActualPort);
			trace(ok);
			ok &= hasNameOfSameStructType(other.ActualPort);
			ok &= hasSameNetworkRoot(other.ActualPort);
			trace(ok);
			ok &= other.ActualPort.hasSameNetworkRoot(this);
			trace(ok);
			ok &= !areMixedUpNormalPorts(this, other.ActualPort);
			trace(ok);
			return ok;
		}

		/// <summary>
		/// Compares the types this port's node allows here with those the other node allows for the
		/// other port; CanConnectTo calls it from both sides.
		/// </summary>
		internal bool hasSameNetworkRoot(DesigntimePort other)
		{
			PossibleTypesList otherTypes = Owner.PossibleTypes(this);
			PossibleTypesList typesToCheck = other.Owner.PossibleTypes(other);

			return otherTypes.IsNetworkRootCompatibleWith(typesToCheck);
		}

		/// <summary>
		/// Exclusive-or rule: ports on the same network connect only if neither is a
		/// StructSubLinkPort, and ports on different networks only if at least one is. For example,
		/// two plain ports on different networks give false.
		/// </summary>
		internal bool hasNameOfSameStructType(DesigntimePort other)
		{
			bool sameNetwork = ReferenceEquals(Owner.Owner, other.Owner.Owner);
			bool structType = this is StructSubLinkPort || other is StructSubLinkPort;

			return (sameNetwork && !structType) || (!sameNetwork && structType);
		}

		internal DesigntimePort IsConnectedTo
		{
			get
			{
				DesigntimePort connectedPort = null;
				if (_isConnectedTo != null)
				{
					connectedPort = _isConnectedTo.OtherEnd(this);
				}
				return connectedPort;
			}
		}

		/// <summary>
		/// A null connector drops any existing link. A connector that is already the peer's makes
		/// no change. Anything else is checked and then linked. The DesignTimeConnection
		/// constructor rejects already-connected ports, so an existing link must be dropped first.
		/// The network's persistence runs on every path that does not throw, including the
		/// no-change path.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
			MessageId = "DorsaTro.DesignEngine.NodeNetwork.Core.DesignTimeConnection")]
		internal void ConnectTo(IDesignTimePortConnector other)
		{
			if (_state != PortState.Designing && !Owner.Owner.LoadedJITDependencies)
			{
				throw new DSEException(StringDecoder.Decode("ᒬᓊᓗᒉᓘᓗᓕᓢᒉᒑᓍᓒᓜᒒᓌᓘᓗᓗᓎᓌᓝᒉᓙᓘᓛᓝᓜᒉᓊᓝᒉᓍᓎᓜᓒᓐᓗᒉᓝᓒᓖᓎᒊᒉᓤᒙᓦᒗᓤᒚᓦ"),
				                       Owner.FullyQualifiedName, Name);
			}
			if (other == null)
			{
				if (_isConnectedTo != null)
				{
					_isConnectedTo.Disconnect();
				}
			}
			else if (_isConnectedTo == null || !ReferenceEquals(_isConnectedTo.OtherEnd(this).Connector, other))
			{
				if (!CanConnectTo(other))
				{
					throw new DSEException(StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓌᓘᓗᓗᓎᓌᓝᒉᓍᓎᓜᓒᓐᓗᒉᓝᓒᓖᓎᒉᓙᓘᓛᓝᓜᒉᓤᒙᓦᒗᓤᒚᓦ"),
					                       Owner.FullyQualifiedName, Name);
				}

				var designPort = other as DesignTimePortConnectorForNormalPort;
				if (designPort == null)
				{
					throw new DSEException(StringDecoder.Decode("ᒫᓊᓍᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗᒉᓤᒙᓦᒗᓤᒚᓦ"),
					                       Owner.FullyQualifiedName, Name);
				}

				// The new connection stays reachable through the references SetConnection stores
				// on both ports.
				new DesignTimeConnection(this, designPort.ActualPort);
			}
			Owner.Owner.persistence();
		}

		/// <summary>
		/// Under JIT dependencies it is created on first read as a RuntimePortStub; otherwise
		/// reading it before SetDataTypeAndConnectivity throws.
		/// </summary>
		public virtual RuntimePort RuntimePort
		{
            get
            {
                if (_runtimePort == null)
                {
                    if (Owner.Owner.LoadedJITDependencies)
                    {
                        _runtimePort = new RuntimePortStub(this, InitialDirection);
                    }
                    else
                    {
                        throw new DSEException(StringDecoder.Decode("ᒻᓞᓗᓝᓒᓖᓎᒉᓙᓘᓛᓝᒉᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᓍᒉᓤᒙᓦᒗᓤᒚᓦ"), Owner.FullyQualifiedName, Name);
                    }
                }
                return _runtimePort;
            }
		}

		public PortState PortState
		{
			get { return _state; }
			set { _state = value; }
		}

		public bool IsRunning
		{
			get { return _runtimePort != null; }
		}

		public bool Optional
		{
			[DebuggerStepThrough]
			get { return _optional; }
		}

		/// <summary>
		/// Drops the link and relinks to the same peer connector, which reruns CanConnectTo and
		/// fires ConnectionChanged and persistence for each step; returns false when the port was
		/// not connected.
		/// </summary>
		public bool Reconnect()
		{
			bool reconnected = false;
			if (IsConnected)
			{
				var tmp = IsConnectedTo;
				ConnectTo(null);
				ConnectTo(tmp.Connector);
				reconnected = true;
			}
			return reconnected;
		}

		/// <summary>
		/// Briefly disconnects so the peer's node answers without this link, then relinks in
		/// finally; both steps raise events and persist.
		/// </summary>
		public PossibleTypesList PossibleTypesIfIWasDisconnected()
		{
			var isConnected = IsConnectedTo;
			PossibleTypesList result;
			if (isConnected == null)
			{
				result = new PossibleTypesList(Any.Instance(Owner.Owner),
					new TypeSpecification[0]);
			}
			else
			{
				ConnectTo(null);
				try
				{
					result = isConnected.Owner.PossibleTypes(isConnected);
				}
				finally
				{
					ConnectTo(isConnected.Connector);
				}
			}

			return result;
		}

		#region Connectivity

		/// <summary>
		/// Rows are (output, input) connectivity pairs. The three-argument areCompatible takes the
		/// first matching row, so the row order sets the preference.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Member")]
		private static readonly Connectivity[,] Compatibles = new[,]
			{
				{Connectivity.Lockable, Connectivity.Dynamic},
				{Connectivity.Dynamic, Connectivity.Dynamic},
				{Connectivity.Lockable, Connectivity.Fixed},
				{Connectivity.Dynamic, Connectivity.Lockable},
				{Connectivity.Dynamic, Connectivity.Fixed},
				{Connectivity.Fixed, Connectivity.Fixed}
			};

		/// <summary>
		/// Swaps the lists when portA is the input, so the first list passed on is always the
		/// output side's.
		/// </summary>
		internal static bool areCompatible(DesigntimePort portA, DesigntimePort portB)
		{
			var aCanDo = portA.Owner.PossibleConnectivityFor(portA);
			var bCanDo = portB.Owner.PossibleConnectivityFor(portB);
			if (portA.InitialDirection == Direction.In)
			{
				PossibleConnectivityList swap = aCanDo;
				aCanDo = bCanDo;
				bCanDo = swap;
			}

			return areCompatible(aCanDo, bCanDo);
		}

		internal static bool areCompatible(PossibleConnectivityList portA, PossibleConnectivityList portB)
		{
			return areCompatible(true, portA, portB) != Connectivity.Unknown;
		}

		/// <summary>
		/// For example, an output offering {Fixed} and an input offering {Dynamic, Fixed} fail the
		/// first five rows and match (Fixed, Fixed), giving Fixed. wantInput chooses which half of
		/// the row is returned, and Unknown means no row matched.
		/// </summary>
		internal static Connectivity areCompatible(bool wantInput, PossibleConnectivityList portA,
			PossibleConnectivityList portB)
		{
			Connectivity result = Connectivity.Unknown;

			for (int i = 0; i < Compatibles.GetLength(0); i++)
			{
				var out_Renamed = Compatibles[i, 0];
				var in_Renamed = Compatibles[i, 1];

				if (portA.Contains(out_Renamed)
					&& portB.Contains(in_Renamed))
				{
					result = wantInput ? in_Renamed : out_Renamed;
					break;
				}
			}

			return result;
		}

		#endregion Connectivity

		#region Direction clash checking

		/// <summary>
		/// check if the direction of input port and output port may result in band connection
		/// </summary>
		/// <param name="portA">The port A.</param>
		/// <param name="portB">The port B.</param>
		/// <exception cref="ArgumentNullException">any of arguments passed in is null</exception>
		internal static bool areMixedUpNormalPorts(DesigntimePort portA, DesigntimePort portB)
		{
			//nulls not allowed
			if (portA == null)
			{
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓘᓛᓝᒸᓗᓎ"));
			}

			if (portB == null)
			{
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓘᓛᓝᒽᓠᓘ"));
			}

			// portB's direction decides which port is the output side; the result says whether the
			// other port's node is downstream of that output node, and a true result makes
			// CanConnectTo refuse.
			if (portB.InitialDirection == Direction.Out)
			{
				return portA.Owner.isDownstreamOf(portB.Owner);
			}

			return portB.Owner.isDownstreamOf(portA.Owner);
		}

		#endregion Direction clash checking

		/// <summary>
		/// Hook called after every runtime port creation; the base version accepts anything.
		/// </summary>
		protected virtual void ValidateRuntimePort(RuntimePort port)
		{
		}

		private static void trace(bool result)
		{
		}
	}
}

/// <summary>
/// Each port builds exactly one of these in its constructor, and ConnectTo compares connectors by
/// reference, so this instance is the port's identity as a connection target.
/// </summary>
internal class DesignTimePortConnectorForNormalPort : IDesignTimePortConnector, IPort
{
    DesigntimePort ri;
    public DesigntimePort ActualPort
    {
        get { return ri; }
        private set { ri = value; }
    }
    internal DesignTimePortConnectorForNormalPort(DesigntimePort actual)
    {
        ActualPort = actual;
    }

    public bool IsConnected
    {
        get { return ActualPort.IsConnected; }
    }

    public bool CanConnectTo(IDesignTimePortConnector portToConnectTo)
    {
        return ActualPort.CanConnectTo(portToConnectTo);
    }

    public void ConnectTo(IDesignTimePortConnector portToConnectTo)
    {
        ActualPort.ConnectTo(portToConnectTo);
    }

    public PossibleTypesList PossibleTypes()
    {
        return ActualPort.Owner.PossibleTypes(ActualPort);
    }

    /// <summary>
    /// Returns true only if a link existed and was dropped.
    /// </summary>
    public bool Disconnect()
    {
        bool disconnected = false;
        if (IsConnected)
        {
            ActualPort.ConnectTo(null);
            disconnected = true;
        }
        return disconnected;
    }

    public string ParentName
    {
        get { return ActualPort.Owner.Name; }
    }

    public Node ConnectedToNode
    {
        get { return (IsConnected) ? ActualPort.IsConnectedTo.Owner : null; }
    }

    public string ConnectedToPort
    {
        get { return (IsConnected) ? ActualPort.IsConnectedTo.Name : StringDecoder.Decode(""); }
    }

    public string Name
    {
        get { return ActualPort.Name; }
    }

    /// <summary>
    /// Goes through the port's RuntimePort getter, so it throws before runtime creation unless JIT
    /// dependencies let it create a stub.
    /// </summary>
    public IDataValue PeekRuntimeValue
    {
        get { return ActualPort.RuntimePort.CurrentValue; }
    }

    public PossibleTypesList PossibleTypesForOtherEnd()
    {
        return ActualPort.PossibleTypesForOtherEnd();
    }

    public Direction InitialDirection
    {
        [DebuggerStepThrough]
        get { return ActualPort.InitialDirection; }
    }

    public bool Optional
    {
        [DebuggerStepThrough]
        get { return ActualPort.Optional; }
    }
}
