/*
 * Readable update device that adds an open-and-wait call returning a token.
 */
using DorsaTro.Common;

using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public interface ISTM32FirmwareUpdateDevice : IFirmwareUpdateDeviceReadable
    {
        OpenToken OpenAndWait ();
    }
}
