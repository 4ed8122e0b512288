using Jungo.dse_usb_lib;

namespace DorsaTro.Comms
{
  /// <summary>
  /// Carries the Jungo DSE_USB_Device involved in a connection event.
  /// </summary>
  public class JungoDeviceConnectionEventArgs : EventArgs<DSE_USB_Device>
  {
    public JungoDeviceConnectionEventArgs(DSE_USB_Device portal) 
      : base(portal)
    {
    }
  }
}
