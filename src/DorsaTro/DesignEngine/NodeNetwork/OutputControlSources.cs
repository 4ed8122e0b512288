using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// Provides a place to store the names and codes related to analoging output sources.
	/// </summary>
	public static class OutputControlSources
	{
		/// <summary>
		/// Returns the network instance for the OutputControlSources string lookup
		/// </summary>
		public static Enumeration NetworkInstance( Network network )
		{
			// Looks up the network's dynamic enumeration of output source names by alias.
			return DataType<Enumeration>.FindDynamicInstance( network, "OutputControlSources", NameType.AliasOnly );
		}
	}
}
