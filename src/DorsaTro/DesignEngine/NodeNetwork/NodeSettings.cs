using System;

using DorsaTro.PELRETOThreading;
using DorsaTro.NetworkUtils.Properties;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// Provides static access to network card object settings.
	/// </summary>
	public static class NodeSettings
	{
		#region Display codes
		/// <summary>
		/// Display code identifying the pressure display unit.
		/// </summary>
		public const int PressureDisplayCode = 1;

		/// <summary>
		/// Display code identifying the temperature display unit.
		/// </summary>
		public const int TempDisplayCode = 2;

		/// <summary>
		/// Display code identifying the voltage display mode.
		/// </summary>
		public const int VoltDisplayCode = 4;
		#endregion

		#region DisplayCodeChangedArgs
		/// <summary>
		/// Event args for the DisplayCodeChanged event
		/// </summary>
		public class DisplayCodeChangedArgs : EventArgs
		{
			/// <summary>
			/// Holds which setting changed, as one of the display code constants above.
			/// </summary>
			private int m_DisplayCodeId;
			private int m_NewDisplayCodeId;

			public DisplayCodeChangedArgs( int displayCodeId, int displayUnitId )
			{
				m_DisplayCodeId = displayCodeId;
				m_NewDisplayCodeId = displayUnitId;
			}

			public int DisplayCodeId
			{
				get { return m_DisplayCodeId; }
			}

			public int NewDisplayUnitId
			{
				get {return m_NewDisplayCodeId;}
			}
		}

		#endregion

		/// <summary>
		/// Triggered when the global display code is changed.
		/// </summary>
		public static event EventHandler<DisplayCodeChangedArgs> DisplayCodeChanged;
		
		/// <summary>
		/// Evaluates to true if voltage should be displayed as phase to phase, else false (voltage should be displayed as phase to neutral).
		/// </summary>
		public static bool DisplayPhPh
		{
			get
			{
				return Settings.Default.DisplayPhPh;
			}
			set
			{
				// The save and both events only happen on a real change, so setting the same value
				// again is free.
				var changed = (DisplayPhPh != value);
				if (changed)
				{
					Settings.Default.DisplayPhPh = value;
					Settings.Default.Save();
					// DisplayPhPhChanged is raised before DisplayCodeChanged, and both run
					// synchronously before the setter returns.
					EventSource.TriggerSync( m_DisplayPhPhChanged, null, EventArgs.Empty );
					EventSource.TriggerSync( DisplayCodeChanged, null, new DisplayCodeChangedArgs( VoltDisplayCode, DisplayPhPhIndex ) );
				}
			}
		}
		
		/// <summary>
		/// Gets/sets the DisplayPhPh setting with an integer index
		/// </summary>
		public static int DisplayPhPhIndex
		{
			get
			{
				return (DisplayPhPh ? 1 : 0);
			}
			set
			{
				// Any nonzero value counts as phase to phase, so the index read back is only ever
				// 0 or 1.
				if (value == 0)
					DisplayPhPh = false;
				else
					DisplayPhPh = true;
			}
		}

		/// <summary>
		/// Gets/sets the unit ID being used for temperature display
		/// </summary>
		public static int TempDisplayUnitId
		{
			get
			{
				return Settings.Default.DisplayTemp;
			}
			set
			{
				var changed = (TempDisplayUnitId != value);
				if (changed)
				{
					Settings.Default.DisplayTemp = value;
					Settings.Default.Save();
					EventSource.TriggerSync( DisplayCodeChanged, null, new DisplayCodeChangedArgs( TempDisplayCode, value ) );
				}
			}
		}

		/// <summary>
		/// Gets/sets the unit ID being used for pressure display
		/// </summary>
		public static int PressureDisplayUnitId
		{
			get
			{
				return Settings.Default.DisplayPressure;
			}
			set
			{
				var changed = (PressureDisplayUnitId != value);
				if (changed)
				{
					Settings.Default.DisplayPressure = value;
					Settings.Default.Save();
					EventSource.TriggerSync( DisplayCodeChanged, null, new DisplayCodeChangedArgs( PressureDisplayCode, value ) );
				}
			}
		}

		/// <summary>
		/// Indicates whether or not the DisplayPhPh code is required, ie, if the DisplayPhPhChanged event has subscribers
		/// </summary>
		public static bool IsDisplayPhPhRequired
		{
			get
			{
				return m_DisplayPhPhChanged != null;
			}
		}

		#region IsGlobalDisplayCodeRequired + event
		/// <summary>
		/// Triggered when the IsGlobalDisplayCodeRequired property changes value
		/// </summary>
		public static event EventHandler<EventArgs> IsGlobalDisplayCodeRequiredChanged
		{
			add
			{
				m_IsGlobalDisplayCodeRequiredChanged += value;
			}
			remove
			{
				m_IsGlobalDisplayCodeRequiredChanged -= value;
			}
		}

		/// <summary>
		/// Gets set when any graphic elements require the NodeSetting.DisplayCode.
		/// </summary>
		public static bool IsGlobalDisplayCodeRequired
		{
			get
			{
				return m_IsGlobalDisplayCodeRequired;
			}
			set
			{
				// This raises the event on every set, even when the value does not change.
				m_IsGlobalDisplayCodeRequired = value;
				EventSource.TriggerSync( m_IsGlobalDisplayCodeRequiredChanged, null, EventArgs.Empty );
			}
		}
		#endregion
		
		#region Event declaration/trigger
		/// <summary>
		/// Triggered when the IsDisplayPhPhRequired property may have changed value.
		/// </summary>
		public static event EventHandler<EventArgs> IsDisplayPhPhRequiredChanged
		{
			add
			{
				m_IsDisplayPhPhRequiredChanged += value;
			}
			remove
			{
				m_IsDisplayPhPhRequiredChanged -= value;
			}
		}

		private static object m_DisplayPhPhChanged_Lock = new object();
		/// <summary>
		/// Triggered when the DisplayPhPh setting is changed.
		/// </summary>
		public static event EventHandler<EventArgs> DisplayPhPhChanged
		{
			add
			{
				lock (m_DisplayPhPhChanged_Lock)
				{
					// IsDisplayPhPhRequiredChanged fires only when the first subscriber is added
					// or the last one is removed, which is when IsDisplayPhPhRequired flips.
					var raiseEvent = (m_DisplayPhPhChanged == null);
					m_DisplayPhPhChanged += value;
					if (raiseEvent)
					{
						EventSource.Trigger( m_IsDisplayPhPhRequiredChanged, null, EventArgs.Empty );
					}
				}
			}
			remove
			{
				lock (m_DisplayPhPhChanged_Lock)
				{
					m_DisplayPhPhChanged -= value;
					if (m_DisplayPhPhChanged == null)
					{
						EventSource.Trigger( m_IsDisplayPhPhRequiredChanged, null, EventArgs.Empty );
					}
				}
			}
		}
		#endregion

		#region Private constants & vars
		private static bool m_IsGlobalDisplayCodeRequired = false;
		private static EventHandler<EventArgs> m_DisplayPhPhChanged;
		private static EventHandler<EventArgs> m_IsDisplayPhPhRequiredChanged;
		private static EventHandler<EventArgs> m_IsGlobalDisplayCodeRequiredChanged;
		#endregion
	}
}
