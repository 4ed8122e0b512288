using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Scada
{
	/// <summary>
	/// Represents the args for an output namer when the names are updated
	/// </summary>
	public class OutputNamerUpdateArgs : EventArgs
	{
		/// <summary>
		/// The analog ID that this update corresponds to.
		/// </summary>
		public readonly int ControlSourceID;

		/// <summary>
		/// Initializes an instance of OutputNamerUpdateArgs with the specified analogID
		/// </summary>
		/// <param name="analogID">The analog ID to store</param>
		public OutputNamerUpdateArgs( int analogID )
		{
			// The stored ID is the output control source number that the namer fires updates for.
			ControlSourceID = analogID;
		}
	}
}
