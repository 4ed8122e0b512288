/*
 * Holds the two ports of one edge, sorted into output and input by their initial directions, and
 * maps either end to the other. Construction rejects two ports that share the same initial
 * direction.
 */
using DorsaTro.Common;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// An rtDsPort and a dtDsPort must connect correctly such that rtDsPort.Direction and
	/// dtDsPort.Direction do not agree.
	/// </summary>
	abstract class EdgePortMapper<Port> where Port : NodeNetwork.Core.Port
	{
		public readonly Port OutputPort;
		public readonly Port InputPort;

		public EdgePortMapper(Port first, Port second)
		{
			if (first.InitialDirection == second.InitialDirection)
			{
                throw new DSEException("Two ports connecting to an edge must have opposing directions.");
			}

			// Whichever port starts as Out becomes OutputPort; otherwise the second port is taken
			// as the output.
			if (first.InitialDirection == Direction.Out)
			{
				OutputPort = first;
				InputPort = second;
			}
			else
			{
				OutputPort = second;
				InputPort = first;
			}
		}

		/// <summary>
		/// A port that is neither end of this edge throws instead of returning null.
		/// </summary>
		public Port FetchMatchingPort(Port port)
		{
            Port result = null;

            if (port == OutputPort)
            {
                result = InputPort;
            }
            else if (port == InputPort)
            {
                result = OutputPort;
            }
            else
            {
                throw new DSEException("Network connection state corrupt - cannot find appropriate edge port.");
            }
            
            return result;
		}
	}
}
