/*
 * Defines a DSEException subtype that carries only a message and is used for out-of-range data.
 */
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Exceptions
{
	public class OutOfDataRangeException : DSEException
	{
		public OutOfDataRangeException(string message)
			: base(message)
		{
		}
	}
};
