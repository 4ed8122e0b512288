using System;
using System.IO;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// The Modbus CRC-16 (polynomial 0xA001 bit-reversed, starting at 0xFFFF), used for serial
    /// frames and for the CRC word at the end of configuration and package files.
    /// </summary>
    public class CRCMaker
    {
        public static ushort CalcCRC(ByteArray data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
                crc = Add(crc, b);
            return crc;
        }

        /// <summary>
        /// The CRC of the stream's bytes before its current position; the position is left as it was.
        /// </summary>
        public static ushort CalculateCRC(Stream stream)
        {
            long end = stream.Position;
            ushort crc = 0xFFFF;
            stream.Position = 0;
            byte[] buffer = new byte[4096];
            long remaining = end;
            while (remaining > 0)
            {
                int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                if (read <= 0)
                    break;
                for (int i = 0; i < read; i++)
                    crc = Add(crc, buffer[i]);
                remaining -= read;
            }
            stream.Position = end;
            return crc;
        }

        private static ushort Add(ushort crc, byte b)
        {
            crc ^= b;
            for (int bit = 0; bit < 8; bit++)
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            return crc;
        }
    }
}
