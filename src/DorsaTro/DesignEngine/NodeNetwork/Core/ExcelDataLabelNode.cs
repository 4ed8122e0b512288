/*
 * Defines the three port types a ProxyNode owns. None builds a runtime port of its own. Each
 * resolves its RuntimePort through the node instead: the in-port returns the runtime port behind
 * the node's interface port, and the interface port asks the node to look across the proxy pair.
 * The out-port returns null once JIT dependencies are loaded and throws otherwise.
 */
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	internal abstract class DesigntimeProxyPort : DesigntimePort
	{
		private ProxyNode m_ProxyNode;

		protected DesigntimeProxyPort(ProxyNode node, Direction direction, string portName)
			: base(node, direction, portName, true)
		{
			m_ProxyNode = node;
		}

		/// <summary>
		/// Null here means a proxy port never creates a runtime port; the RuntimePort overrides
		/// below look one up through the ProxyNode.
		/// </summary>
		protected override RuntimePort DoCreateRuntimePort( TypeSpecification ts, Connectivity connectivity )
		{
			return null;
		}

		protected ProxyNode ProxyNode
		{
			get
			{
				return m_ProxyNode;
			}
		}

		/// <summary>
		/// True whenever ProxyNode.IsPortOpen rejects this port, that is when the port it proxies
		/// from is unwired or is itself a dead end.
		/// </summary>
		public override bool IsDeadEndPort
		{
			get
			{
				return ( ProxyNode.IsPortOpen(this) == false );
			}
		}
	}

	internal class DesigntimeInProxyPort : DesigntimeProxyPort
	{
		public DesigntimeInProxyPort(ProxyNode node, Direction direction, string portName)
			: base( node, direction, portName)
		{

		}

		public override RuntimePort RuntimePort
		{
			get
			{
				return ProxyNode.LocalConnectedRuntimePort;
			}
		}

		public override string Validate( bool filter )
		{
			return string.Empty;
		}
	}

	internal class DesigntimeOutProxyPort : DesigntimeProxyPort
	{
		public DesigntimeOutProxyPort(ProxyNode node, Direction direction, string portName)
			: base( node, direction, portName)
		{

		}

		public override RuntimePort RuntimePort
		{
			get
			{
				// Null is returned only after the owner's owner reports its JIT dependencies
				// loaded; any earlier read throws DSEException.
				if ( this.Owner.Owner.LoadedJITDependencies == true )
					return null;

				throw new Exceptions.DSEException(StringDecoder.Decode("TV0vPw5gKF4oISMMKnYzFTU9FV9jGlYeKT8DByMbVy9KPl4oIRE2PSERKnsKCSN2WRg3XFwCL1weDg=", -130999963));
			}
		}

		public override string Validate(bool filter)
		{
			return string.Empty;
		}
	}

    internal class DesigntimeInterfacePort : DesigntimeProxyPort
	{
		public DesigntimeInterfacePort(ProxyNode node, Direction direction, string portName)
			: base( node, direction, portName)
		{

		}

		public override RuntimePort RuntimePort
		{
			get
			{
				// Resolved afresh on every read from whatever sits at the far side of this node or
				// its paired proxy.
				return ProxyNode.CacheRuntimePort(this);
			}
		}
	}
}
