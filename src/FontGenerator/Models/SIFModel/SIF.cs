/*
 * Groups the parts of a SIF font (header, character ranges, per-character info and pixel data) and
 * computes section sizes from fixed field widths.
 */
using System.Collections.Generic;

namespace FontGenerator.Models.SIFModel
{
    public class SIF
    {
        public SIFHeader Header { get; set; }
        public SIFCharArea CharArea { get; set; }
        public List<SIFCharInfo> CharInfos { get; set; }
        public List<PixelData> Pixels { get; set; }

        public int GetCharInfosSize(int charNumbers)
        {
            // Each character info entry takes 16 bytes, so 10 characters need 160.
            return charNumbers * CHARINFOS_SIZE;
        }

        public int GetCharAreaSize()
        {
            // Each range takes 4 bytes plus a 2-byte count field, so 3 ranges give 3 × 4 + 2 = 14.
            return CharArea.Count * CHAR_RANGE_SIZE + CHAR_RANGE_COUNT_SIZE;
        }

        public int GetHeaderSize()
        {
            return HeaderSize;
        }
        public byte[] GetEnding()
        {
            return Footer;
        }

        public byte[] Footer = new byte[]
        {
            0x53, 0x49, 0x46, 0x03, //SIF init = (int) 0x53494603
        };

        internal const ushort HeaderSize = 14;
        private const ushort CHAR_RANGE_COUNT_SIZE = 2;
        private const ushort CHAR_RANGE_SIZE = 4;
        private const ushort CHARINFOS_SIZE = 16;

    }
}
