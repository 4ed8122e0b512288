/*
 * Names named-alarm output sources by reading each alarm's text from the device through the
 * network's shared GencommCache. OutputName records which alarm ID each source number uses and
 * fetches a 32-register block for that ID, returning an empty string until the read completes.
 * When the cache reports a completed read, the handler maps the block's start address back to an
 * alarm ID and calls Updated_Trigger for each source recorded against it. This prompts a fresh
 * OutputName call that now finds the cached result.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DorsaTro.DesignEngine.NodeNetwork.Scada;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOThreading;
using DorsaTro.ModuleSpecific.Dictionaries;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// An output namer class that outputs named alarm source names, ie, the named alarm names.
	/// </summary>
	internal class NamedAlarmControlOutputNamer : OutputNamer
	{
		#region Fields
		private Network m_Network;
		private Dictionary<int, int> m_Sources;
		private GencommCache m_NamedAlarmCache;
		#endregion

		#region Constructors
		/// <summary>
		/// Holds one request object per alarm ID, shared by all instances, so repeated fetches for
		/// an ID hand the cache the same request.
		/// </summary>
		static Dictionary<int, GenCommReadRequest> s_Requests = new Dictionary<int, GenCommReadRequest>();

		/// <summary>
		/// Initializes an instance of NamedAlarmControlOutputNamer with the specified network & registers with
		/// the network's gencomm cache
		/// </summary>
		/// <param name="network"></param>
		public NamedAlarmControlOutputNamer( Network network )
		{
			m_Sources = new Dictionary<int, int>();
			m_Network = network;
			ScadaModule networkModule = GenCommManager.NetworkModule( network );
			m_NamedAlarmCache = GencommCache.Instance( networkModule );
			m_NamedAlarmCache.Obtained += EventSurrogate<GenCommReadResult>.For(this.OnNamedAlarmValueObtained);
		}

		private void OnNamedAlarmValueObtained( object sender, GenCommReadResult e )
		{
			int namedAlarmID = FindNamedAlarmIDFor( e.Request );
			foreach (var alarmAnalogID in m_Sources)
			{
				if (alarmAnalogID.Value == namedAlarmID)
				{
					Updated_Trigger( alarmAnalogID.Key );
				}
			}
		}

		private GenCommReadRequest FindRequestFor( int namedAlarmID )
		{
			GenCommReadRequest result;
			if (!s_Requests.TryGetValue(namedAlarmID, out result))
			{
				// Each ID owns 32 consecutive registers, so ID 2 starts at 61440 + 64 = 61504. IDs
				// up to 127 keep the block within the ushort range.
				result = new GenCommReadRequest( (ushort)(61440 + namedAlarmID * 32), 32, 255, false );
				s_Requests[namedAlarmID] = result;
			}
			return result;
		}

		private int FindNamedAlarmIDFor( GenCommReadRequest request )
		{
			// Reverses the start-address formula by integer division: 61504 gives (61504 - 61440)
			// / 32 = 2.
			int result = (request.StartAddress - 61440) / 32; // Read count is 32, so divide to get the ID
			return result;
		}
		#endregion

		#region Overrides
		public override void Dispose()
		{
			base.Dispose();
			m_NamedAlarmCache.Obtained -= EventSurrogate<GenCommReadResult>.For(this.OnNamedAlarmValueObtained);
		}

		public override void ClearCache()
		{
			base.ClearCache();
			m_Sources.Clear();
		}

		public override string OutputName( int outputControlSourceNo, ModuleSpecific.OutputSourceLookup additionalData )
		{
			int namedAlarmID = additionalData.AdditionalID;
			m_Sources[outputControlSourceNo] = namedAlarmID;
			GenCommReadRequest request = FindRequestFor( namedAlarmID );
			GenCommReadResult result = m_NamedAlarmCache.Fetch( request );

			string outputString;
			if (result != null)
			{
				var sb = new System.Text.StringBuilder();
				// Each register value becomes one character, so all 32 registers are appended,
				// and trailing zero padding is then trimmed.
				foreach (var value in result.Values)
				{
					sb.AppendFormat("{0}", (Char)value);
				}
				outputString = sb.ToString().TrimEnd('\0');
				// Brackets are added only to a non-empty name, and only when the network's
				// ParentheziseAlarmNames flag is set.
				if (!string.IsNullOrEmpty(outputString) && m_Network.Flags["ParentheziseAlarmNames"])
					outputString = "[" + outputString + "]";
			}
			else
			{
				outputString = string.Empty;
			}
			return outputString;
		}
		#endregion
	}
}
