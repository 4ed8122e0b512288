// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt.MqttClient): a small MQTT 3.1.1 client over TcpClient (optionally TLS 1.2).
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using uPLibrary.Networking.M2Mqtt.Messages;
using uPLibrary.Networking.M2Mqtt.Session;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// MQTT 3.1.1 client: connect with a clean session, subscribe, publish at QoS 0, and receive
    /// publishes at QoS 0, 1 or 2 on a background thread. One instance serves one connection.
    /// </summary>
    public class MqttClient
    {
        private const int KeepAliveSeconds = 60;
        private const int TimeoutMilliseconds = 30000;
        private const int MaxRemainingLength = 268435455;

        private const byte CONNECT = 1;
        private const byte CONNACK = 2;
        private const byte PUBLISH = 3;
        private const byte PUBACK = 4;
        private const byte PUBREC = 5;
        private const byte PUBREL = 6;
        private const byte PUBCOMP = 7;
        private const byte SUBSCRIBE = 8;
        private const byte PINGREQ = 12;
        private const byte DISCONNECT = 14;

        private readonly string brokerHostName;
        private readonly IPAddress[] brokerAddresses;
        private readonly int brokerPort;
        private readonly bool secure;
        private readonly object writeLock = new object();

        private TcpClient tcpClient;
        private Stream stream;
        private Timer keepAliveTimer;
        private MqttClientSession session;
        private volatile bool connected;
        private int lastPacketId;

        /// <summary>
        /// Raised on the receive thread for each message published on a subscribed topic.
        /// </summary>
        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;

        /// <summary>
        /// Resolves the broker's address; a host name that does not resolve throws the
        /// SocketException (HostNotFound) here. Nothing is sent until Connect. With secure set the
        /// connection uses TLS 1.2 (the only MqttSslProtocols value), checked against the system's
        /// trusted roots.
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol)
        {
            if (caCert != null || clientCert != null)
            {
                throw new NotSupportedException("Certificates other than the system's trusted roots are not supported.");
            }

            this.brokerHostName = brokerHostName;
            this.brokerPort = brokerPort;
            this.secure = secure;

            IPAddress address;
            brokerAddresses = IPAddress.TryParse(brokerHostName, out address)
                ? new IPAddress[] { address }
                : Dns.GetHostAddresses(brokerHostName);
        }

        /// <summary>
        /// Opens the connection, sends CONNECT and returns the broker's CONNACK return code
        /// (0 accepted). A refused connection is closed before returning. An empty user name or
        /// password is not sent.
        /// </summary>
        public byte Connect(string clientId, string username, string password)
        {
            OpenChannel();

            try
            {
                WritePacket(CONNECT, 0, BuildConnect(clientId, username, password));

                stream.ReadTimeout = TimeoutMilliseconds;
                byte header;
                byte[] body = ReadPacket(stream, out header);
                if (body == null || (header >> 4) != CONNACK || body.Length != 2)
                {
                    throw new MqttCommunicationException("The broker did not answer CONNECT with CONNACK.");
                }
                stream.ReadTimeout = Timeout.Infinite;

                byte returnCode = body[1];
                if (returnCode != 0)
                {
                    CloseChannel();
                    return returnCode;
                }

                session = new MqttClientSession(clientId);
                connected = true;
                Thread receiveThread = new Thread(ReceiveLoop) { IsBackground = true, Name = "MqttClient receive" };
                receiveThread.Start(stream);
                // A PINGREQ every half keep-alive period keeps the broker from dropping an idle connection.
                keepAliveTimer = new Timer(SendPing, null, KeepAliveSeconds * 500, KeepAliveSeconds * 500);
                return returnCode;
            }
            catch (MqttCommunicationException)
            {
                CloseChannel();
                throw;
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                CloseChannel();
                throw new MqttCommunicationException("Connecting to the broker failed.", ex);
            }
        }

        /// <summary>
        /// Sends SUBSCRIBE for the topics, each at the QoS level at the same index. The broker's
        /// SUBACK is not waited for.
        /// </summary>
        public void Subscribe(string[] topics, byte[] qosLevels)
        {
            if (topics.Length == 0 || topics.Length != qosLevels.Length)
            {
                throw new ArgumentException("Each topic needs one QoS level.");
            }

            MemoryStream body = new MemoryStream();
            WriteUInt16(body, NextPacketId());
            for (int i = 0; i < topics.Length; i++)
            {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }

            Send(SUBSCRIBE, 2, body.ToArray());
        }

        /// <summary>
        /// Publishes the message at QoS 0, not retained.
        /// </summary>
        public void Publish(string topic, byte[] message)
        {
            MemoryStream body = new MemoryStream();
            WriteString(body, topic);
            body.Write(message, 0, message.Length);

            Send(PUBLISH, 0, body.ToArray());
        }

        /// <summary>
        /// Sends DISCONNECT if connected and closes the connection. A connection that is already
        /// broken is closed without error.
        /// </summary>
        public void Disconnect()
        {
            if (connected)
            {
                try
                {
                    WritePacket(DISCONNECT, 0, new byte[0]);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    // The connection is being closed anyway.
                }
            }

            CloseChannel();
        }

        /// <summary>
        /// Tells whether the connection is up. A connection found down (refused, broken or never
        /// made) is closed, so this also releases a client whose connect was refused.
        /// Looked up by name through reflection by the caller.
        /// </summary>
        private bool IsConnected()
        {
            if (connected && tcpClient != null && tcpClient.Connected)
            {
                return true;
            }

            CloseChannel();
            return false;
        }

        private void OpenChannel()
        {
            CloseChannel();

            // Each resolved address is tried in turn, with a socket of its own address family.
            Exception cause = null;
            foreach (IPAddress address in brokerAddresses)
            {
                TcpClient client = new TcpClient(address.AddressFamily);
                try
                {
                    if (!client.ConnectAsync(address, brokerPort).Wait(TimeoutMilliseconds))
                    {
                        throw new TimeoutException("Timed out connecting to " + brokerHostName + ":" + brokerPort + ".");
                    }

                    Stream channel = client.GetStream();
                    if (secure)
                    {
                        SslStream sslStream = new SslStream(channel, false);
                        sslStream.AuthenticateAsClient(brokerHostName, null, SslProtocols.Tls12, false);
                        channel = sslStream;
                    }

                    tcpClient = client;
                    stream = channel;
                    return;
                }
                catch (Exception ex)
                {
                    client.Close();
                    cause = ex is AggregateException ? ((AggregateException)ex).GetBaseException() : ex;
                }
            }

            throw new MqttConnectionException("Exception connecting to the broker.", cause);
        }

        private void CloseChannel()
        {
            connected = false;

            Timer timer = keepAliveTimer;
            keepAliveTimer = null;
            if (timer != null)
            {
                timer.Dispose();
            }

            Stream channel = stream;
            stream = null;
            if (channel != null)
            {
                channel.Close();
            }

            TcpClient client = tcpClient;
            tcpClient = null;
            if (client != null)
            {
                client.Close();
            }
        }

        private static byte[] BuildConnect(string clientId, string username, string password)
        {
            bool hasUsername = !string.IsNullOrEmpty(username);
            bool hasPassword = hasUsername && !string.IsNullOrEmpty(password);

            byte flags = 0x02; // clean session
            if (hasUsername)
            {
                flags |= 0x80;
            }
            if (hasPassword)
            {
                flags |= 0x40;
            }

            MemoryStream body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4); // protocol level 3.1.1
            body.WriteByte(flags);
            WriteUInt16(body, KeepAliveSeconds);
            WriteString(body, clientId);
            if (hasUsername)
            {
                WriteString(body, username);
            }
            if (hasPassword)
            {
                WriteString(body, password);
            }

            return body.ToArray();
        }

        /// <summary>
        /// Reads packets until the connection ends. Other packets (SUBACK, PINGRESP) are ignored.
        /// </summary>
        private void ReceiveLoop(object state)
        {
            Stream source = (Stream)state;
            while (connected)
            {
                byte header;
                byte[] body;
                try
                {
                    body = ReadPacket(source, out header);
                }
                catch (Exception)
                {
                    // Any read failure (broken connection, closed stream) ends the connection;
                    // the next send reports it.
                    break;
                }

                if (body == null)
                {
                    break;
                }

                switch (header >> 4)
                {
                    case PUBLISH:
                        ReceivePublish(header, body);
                        break;
                    case PUBREL:
                        session.RemoveInboundQos2((ushort)((body[0] << 8) | body[1]));
                        Acknowledge(PUBCOMP, new byte[] { body[0], body[1] });
                        break;
                }
            }

            connected = false;
        }

        private void ReceivePublish(byte header, byte[] body)
        {
            int qos = (header >> 1) & 0x03;
            int topicLength = (body[0] << 8) | body[1];
            int offset = 2 + topicLength;

            byte[] packetId = null;
            if (qos > 0)
            {
                packetId = new byte[] { body[offset], body[offset + 1] };
                offset += 2;
            }

            byte[] message = new byte[body.Length - offset];
            Buffer.BlockCopy(body, offset, message, 0, message.Length);

            bool deliver = true;
            if (qos == 1)
            {
                Acknowledge(PUBACK, packetId);
            }
            else if (qos == 2)
            {
                deliver = session.AddInboundQos2((ushort)((packetId[0] << 8) | packetId[1]));
                Acknowledge(PUBREC, packetId);
            }

            EventHandler<MqttMsgPublishEventArgs> handler = MqttMsgPublishReceived;
            if (deliver && handler != null)
            {
                handler(this, new MqttMsgPublishEventArgs(message));
            }
        }

        private void Acknowledge(byte type, byte[] packetId)
        {
            try
            {
                Send(type, 0, packetId);
            }
            catch (MqttCommunicationException)
            {
                // The receive loop ends on the broken connection.
            }
        }

        private void SendPing(object state)
        {
            try
            {
                Send(PINGREQ, 0, new byte[0]);
            }
            catch (MqttCommunicationException)
            {
                // The receive loop or the next publish notices the broken connection.
            }
        }

        private void Send(byte type, byte flags, byte[] body)
        {
            if (!connected)
            {
                throw new MqttCommunicationException("The client is not connected to the broker.");
            }

            try
            {
                WritePacket(type, flags, body);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                connected = false;
                throw new MqttCommunicationException("Sending to the broker failed.", ex);
            }
        }

        private void WritePacket(byte type, byte flags, byte[] body)
        {
            if (body.Length > MaxRemainingLength)
            {
                throw new ArgumentException("The packet is larger than MQTT allows.");
            }

            MemoryStream packet = new MemoryStream(body.Length + 5);
            packet.WriteByte((byte)((type << 4) | flags));
            int length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                if (length > 0)
                {
                    digit |= 0x80;
                }
                packet.WriteByte(digit);
            }
            while (length > 0);
            packet.Write(body, 0, body.Length);

            lock (writeLock)
            {
                Stream target = stream;
                if (target == null)
                {
                    throw new IOException("The connection to the broker is closed.");
                }
                target.Write(packet.GetBuffer(), 0, (int)packet.Length);
                target.Flush();
            }
        }

        /// <summary>
        /// Reads one packet and returns its body, or null when the broker closed the connection.
        /// </summary>
        private static byte[] ReadPacket(Stream source, out byte header)
        {
            header = 0;
            int first = source.ReadByte();
            if (first < 0)
            {
                return null;
            }
            header = (byte)first;

            int length = 0;
            int multiplier = 1;
            int digit;
            do
            {
                digit = source.ReadByte();
                if (digit < 0 || multiplier > 128 * 128 * 128)
                {
                    throw new MqttCommunicationException("Malformed packet length from the broker.");
                }
                length += (digit & 0x7F) * multiplier;
                multiplier *= 128;
            }
            while ((digit & 0x80) != 0);

            byte[] body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = source.Read(body, read, length - read);
                if (count <= 0)
                {
                    return null;
                }
                read += count;
            }

            return body;
        }

        private ushort NextPacketId()
        {
            int id = Interlocked.Increment(ref lastPacketId) & 0xFFFF;
            if (id == 0)
            {
                id = Interlocked.Increment(ref lastPacketId) & 0xFFFF;
            }
            return (ushort)id;
        }

        private static void WriteUInt16(Stream target, int value)
        {
            target.WriteByte((byte)(value >> 8));
            target.WriteByte((byte)value);
        }

        private static void WriteString(Stream target, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WriteUInt16(target, bytes.Length);
            target.Write(bytes, 0, bytes.Length);
        }
    }
}
