/*
 * Event arguments that carry the single USBPortal given to the constructor.
 */
using DorsaTro.Comms.USB;

namespace DorsaTro.Comms
{
    public class USBDeviceConnectionEventArgs : EventArgs<USBPortal>
    {
        public USBDeviceConnectionEventArgs(USBPortal Portal)
            : base(Portal)
        {
        }
    }
}
