/*
 * Runs the client side of a TCP link to a remote server as a process-wide singleton, using the
 * port number 12399 that it supplies to ClientBase. It logs in, negotiates versions, tunnels
 * database requests and turns module data and port events into .NET events. Connect logs in again
 * with cached credentials and then arms a one-shot one-second timer. The timer keeps asking for
 * the device list until a module comes back, and registers for each module's port events. A
 * successful login sends a one-time database-event subscription, whose replies go to
 * DatabaseEventResponder, and reads the server comms version that GetFeatureSupported waits on.
 * Requests are byte arrays whose first byte selects the operation; SendAndBlock returns a reply or
 * null directly, while Send takes a responder callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Timers;
using DorsaTro.Common.Utils;
using G801Database;
using G801Database.Data;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms.Socket_Comms
{
    public class RemoteCommsClient : ClientBase
    {
        /// <summary>
        /// Gates many public methods through AssertIsClient, which throws while this is false, so
        /// it must be set before the singleton is used for any traffic.
        /// </summary>
        public static bool IAmG801Client = false;

        /// <summary>
        /// Payload of DataRxd: the module the reply came from and the rest of the reply, parsed as
        /// port data.
        /// </summary>
        public class LegacyGencomDataRxdEventArgs : EventArgs
        {
            public long moduleId;
            public PortDataRxdEventArgs portArgs;
        }

        //occurs when we receive gencom data from the remote client
        public event EventHandler<LegacyGencomDataRxdEventArgs> DataRxd;

        /// <summary>
        /// Payload of PortStateChange, raised for port event replies whose event type byte is 'P'.
        /// </summary>
        public class PortStateChangeEventArgs : EventArgs
        {
            public long moduleId;
            public PortStateEventArgs state;
        }

        /// <summary>
        /// Payload of CommsStartupFailed, raised for port event replies whose event type byte is
        /// 'S'.
        /// </summary>
        public class CommsStartupFailEventArgs : EventArgs
        {
            public long moduleId;
        }

        public event EventHandler<CommsStartupFailEventArgs> CommsStartupFailed;

        public event EventHandler<PortStateChangeEventArgs> PortStateChange;

        public event EventHandler<DatabaseEventEventArgs> DatabaseChangedEvent;

        /// <summary>
        /// Carries the current result and the session's Authentication to
        /// AuthenticationChangedEvent subscribers.
        /// </summary>
        public class AuthenticationEventArgs : EventArgs
        {
            public AuthenticationResult Result;
            public Authentication Authentication;
        }

        public event EventHandler<AuthenticationEventArgs> AuthenticationChangedEvent;

        public event EventHandler<EventArgs> RemotePermissionError;

        private AuthenticationResult m_AuthenticationResult;

        public AuthenticationResult AuthenticationResult
        {
            get { return m_AuthenticationResult; }
        }

        /// <summary>
        /// Treats ServerBitNewer and ServerTooNew as logged in as well as Authenticated, because
        /// the server still accepted the login and only the versions differ; every other result,
        /// including NoAttempt, gives false.
        /// </summary>
        public bool Authenticated
        {
            get
            {
                var authenticated = false;

                var result = this.m_AuthenticationResult;
                switch (result)
                {
                    case AuthenticationResult.ServerBitNewer:
                    case AuthenticationResult.ServerTooNew:
                    case AuthenticationResult.Authenticated:
                        authenticated = true;
                        break;
                    default:
                        break;
                }

                return authenticated;
            }
        }

        private Authentication m_Authentication;

        public Authentication Authentication
        {
            get { return m_Authentication; }
            private set { m_Authentication = value; }
        }

        /// <summary>
        /// Used by the two-argument Authenticate, so a login normally offers client version 4.0.
        /// </summary>
        static readonly Version NEWEST_CLIENT_VERSION = new Version(4, 0);

        public static readonly Version OldV2ClientVersion = new Version(2, 0);

        public static readonly Version PassthroughClientVersion = new Version(1, 1);

        /// <summary>
        /// Set after the first successful login on a connection, when the database-event
        /// subscription is sent, so later logins do not subscribe again.
        /// </summary>
        private bool m_LoggedIn = false;

        /// <summary>
        /// One-shot timer (AutoReset false) whose handler re-enables it until module registration
        /// succeeds.
        /// </summary>
        System.Timers.Timer m_DisconnectedTimer;

        Version m_ServerCommsVersion;
        public Version ServerCommsVersion
        {
            get { return m_ServerCommsVersion; }
            private set { m_ServerCommsVersion = value; }
        }

        /// <summary>
        /// Can block the calling thread for up to PELRETO_TCP_TIMEOUT ms while no version has been
        /// read, so it should not be called on a thread that the version read itself depends on.
        /// </summary>
        public bool GetFeatureSupported(Feature feature)
        {
            //wait until the server comms version has been retrieved
            for (int waited = 0; ServerCommsVersion == null && waited < PELRETO_TCP_TIMEOUT; waited += 5)
            {
                // Polls every 5 ms for as long as one request may take; a version still unread
                // then (for example after a failed login) means the feature is not supported.
                Thread.Sleep(5);
            }
            // ServerCommsVersion may still be null here, and that null is handed to
            // FeatureNegotiation unchanged.
            return FeatureNegotiation.IsFeatureSupported(feature, ServerCommsVersion);
        }

        #region ClientBase overrides

        protected override int PortNumber
        {
            get { return 12399; }
        }

        public static void AssertIsClient()
        {
            if (!IAmG801Client)
            {
                throw new Exception(StringTable.Strings.ClientOnlyException);
            }
        }

        //need to override this because we need to authenticate ourselves
        protected override void Connect()
        {
            // Throws before base.Connect when the process is not flagged as a client, so no socket
            // is opened.
            AssertIsClient();

            base.Connect();

            if (Connected)
            {
                //TD-41808 -> Save current authentication result to trigger the event if relogin didn't change it
                AuthenticationResult currentResult = m_AuthenticationResult; 
                //TD-41808 -> Fix to handle case when the communication loses
                this.ReloginIfCredentialsCached();
                // Authenticate raises AuthenticationChangedEvent only when the result changes, so
                // without this check a reconnect whose login gives the same result would not
                // notify subscribers.
                if (m_AuthenticationResult == currentResult) 
                {
                    EventSource.Trigger(AuthenticationChangedEvent, this, new AuthenticationEventArgs() { Result = m_AuthenticationResult, Authentication = this.Authentication });
                }
                // Starts module registration about one second after connecting; see
                // DisconnectedTimerElapsed.
                m_DisconnectedTimer.Enabled = true;
            }
        }

        protected override void Disconnect_Me()
        {
            base.Disconnect_Me();

            // Clearing the cached user here means a later Connect finds no credentials and does
            // not log in again.
            m_AuthenticatedUser = String.Empty;
            m_AuthenticatedHash = String.Empty;
            lock (m_RegisteredModules)
            {
                // Emptied so that RegisterForEvents sends registrations again for every module on
                // the next connection.
                m_RegisteredModules.Clear();
            }
            // Raises the event only on a real change, so repeated disconnects do not notify again
            // once the result is NoAttempt.
            if (m_AuthenticationResult != AuthenticationResult.NoAttempt)
            {
                m_AuthenticationResult = AuthenticationResult.NoAttempt;
                Authentication = new Authentication();
                EventSource.Trigger(AuthenticationChangedEvent, this, new AuthenticationEventArgs() { Result = m_AuthenticationResult, Authentication = this.Authentication });
            }
        }

        protected override bool Disconnected()
        {
            // Resetting this makes the next successful login resend the database-event
            // subscription on the new connection.
            m_LoggedIn = false;
            return base.Disconnected();
        }

        public void ConnectTo(string ip)
        {
            AssertIsClient();

            IPAddress toConnectTo = null;
            // When parsing fails toConnectTo stays null, and that null is still passed to
            // SetConnectionIP.
            IPAddress.TryParse(ip, out toConnectTo);

            // Any non-empty string clears the credentials, even the current address or one that
            // fails to parse; a null or empty string keeps them, so a later Connect can log in
            // again.
            if (!String.IsNullOrEmpty(ip))
            {
                //forget the cached credentials when connecting to a new address
                this.m_AuthenticatedUser = String.Empty;
                this.m_AuthenticatedHash = String.Empty; 
            }

            SetConnectionIP(toConnectTo);
        }
        #endregion

        #region singleton on start

        private static RemoteCommsClient _instance;

        public static RemoteCommsClient Instance
        {
            get
            {
                // The lock stops two threads that read Instance at the same moment from each
                // creating a client and subscribing twice to DBClient.ClientRequest.
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new RemoteCommsClient();                        
                    }

                    return _instance;
                }
            }
        }
        #endregion singleton on start

        private string m_AuthenticatedUser = String.Empty;

        private string m_AuthenticatedHash = String.Empty;

        public string AuthenticatedUser
        {
            get
            {
                return m_AuthenticatedUser;
            }
        }

        /// <summary>
        /// Module ids already sent an 'E','P' registration on this connection; guarded by locking
        /// the list itself, since timer, responder and caller threads all touch it.
        /// </summary>
        private List<Int64> m_RegisteredModules = new List<Int64>();

        private static readonly object _lockObject = new object();

        private RemoteCommsClient()
        {
            // From the first time Instance is read, every DBClient request is carried over this
            // connection.
            DBClient.ClientRequest += new EventHandler<ClientRequestEventArgs>(DBClient_ClientRequest);

            Authentication = new Authentication();

            m_DisconnectedTimer = new System.Timers.Timer(1000);
            m_DisconnectedTimer.Elapsed += new ElapsedEventHandler(DisconnectedTimerElapsed);
            m_DisconnectedTimer.Enabled = false;
            m_DisconnectedTimer.AutoReset = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread. With AutoReset false, each path that re-enables the timer
        /// makes one more attempt a second later, so it retries every second while disconnected or
        /// while the device list is empty, and stops once any module is returned.
        /// </summary>
        private void DisconnectedTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (Connected)
            {
                if (!RegisterForAllModuleEvents())
                {
                    //keep registering in case the server has missed the event trigger
                    m_DisconnectedTimer.Enabled = true;
                }
            }
            else
            {
                m_DisconnectedTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Returns true when the device list held at least one module. A failed request gives an
        /// empty list from GetModuleCount, so false means either no modules or no reply.
        /// </summary>
        private bool RegisterForAllModuleEvents()
        {
            var recevedAModule = false;
            // Blocks on SendAndBlock, so each attempt waits for the device list reply before it
            // registers.
            var modules = Instance.RequestDeviceList();
            foreach (var module in modules)
            {
                recevedAModule = true;
                // Modules already in m_RegisteredModules are skipped inside RegisterForEvents, so
                // repeated attempts send no duplicate registrations.
                RegisterForEvents(module.ModuleID, true);
            }
            return recevedAModule;
        }

        private bool DatabaseEventResponder(ByteArray requestData, object requestId)
        {
            //a database event has been received from the server
            AssertIsClient();

            // The first two values of the event message are read off first, so the remaining bytes
            // start where DatabaseEventEventArgs expects them.
            var args = requestData.Extract();
            var reqId = requestData.Extract();

            // This call spins until ServerCommsVersion is set, so a database event that arrives
            // before the version details are read blocks this responder until they are, or until
            // one request's timeout has passed.
            var V4_port = GetFeatureSupported(Feature.ReadPin);

            var dbEvent = new DatabaseEventEventArgs(requestData, V4_port);
            // ReadPin events are consumed here and never reach DatabaseChangedEvent subscribers.
            if (dbEvent.Event == DatabaseEventEventArgs.EventType.ReadPin)
                return true;

            TriggerModuleEvent(dbEvent);
            switch (dbEvent.Event)
            {
                case DatabaseEventEventArgs.EventType.AddModule:
                    {
                        //module was added so register for events
                        RegisterForEvents(dbEvent.ID.id, true);
                    }
                    break;
                case DatabaseEventEventArgs.EventType.ModuleDeleted:
                    {
                        // A deleted module ends the whole connection, which also clears the cached
                        // credentials and the registered module list.
                        Disconnect_Me();
                    }
                    break;
                default:
                    {
                    }
                    break;
            }

            // Returns true for every event that is handled.
            return true;
        }

        public void TriggerModuleEvent(DatabaseEventEventArgs args)
        {
            EventSource.Trigger(DatabaseChangedEvent, this, args);
        }

        void DBClient_ClientRequest(object sender, ClientRequestEventArgs e)
        {
            AssertIsClient();

            var requestData = e.data;
            // The 'B' prefix is what marks the DBClient payload as a database request on this
            // link. The reply, or null, goes back to DBClient through e.response.
            requestData.Insert(0, (byte)'B');
            e.response = SendAndBlock(requestData, e.minTimeoutInms);
        }

        private void ReloginIfCredentialsCached()
        {
            AssertIsClient();

            // Authentication stores a placeholder name for an empty user, so a session logged in
            // without a user name is still logged in again by this check.
            if (!string.IsNullOrEmpty(m_AuthenticatedUser))
            {
                Authenticate(m_AuthenticatedUser, m_AuthenticatedHash);
            }
        }

        public AuthenticationResult Authenticate(string userName, string hashPassword)
        {
            return Authenticate(userName, hashPassword, NEWEST_CLIENT_VERSION.Major, NEWEST_CLIENT_VERSION.Minor);
        }

        public AuthenticationResult Authenticate(string userName, string hashPassword, int majorVersion, int minorVersion)
        {
            // Stays CommsFailed when no reply arrives. When a reply says the login failed, the
            // server's own result code is kept.
            AuthenticationResult result = AuthenticationResult.CommsFailed;
            AssertIsClient();

            var loggedIn = false;

            // Cached credentials, version and authentication are cleared before the request, so a
            // failed login leaves none of the previous session behind and GetFeatureSupported
            // waits for a new version to be read.
            m_AuthenticatedUser = string.Empty;
            m_AuthenticatedHash = string.Empty;
            Authentication = new Authentication();
            ServerCommsVersion = null;

            // Need to be able to pass 0,0 for authentication purposes.
            var reply = SendAuthenticationRequest(userName, hashPassword, majorVersion, minorVersion);
            if (reply != null)
            {
                result = (AuthenticationResult)reply.Extract();
                loggedIn = reply.ExtractBool();
                if (loggedIn == true)
                {
                    // May replace the result with the reply to a second request; see
                    // DoVersionCheck.
                    result = DoVersionCheck(result);
                    //remember these values for when we reconnect
                    m_AuthenticatedUser = userName;
                    if (String.IsNullOrEmpty(userName))
                    {
                        m_AuthenticatedUser = G801Strings.nonAuthenticatedUser;
                    }
                    m_AuthenticatedHash = hashPassword;
                    // The Authentication details are read from the part of the reply that comes
                    // after the result and the logged-in flag.
                    Authentication = new Authentication(reply);
                }
            }

            if (m_AuthenticationResult != result)
            {
                m_AuthenticationResult = result;
                EventSource.Trigger(AuthenticationChangedEvent, this, new AuthenticationEventArgs() { Result = m_AuthenticationResult, Authentication = this.Authentication });
            }

            // The database-event subscription runs only on the first successful login of a
            // connection and the version query on every successful login; Disconnected resets
            // m_LoggedIn so the subscription runs again after a reconnect.
            if (loggedIn && (!m_LoggedIn))
            {
                var myRequest = new ByteArray();
                myRequest.Add((byte)'E');
                myRequest.Add((byte)'M');

                // Sent with Send and a responder, not SendAndBlock, so database events that the
                // server pushes later reach DatabaseEventResponder.
                base.Send(myRequest, new ClientMessageResponder(DatabaseEventResponder), null);
                m_LoggedIn = true;
            }
            if (loggedIn)
            {
                // GetFeatureSupported callers blocked since ServerCommsVersion was cleared above
                // are released only when this returns details; if it returns null they wait out
                // their timeout.
                var versionInfo = DBClient.GetVersionDetails(null);
                if (versionInfo != null)
                {
                    ServerCommsVersion = versionInfo.serverCommsVersion;
                }
            }

            return result;
        }

        private AuthenticationResult DoVersionCheck(AuthenticationResult currentResult)
        {
            //check whether we should change the version or not - depends if
            //we're connected via passthrough, which only supports client 1.1
            switch (currentResult)
            {
                case AuthenticationResult.ServerTooNew:
                case AuthenticationResult.ServerBitNewer:
                    {
                        var myRequest = new ByteArray();
                        myRequest.Add((byte)'a');
                        myRequest.Add((UInt32)PassthroughClientVersion.Major);
                        myRequest.Add((UInt32)PassthroughClientVersion.Minor);
                        var reply = SendAndBlock(myRequest);
                        if (reply != null)
                        {
                            reply.Extract();
                            currentResult = (AuthenticationResult)reply.Extract();
                        }
                    }
                    break;
                case AuthenticationResult.Authenticated:
                    {
                        if (PassthroughClientVersion.Major > 1)
                        {
                            currentResult = AuthenticationResult.ServerTooOld;
                        }
                        else if (PassthroughClientVersion.Minor > 1)
                        {
                            currentResult = AuthenticationResult.ServerBitOlder;
                        }
                    }
                    break;
            }
            return currentResult;
        }

        private ByteArray SendAuthenticationRequest(string userName, string hashPassword, int majorVersion, int minorVersion)
        {
            var myRequest = new ByteArray();
            myRequest.Add((byte)'A');
            myRequest.AddUString(userName);
            myRequest.AddUString(hashPassword);
            myRequest.Add((UInt32)majorVersion);
            myRequest.Add((UInt32)minorVersion);
            // The first byte of the reply is skipped here, so callers read the result code and
            // logged-in flag directly. A null reply means the request got no response.
            var reply = SendAndBlock(myRequest);
            if (reply != null)
            {
                reply.Extract();
            }
            return reply;
        }

        protected override void ConnectionWatchdogElapsed()
        {
            if (Connected)
            {
                // Up to five pings, each waiting up to 1000 ms, so a dead link is detected after
                // about five seconds. The first ping that gets a reply stops the loop.
                var pingOn = false;

                for (var i = 0; i < 5; i++)
                {
                    var pingRequest = new ByteArray();
                    pingRequest.Add((byte)'P');

                    var response = SendAndBlock(pingRequest, 1000);

                    if (response != null)
                    {
                        pingOn = true;
                        break;
                    }
                }
                if (!pingOn)
                {
                    // Disconnected will fire, need to stop endless timeout loops.
                    Disconnected();
                }
                else
                {
                    base.ConnectionWatchdogElapsed();
                }
            }
            else
            {
                base.ConnectionWatchdogElapsed();
            }
        }

        public void RegisterForEvents(Int64 moduleID, bool register)
        {
            AssertIsClient();

            // Despite its name, this flag is true only when the module was not yet in the list,
            // and only then is a request sent. Once an id is in the list, later calls send nothing
            // for it, whatever the value of register.
            var alreadyRegistered = false;
            lock (m_RegisteredModules)
            {
                if (!m_RegisteredModules.Contains(moduleID))
                {
                    alreadyRegistered = true;
                    m_RegisteredModules.Add(moduleID);
                }
            }

            if (alreadyRegistered)
            {
                var myRequest = new ByteArray();
                myRequest.Add((byte)'E');
                myRequest.Add((byte)'P');
                myRequest.Add(moduleID);
                myRequest.Add((byte)(register ? 1 : 0));
                // Replies to this request, and later port events for the module, are parsed by
                // DataResponderPortEvent.
                base.Send(myRequest, new ClientMessageResponder(DataResponderPortEvent), null);
            }
        }

        public void SendLegacyGencom(Int64 moduleID, ByteArray data)
        {
            AssertIsClient();

            var myRequest = new ByteArray();
            myRequest.Add((byte)'G');
            myRequest.Add(moduleID);
            // The 'G' byte and the module id go in front of the caller's data, so the caller's
            // ByteArray itself is changed.
            data.InsertRange(0, myRequest);
            base.Send(data, new ClientMessageResponder(DataResponder), null);
        }

        public List<G80xModule> RequestDeviceList()
        {
            AssertIsClient();

            var myRequest = new ByteArray();
            myRequest.Add((byte)'D');
            var response = SendAndBlock(myRequest);
            // A null response gives an empty list, not an exception.
            return GetModuleCount(response);
        }

        public bool ReadGencom(Int64 moduleID, byte page, byte register, ushort count, ClientMessageResponder responder = null, object info = null)
        {
            AssertIsClient();

            var myRequest = new ByteArray();
            myRequest.Add((byte)'R');
            myRequest.Add(moduleID);
            myRequest.Add(page);
            myRequest.Add(register);
            myRequest.Add(count);
            
            return Send(myRequest, responder, info);
        }

        /// <summary>
        /// Splits a 16-bit address into page and register bytes; for example 0x1234 gives page 0x12
        /// and register 0x34.
        /// </summary>
        public bool ReadGencom(Int64 moduleID, ushort address, ushort count, ClientMessageResponder responder = null, object info = null)
        {
            AssertIsClient();

            var page = (byte)((address & 0xFF00) >> 8);
            var register = (byte)((address & 0xFF));

            return ReadGencom(moduleID, page, register, count, responder, info);
        }

        public bool RequestFileTransferMutex(Int64 moduleId)
        {
            var myRequest = new ByteArray();
            myRequest.Add((byte)'J');
            myRequest.Add(moduleId);
            // Returns false both when the server refuses and when no reply arrives.
            var result = SendAndBlock(myRequest);

            var success = false;
            if (result != null)
            {
                success = result.ExtractBool();
            }

            return success;
        }

        public void ReleaseFileTransferMutex(Int64 moduleId)
        {
            var myRequest = new ByteArray();
            myRequest.Add((byte)'j');
            myRequest.Add(moduleId);
            // Any reply is ignored, so the caller cannot tell whether the release reached the
            // server.
            SendAndBlock(myRequest);
        }

        private bool DataResponder(ByteArray response, object dataRequest)
        {
            response.Extract();
            // The flag is read before the module id because the server writes it first; the rest
            // of the reply becomes the port data.
            var t_moduleEvntErrSent = response.ExtractBool(); // flag that indicates that there was an error triggered by m_ModuleEventRouter!=null
            var moduleId = response.ExtractL();
            var eventArgs = new LegacyGencomDataRxdEventArgs()
            { 
                moduleId = moduleId, 
                portArgs = new PortDataRxdEventArgs(response) 
            };
            if (DataRxd != null)
            {
                // Raised with a null sender, and only after the port data has been parsed.
                DataRxd(null, eventArgs);
            }  
          
            if (t_moduleEvntErrSent) // if true send permission error event trigger
            {
                EventSource.Trigger(this.RemotePermissionError, this, System.EventArgs.Empty);
            }
            return false;
        }

        private bool DataResponderPortEvent(ByteArray response, object dataRequest)
        {
            response.Extract();
            //id for module
            var moduleId = response.ExtractL();
            //event type
            var eventType = response.Extract();
            // This byte is read for every event type, so the position stays aligned even though
            // only 'P' events use it. Only the value 1 counts as connected.
            var connected = (response.Extract() == 1);

            // Event types other than 'P' and 'S' are dropped, and the method still returns true.
            switch (eventType)
            {
                case (byte)'P':
                    {
                        EventSource.Trigger(PortStateChange, null, new PortStateChangeEventArgs() { moduleId = moduleId, state = new PortStateEventArgs(connected) });
                    }
                    break;
                case (byte)'S':
                    {
                        EventSource.Trigger(CommsStartupFailed, null, new CommsStartupFailEventArgs() { moduleId = moduleId});
                    }
                    break;
            }

            return true;
        }

        private List<G80xModule> GetModuleCount(ByteArray response)
        {
            AssertIsClient();

            var modules = new List<G80xModule>();
            if (response != null)
            {
                // Parsing works on p2, built from response. Layout: a type byte, a device count,
                // then for each device a long id, two strings and a version byte.
                var p2 = new ByteArray(response);
                p2.Extract(); //type
                var devices = p2.Extract();

                for (var i = 0; i < devices; i++)
                {
                    // The fields of each record are read in order to keep the read position
                    // aligned for the next device.
                    var moduleId = p2.ExtractL();

                    var comPort = p2.ExtractUString();
                    var name = p2.ExtractUString();
                    var moduleVersion = p2.Extract();

                    modules.Add(new G80xModule(moduleId, comPort, moduleVersion));
                }
            }
            return modules;
        }
    }
}
