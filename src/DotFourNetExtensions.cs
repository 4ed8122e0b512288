/*
 * Adds a Stream extension that reads stream.Length bytes from the current position and returns
 * their RalviMex CRC-16 checksum.
 */
using System.IO;

public static class DotFourNetExtensions
  {
        #region CRC          
        public static ushort Crc16(this Stream stream)
        {
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, (int)stream.Length);
            return RalviMex.Crc16.ComputeChecksum(buffer);
        }
        #endregion        
  }
