using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// Holds the two ports a link joins, in the order they were given.
	/// </summary>
	internal abstract class PortPairBase<P> where P : class
	{
		private readonly P _firstPort;
		private readonly P _secondPort;

		protected PortPairBase(P firstPort, P secondPort)
		{
			_firstPort = firstPort;
			_secondPort = secondPort;
		}

		public P FirstPort
		{
			get { return _firstPort; }
		}

		public P SecondPort
		{
			get { return _secondPort; }
		}
	}
}
