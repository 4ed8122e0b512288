/*
 * Names digital-alarm output sources by delegating to the network's DigitalInputNamer, recording
 * which alarm ID each source number was named from. When that namer reports a changed alarm name,
 * each source number recorded against that alarm is re-announced through Updated_Trigger, so
 * callers can ask OutputName again.
 */
using System.Collections.Generic;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Scada;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// An output namer class that outputs digital source names, ie, the digital alarm names.
	/// </summary>
	internal class DigitalControlOutputNamer : OutputNamer
	{
		#region Fields
		private DigitalInputNamer m_DigitalInputNamer;
		/// <summary>
		/// Maps source number to alarm ID. Only OutputName fills it and ClearCache empties it, and
		/// several sources may share one alarm.
		/// </summary>
		private Dictionary<int,int> m_Sources;
		#endregion
	
		#region Constructors
		public DigitalControlOutputNamer( Network network )
		{
			m_Sources = new Dictionary<int,int>();
			m_DigitalInputNamer = DigitalInputNamer.Instance( network );
			m_DigitalInputNamer.Updated += EventSurrogate<DigitalInputNameUpdateArgs>.For( this.OnDigitalInputNameUpdated );
		}
		#endregion
		
		#region Overrides
		public override void Dispose()
		{
			base.Dispose();
			m_DigitalInputNamer.Updated -= EventSurrogate<DigitalInputNameUpdateArgs>.For( this.OnDigitalInputNameUpdated );
		}

		public override void ClearCache()
		{
			base.ClearCache();
			m_Sources.Clear();
		}

		public override string OutputName( int outputControlSourceNo, ModuleSpecific.OutputSourceLookup additionalData )
		{
			int alarmID = additionalData.AdditionalID;
			// Recording before the lookup lets a later name update for this alarm reach this
			// source.
			m_Sources[outputControlSourceNo] = alarmID;
			return m_DigitalInputNamer.DigitalInputString( alarmID, 160 );
		}

		#endregion
		#region Helper methods

		private void OnDigitalInputNameUpdated( object sender, DigitalInputNameUpdateArgs e )
		{
			// Each matching source fires separately: sources 3 and 7 both on alarm 12 give two
			// triggers.
			foreach (var alarmAnalogID in m_Sources)
			{
				if (alarmAnalogID.Value == e.AlarmID)
				{
					int analogCode = alarmAnalogID.Key;
					Updated_Trigger( analogCode );
				}
			}
		}

		#endregion
	}
}
