/*
 * Frames outgoing PDUs for Modbus over USB and decides from a received PDU's length whether more
 * reads are still needed.
 */
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class ModbusOverUSBEncDec : CommsOverUSBEncDec
    {
        public override ByteArray Encode(ProtocolDataUnit PDU)
        {
            // Only function codes 0x03 and 0x10 are encoded; any other code leaves this null, and
            // null is returned.
            ByteArray result = null;

            // Modbus over USB also works for others ... but do not force the insertion of the slave ID.
            if ((PDU.FunctionCode == 0x03) || (PDU.FunctionCode == 0x10))
            {
                result = PDU.RawData();

                // A GencomPDU with PELRETONetHybridComms set gets its own SlaveID as the leading
                // byte; every other PDU gets 0x01.
                if (PDU is GencomPDU && ((GencomPDU) PDU).PELRETONetHybridComms)
                {
                    result.Insert(0, ((GencomPDU) PDU).SlaveID);
                }
                else
                {
                    result.Insert(0, 0x01);
                }
            }

            return result;
        }

        public override bool FurtherReadsRequired(ProtocolDataUnit PDU)
        {
            bool result = false;

            int currentLengthOfReceivedData = PDU.RawData().Count;

            if (PDU.FunctionCode == 0x03)
            {
                if (currentLengthOfReceivedData >= 1)
                {
                    // More reads are needed while fewer than two bytes are present or the count is
                    // below the value of the second byte. For example, 5 bytes with a second byte
                    // of 8 gives true, and empty data gives false.
                    if ((currentLengthOfReceivedData < 2) || (currentLengthOfReceivedData < PDU.RawData()[1]))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
