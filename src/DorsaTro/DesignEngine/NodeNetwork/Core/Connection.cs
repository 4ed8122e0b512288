using System;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// A runtime link between two ports; Port0 is the outbound source and Port1 the inbound target.
	/// </summary>
	internal abstract class Connection<P> : PortPairBase<P> where P : class
	{
		protected Connection(P port0, P port1)
			: base(port0, port1)
		{
		}

		public P Port0
		{
			get { return FirstPort; }
		}

		public P Port1
		{
			get { return SecondPort; }
		}

		/// <summary>
		/// Gives the port at the other end from the one calling, so a push is passed on and not
		/// sent back to where it came from.
		/// </summary>
		protected P OtherSideButCalledByUsOmitRecursion(P callingPort)
		{
			if (ReferenceEquals(callingPort, Port0))
			{
				return Port1;
			}
			if (ReferenceEquals(callingPort, Port1))
			{
				return Port0;
			}
			throw new DSEException("Internal error: port is not an end of this connection.");
		}
	}
}
