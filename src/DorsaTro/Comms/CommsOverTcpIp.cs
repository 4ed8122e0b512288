/*
 * Adapts a TcpIpClient into a comms channel. The client and encoder/decoder go to the base class,
 * and the client's startup-failure event is re-raised synchronously with this channel as sender.
 * Connection state, names and connect/disconnect pass straight to the client, while host and port
 * are read and written through the base class's binder. A 64-bit channel id packs the host's IP
 * address bytes into the high end and the port into the low bits.
 */
using System;
using System.Net;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    public class CommsOverTcpIp : ChannelBase, ITcpIpChannel, ICommsChannel, ICommsEvents
    {
        private readonly TcpIpClient _client;

        private bool _gsmSupport;
        private bool g80xRemote;

        public event EventHandler<EventArgs> CommsStartupFailed;

        public CommsOverTcpIp(TcpIpClient client, IEncoderDecoder encDec, bool g80xRemote)
            : base(encDec, client)
        {
            this.g80xRemote = g80xRemote;
            _client = client;

            client.CommsStartupFailed += EventSurrogate<EventArgs>.For(_client_CommsStartupFailed);
        }

        private void _client_CommsStartupFailed(object sender, EventArgs e)
        {
            EventSource.TriggerSync(CommsStartupFailed, this, EventArgs.Empty);
        }

        string ICommsChannel.FriendlyName => _client.FriendlyName;

        string ICommsChannel.ShortName => _client.ShortName;

        public override bool Connected => _client.IsOpen;

        public override CommsSettings.CommsType CommsType
        {
            get
            {
                // Checked first, so a G80x remote channel reports G80xRemoteTcp even when GSM
                // support is also set.
                if(g80xRemote)
                {
                    return CommsSettings.CommsType.G80xRemoteTcp;
                }

                if(_gsmSupport)
                {
                    return CommsSettings.CommsType.GSMOverTcpIp;
                }
                else
                {
                    return CommsSettings.CommsType.TcpIp;
                }
            }
        }

        public int TcpIpPort
        {
            get { return binder.Return<int>(InternalGetPort); }
            set { binder.Call(() => _client.Port = value); }
        }

        public string TcpIpHost
        {
            get { return binder.Return<string>(InternalGetHost); }
            set { binder.Call(() => _client.Host = value); }
        }

        public bool GSMSupport
        {
            // Only chooses the reported comms type; nothing else in this class reads it.
            get { return _gsmSupport; }
            set { _gsmSupport = value; }
        }

        public ulong ChannelId
        {
            get
            {
                ulong channelId = 0;

                try
                {
                    IPAddress ipaddr;
                    // A host name that is not an IP literal fails to parse and leaves ipaddr null,
                    // so the id holds only the port.
                    IPAddress.TryParse(_client.Host, out ipaddr);
                    if (ipaddr != null)
                    {
                        ByteArray hostBytes = new ByteArray(ipaddr.GetAddressBytes());

                        byte shift = 8 * 7;
                        foreach (byte b in hostBytes)
                        {
                            channelId |= (ulong)b << shift;
                            shift -= 8;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // In finally, so the port is ORed into the low bits even when parsing or
                    // packing throws.
                    channelId |= (uint)_client.Port;
                }

                return channelId;
            }
        }

        public string Connect()
        {
            return _client.OpenOrClose(true);
        }

        public string Disconnect()
        {
            return _client.OpenOrClose(false);
        }

        private int InternalGetPort()
        {
            return _client.Port;
        }

        private string InternalGetHost()
        {
            return _client.Host;
        }
    }
}
