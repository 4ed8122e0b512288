/*
 * Result of a read: either the bytes, with ReadSuccessful true and ErrorCode 0, or an error code,
 * with ReadSuccessful false and Bytes left null.
 */
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class ReadComplete
    {
        public ReadComplete(ByteArray data)
        {
            ReadSuccessful = true;
            Bytes = data;
            ErrorCode = 0;
        }

        public ReadComplete(uint errorCode)
        {
            ReadSuccessful = false;
            ErrorCode = errorCode;
        }

        public ByteArray Bytes {get; private set;}

        public bool ReadSuccessful {get;private set;}

        public uint ErrorCode {get; private set;}
    }
}
