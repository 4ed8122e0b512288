using DorsaTro.Comms.USB;

namespace DorsaTro.Comms
{
  /// <summary>
  /// Does comms over USB
  /// </summary>
  public class CommsOverUsb : ChannelBase, IUSBChannel, ICommsChannel
  {
    /// <summary>
    /// The USB device
    /// </summary>
    protected readonly IUSBDevice usbDevice;

    /// <summary>
    /// Initializes a new instance of the <see cref="CommsOverUsb"/> class.
    /// </summary>
    /// <param name="Decoder">The encoder decoder.</param>
    /// <param name="TheUsbDevice">The USB device.</param>
    public CommsOverUsb(IEncoderDecoder Decoder, IUSBDevice TheUsbDevice)
      : base(Decoder, TheUsbDevice)
    {
      // The device is kept here as well as passed to the base, because the properties below read
      // from it directly.
      this.usbDevice = TheUsbDevice;
    }

    /// <summary>
    /// Gets the address.
    /// </summary>
    /// <value>The address.</value>
    public uint Address
    {
      // Values are read from the device on each access. Nothing is cached, so each read reflects
      // the device at that moment.
      get
      {
        return usbDevice.Address;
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
        // USB channels always report Standard, whatever the device is.
        return CommsSettings.CommsType.Standard;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is connected.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is connected; otherwise, <c>false</c>.
    /// </value>
    public override bool Connected
    {
      get
      {
        // Unlike the serial channel, connection state comes from the device itself.
        return usbDevice.Connected;
      }
    }

    /// <summary>
    /// Gets the device ID.
    /// </summary>
    /// <value>The device ID.</value>
    public ulong DeviceID
    {
      get
      {
        return usbDevice.USBIdentifier;
      }
    }

    /// <summary>
    /// Gets the dongle description.
    /// </summary>
    /// <value>
    /// The dongle description.
    /// </value>
    public string DongleDescription
    {
      get
      {
        return usbDevice.DongleDescription;
      }
    }

    ///<summary>
    /// The Boot Loader Descriptor
    /// </summary>
    public BootloaderDescriptor GetBootLoaderDescriptor
    {
      // The descriptor is fetched from the device each time the property is read.
      get
      {
        return usbDevice.GetBootLoaderDescriptor;
      }
    }

    ///<summary>
    /// The Module Descriptor
    /// </summary>
    public ModuleDescriptor GetModuleDescriptor
    {
      get
      {
        return usbDevice.GetModuleDescriptor;
      }
    }
  }
}
