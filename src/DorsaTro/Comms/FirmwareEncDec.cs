using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Frames firmware update packets for USB: the PDU's function code and data behind the firmware
    /// update packet ID. Replies are decoded by the base class.
    /// </summary>
    public class FirmwareEncDec : CommsOverUSBEncDec
    {
        public override ByteArray Encode(ProtocolDataUnit PDU)
        {
            ByteArray result = PDU.RawData();

            result.Insert(0, FIRMWARE_UPDATE_PACKET_ID);

            return result;
        }

        /// <summary>
        /// Each firmware update reply comes in one packet.
        /// </summary>
        public override bool FurtherReadsRequired(ProtocolDataUnit PDU)
        {
            return false;
        }
    }
}
