using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork
{
	/// <summary>
	/// A cache system for storing the latest Gencomm read results, and also requesting new read requests as required.  Works by
	/// referencing the scada comms module, and effectively registers read requests with it, storing the latest answers in its own 
	/// dictionary.
	/// 
	/// It listens to the scada comms module, and on connect/disconnect, it clears its cache, and updates its read requests.
	/// </summary>
	public class GencommCache : IGenCommReadFeedback, IDisposable
	{
		#region Fields
		/// <summary>
		/// Only one cache exists per module, created through Instance; the constructor is private
		/// so callers share results and requests.
		/// </summary>
		private ScadaModule m_Module;
		private Dictionary<GenCommReadRequest, GenCommReadResult> m_Results;
		/// <summary>
		/// Holds the reads not yet answered. The bool value carries nothing; the keys are what get
		/// re-sent to the module when comms are re-enabled.
		/// </summary>
		private Dictionary<GenCommReadRequest, bool> m_Requests;
		private ThreadChecker m_ThreadChecker;
		private static Dictionary<ScadaModule, GencommCache> s_Instances = new Dictionary<ScadaModule, GencommCache>();
		private GenCommReadFeedbackProxy m_Proxy;
		private EventHandler<EventArgs> m_Cleared;
		#endregion

		#region Events
		/// <summary>
		/// Fires when a gencomm result is available.
		/// </summary>
		public event EventHandler<GenCommReadResult> Obtained;

		/// <summary>
		/// Triggered when the cache has been cleared - usually because comms went out.
		/// </summary>
		public event EventHandler<EventArgs> Cleared
		{
			add
			{
				m_Cleared += value;
			}
			remove
			{
				m_Cleared -= value;
			}
		}
		#endregion

		#region Constructor & cleanup
		private GencommCache( ScadaModule module )
		{
			m_Results = new Dictionary<GenCommReadRequest, GenCommReadResult>();
			m_Requests = new Dictionary<GenCommReadRequest, bool>();
			m_ThreadChecker = new ThreadChecker();
			m_Module = module;
			// The cache subscribes to the module for its whole life and never unsubscribes, so it
			// stays reachable as long as the module is.
			module.CommsStateChanged += EventSurrogate<ModuleCommsStateArgs>.For( this.OnModuleCommsStateChanged );
			module.ModuleChanged += EventSurrogate<EventArgs>.For( this.OnScadaModuleChanged );
			// The proxy, not this object, is what the module is handed for replies; Dispose only
			// tears down the proxy.
			m_Proxy = new GenCommReadFeedbackProxy( this );
		}

		public void Dispose()
		{
			m_Proxy.Dispose();
		}
		#endregion

		#region Event handlers from ScadaModule
		private void OnScadaModuleChanged( object sender, EventArgs e )
		{
			InformCacheOfModuleConnection();
		}

		/// <summary>
		/// Returns the GencommCache instance for the specified scada comms module.
		/// </summary>
		/// <param name="module">The module to obtain the GenCommCache instance for</param>
		/// <returns>A new, or existing, GencommCache instance</returns>
		public static GencommCache Instance( ScadaModule module )
		{
			GencommCache cache;
			// No locking here, so the static map must only be touched from one thread.
			if (!s_Instances.TryGetValue( module, out cache ))
			{
				cache = new GencommCache( module );
				s_Instances[ module ] = cache;
			}
			return cache;
		}

		/// <summary>
		/// Returns the GencommCache instance for the specified network.
		/// </summary>
		/// <param name="network">The network to obtain the GenCommCache instance for</param>
		/// <returns>A new, or existing, GencommCache instance</returns>
		public static GencommCache Instance( Core.Network network )
		{
			return Instance( GenCommManager.NetworkModule( network ) );
		}

		/// <summary>
		/// Going from Dead to Alive re-sends the outstanding reads. Any transition into Dead drops
		/// everything cached. Other states are ignored.
		/// </summary>
		private void OnModuleCommsStateChanged( object sender, ModuleCommsStateArgs e )
		{
			m_ThreadChecker.Check();
			switch (e.NewState)
			{
				case ModuleCommsState.Alive:
					if (e.OldState == ModuleCommsState.Dead)
					{
						ReenableRequestedReads();
					}
					break;

				case ModuleCommsState.Dead:
					InformCacheOfModuleConnection();
					break;
			}
		}

		private void ReenableRequestedReads()
		{
			// If the module is not connected, nothing is sent, but the requests stay recorded for
			// a later re-enable.
			if (m_Module.IsConnected)
			{
				foreach (GenCommReadRequest request in m_Requests.Keys)
				{
					m_Module.AddReadRequestToNextPoll( request, m_Proxy );
				}
			}
		}

		/// <summary>
		/// Clears both results and pending requests, so after this Fetch returns null and registers
		/// each read again on first use.
		/// </summary>
		private void InformCacheOfModuleConnection()
		{
			m_Results.Clear();
			m_Requests.Clear();
			FireCachedCleared();
		}

		private void FireCachedCleared()
		{
			EventSource.Trigger( m_Cleared, this, EventArgs.Empty );
		}

		private void FireResultObtained( GenCommReadResult result )
		{
			EventSource.Trigger( Obtained, this, result );
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Fetches the existing gencomm result for the supplied read request, or registers the request to be added to the next poll,
		/// if one does not exist already.
		/// </summary>
		/// <param name="req">The read request to look up.</param>
		/// <returns>The gencomm read result, or null if one was not found.</returns>
		public GenCommReadResult Fetch( GenCommReadRequest req )
		{
			m_ThreadChecker.Check();
			GenCommReadResult result;
			// A request that is already pending is not queued a second time, so repeated Fetch
			// calls before the reply arrive cost nothing extra.
			if (!m_Results.TryGetValue( req, out result ))
			{
				result = null;
				if (!m_Requests.ContainsKey( req ))
				{
					m_Requests[req] = true; // Value is unused, but want to signal that when the cache clears we need to revert
					// While disconnected the request is still recorded, so ReenableRequestedReads
					// can send it later.
					if (m_Module.IsConnected)
						m_Module.AddReadRequestToNextPoll( req, m_Proxy );
				}
			}
			return result;
		}
		#endregion

		#region IGenCommReadFeedback Members
		/// <summary>
		/// From IGenCommReadFeedback
		/// </summary>
		public void RequestCompleted( object sender, GenCommReadResult e )
		{
			m_ThreadChecker.Check();
			// Moving the request from pending to results means the next Fetch for it returns this
			// answer rather than queuing it again.
			m_Requests.Remove( e.Request );
			m_Results[e.Request] = e;
			FireResultObtained( e );
		}

		/// <summary>
		/// From IGenCommReadFeedback
		/// </summary>
		public void RequestFailed( object sender, GenCommReadRequest request, GenCommError error )
		{
			m_ThreadChecker.Check();
			//  Keep hammering away at a failed read request until we succeed or are turned off.
			if (m_Module.CommsState != ModuleCommsState.Dead && m_Module.IsConnected)
			{
				m_Module.AddReadRequestToNextPoll( request, m_Proxy );
			}
		}

		/// <summary>
		/// From IGenCommReadFeedback
		/// </summary>
		public bool Active
		{
			get { return true; }
		}
		#endregion
	}
}
