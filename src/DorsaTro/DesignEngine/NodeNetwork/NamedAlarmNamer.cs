using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using DorsaTro.Internationalization.Resources;
using DorsaTro.ModuleSpecific.Dictionaries;
using System;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// Manages the conversion of named alarm register number to the name of that alarm. Provided to the relevant graphic elements.
	/// </summary>
	public class NamedAlarmNamer
	{
		#region Fields
		/// <summary>
		/// The shared per-module cache; its Obtained event fires for every read, not only
		/// named-alarm ones, so Updated is raised for any result.
		/// </summary>
		private GencommCache m_NamedAlarmCache;
		private LookupDictionary<int> m_NamedAlarmDictionary;
		private static NetworkDictionary<NamedAlarmNamer> s_Instances = new NetworkDictionary<NamedAlarmNamer>();
		private EventHandler<EventArgs> m_Updated;
		#endregion

		#region Events
		/// <summary>
		/// Indicates that the named alarm variables have been updated.
		/// </summary>
		public event EventHandler<EventArgs> Updated
		{
			add
			{
				m_Updated += value;
			}
			remove
			{
				m_Updated -= value;
			}
		}
		#endregion

		#region Constructor
		private NamedAlarmNamer( DorsaTro.DesignEngine.NodeNetwork.Core.Network network )
		{
			ScadaModule module = GenCommManager.NetworkModule( network );
			try
			{
				// A missing dictionary is tolerated: NamedAlarmString then always returns false.
				m_NamedAlarmDictionary = network.FindDictionary<int>( "Active Named Alarm" );
			}
			catch 
			{
				// This okay - map will simply not color anything in if there's no LEON connected.
				m_NamedAlarmDictionary = null;
			}

			// We should do this on construction, since subscribe to the cache and want to be in sync
			// To have at least equally updated cache as we could ever have
			m_NamedAlarmCache = GencommCache.Instance( module );
			m_NamedAlarmCache.Obtained += EventSurrogate<GenCommReadResult>.For( this.OnNamedAlarmRequestSucceeded );
			network.Disposed += EventSurrogate<EventArgs>.For( this.OnNetworkDisposed );
		}

		private void OnNetworkDisposed(object sender, EventArgs e)
		{
			// The surrogate is looked up again from the same handler so that it matches the one
			// added in the constructor.
			m_NamedAlarmCache.Obtained -= EventSurrogate<GenCommReadResult>.For(this.OnNamedAlarmRequestSucceeded);
		}

		/// <summary>
		/// Returns the NamedAlarmNamer instance for the specified network.
		/// </summary>
		/// <param name="network">The network to obtain the instance for</param>
		/// <returns>A new, or existing, NamedAlarmNamer instance</returns>
		public static NamedAlarmNamer Instance( Core.Network network )
		{
			NamedAlarmNamer namer;
			if (!s_Instances.TryGetValue( network, out namer ))
			{
				namer = new NamedAlarmNamer( network );
				s_Instances[ network ] = namer;
			}
			return namer;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Returns the name of a named alarm, as a string, if a named alarm name can be obtained for the named alarm ID. Otherwise,
		/// it returns an empty string..
		/// </summary>
		/// <param name="namedAlarmID">The named alarm ID to look up</param>
		/// <param name="result">The name of the named alarm, or empty string if there isn't a name.</param>
		/// <returns>True if the named alarm could be looked up, else false.</returns>
		public bool NamedAlarmString( int namedAlarmID, out string result )
		{
			// Returns false until the cache holds a result. The Fetch below queues the read, and
			// Updated fires once a reply arrives, prompting callers to ask again.
			result = string.Empty;
			// Get the named alarm ID information
			GenCommReadRequest namedAlarmRequest = CreateGenCommRequest( namedAlarmID );
			GenCommReadResult cachedResult = m_NamedAlarmCache.Fetch( namedAlarmRequest );

			// Go get the value for the named alarm ID being asked, and look up the string for it from the dictionary
			if (cachedResult != null)
			{
				int foundId = cachedResult.Values[0];
				if (m_NamedAlarmDictionary != null )
				{
					// -1 is the default for an ID the dictionary does not hold, and means no name
					// is shown.
					int activeNamedAlarm = m_NamedAlarmDictionary.GetDefault( foundId, -1 );
					// Check to see if it has been set
					if (activeNamedAlarm != -1)
					{
						result = PELRETOResources.Translate( "Named Alarm", "enum_NamedAlarm_" + activeNamedAlarm );
					}
				}
			}

			return !string.IsNullOrEmpty( result );
		}
		#endregion

		#region Event handlers from GenCommCache
		private void OnNamedAlarmRequestSucceeded( object sender, GenCommReadResult e )
		{
			OnUpdated();
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Creates a read request configured for the first named alarm ID value (since that is the reference stored by a link)
		/// </summary>
		/// <param name="analogID">The analog to create the read request for</param>
		/// <returns>The created read request</returns>
		private static GenCommReadRequest CreateGenCommRequest( int analogID )
		{
			// One register per ID, starting at base 38400; for example ID 5 reads address 38405.
			// The ushort cast wraps if the sum passes 65535.
			return new GenCommReadRequest( (ushort)( 38400 + analogID ), 1, 255, false );
		}

		private void OnUpdated()
		{
			EventSource.Trigger( m_Updated, this, EventArgs.Empty );
		}
		#endregion
	}
}
