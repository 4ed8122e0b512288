using Jungo.pelreto_usb_lib;

namespace DorsaTro.Comms
{
  /// <summary>
  /// Carries the Jungo PELRETO_USB_Device involved in a connection event.
  /// </summary>
  public class JungoDeviceConnectionEventArgs : EventArgs<PELRETO_USB_Device>
  {
    public JungoDeviceConnectionEventArgs(PELRETO_USB_Device portal) 
      : base(portal)
    {
    }
  }
}
