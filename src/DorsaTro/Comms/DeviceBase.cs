using System;
using System.Collections.Generic;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.Comms
{
    public abstract class DeviceBase : IDisposable
    {
        //Provision of device opening and guaranteed single thread access to device
        //and methods for closing communications channels

        private readonly List<OpenToken> openTokens = new List<OpenToken>();

        protected readonly ThreadBinder boundThread = new ThreadBinder();

        private readonly ChannelBase channel;
        protected CommsTimer responseTimer = null;

        ProtocolDataUnit txPdu;
        private bool bSendingData = false;
        private ProtocolDataUnit queuedPdu = null;
        private bool disposeOnClosed = false;
        private bool disposed;

        #region Event implementation

        public event EventHandler<EventArgs> CommsStartupFailed;

        public event EventHandler<EventArgs> DeviceOpened;

        public event EventHandler<EventArgs> DeviceClosed;

        public event EventHandler<PDUEventArgs> PDURxd;

        public event EventHandler<EventArgs> UnsolicitedDataRxd;

        public event EventHandler<PDUEventArgs> MessageTimeout;

        public event EventHandler<EventArgs> Disposed;

        private void _Channel_ChannelStateChange(object sender, ChannelStateEventArgs e)
        {
            //Devices only need to become aware of the channel going
            //open or closed at this stage. Case opening channels is not
            //applicable and can be safely ignored.
            switch (e.EventParameter)
            {
                case ChannelState.Open:
                    EventSource.Trigger(DeviceOpened, this, EventArgs.Empty);
                    break;
                case ChannelState.Closed:
                    EventSource.Trigger(DeviceClosed, this, EventArgs.Empty);
                    // The flag is cleared before disposing so that this closed event triggers
                    // disposal only once. Dispose's own ForceClose finds no tokens and does not
                    // change the channel state again.
                    if (disposeOnClosed)
                    {
                        //Dispose devices at this stage - but only after they have fired
                        //the close event.
                        disposeOnClosed = false;
                        Dispose(true);
                    }
                    break;
            }
        }

        private void _channel_CommsStartupFailed(object sender, EventArgs e)
        {
            EventSource.Trigger(CommsStartupFailed, this, EventArgs.Empty);
        }

        //The poster of this event is the timer thread, thus we must marshall back to the
        //UI thread via a shedule.
        private void _responseTimer_ResponseTimerExpired(object sender, EventArgs e)
        {
            //All event handlers run on the bound thread only.
            boundThread.CheckThread();
            //We have timed out
            if (responseTimer.Enabled)
            {
                responseTimer.Enabled = false;
                channel.Flush();
                // txPdu is cleared only after MessageTimeout handlers return, so Busy is still
                // true while they run.
                OnTimeout(txPdu);
                txPdu = null;
            }
        }

        //Event posted from the comms thread - marshall back to the UI
        private void _channel_PduRxd(object sender, ChannelTxCompleteEventArgs e)
        {
            bool acked = false;

            //All event handlers run on the bound thread only.
            boundThread.CheckThread();

            // Reply handling runs only while a request is in flight. With nothing in flight, acked
            // stays false and the data is reported as unsolicited.
            if (txPdu != null)
            {
                // While the derived class examines the reply, a Transmit from inside
                // channel_DataRxd is queued instead of refused, even though txPdu is still set.
                bSendingData = true;
                try
                {
                    //Base class will signal whether pDataIn is an ACK or not
                    acked = channel_DataRxd(txPdu, e.EventParameter);
                }
                finally
                {
                    bSendingData = false;
                }

                // Only an acknowledging reply ends the request and stops the timer. Any other
                // reply leaves the request waiting for its response or timeout.
                if (acked)
                {
                    txPdu = null; //Message is finished
                    responseTimer.Enabled = false;
                }
            }

            if (acked)
            {
                OnPDURxd(e.EventParameter);
            }
            else
            {
                OnUnsolicitedDataRxd(e.EventParameter);
            }

            // The queued PDU goes out only after the reply events have been raised, so at most one
            // request is ever on the channel.
            if (queuedPdu != null)
            {
                ProtocolDataUnit pdu = queuedPdu;
                queuedPdu = null;
                Transmit(pdu);
            }
        }

        private string SetChannelState(bool open)
        {
            // Opening and closing run on the bound thread. The returned string is empty or null on
            // success and holds the error text otherwise.
            return boundThread.Return<string, bool>(ThreadedSetChannelState, open, true);
        }

        private void OnPDURxd(ProtocolDataUnit pdu)
        {
            EventSource.Trigger(PDURxd, this, new PDUEventArgs(pdu));
        }

        private void OnUnsolicitedDataRxd(ProtocolDataUnit pdu)
        {
            Logger.Instance.Log(Logger.Level.Debug, StringDecoder.Decode("ᒾᓗᓜᓘᓕᓒᓌᓒᓝᓎᓍᒉᓍᓊᓝᓊᒉᓛᓎᓌᓎᓒᓟᓎᓍᒉᒑᓠᓛᓘᓗᓐᒉᓏᓞᓗᓌᓝᓒᓘᓗᒕᒉᓋᓊᓍᒉᓕᓎᓗᓐᓝᓑᒉᓎᓝᓌᒨᒒᒉᒣᒣᒉᓤᒙᓦ"), new object[] { pdu.Data.ToString() });
            EventSource.Trigger(UnsolicitedDataRxd, this, new EventArgs());
        }

        protected void OnTimeout(ProtocolDataUnit pdu)
        {
            EventSource.Trigger(MessageTimeout, this, new PDUEventArgs(pdu));
        }

        /// <summary>
        /// True from a send until its acknowledgement or its timeout.
        /// </summary>
        protected bool Busy
        {
            get { return txPdu != null; }
        }

        #endregion

        protected abstract bool channel_DataRxd(ProtocolDataUnit txPDU, 
            ProtocolDataUnit rxPdu); //Can be called from any thread

        //Can be called from any thread
        protected bool Transmit(ProtocolDataUnit pdu)
        {
            return Transmit(pdu, false);
        }

        /// <summary>
        /// Returns false when the PDU cannot be taken. That happens when two are already held, or
        /// when one is in flight outside reply processing and overrideReceive is false.
        /// </summary>
        protected bool Transmit(ProtocolDataUnit pdu, bool overrideReceive)
        //Protected - only the device type that owns the device
        //object can send data.
        {   // This method should only be accessed in the same thread as the channel_DataRxd. 
            // Logging package is not reentrant.
            boundThread.CheckThread();
            bool b = true;
            lock (this)
            {
                //Implements a single PDU queue

                //This implementation allows only one active message. If a message comes in middle
                //of receiving a message, the only valid action is to queue the next message.
                if (txPdu == null)
                {
                    //Not currently sending anything (could be waiting for a 
                    //response, bSendingData==false)
                    txPdu = pdu;
                    //Some drivers (e.g. FTDI) can fail to open. We need to avoid opening the port too often.
                    System.Threading.Thread.Sleep(25);
                    channel.SendData(pdu);
                    // The timer starts only after the send, and it stays enabled until an
                    // acknowledgement or an expiry.
                    responseTimer.Enabled = true;
                }
                else if (queuedPdu == null)
                {
                    //Are we currently in the process of receiving/sending a response?
                    if (bSendingData || overrideReceive)
                    {
                        queuedPdu = pdu;
                    }
                    else b = false; //We have to wait until we are finished processing
                }
                else
                {
                    b = false;
                } //We already have two messages outstanding...
            }
            return b;
        }

        protected void ThreadedSetResponseTime(int responseTime)
        {
            responseTimer.ResponseTime = responseTime;
        }

        protected string ThreadedSetChannelState(bool open)
        {
            return channel.OpenOrClose(open);
        }

        internal DeviceBase(ChannelBase channel, int responseTime)
        {
            responseTimer = new CommsTimer(responseTime);
            responseTimer.ResponseTimerExpired += EventSurrogate<EventArgs>.For(_responseTimer_ResponseTimerExpired);
            this.channel = channel;
            this.channel.ChannelStateChange += _Channel_ChannelStateChange;
            this.channel.PduRxd += EventSurrogate<ChannelTxCompleteEventArgs>.For(_channel_PduRxd);
            if (this.channel is ICommsEvents)
            {
                (this.channel as ICommsEvents).CommsStartupFailed += EventSurrogate<EventArgs>.For(_channel_CommsStartupFailed);
            }
        }

        ~DeviceBase()
        {
            Dispose(false);
        }

        public override string ToString()
        {
            return FriendlyName;
        }

        #region Properties

        public string FriendlyName
        {
            get { return Channel.FriendlyName; }
        }

        public string DisplayName
        {
            get { return Channel.DisplayName; }
        }

        public string ShortName
        {
            get { return Channel.ShortName; }
        }

        public int ResponseTime
        {
            get { return responseTimer.ResponseTime; }
            // The new value is applied on the bound thread, while the getter reads the timer
            // directly.
            set { boundThread.Start<int>(ThreadedSetResponseTime, value); }
        }

        //This should not be a sceduled event.
        public ICommsChannel Channel
        {
            get { return channel; }
        }

        public bool IsOpen
        {
            get { return openTokens.Count > 0; }
        }
        #endregion

        /// <summary>
        /// Tokens share one channel, and only the first token opens it. If that open reports an
        /// error, the token is withdrawn and null is returned with the error text. If the bound
        /// thread is not running, null is returned without touching the channel.
        /// </summary>
        public OpenToken Open(out String err)
        {
            err = String.Empty;

            OpenToken result = null;
            if (boundThread.IsRunning)
            {
                result = new OpenToken();
                lock (openTokens)
                {
                    openTokens.Add(result);
                    // For example, three Open calls give three tokens but only one channel open.
                    if (openTokens.Count == 1)
                    {
                        err = SetChannelState(true);
                        if (!String.IsNullOrEmpty(err))
                        {
                            //We could not open the device, so release the client handle
                            openTokens.Remove(result);
                            result = null;
                        }
                    }
                }
            }

            else
            {
                err = Communications_Comms2_Resources.CommunicationsErrorTheDeviceIsNoLongerAvailable;
            }

            return result;
        }

        public OpenToken Open()
        {
            string err;
            return Open(out err);
        }

        public void Close(OpenToken token)
        {
            Close(token, false);
        }

        /// <summary>
        /// Only removing the last token closes the channel. A token that is null, unknown or
        /// already closed throws unless ignoreNulls is set.
        /// </summary>
        public void Close(OpenToken token, bool ignoreNulls)
        {
                lock (openTokens)
                {
                    if (openTokens.Contains(token))
                    {
                        openTokens.Remove(token);
                        //If there are no open tokens left, we can close the device
                        if (openTokens.Count == 0)
                        {
                            SetChannelState(false);
                        }
                    }
                    else
                    {
                        if (!ignoreNulls)
                        {
                            throw new DSEException("Error: Device is not open");   
                        }
                    }
                }
        }

        /// <summary>
        /// Closes the channel if any token is held and drops every token. Later Close calls with
        /// those tokens then count as unknown.
        /// </summary>
        public void ForceClose()
        {
                lock (openTokens)
                {
                    if (openTokens.Count > 0)
                    {
                        SetChannelState(false);
                    }
                    openTokens.Clear();
                }
        }

        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops. On the finalizer path (b false), no other
        /// objects are touched.
        /// </summary>
        protected virtual void Dispose(bool b)
        {
            if (!disposed)
            {
                disposed = true;
                if (b)
                {
                    // Tokens are released and the channel closed before the channel itself is
                    // disposed.
                    ForceClose();
                    channel.Dispose();
                    responseTimer.Dispose();
                    boundThread.Dispose();
                    EventSource.TriggerSync(Disposed, this, EventArgs.Empty);
                }
            }
        }

        #endregion

        public bool Connected
        {
            // Reports false as soon as disposal is pending, before the channel has actually
            // closed.
            get { return !disposed && !disposeOnClosed && channel.Connected; }
        }

        /// <summary>
        /// Disposes at once only if no token is held and no request is in flight. Otherwise
        /// disposal waits for the channel's Closed event.
        /// </summary>
        public void DisposeWhenClosed()
        {
            if (!IsOpen && txPdu == null)
            {
                Dispose(true);
            }
            else
            {
                disposeOnClosed = true;
            }
        }
    }
}
