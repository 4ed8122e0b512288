/*
 * Connects to a TCP host asynchronously, reports connection state and received bytes through
 * events, and reconnects on a timer. Opening clears the close request and starts a connect. The
 * connect callback starts a read loop that reuses one buffer. Each failure path raises a state
 * change and then either re-arms the timer or raises CommsStartupFailed. Writes are appended to a
 * queue and sent from its tail. Opening, closing, writing and disposing check the owning thread,
 * while the I/O callbacks do not.
 */
using System;
using DorsaTro.Extensions;
using System.Linq;
using System.Net.Sockets;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class TcpIpClient : PortBase, IPhysicalPort, IDisposable
    {
        private TcpClient m_tcpClient = null;
        private readonly string 	m_friendlyname = null;
        private readonly String 	m_shortname = null;
        private readonly ThreadChecker m_threadChecker = new ThreadChecker();
        private Int32 m_port = 0;
        private String m_host = null;
        /// <summary>
        /// Bytes passed to WriteBytes build up here until a write completes, and EndWriteCallback
        /// empties it.
        /// </summary>
        private DorsaTro.Common.Utils.ByteArray m_writeQueue = new ByteArray();
        private static string m_DisplayName = Communications_Comms2_Resources.TCPIPConnectionDisplayName;
        /// <summary>
        /// This one receive buffer is shared by every read on the connection, so each read callback
        /// copies out what it received before it starts the next read into it.
        /// </summary>
        private readonly byte[] m_ByteBuffer = new byte[1500];

        private CommsTimer m_commsTimer = new CommsTimer(1000);
        private Boolean m_isConnected = false;
        /// <summary>
        /// CloseConnection sets this and opening clears it. It stops the timer from reconnecting
        /// and suppresses CommsStartupFailed after a deliberate close.
        /// </summary>
        private Boolean m_closeRequested = false;
        /// <summary>
        /// When true, a failure re-arms the reconnect timer even if no connection was ever made.
        /// </summary>
        private Boolean m_PersistentConnection = false;
        
        private EventHandler<PortStateEventArgs> m_Events_PortStateChange = null;
        public virtual event EventHandler<PortStateEventArgs> PortStateChange
        {
            add { m_Events_PortStateChange += value; }
            remove { m_Events_PortStateChange -= value; }
        }

        private EventHandler<PortDataRxdEventArgs> m_Events_DataRxd = null;
        public virtual event EventHandler<PortDataRxdEventArgs> DataRxd
        {
            add { m_Events_DataRxd += value; }
            remove { m_Events_DataRxd -= value; }
        }

        private EventHandler<EventArgs> m_commsStartupFailed	= null;

		public virtual event EventHandler<EventArgs> CommsStartupFailed
		{
			add { m_commsStartupFailed += value; }
			remove { m_commsStartupFailed -= value; }
		}

        public TcpIpClient(String host, UInt16 port, Boolean persistentConnection)
        {
            m_PersistentConnection = persistentConnection;
            m_port = port;
            m_host = host;
            m_shortname = host + ":" + port;
            m_friendlyname = "tcp/ip"; 
            m_commsTimer.ResponseTimerExpired += EventSurrogate<EventArgs>.For(CommsTimer_Expired);
        }

        /// <summary>
        /// For derived ports that override the whole port surface with their own connection.
        /// </summary>
        protected TcpIpClient()
        {
        }

        /// <summary>
        /// OpenOrClose(true) takes this path. It clears any earlier close request so later failures
        /// may reconnect or report, then starts a connect. It returns an empty string because the
        /// outcome arrives later through PortStateChange.
        /// </summary>
        private String CommsTimer_Expired()
        {
            m_threadChecker.Check();

            m_closeRequested = false;

            OpenPortConnection();

            return String.Empty;
        }

        private void CommsTimer_Expired(Object sender, EventArgs args)
        {
            // Reconnects only while the timer is armed and no close was requested; otherwise the
            // timer is disabled.
            if((m_commsTimer.Enabled == true) && (m_closeRequested == false))
            {
                OpenPortConnection();
                return;
            }
            m_commsTimer.Enabled = false;
        }

        private void OpenPortConnection()
        {
            m_threadChecker.Check();

            // The timer is disarmed before each attempt, and a failure path re-arms it through
            // OnCommsTimerCheckIsConnectionRequired.
            m_commsTimer.Enabled = false;

            try
            {
                // Each attempt uses a new TcpClient, and that instance is passed as the async
                // state so the callback ends the connect on the client that started it.
                m_tcpClient = new TcpClient();
                m_tcpClient.BeginConnect(m_host, m_port, BeginConnectCallback, m_tcpClient);
            }
            catch
            {
                m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(false));
                OnCommsTimerCheckIsConnectionRequired();
            }
        }
        
        private void BeginConnectCallback(IAsyncResult ar)
        {
            try
            {
                TcpClient tcpClient = ar.AsyncState as TcpClient;

                // When Client is null, no event is raised and no read is started.
                if((tcpClient.Client != null))
                {
                    tcpClient.EndConnect(ar);
                    m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(true));
                    m_isConnected = true;

                    NetworkStream netStream = m_tcpClient.GetStream();   

                    // This starts the read loop, and each completed read schedules the next one
                    // from BeginReadCallback.
                    m_tcpClient.GetStream().BeginRead(m_ByteBuffer, 0, m_ByteBuffer.Length, BeginReadCallback, new ReadState(netStream, m_ByteBuffer));
                }
            }

            catch
            {
                m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(false));
                OnCommsTimerCheckIsConnectionRequired();
            }
        }

        private void BeginReadCallback(IAsyncResult ar)
        {
            ReadState details	= (ReadState)ar.AsyncState;
            NetworkStream stream    = details.NetStream;

            try
            {
                Int32 bytesRead = stream.EndRead(ar);

                // A zero-byte read means the peer closed the connection. The state change is
                // raised, but no reconnect is scheduled and the read loop ends.
                if(bytesRead > 0)
                {
                    // The received bytes are copied so listeners keep their data after the next
                    // read overwrites the shared buffer; for example, 12 bytes read gives a
                    // 12-byte ByteArray.
                    DorsaTro.Common.Utils.ByteArray cmd = new ByteArray(details.ByteBuffer.Take(bytesRead).ToArray());

                    m_Events_DataRxd.Trigger(null, new PortDataRxdEventArgs(cmd));
                    stream.BeginRead(details.ByteBuffer, 0, details.ByteBuffer.Length, BeginReadCallback, details);
                }
                else
                {
                    m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(false));
                }
            }
            catch
            {
                m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(false));
                OnCommsTimerCheckIsConnectionRequired();
            }
        }

        private void EndWriteCallback(IAsyncResult ar)
        {
            try
            {
                if (ar != null)
                {
                    // The queue is emptied when a write completes, so a WriteBytes call made after
                    // this point starts from an empty queue.
                    m_writeQueue.Clear();
                    m_tcpClient.GetStream().EndWrite(ar);
                }
            }

            catch
            {
                m_Events_PortStateChange.Trigger(this, new PortStateEventArgs(false));
                OnCommsTimerCheckIsConnectionRequired();
            }
        }

        private void OnCommsTimerCheckIsConnectionRequired()
        {
            // Only CloseConnection clears m_isConnected. So with a persistent connection, or after
            // any successful connect that was not closed, the timer is re-armed for another
            // attempt. A failed first connect on a non-persistent port raises CommsStartupFailed
            // unless a close was requested.
            if((m_PersistentConnection == true) ||(m_isConnected == true))
            {
                m_commsTimer.Enabled	= true;
            }
            else if(!m_closeRequested)
            {
                m_commsStartupFailed.Trigger(this, EventArgs.Empty);
            }
        }

         private String CloseConnection()
        {
            m_threadChecker.Check(); 
            
            String openOrCloseResult = String.Empty;

            try
            {
				// The flags are set before the stream is closed. Any failure callback caused by
				// the close then finds closeRequested set, so the timer handler declines to
				// reconnect and CommsStartupFailed is not raised.
				m_isConnected = false;
                m_closeRequested = true;
                m_commsTimer.Enabled = false;  // Stop the timer

                m_tcpClient.GetStream().Close();
            }

            catch(Exception exception)
            {
                // An exception, such as when there is no connected client, comes back as its
                // message instead of being thrown; success returns an empty string.
                openOrCloseResult = exception.Message;
            }

            return openOrCloseResult;
        }

        #region ICommsInterface Implementation

        /// <summary>
        /// Must be called on the owning thread. The data is appended to the queue and the last
        /// data.Count bytes of the queue are written. Returns false when the stream cannot write or
        /// BeginWrite throws.
        /// </summary>
        public virtual Boolean WriteBytes(DorsaTro.Common.Utils.ByteArray data, Boolean encoded)
        {
            m_threadChecker.Check();

            Boolean transmitResult = false;
            try
            {
                // GetStream throws when the client is absent or not connected, which leaves the
                // result false and skips sending.
                transmitResult = m_tcpClient.GetStream().CanWrite;
            }
            catch (Exception)
            {
            }

            if(transmitResult == true)
            {
                try
                {
                    m_writeQueue += data;
                    // Only the newly appended tail is written. With 3 bytes still queued and 5
                    // new, the queue holds 8 and the write covers offset 3, count 5.
                    m_tcpClient.GetStream().BeginWrite(m_writeQueue.ToArray(), m_writeQueue.Count - data.Count, data.Count, EndWriteCallback, null);
                }

                catch (Exception)
                {
                    transmitResult = false;
                    OnCommsTimerCheckIsConnectionRequired();
                }
            }
            
            return transmitResult;
        }

        public virtual String OpenOrClose(bool open)
        {
            if (open == false)
            {
                return CloseConnection();
            }
            return CommsTimer_Expired();
        }

        public virtual Boolean IsOpen
        {
            get 
            {
                Boolean open = false;

                if(m_tcpClient != null)
                {
                    // This reports the socket's Connected flag, which reflects the last I/O
                    // operation rather than a live check.
                    open	= m_tcpClient.Connected;
                }

                return open;
            }
        }

        public virtual String FriendlyName
        {
            get { return m_friendlyname; }
        }

        public virtual String ShortName
        {
            get {return m_shortname; }
        }

        public virtual String DisplayName
        {
            get { return m_DisplayName; }
        }
        #endregion

        #region PortBase Overrides


        public virtual String Host
        {
            get
            {
                return m_host;
            }
            set
            {
                m_host	= value;
            }
        }

        public virtual Int32 Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port	= value;
            }
        }

        #endregion

        public virtual void Dispose()
        {
            m_threadChecker.Check();

            try
            {
                // Errors are swallowed so that disposing a never-connected or already-closed port
                // does not throw.
                m_tcpClient.GetStream().Dispose();
                m_tcpClient.Close();
            }
            catch
            {
            }
        }
    }
}
