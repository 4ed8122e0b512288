using System;
using DorsaTro.Comms.Serial;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
  /// <summary>
  /// Class that does communications over Serial.
  /// </summary>
  public class CommsOverSerial : ChannelBase, ISerialChannel
  {
    /// <summary>
    /// The serial port
    /// </summary>
    private readonly ISerialPort thePort;

    /// <summary>
    /// mode (E TH 232 or serial comms)
    /// </summary>
    private bool ethernetMode;

    /// <summary>
    /// Fires whenever the underlying serial capability changes (e.g. ethernet etc)
    /// </summary>
    private event EventHandler<EventArgs> ChangeOfUnderlyingSerialCapability;

    /// <summary>
    /// Adds a handler for changes of the underlying serial capability.
    /// </summary>
    /// <param name="handler">The handler.</param>
    internal void AddModeChangedHandler(EventHandler<EventArgs> handler)
    {
      ChangeOfUnderlyingSerialCapability += handler;
    }

    /// <summary>
    /// Removes a handler for changes of the underlying serial capability.
    /// </summary>
    /// <param name="handler">The handler.</param>
    internal void RemoveModeChangedHandler(EventHandler<EventArgs> handler)
    {
      ChangeOfUnderlyingSerialCapability -= handler;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommsOverSerial"/> class.
    /// </summary>
    /// <param name="ThePort">The Serial port.</param>
    /// <param name="TheEncoder">The encoder decoder.</param>
    public CommsOverSerial(ISerialPort ThePort, IEncoderDecoder TheEncoder)
      : base(TheEncoder, ThePort)
    {
      thePort = ThePort;
    }

    /// <summary>
    /// Frees resources
    /// </summary>
    /// <param name="Managed">if set to <c>true</c> [managed].</param>
    protected override void Dispose(bool Managed)
    {
      // The base is released first. The port is then disposed whether or not Managed is true.
      base.Dispose(Managed);
      thePort.Dispose();
    }

    /// <summary>
    /// Gets or sets the baud rate.
    /// </summary>
    /// <value>The baud rate.</value>
    public SerialBaudRate BaudRate
    {
      get
      {
        return binder.Return(() => thePort.BaudRate, true);
      }

      set
      {
        binder.Call(() => thePort.BaudRate = value, true);
      }
    }

    /// <summary>
    /// Gets the type of the comms.
    /// </summary>
    /// <value>The type of the comms.</value>
    public override CommsSettings.CommsType CommsType
    {
      get
      {
        // Ethernet mode overrides whatever type the port itself reports.
        if (ethernetMode)
        {
          return CommsSettings.CommsType.Ethernet;
        }

        return thePort.CommsType;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="CommsOverSerial"/> is connected.
    /// </summary>
    /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
    public override bool Connected
    {
      get
      {
        // Serial channels always report connected, unlike the USB channel, which asks its device.
        return true;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [ethernet mode].
    /// </summary>
    /// <value><c>true</c> if [ethernet mode]; otherwise, <c>false</c>.</value>
    public bool EthernetMode
    {
      get
      {
        return ethernetMode;
      }

      set
      {
        // The event is raised only on a real change, so assigning the same value twice notifies no
        // one.
        if (ethernetMode != value)
        {
          ethernetMode = value;
          // The field is set before the event fires, so handlers that read CommsType already see
          // the new mode.
          EventSource.TriggerSync(ChangeOfUnderlyingSerialCapability, this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether to use the RS485 mode (The DSENet(TM)  hybrid)
    /// </summary>
    /// <value><c>true</c> if [RS485 mode]; otherwise, <c>false</c>.</value>
    public bool RS485Mode
    {
      get
      {
        return binder.Return(() => thePort.RS485Mode, true);
      }

      set
      {
        binder.Call(() => thePort.RS485Mode = value, true);
      }
    }
  }
}
