/*
 * Wraps a TcpIpClient port as a TCP channel. Host and port reads and writes go through the base
 * class's binder, while Connect, Disconnect and Connected call the port directly. The port's
 * CommsStartupFailed is re-raised as this channel's own event, and ChannelId packs the host
 * address and port into one number.
 */
using System;
using DorsaTro.Extensions;
using System.Net;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Comms;

internal class TcpIpClientChannel : ChannelBase, ITcpIpChannel
{
	private readonly PortBase	m_tcpIpPort		= null;

	public TcpIpClientChannel(TcpIpClient tcpIpPort, IEncoderDecoder encoderDecoder)
		: base(encoderDecoder, tcpIpPort)
	{
		m_tcpIpPort	= tcpIpPort;

		// Startup failures are relayed so that subscribers see this channel as the sender.
		tcpIpPort.CommsStartupFailed += EventSurrogate<EventArgs>.For(CommsStartupFailed_Trigger_From_m_tcpIpPort);
	}

	#region ICommsChannel Members

	string	ICommsChannel.FriendlyName
	{
		get { return m_tcpIpPort.FriendlyName; }
	}

	string	ICommsChannel.ShortName
	{
		get { return m_tcpIpPort.ShortName; }
	}

	#endregion
	
	#region BaseClass Override

	public override bool Connected
	{
		get { return m_tcpIpPort.IsOpen; }
	}

	public override CommsSettings.CommsType CommsType
	{
		get { return CommsSettings.CommsType.TcpIp; }
	}

	#endregion
	
	#region ICommsEvents Members

	public event EventHandler<EventArgs> CommsStartupFailed = null;

	#endregion
	
	#region ITcpIpChannel Members

	public int TcpIpPort
	{
		get { return binder.Return<int>(PortBase_Port_Get, true); }
		set { binder.Call(() => { m_tcpIpPort.Port = value; }, true); }
	}

	public string TcpIpHost
	{
		get { return binder.Return<string>(PortBase_Host_Get, true); }
		set { binder.Call(() => { m_tcpIpPort.Host	= value; }, true); }
	}

    public ulong ChannelId
    {
        get
        {
            ulong id    = 0;

            try
            {
                IPAddress   addr    = null;

                // A host that is not a literal address falls back to IPAddress.Any, so all such
                // hosts share the same address bits.
                if (!IPAddress.TryParse(m_tcpIpPort.Host, out addr))
                    addr    = IPAddress.Any;

                ByteArray   ipBytes = new ByteArray(addr.GetAddressBytes());
                byte        shift   = 56;

                foreach(byte b in ipBytes)
                {
                    id  |= (ulong)b << shift;
                    shift   -= 8;
                }
            }
            finally
            {
                id  |= (ulong)m_tcpIpPort.Port;
            }

            return id;
        }
    }

    public String Connect()
    {
        return m_tcpIpPort.OpenOrClose(true);
    }

    public String Disconnect()
    {
        return m_tcpIpPort.OpenOrClose(false);
    }

	#endregion

	#region Implementation
    private void CommsStartupFailed_Trigger_From_m_tcpIpPort(object sender, EventArgs args)
    {
        CommsStartupFailed.TriggerSync(this, EventArgs.Empty);
    }

    private int PortBase_Port_Get()
    {
        return m_tcpIpPort.Port;
    }

    private string PortBase_Host_Get()
    {
        return m_tcpIpPort.Host;
    }
    #endregion
}
