using System;
using System.Net.Sockets;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Direct TCP client. It reads asynchronously into a 1500-byte buffer and reconnects on a
    /// one-second timer after a drop.
    /// </summary>
    public class TcpIpClient_Direct : TcpIpClient
    {
        private TcpClient client;

        private const int READ_BUFFER_SIZE = 1500;

        private readonly string friendlyName;
        private readonly string shortName;
        private int port;
        private string host;
        private readonly byte[] readBuf = new byte[READ_BUFFER_SIZE];
        /// <summary>
        /// Set after the first successful connect, so later drops retry even without alwaysRetry.
        /// Cleared only by Close.
        /// </summary>
        private bool waitingForReconnectOnFail;
        /// <summary>
        /// Guards against starting a second BeginConnect while one is still pending.
        /// </summary>
        private bool attemptingReconnect;
        private bool alwaysRetry; //for G80x mode, we need to end up in the manual G80x 'start comms' method if can't connect, but for all others we should go 
        private bool closing; //flag to indicate the user is manually shutting down communications, causes faults to report rather than retrying
        private bool disposed;

        private ThreadBinder _binder = new ThreadBinder();

        public override event EventHandler<PortStateEventArgs> PortStateChange;

        public override event EventHandler<PortDataRxdEventArgs> DataRxd;

        public override event EventHandler<EventArgs> CommsStartupFailed;

        private readonly ThreadChecker checker = new ThreadChecker();

        private CommsTimer reconnectTimer = new CommsTimer(1000);

        private static string displayName = Communications_Comms2_Resources.TCPIPConnectionDisplayName;

        public TcpIpClient_Direct(string host, ushort port, bool alwaysRetry)
        {
            this.alwaysRetry = alwaysRetry;
            this.port = port;
            this.host = host;
            shortName = host + Library_Communications_Resources.CommsShortNameCommaSeparator + port.ToString();
            friendlyName = displayName;

            reconnectTimer.ResponseTimerExpired += EventSurrogate<EventArgs>.For(ConnectFromTimer);
        }

        #region Private methods

        private string Open()
        {
            checker.Check();

            closing = false;

            // Open always reports no error; a failed connect is signalled through PortStateChange
            // and CommsStartupFailed instead.
            if (!IsOpen && !attemptingReconnect)
            {
                Connect();
            }

            return Library_Communications_Resources.CommsErrorNoError;
        }

        private void ConnectFromTimer(object sender, EventArgs e)
        {
            if (reconnectTimer.Enabled && !closing)
            {
                Connect();
            }
            else
            {
                reconnectTimer.Enabled = false;
            }
        }

        private void Connect()
        {
            checker.Check();

            if (!IsOpen && !attemptingReconnect)
            {
                attemptingReconnect = true;
                reconnectTimer.Enabled = false;
                try
                {
                    client = new TcpClient();
                    // The callback runs on an I/O thread, not on the checker's thread.
                    client.BeginConnect(host, port, new AsyncCallback(ConnectCallback), client);
                }
                catch
                {
                    EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));
                    OnConnectFail();
                }
            }
        }

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                attemptingReconnect = false;
                TcpClient client = ar.AsyncState as TcpClient;
                // Client is null if the socket was closed before the callback ran; in that case
                // nothing happens and no failure is reported.
                if (client.Client != null && closing)
                {
                    client.Close();
                }
                else if (client.Client != null)
                {
                    client.EndConnect(ar);
                    EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(true));
                    waitingForReconnectOnFail = true;  //will determine what happens if connection disconnects
                    // This reads the field, not the local client; a newer attempt may already have
                    // replaced the field.
                    NetworkStream networkStream = this.client.GetStream();
                    this.client.GetStream().BeginRead(readBuf, 0, READ_BUFFER_SIZE, EndRead, new ReadState(networkStream, readBuf));
                }
            }
            catch
            {
                EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));
                OnConnectFail();
            }
        }

        private void EndRead(IAsyncResult ar)
        {
            ReadState buffs = (ReadState)ar.AsyncState;
            NetworkStream stream = buffs.NetStream;

            if (disposed != true)
            {
                try
                {
                    int bytesRead = stream.EndRead(ar);

                    // A zero-byte read means the peer closed the connection, so it goes to the
                    // reconnect path.
                    if (bytesRead != 0)
                    {
                        byte[] b = new byte[bytesRead];
                        // Copies the data out, because readBuf is reused by the next BeginRead.
                        Array.Copy(buffs.ByteBuffer, 0, b, 0, bytesRead);

                        EventSource.Trigger(DataRxd, null, new PortDataRxdEventArgs(new ByteArray(b)));

                        //start up a new read
                        stream.BeginRead(
                            buffs.ByteBuffer,
                            0,
                            buffs.ByteBuffer.Length,
                            EndRead,
                            buffs
                                );
                    }
                    else //connection has dropped, but we didn't find out using the connected property, and so
                    {    //got zero bytes read. Rather than return that to stx, open the port again
                        EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));
                        OnConnectFail();
                    }
                }
                catch
                {
                    try
                    {
                        EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));
                        OnConnectFail();
                    }
                    catch
                    {
                        //triggen surrogate handler may throw exception if everything is being cleaned up
                    }
                }
            }
        }

        /// <summary>
        /// This is the write-completion callback despite its name; a failed write is treated as a
        /// dropped connection.
        /// </summary>
        private void CloseCallback(IAsyncResult ar)
        {
            try
            {
                if (ar != null)
                {
                    client.GetStream().EndWrite(ar);
                }
            }
            catch
            {
                EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));
                OnConnectFail();
            }
        }

        private void OnConnectFail()
        {
            attemptingReconnect = false; //regardless

            // A fresh, unconnected TcpClient makes IsOpen false, so the next Connect call is not
            // skipped.
            client = new TcpClient(); //required to reset the state of any previous exceptions that caused this method to be invoked rather than successful comms

            // alwaysRetry, or a connection that once succeeded, keeps retrying; otherwise a single
            // startup failure is raised, unless the user is closing.
            if (alwaysRetry || waitingForReconnectOnFail) //if comms had already succeeded, keep retrying regardless
            {
                reconnectTimer.Enabled = true;
            }
            else
            {
                if (!closing)
                {
                    EventSource.Trigger(CommsStartupFailed, this, EventArgs.Empty);
                }
            }
        }

        private string Close()
        {
            checker.Check();

            string ret = string.Empty;

            try
            {
                waitingForReconnectOnFail = false;
                closing = true;
                reconnectTimer.Enabled = false;
                client.GetStream().Close();
                // Skipped if GetStream throws, for example when the socket is not connected.
                attemptingReconnect = false;
            }
            catch (Exception ex)
            {
                ret = ex.Message;
            }

            return ret;
        }

        #endregion

        public void WriteBytesInvoke(ByteArray bytes, bool retryWrite)
        {
            // Marshals onto the binder thread; the return value of WriteBytes is not passed back.
            if (_binder.InvokeRequired)
                _binder.Invoke(new ThreadBinderBase.TwoParamDel<bool, ByteArray, bool>(WriteBytes), bytes, retryWrite);
            else if (_binder.IsRunning)
                WriteBytes(bytes, retryWrite);
        }

        public override bool WriteBytes(ByteArray bytes, bool retryWrite)
        {
            // A marshalled write always reports true, whatever the real outcome.
            if (_binder.InvokeRequired)
            {
                _binder.Invoke(new ThreadBinderBase.TwoParamDel<bool, ByteArray, bool>(InternalWriteBytes), bytes, retryWrite);
                return true;
            }
            else
                return _binder.IsRunning && InternalWriteBytes(bytes, retryWrite);
        }

        /// <summary>
        /// Write all bytes in bytes to the port
        /// </summary>
        /// <param name="bytes">Bytes to write</param>
        /// <param name="retryWrite">False to indiciate a fail to write should be treated as a port oepn/close, true to attempt to write again</param>
        /// <returns>True to indicate success, else false</returns>
        private bool InternalWriteBytes(ByteArray bytes, bool retryWrite)
        {
            checker.Check();

            bool ok = false;

            try
            {
                // Returns false without error if the port is closed; ok means only that the write
                // was queued.
                if (IsOpen && client.GetStream().CanWrite)
                {
                    client.GetStream().BeginWrite(bytes.ToArray(), 0, bytes.Count, CloseCallback, null);
                    ok = true;
                }
            }
            catch (Exception)
            {
                ok = false;
                OnConnectFail();
            }

            return ok;
        }

        #region Implement IPhyscialPort

        /// <summary>
        /// Open (true) or close (false) the port
        /// </summary>
        /// <param name="open">True to open false to  close</param>
        /// <returns>An error string, which will be empty for success</returns>
        public override string OpenOrClose(bool open)
        {
            // Runs Open or Close on the binder thread and returns its result. Returns empty if the
            // binder is not running.
            if (_binder.InvokeRequired)
                return _binder.Return<string, bool>(OpenOrClose, open);

            if (_binder.IsRunning)
                return open ? Open() : Close();

            return string.Empty;
        }

        /// <summary>
        /// Requests whether the port is connected
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                // Reflects TcpClient.Connected, which reports the state of the last operation and
                // not live link health.
                bool ret = false;

                if (client != null)
                {
                    ret = client.Connected;
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets the name of this port that should be used for display purposes
        /// </summary>
        public override string ShortName => shortName;

        /// <summary>
        /// Gets the name of the port that has a more friendly user name for display purposes
        /// </summary>
        public override string FriendlyName => friendlyName;

        public override string DisplayName => displayName;

        public override string Host
        {
            get { return host; }
            set { host = value; }
        }

        public override int Port
        {
            get { return port; }
            set { port = value; }
        }

        public override void Dispose()
        {
            if (!disposed)
            {
                // Set first, so later read completions are ignored and repeated calls do nothing.
                disposed = true;

                checker.Check();

                closing = true;
                waitingForReconnectOnFail = false;
                reconnectTimer.Enabled = false;

                try
                {
                    client.Close();
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
