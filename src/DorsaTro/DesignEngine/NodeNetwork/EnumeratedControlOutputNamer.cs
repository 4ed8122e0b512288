/*
 * Turns output control source numbers into names using the network's OutputControlSources
 * enumeration, returning an empty string for any number that is not a member.
 */
using System;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Scada;
namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// An output namer class that translates control source numbers, into names using an enumeration.
	/// </summary>
	internal class EnumeratedControlOutputNamer : OutputNamer
	{
		#region Fields
		private Enumeration m_Enumeration;
		#endregion
	
		#region Constructors
		public EnumeratedControlOutputNamer( DorsaTro.DesignEngine.NodeNetwork.Core.Network network )
		{
			m_Enumeration = OutputControlSources.NetworkInstance( network );
		}
		#endregion

		#region Overrides
		public override string OutputName( int outputControlSourceNo, ModuleSpecific.OutputSourceLookup additionalData )
		{
			string outputName;
			// The membership test comes first, so an unknown number yields an empty name rather
			// than being passed to the indexer.
			if (m_Enumeration.IsAMember( outputControlSourceNo ))
			{
				outputName = m_Enumeration[outputControlSourceNo];
			}
			else
			{
				outputName = String.Empty;
			}
			return outputName;
		}
		#endregion
	}
}
