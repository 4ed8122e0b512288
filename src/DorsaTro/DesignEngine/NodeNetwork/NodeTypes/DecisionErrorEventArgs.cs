using System;

namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
	/// <summary>
	/// Carries an error message raised while deciding on a transfer.
	/// </summary>
	public class DecisionErrorEventArgs : EventArgs
	{
		/// <summary>
		/// The error message to report.
		/// </summary>
		public readonly string errorMessage;

		/// <summary>
		/// Initializes an instance of DecisionErrorEventArgs with the specified error message
		/// </summary>
		/// <param name="errorMessage">The error message to store</param>
		public DecisionErrorEventArgs( string errorMessage )
		{
			// The message is kept as given; null is not checked.
			this.errorMessage = errorMessage;
		}
	}
}
