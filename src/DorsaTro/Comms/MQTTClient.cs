using System;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using System.Reflection;
using DorsaTro.Exceptions;
using System.Net.Sockets;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using uPLibrary.Networking.M2Mqtt.Session;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Port that publishes writes to sendTopic and raises DataRxd for every message received on
    /// recvTopic through an MQTT broker.
    /// </summary>
    public class MQTTClient : IMqttPort, IPhysicalPort, IDisposable
    {

        /// <summary>
        /// The value is one more than 268435455, the largest remaining length the MQTT protocol
        /// allows.
        /// </summary>
        private const int MQTT_PAYLOAD_SIZE = 268435455 + 1; //(256 * 1024 * 1024)



        private MqttClient mqttClient;

        /// <summary>
        /// Occurs when the port state changes
        /// </summary>
        public event EventHandler<PortStateEventArgs> PortStateChange;

        /// <summary>
        /// Occurs when data is received at the port
        /// </summary>
        public event EventHandler<PortDataRxdEventArgs> DataRxd;

        /// <summary>
        /// Occurs when the communications stack fails to start
        /// </summary>
        public event EventHandler<EventArgs> CommsStartupFailed;

        /// <summary>
        /// A new id is made for each instance and reused on every reconnect of that instance.
        /// </summary>
        private string clientId = Guid.NewGuid().ToString();

        private readonly ThreadChecker checker = new ThreadChecker();
        private readonly string friendlyName;
        private readonly string shortName;
        private string recvTopic;
        private string sendTopic, host, username, password;
        private bool IsSSL;
        private int port;
        private bool isOpen;
        /// <summary>
        /// Set by Close and cleared by Open; while set, timer ticks stop retrying and startup
        /// failures are not raised.
        /// </summary>
        private bool closing;  //flag to indicate the user is manually shutting down communications, causes faults to report rather than retrying
        private bool alwaysRetry;
        /// <summary>
        /// Set by TryFindCloseMethod to the library's non-public IsConnected method and invoked on
        /// the client after a refused connect.
        /// </summary>
        private MethodInfo closeMethod;

        private CommsTimer reconnectTimer = new CommsTimer(1000);

        public MQTTClient(string host, string recvTopic, string sendTopic,string username,string password, bool ssl, int port,bool alwaysRetry)
        {

            this.alwaysRetry = alwaysRetry;
            this.recvTopic = recvTopic;
            this.sendTopic = sendTopic;
            this.host = host;
            this.username = username;
            this.password = password;
            this.IsSSL = ssl;
            this.port = port;

            shortName = host + ":" + recvTopic;
            friendlyName = displayName;

            // Throws from the constructor if the reflected method cannot be found, so no instance
            // exists without it.
            TryFindCloseMethod();
            reconnectTimer.ResponseTimerExpired += EventSurrogate<EventArgs>.For(ConnectFromTimer);
        }

        #region Private methods

        private string Open()
        {
            checker.Check();

            closing = false;
            return Connect();
        }

        private void ConnectFromTimer(object sender, EventArgs e)
        {
            // A tick that arrives after Close has run disables the timer instead of reconnecting.
            if (reconnectTimer.Enabled && !closing)
            {
                Connect();
            }
            else
            {
                reconnectTimer.Enabled = false;
            }
        }

        private string Connect()
        {
            checker.Check();

            string errorString = string.Empty;
            // Stops the timer while this attempt runs; ReconnectOrFail starts it again only if the
            // attempt fails.
            reconnectTimer.Enabled = false;
            MqttConnectAttemptDetails mqttResponseDetails = new MqttConnectAttemptDetails();

            try
            {
                try
                {
                    // A new client is built on every attempt. If construction throws, mqttClient
                    // keeps any client from an earlier attempt.
                    mqttClient = new uPLibrary.Networking.M2Mqtt.MqttClient(host, port, IsSSL, null,null, MqttSslProtocols.TLSv1_2);
                }
                catch(Exception ex)
                {
                    mqttResponseDetails = new MqttConnectAttemptDetails(ex);
                }


                if (mqttClient != null)
                {
                    // The broker's CONNACK code is turned into an error level; 0 means accepted.
                    mqttResponseDetails = new MqttConnectAttemptDetails( mqttClient.Connect(clientId, username, password));
                    if (mqttResponseDetails.ErrorLevel == MqttConnectionErrorLevel.None)
                    {
                        // register to message received 
                        mqttClient.MqttMsgPublishReceived += client_MqttMsgPublishReceived;

                        // Subscribes at QoS 2, exactly-once delivery.
                        mqttClient.Subscribe(new string[] { recvTopic }, new byte[] { 2 });
                    }
                }
                else if (mqttResponseDetails.ErrorLevel == MqttConnectionErrorLevel.None)
                {
                    mqttResponseDetails = new MqttConnectAttemptDetails(MqttConnectionErrorLevel.Unknown, "MQTTHost returned null but no error - cannot establish connection"/*LANG*/);
               
                }

            }
            catch (Exception ex)
            {
                mqttResponseDetails = new MqttConnectAttemptDetails(ex);
            }
                        
            if (mqttResponseDetails.ErrorLevel == MqttConnectionErrorLevel.None)
            {
                isOpen = true;
                EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(true));
            }
            else
            {
                Diagnostics.Log(mqttResponseDetails.ToString(), DiagnosticsLevel.Warning);
                EventSource.Trigger(PortStateChange, this, new PortStateEventArgs(false));

                // Local setup or socket exceptions (Unknown) go through the retry-or-fail path,
                // where a port that was open keeps its flag and so keeps retrying.
                // Broker refusals and broker-connect failures are reported once, with no retry.
                if (mqttResponseDetails.ErrorLevel == MqttConnectionErrorLevel.Unknown)/*not a remote response - something has gone horribly wrong setting up client - report as fail*/
                {
                    ReconnectOrFail();
                }
                else
                {
                    isOpen = false;
                    if (mqttClient != null)
                    {

                        try
                        {
                            closeMethod.Invoke(mqttClient, null);
                        }
                        catch
                        {
                        }

                    }

                    // The text is empty for refusal codes that UserFacingError does not map.
                    errorString = mqttResponseDetails.UserFacingError();

                    EventSource.Trigger(CommsStartupFailed, this, EventArgs.Empty);
                }
            }

            return errorString;
        }

        /// <summary>
        /// Occurs when a message is published to a topic to which we are subscribed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Message event arguments</param>
        public void client_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs  e)
        {
            // e.Message is the raw publish payload; the sender is passed as null.
            ByteArray bytarr
                = new ByteArray(e.Message);
            EventSource.Trigger(DataRxd, null, new PortDataRxdEventArgs(bytarr));
        }

        private void ReconnectOrFail()
        {
            // Once connected (isOpen), failures keep retrying every second. Otherwise retry
            // happens only with alwaysRetry.
            if (alwaysRetry || isOpen)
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
                // The flags are set before Disconnect, so they take effect even if Disconnect
                // throws.
                isOpen = false;
                closing = true;
                reconnectTimer.Enabled = false;
                // Throws, and returns the message, if Connect never created a client.
                mqttClient.Disconnect();
            }
            catch (Exception ex)
            {
                ret = ex.Message;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Write all bytes in bytes to the port
        /// </summary>
        /// <param name="bytes">Bytes to write</param>
        /// <param name="retryWrite">False to indiciate a fail to write should be treated as a port oepn/close, true to attempt to write again</param>
        /// <returns>True to indicate success, else false</returns>
        public bool WriteBytes(ByteArray bytes, bool retryWrite)
        {
            checker.Check();

            bool ok = true;

            try
            {
                byte[] inputBytes = new byte[bytes.Count];
                bytes.CopyTo(inputBytes, 0);

                mqttClient.Publish(sendTopic, inputBytes);
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, since it is usually the
                // more specific cause.
                Diagnostics.Log(Library_Communications_Resources.CommsWriteFailed + (ex.InnerException ?? ex).Message.ToString(), DiagnosticsLevel.Warning);
                ok = false;
                ReconnectOrFail();
            }

            return ok;
        }

        private void TryFindCloseMethod()
        {
            closeMethod = typeof(uPLibrary.Networking.M2Mqtt.MqttClient).GetMethod
                ("IsConnected", BindingFlags.NonPublic | BindingFlags.Instance);

            if (closeMethod == null)
            {
                throw new DSEException(Library_Communications_Resources.CommsErrorTcpIpClose);
            }
        }


        //Implement IPhyscialPort
        /// <summary>
        /// Open (true) or close (false) the port
        /// </summary>
        /// <param name="open">True to open false to  close</param>
        /// <returns>An error string, which will be empty for success</returns>
        public string OpenOrClose(bool open)
        {
            if (!open)
            {
                return Close();
            }
            else
            {
                return Open();
            }
        }

        /// <summary> 
        /// Requests whether the port is connected
        /// </summary>
        public bool IsOpen => isOpen;

        /// <summary>
        /// Gets the name of this port that should be used for display purposes
        /// </summary>
        public string ShortName => shortName;

        /// <summary>
        /// Gets the name of the port that has a more friendly user name for display purposes
        /// </summary>
        public string FriendlyName => friendlyName;

        private static string displayName = Communications_Comms2_Resources.MQTTConnectionDisplayName;
        public string DisplayName => displayName;

        string IMqttPort.Host
        {
            get => host;
            set => host = value;
        }

        int IMqttPort.Port
        {
            get => port;
            set => port = value;
        }

        string IMqttPort.RecvTopic
        {
            get => recvTopic;
            set => recvTopic = value;
        }
        string IMqttPort.SendTopic
        {
            get => sendTopic;
            set => sendTopic = value;
        }
        string IMqttPort.Username
        {
            get => username;
            set => username = value;
        }

        string IMqttPort.Password
        {
            get => password;
            set => password = value;
        }
        bool IMqttPort.IsSSL
        {
            get => IsSSL;
            set => IsSSL = value;
        }


        /// <summary>
        /// Dispose is the same as a user close: no reconnect and no failure event afterwards.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
