using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Holds a function code plus data bytes. The function code is not part of Data; Length adds it
    /// back.
    /// </summary>
    public class ProtocolDataUnit
    {
        public ProtocolDataUnit(byte funcCode)
        {
            mFunctionCode = funcCode;
            mData = new ByteArray();
        }

        public ProtocolDataUnit(byte funcCode, ByteArray data)
        {
            mFunctionCode = funcCode;
            mData = new ByteArray(data);
        }

        public static ProtocolDataUnit Clone(ProtocolDataUnit pdu)
        {
            return new ProtocolDataUnit(pdu.FunctionCode, pdu.Data);
        }

        override public string ToString()
        {
            return mFunctionCode.ToString() + StringDecoder.Decode("ᒕᒉ") + mData.ToString();
        }

        public void AddData(byte data)
        {
            mData.Add(data);
        }

        public void AddData(UInt16 data)
        {
            mData.Add(data);
        }

        public void AddData(UInt32 data)
        {
            mData.Add(data);
        }

        public byte FunctionCode
        {
            get
            {
                return mFunctionCode;
            }
        }

        public bool RetryWrite
        {
            get
            {
                return mRetryWrite;
            }

            set
            {
                mRetryWrite = value;
            }
        }

        public ByteArray Data
        {
            get
            {
                return mData;
            }
        }

        public ByteArray RawData()
        {
            return (mFunctionCode + mData);
        }

        public UInt16 Length
        {
            get
            {
                UInt16 wRetVal = (UInt16)(mData.Count + 1); // Add 1 to include the function code in the length returned.
                return wRetVal;
            }
        }

        public static byte RequestedBytes(ProtocolDataUnit aPDU)
        {
            byte bRetVal = 0;

            if (aPDU.mData.Count >= 4) // Less than 4 bytes will mean that no bytes were requested.
            {
                // The big-endian word at data offsets 2..3 is a word count, doubled to bytes:
                // 0x00, 0x0A gives 20. The byte cast keeps only the low 8 bits, so 128 words gives
                // 0.
                bRetVal = (byte)((((UInt16)(aPDU.mData[2] << 8)) | ((UInt16)aPDU.mData[3])) * 2);
            }

            return bRetVal;
        }

        /// <summary>
        /// Only function codes 0x03 and 0x10 (top bit masked) yield a count; any other code returns
        /// 0. For 0x03 the count is the first data byte.
        /// </summary>
        public static byte RecievedBytes(ProtocolDataUnit aPDU)
        {
            byte bRetVal = 0;

            // Remove the MSB if it is set; it may be used by some device protocols specifying that the request had an error.
            if(((aPDU.FunctionCode & 0x7f) == 0x03) && (aPDU.mData.Count >= 1))
            {
                bRetVal = aPDU.mData[0];
            }
            else if(((aPDU.mFunctionCode & 0x7f) == 0x10) && (aPDU.mData.Count >= 4))
            {
                // This is a response to a write so the number of bytes written (or words) would be in the response
                // which just indicates the start word offset and the number of words written.  This fact will be 
                // handled in this function.
                bRetVal = ProtocolDataUnit.RequestedBytes(aPDU);
            }

            return bRetVal;
        }

        byte mFunctionCode;
        bool mRetryWrite;
        ByteArray mData;
    }
}
