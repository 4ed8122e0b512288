/*
 * Splits a reply PDU's data into a leading byte count and the 16-bit values after it.
 */
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public static class ReadResponse
    {
        public static byte ByteCount(ProtocolDataUnit aPDU)
        {
            byte nBytes = 0;

            // A PDU with only one data byte gives 0, not that byte.
            if (aPDU.Data.Count > 1)
            {
            	nBytes = aPDU.Data[0];
            }

            return nBytes;
        }

        public static WordArray Values(ProtocolDataUnit aPDU)
        {
            // If the bytes after the count are odd in number, WordArray adds nothing and the
            // result is empty.
            return new WordArray(aPDU.Data, 1, aPDU.Data.Count - 1);
        }
    }
}
