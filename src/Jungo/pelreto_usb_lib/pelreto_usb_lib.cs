/// ***********************************************
/// **** THIS IS AN AUTO GENERATED FILE BY WDAPI ****
/// ***********************************************

using System.Runtime.InteropServices;

namespace Jungo.pelreto_usb_lib
{
    /// <summary>
    /// Exposed to COM; the attach and detach callbacks receive the affected device object.
    /// </summary>
    [ ComVisible(true) ] public delegate void D_USER_ATTACH_CALLBACK (PELRETO_USB_Device wddev);
    [ ComVisible(true) ] public delegate void D_USER_DETACH_CALLBACK (PELRETO_USB_Device wddev);
    /// <summary>
    /// Shares the device-argument signature of the attach and detach callbacks.
    /// </summary>
    [ ComVisible(true) ] public delegate void D_USER_POWER_CHANGE_CALLBCAK (PELRETO_USB_Device wddev);
    /// <summary>
    /// Completion callback that receives a pipe rather than a device.
    /// </summary>
    [ ComVisible(true) ] public delegate void D_USER_TRANSFER_COMPLETION (PELRETO_USB_Pipe pipe);
}
