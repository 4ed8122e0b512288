/*
 * Presents a modem device as a comms channel. The phone number, connected state and auto-answer
 * flag are read and written through the base class's binder, with reads routed through small
 * private getters. Dispose releases the modem after the base class.
 */
using DorsaTro.PELRETOThreading;
using DorsaTro.Comms;
using DorsaTro.Comms.Modem;

internal class ModemChannel : ChannelBase, IModemChannel, ICommsChannel
{
    private readonly ModemDevice	m_modem;

    public ModemChannel(ModemDevice modem, IEncoderDecoder encoderDecoder)
        : base(encoderDecoder, modem)
    {
        m_modem	= modem;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The channel disposes the modem it was given, so the caller must not use that device
        // after disposing the channel.
        m_modem.Dispose();
    }
    
    #region IModemChannel Members

    public string NumberToDial
    {
        get { return binder.Return<string>(ModemDevice_PhoneNumber_Get, true); }
        set { binder.Call(() => { m_modem.PhoneNumber    = value; }, true); }
    }

    #endregion
    
    #region BaseClass Override
	public override bool Connected
	{
		get { return binder.Return<bool>(ModemDevice_Connected_Get, true); }
	}

	public override CommsSettings.CommsType	CommsType
	{
		get { return CommsSettings.CommsType.Modem; }
	}

	#endregion

	#region IModemChannel Members

	/// <summary>
	/// Connecting and hanging up are both done by setting the modem's Connected property, and
	/// Connect and Hangup pass true and false.
	/// </summary>
	public void ConnectOrHangup(bool connect)
	{
        binder.Call(()=>{m_modem.Connected    = connect;}, true);        
	}

	public void Connect()
	{
		this.ConnectOrHangup(true);
	}

    public void Hangup()
	{
		this.ConnectOrHangup(false);
	}
	#endregion

	#region IModemChannel Members


	public bool AutoAnswer
	{
		get { return binder.Return<bool>(ModemDevice_AutoAnswer_Get, true); }
		set { binder.Call(() => { m_modem.AutoAnswer	= value; }, true); }
	}

	#endregion

	#region Implementation
    private string ModemDevice_PhoneNumber_Get()
    {
        return m_modem.PhoneNumber;
    }

    private bool ModemDevice_Connected_Get()
    {
        return m_modem.Connected;
    }

    private bool ModemDevice_AutoAnswer_Get()
    {
        return m_modem.AutoAnswer;
    }
    #endregion
}
