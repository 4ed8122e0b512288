/*
 * Event arguments carrying one PELRETO_USB_Device, exposed to COM; the device is set in the
 * constructor and the private setter keeps it fixed afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace DorsaTro.Comms.USB
{
    [ComVisible(true)]
    public class JungoDeviceConnectionEventArgs : EventArgs
    {
        private PELRETO_USB_Device device;

        public PELRETO_USB_Device Device
        {
            get { return device; }
            private set { device = value; }
        }

        public JungoDeviceConnectionEventArgs(PELRETO_USB_Device device)
        {
            Device = device;
        }
    }
}
