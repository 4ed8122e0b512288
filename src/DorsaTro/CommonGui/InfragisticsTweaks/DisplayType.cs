using System;

namespace DorsaTro.CommonGui.InfragisticsTweaks
{
	/// <summary>
	/// Type of value to be displayed
	/// </summary>
	public enum DisplayType 
	{
		/// <summary>
		/// Tells whether a single value or a list of values is shown.
		/// </summary>
		Value, List 
	}
}
