/*
 * Keeps a TLS connection over TCP to a server and matches each response to its request by a 16-bit
 * sequence id. SetConnectionIP stores the server address and starts connecting through the base
 * class, whose Connect call lands in the private Connect that opens the socket, runs the TLS
 * handshake and hands the connection state to Receive. Send registers a responder under a fresh
 * sequence id before writing, and ProcessReceivedMessage finds it again when the base class
 * delivers a message with that id. SendAndBlock layers a wait on an event over this callback path,
 * and a failed connect or Disconnect closes the socket and raises ConnectionDisconnected.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using DorsaTro.Common.Utils;
using System.Threading;

namespace DorsaTro.Comms.Socket_Comms
{
    public abstract class ClientBase : ClientServerBase
    {
        /// <summary>
        /// Milliseconds; the default wait of SendAndBlock and also its lower bound.
        /// </summary>
        protected const int PELRETO_TCP_TIMEOUT = 6000;

        /// <summary>
        /// Static, so sequence ids are allocated under one lock shared by every client instance.
        /// </summary>
        private static readonly object syncLock = new object();
        private UInt16 nextSequenceID = 0;
        private ConnectionState state;
        private IPAddress serverIPAddress;
        private TcpClient client;

        protected abstract int PortNumber { get; }

        public event EventHandler<EventArgs> ConnectionDisconnected;

        /// <summary>
        /// Return true to keep the entry registered for further messages under the same id, false
        /// to have it removed after this one.
        /// </summary>
        public delegate bool ClientMessageResponder(ByteArray msg, object info);
        private class ClientMessageContext : Tuple<ClientMessageResponder, object>
        {
            public ClientMessageContext(ClientMessageResponder item1, object item2)
                : base(item1, item2)
            {
            }
        }
        /// <summary>
        /// Pending requests keyed by sequence id; the sends and ProcessReceivedMessage take its
        /// lock before touching it.
        /// </summary>
        private Dictionary<UInt16, ClientMessageContext> messageCallbacks = new Dictionary<UInt16, ClientMessageContext>();

        public ClientBase()
        {
        }

        private void Connect(IPAddress server)
        {
            try
            {
                this.client = new TcpClient();
                IAsyncResult result = this.client.BeginConnect(server, this.PortNumber, null, null);
                // Waits at most three seconds for the TCP connect; a timeout or any exception
                // during connect or handshake ends in Disconnected.
                var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(3));
                if (success && (this.client != null))
                {
                    this.client.EndConnect(result);
                    var sslStream = new System.Net.Security.SslStream(this.client.GetStream(), false, new System.Net.Security.RemoteCertificateValidationCallback(ValidateCertificate), null);

                    // Timeouts are set on the stream before the handshake and set again for normal
                    // traffic once it has completed.
                    this.SetSSLTimeouts(sslStream);
                    
                    var tls_MaxVersion = System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls12;
                            
                    // The local machine's host name is given as the target host, and the handshake
                    // may use TLS 1.0 or TLS 1.2.
                    sslStream.AuthenticateAsClient(Dns.GetHostName(), null, tls_MaxVersion, false);
                    var stream = sslStream as System.IO.Stream;
                    this.SetTrafficTimeouts(sslStream);


                   // Connected stays false until this state exists, so sends made before this
                   // point are refused.
                   this.state = new ConnectionState(this.client, stream, this.ClientIP.ToString());
                    this.Receive(this.state);
                }
                else
                {
                    this.Disconnected();
                }
            }
            catch
            {
                this.Disconnected();
            }
        }

        protected void SetConnectionIP(IPAddress ip)
        {
            // Any existing connection is dropped first; passing null only disconnects.
            if (this.Connected)
            {
                this.Disconnect_Me();
            }

            this.serverIPAddress = ip;
            if (this.serverIPAddress != null)
            {
                this.StartConnecting();
            }
        }

        public void Disconnect()
        {
            this.Disconnect_Me();
        }

        protected virtual void Disconnect_Me()
        {
            // With the address cleared, the Connect override has nothing to connect to until
            // SetConnectionIP is called again.
            this.serverIPAddress = null;

            if (this.Disconnected() || (this.serverIPAddress != null))
            {
                this.StopConnecting();
            }
        }

        protected virtual bool Disconnected()
        {
            bool res = false;

            // Returns true only when a client was actually closed, and raises
            // ConnectionDisconnected only then.
            if (this.client != null)
            {
                if (this.client != null)
                {
                    this.client.Close();
                    this.client = null;
                }

                this.ConnectionDisconnected?.Invoke(this, EventArgs.Empty);

                res = true;
            }

            return res;
        }

        protected override void Connect()
        {
            if (this.serverIPAddress != null)
            {
                this.Connect(this.serverIPAddress);
            }
        }

        public override bool Connected
        {
            get { return ((this.client != null) && this.client.Connected && (this.state != null)); }
        }

        public IPAddress ServerIP
        {
            get { return this.serverIPAddress; }
        }

        public IPAddress ClientIP
        {
            get
            {
                // Reads the remote endpoint of the socket, falling back to the loopback address
                // when it is not an IP endpoint.
                var endPoint = this.client.Client.RemoteEndPoint as System.Net.IPEndPoint;
                if (endPoint != null)
                {
                    return endPoint.Address;
                }
                else
                {
                    return IPAddress.Loopback;
                }
            }
        }

        private static bool ValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslErrors)
        {
            return true;
        }



        public bool Send(ByteArray msg, ClientMessageResponder responder, object info)
        {
            bool result = false;

            // When not connected nothing is registered and false is returned.
            if (this.Connected)
            {
                UInt16 id;
                lock(messageCallbacks)
                {
                    id = GetNextAvailableSequenceID();
                    // Registered before the write so that a reply arriving quickly still finds its
                    // responder.
                    messageCallbacks[id] = new ClientMessageContext(responder, info);
                }
                this.Send(this.state.Stream, id, msg);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same as the ByteArray overload, but it gives no result showing whether anything was
        /// sent.
        /// </summary>
        public void Send(string msg, ClientMessageResponder responder, object info)
        {
            if (this.Connected)
            {
                UInt16 id;
                lock(messageCallbacks)
                {
                    id = GetNextAvailableSequenceID();
                    messageCallbacks[id] = new ClientMessageContext(responder, info);
                }
                this.Send(this.state.Stream, id, msg);
            }
        }

        /// <summary>
        /// Called with the messageCallbacks lock held, so the ids it skips cannot change while it
        /// searches.
        /// </summary>
        private UInt16 GetNextAvailableSequenceID()
        {
            UInt16 lastUsedID = 0;
            lock (syncLock)
            {
                lastUsedID = nextSequenceID;
                lastUsedID++;

                // Skips ids that still have a pending entry; e.g. with nextSequenceID at 4 and ids
                // 5 and 6 pending it returns 7 and stores 7. The unsigned counter wraps from 65535
                // to 0.
                while (messageCallbacks.ContainsKey(lastUsedID))
                {
                    lastUsedID++;
                }

                nextSequenceID = lastUsedID;
            }

            return lastUsedID;
        }
        
        protected sealed override void ProcessReceivedMessage(ConnectionState state, UInt16 sequenceID, ByteArray msg)
        {
            ClientMessageContext context;
            bool found;
            lock (messageCallbacks)
            {
                found = messageCallbacks.TryGetValue(sequenceID, out context);
            }
            if (found)
            {
                bool keepMessageQueued = false;
                // The responder runs outside the lock; a null responder counts as done, so its
                // entry is removed.
                if (context.Item1 != null)
                {
                    keepMessageQueued = context.Item1.Invoke(msg, context.Item2);
                }

                if (!keepMessageQueued)
                {
                    lock (messageCallbacks)
                    {
                        messageCallbacks.Remove(sequenceID);
                    }
                }
            }
            else
            {
                // Messages whose id has no pending entry, including late replies to finished
                // requests, are only logged.
                Diagnostics.Log(DiagnosticsLevel.Warning, string.Format(DorsaTro.Strings.UnexpectedTCPResponse, sequenceID));
            }
        }

        #region Send and block
        private class BlockingContext
        {
            public ByteArray Response;
            public ManualResetEvent Handle = new ManualResetEvent(false);
        }

        public ByteArray SendAndBlock(ByteArray msg)
        {
            return this.SendAndBlock(msg, PELRETO_TCP_TIMEOUT);
        }

        /// <summary>
        /// The wait is never shorter than PELRETO_TCP_TIMEOUT, e.g. 1000 becomes 6000. The result
        /// is null when not connected or when no reply arrives in time.
        /// </summary>
        public ByteArray SendAndBlock(ByteArray msg, int timeoutInMs)
        {
            timeoutInMs = Math.Max(timeoutInMs, PELRETO_TCP_TIMEOUT);
            BlockingContext waiter = new BlockingContext();
            bool blocked = Send(msg, BlockingResponder, waiter);
            if (blocked)
            {
                var gotResponse = waiter.Handle.WaitOne(timeoutInMs);
            }
            return waiter.Response;
        }

        public string SendAndBlock(string msg)
        {
            var rspDataString = this.SendAndBlock(StringToData(msg));
            string res = null;

            // Null means no response, so no conversion happens and null is returned.
            if (rspDataString != null)
            {
                res = DataToString(rspDataString);
            }

            return res;
        }

        /// <summary>
        /// Stores the reply and releases the waiting thread; returning false removes the entry, so
        /// only the first reply is kept.
        /// </summary>
        private bool BlockingResponder(ByteArray response, object info)
        {
            (info as BlockingContext).Response = response;
            (info as BlockingContext).Handle.Set();

            return false;
        }

        #endregion
    }
}
