/*
 * Defines a DSEException subtype that carries only a message and is used for null values in the
 * node network.
 */
using DorsaTro.Exceptions;


namespace DorsaTro.DesignEngine.NodeNetwork.Core.Exceptions
{
	public class NullValueEncounteredException : DSEException
	{
		public NullValueEncounteredException(string message)
			: base(message)
		{
		}
	}
};
