using DorsaTro.DesignEngine.NodeNetwork.Scada;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// Represents an IOutputNamer that returns an empty string for any and all inputs.
	/// </summary>
	internal sealed class NoOutputControlOutputNamer : OutputNamer
	{
		#region Overrides
		/// <summary>
		/// Implemented from IOutputNamer, returns an empty string for any and all inputs.
		/// </summary>
		public override string OutputName( int outputControlSourceNo, ModuleSpecific.OutputSourceLookup additionalData )
		{
			// Used where a source has no name to show, so callers always get a string, never null.
			return string.Empty;
		}
		#endregion
	}
}
