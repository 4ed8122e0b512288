using System;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
	{
	/// <summary>
	/// An ICommsChannel that takes care of connecting EncoderDecoder instances 
	/// with IPhysicalPorts.
	/// </summary>
	public abstract class ChannelBase : ICommsChannel
		{
		private readonly IEncoderDecoder encoderDecoder;
		private readonly IPhysicalPort port;
		private EventHandler<ChannelStateEventArgs> channelStateChange = null;
		private EventHandler<ChannelTxCompleteEventArgs> channelTxCompleteEvent = null;
		/// <summary>
		/// Members that call CheckThread must be used from the thread this binder is tied to.
		/// </summary>
		protected readonly ThreadBinder binder = new ThreadBinder();

		protected ChannelBase(IEncoderDecoder encoderDecoder, IPhysicalPort port)
			{
			this.encoderDecoder = encoderDecoder;
			this.port = port;
            // Dispose removes these handlers by building fresh wrappers, so unsubscribing works
            // only if EventSurrogate.For gives a delegate equal to the one added here.
            encoderDecoder.PDURxd += EventSurrogate<PDUEventArgs>.For(new EventHandler<PDUEventArgs>(OnPDURxd));
			port.DataRxd += EventSurrogate<PortDataRxdEventArgs>.For(new EventHandler<PortDataRxdEventArgs>(OnPortDataRxd));
			port.PortStateChange += EventSurrogate<PortStateEventArgs>.For(new EventHandler<PortStateEventArgs>(OnPortStateEvent));
			}

		/// <summary>
		/// Dispose(false) touches no managed objects, so the finalizer leaves the subscriptions and
		/// binder alone.
		/// </summary>
		~ChannelBase()
			{
			Dispose(false);
			}

		public void Dispose()
			{
			Dispose(true);
			GC.SuppressFinalize(this);
			}

		/// <summary>
		/// Overrides should call this base so the port and decoder subscriptions are removed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
			{
			if (disposing)
				{
				encoderDecoder.PDURxd -= EventSurrogate<PDUEventArgs>.For(new EventHandler<PDUEventArgs>(OnPDURxd));
				port.DataRxd -= EventSurrogate<PortDataRxdEventArgs>.For(new EventHandler<PortDataRxdEventArgs>(OnPortDataRxd));
				port.PortStateChange -= EventSurrogate<PortStateEventArgs>.For(new EventHandler<PortStateEventArgs>(OnPortStateEvent));
				// A failing binder dispose is swallowed so disposal still completes after the
				// handlers are detached.
				try
					{
					binder.Dispose();
					}
				catch (Exception) { }
				}
			}

		/// <summary>
		/// The name that the physical port wishes to be known as
		/// </summary>
		public string FriendlyName
			{
			get
				{
				return port.FriendlyName;
				}
			}

		/// <summary>
		/// The name that the physical port wishes to be shown as to the user
		/// </summary>
		public string DisplayName
			{
			get
				{
				return port.DisplayName;
				}
			}

		/// <summary>
		/// True if the port is currently open and working
		/// </summary>
		public bool IsOpen
			{
			get
				{
				// Only some members check the thread; the name properties and Port can be read
				// from any thread.
				binder.CheckThread();
				return port.IsOpen;
				}
			}

		/// <summary>
		/// a short descriptive name
		/// </summary>
		public string ShortName
			{
			get
				{
				return port.ShortName;
				}
			}

		/// <summary>
		/// Cause any buffered data on this channel to be dropped or written to whatever else we are going to write it to
		/// </summary>
		public void Flush()
			{
			binder.CheckThread();
			encoderDecoder.Flush();
			}

		public string OpenOrClose(bool open)
			{
			binder.CheckThread();
			return port.OpenOrClose(open);
			}

		/// <summary>
		/// Send a data packet (if we are open)
		/// </summary>
		/// <param name="pdu">the data packet to send</param>
		/// <returns>true if the packet was acepted by the port for transmission</returns>
		public bool SendData(ProtocolDataUnit pdu)
			{
			binder.CheckThread();

			bool writeResult = false;
			// Any exception from encoding or writing is reported as false, never thrown to the
			// caller.
			try
				{
				// A closed port skips encoding and returns false.
				if (port.IsOpen)
					writeResult = port.WriteBytes(EncoderDecoder.Encode(pdu), pdu.RetryWrite);
				}
			catch (Exception)
				{
				writeResult = false;
				}
			return writeResult;
			}

		/// <summary>
		/// the type of channel this is (bluetooth, tcp, rs232 etc)
		/// </summary>
		public abstract CommsSettings.CommsType CommsType
			{
			get;
			}

		/// <summary>
		/// True if this channel is currently connected to something
		/// </summary>
		public abstract bool Connected
			{
			get;
			}

		/// <summary>
		/// The EncoderDecoder tied to this port.
		/// </summary>
		protected IEncoderDecoder EncoderDecoder
			{
			get
				{
				binder.CheckThread();

				return encoderDecoder;
				}
			}

		/// <summary>
		/// The Port tied to this channel.
		/// </summary>
		protected IPhysicalPort Port
			{
			get
				{
				return port;
				}
			}

		/// <summary>
		/// Event triggered when the channel's state changes (open/closed)
		/// </summary>
		public event EventHandler<ChannelStateEventArgs> ChannelStateChange
			{
			add
				{
				this.channelStateChange += value;
				}
			remove
				{
				this.channelStateChange -= value;
				}
			}

		/// <summary>
		/// Event triggered when a packet has been received and decoded
		/// </summary>
		public event EventHandler<ChannelTxCompleteEventArgs> PduRxd
			{
			add
				{
				// Received packets are stored in and raised from this field by OnPduRxd.
				this.channelTxCompleteEvent += value;
				}
			remove
				{
				this.channelTxCompleteEvent -= value;
				}
			}

		private void OnPDURxd(object sender, PDUEventArgs eventParam)
			{
			binder.CheckThread();

			OnPduRxd(eventParam.EventParameter);
			}

		/// <summary>
		/// The port's state is changing, fire an event.
		/// </summary>
		/// <param name="state">True means we are now open</param>
		private void OnStateChange(bool state)
			{
			// True from the port maps to Open, false to Closed.
			ChannelState eventState = state ? ChannelState.Open : ChannelState.Closed;
			EventSource.TriggerSync(channelStateChange, this, new ChannelStateEventArgs(eventState));
			}

		/// <summary>
		/// We've received a pdu from the decoder, make it available to our consumers
		/// </summary>
		/// <param name="pdu">the received data packet</param>
		private void OnPduRxd(ProtocolDataUnit pdu)
			{
			EventSource.TriggerSync(channelTxCompleteEvent, this, new ChannelTxCompleteEventArgs(pdu));
			}

		private void OnPortDataRxd(object sender, PortDataRxdEventArgs eventParam)
			{
			binder.CheckThread();
			// Decoded packets come back through OnPDURxd and are raised as PduRxd.
			EncoderDecoder.Decode(eventParam.EventParameter);
			}

		private void OnPortStateEvent(object sender, PortStateEventArgs eventParam)
			{
			binder.CheckThread();

			OnStateChange(eventParam.EventParameter);
			}
		}
	}
