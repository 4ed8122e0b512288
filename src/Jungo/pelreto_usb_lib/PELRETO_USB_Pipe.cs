using System.Runtime.InteropServices;
using Jungo.wdapi_dotnet;

namespace Jungo.pelreto_usb_lib
{
    /// <summary>
    /// One pipe of a PELRETO_USB_Device: bulk in, bulk out or the control pipe. Transfers go through
    /// the device's read, write and descriptor routines. A transfer returns 0 on success and a
    /// non-zero status otherwise.
    /// </summary>
    [ ComVisible(true) ]
    public class PELRETO_USB_Pipe
    {
        private const uint TRANSFER_FAILED = 0xFFFFFFFF;

        private readonly PELRETO_USB_Device device;
        private readonly WDU_DIR direction;
        private readonly USB_PIPE_TYPE type;

        public PELRETO_USB_Pipe(PELRETO_USB_Device device, WDU_DIR direction, USB_PIPE_TYPE type)
        {
            this.device = device;
            this.direction = direction;
            this.type = type;
        }

        public uint GetPipeDirection()
        {
            return (uint)direction;
        }

        public uint GetPipeType()
        {
            return (uint)type;
        }

        /// <summary>
        /// On the control pipe only vendor reads are carried: byte 1 of the setup packet is the
        /// request code and dwBufferSize bytes are read. The options are not used.
        /// </summary>
        public uint UsbPipeTransfer(bool fRead, uint dwOptions, byte[] pBuffer, uint dwBufferSize, ref uint pdwBytesTransferred, byte[] pSetupPacket, uint dwTimeout)
        {
            bool ok = false;
            pdwBytesTransferred = 0;

            if (type == USB_PIPE_TYPE.PIPE_TYPE_CONTROL)
            {
                if (fRead && pSetupPacket != null && pSetupPacket.Length == 8)
                {
                    ok = device.ReadDescriptor(pSetupPacket[1], (byte)dwBufferSize, pBuffer, dwTimeout);
                    if (ok)
                        pdwBytesTransferred = dwBufferSize;
                }
            }
            else if (fRead && direction == WDU_DIR.WDU_DIR_IN)
            {
                int bytesRead = 0;
                ok = device.Read(pBuffer, dwBufferSize, ref bytesRead, dwTimeout);
                if (ok)
                    pdwBytesTransferred = (uint)bytesRead;
            }
            else if (!fRead && direction == WDU_DIR.WDU_DIR_OUT)
            {
                ok = device.Write(pBuffer, (int)dwBufferSize, dwTimeout);
                if (ok)
                    pdwBytesTransferred = dwBufferSize;
            }

            return ok ? 0 : TRANSFER_FAILED;
        }
    }
}
