using System;
using System.Diagnostics.CodeAnalysis;

using System.Reflection;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// Carries a network's state before and after a change.
	/// </summary>
	public sealed class NetworkStateChangeEventArgs : EventArgs
	{
		public readonly NetworkState OldState;
		public readonly NetworkState NewState;

		public NetworkStateChangeEventArgs(NetworkState oldState,
			NetworkState newState)
		{
			OldState = oldState;
			NewState = newState;
		}
	}
	/// <summary>
	/// Carries a network's file name before and after a change.
	/// </summary>
	public sealed class NetworkFilenameChangedEventArgs : EventArgs
	{
		public readonly string OldFilename;
		public readonly string NewFilename;

		public NetworkFilenameChangedEventArgs(string oldFilename,
			string newFilename)
		{
			OldFilename = oldFilename;
			NewFilename = newFilename;
		}
	}

	/// <summary>
	/// Simple args passed down when a network registers for it's using assemblies ("dlls").
	/// </summary>
	public sealed class AssemblyRegisteredEventArgs : EventArgs
	{
		/// <summary>
		/// The newly registered assembly.
		/// </summary>
		public readonly Assembly Registered;

		/// <summary>
		/// Constructor. All args should be non null.
		/// </summary>
		public AssemblyRegisteredEventArgs(Assembly registered)
		{
			Registered = registered;
		}
	}

	/// <summary>
	/// Carries one assembly for assembly events.
	/// </summary>
	public sealed class AssemblyEventArgs : EventArgs
	{
		public readonly Assembly Assembly;

		public AssemblyEventArgs(Assembly assembly)
		{
			Assembly = assembly;
		}
	}
}
