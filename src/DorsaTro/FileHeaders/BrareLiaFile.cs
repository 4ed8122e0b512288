/*
 * Upgrades an assistant file image in a MemoryStream to the current layout (type 0xD005, version
 * 1.2). Header version 2 is returned as it stands and above 2 yields null; versions 0 and 1 must
 * pass a CRC check, then get a fresh generic header, reworked 16-bit fields, re-emitted flash
 * segments, zero padding and a new CRC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;

namespace DorsaTro.FileHeaders
{
    /// <summary>
    /// Class for processing PELRETO Assistant Files
    /// </summary>
    public class BrareLiaFile
    {
        public const int FILE_TYPE_CODE = 0xD005;// decimal 53253
        public const int FILE_MAJOR_VERSION = 1;
        public const int FILE_MINOR_VERSION = 2;
        public const int FLASH_TOOL_VERSION = 0x0102;
        public const int FLASH_FILE_TYPE_CODE = 0xD009;// decimal 53257
        public const int FLASH_FILE_MAJOR_VERSION = 1;
        public const int FLASH_FILE_MINOR_VERSION = 0;

        public static MemoryStream UpdateToLatestVersion(MemoryStream file, UInt16 headerVersion)
        {
            if (headerVersion > 2)
                return null;
            if (headerVersion == 2)
                return file;

            MemoryStream updatedStream = null;

            // The stored CRC is the two trailing bytes, joined low byte first: 0x34 then 0x12
            // gives 0x1234; a mismatch returns null.
            file.Seek(-2, SeekOrigin.End);

            UInt16 crc16 = CRCMaker.CalculateCRC(file);
            UInt16 crc16Expected = (UInt16)file.ReadByte();
            crc16Expected |= (UInt16)(file.ReadByte() << 8);

            if (crc16 == crc16Expected)
            {
                updatedStream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(updatedStream);
                GenericFileHeader header = new GenericFileHeader(FILE_TYPE_CODE, FILE_MAJOR_VERSION, FILE_MINOR_VERSION);
                header.Save(writer);

                // Old fields start at offset 8; three words are copied as is and the fourth is
                // held back.
                file.Position = 8;
                BinaryReader fileReader = new BinaryReader(file);
                writer.Write(fileReader.ReadUInt16());
                writer.Write(fileReader.ReadUInt16());
                writer.Write(fileReader.ReadUInt16());
                var onOrOffValue = fileReader.ReadUInt16();
                // Both versions end as one copied word, 0xFFFF, then the held word; version 0 also
                // drops one word before and two after the copied one.
                switch (headerVersion)
                {
                    case 0:
                        fileReader.ReadUInt16();
                        writer.Write(fileReader.ReadUInt16());
                        fileReader.ReadUInt16();
                        fileReader.ReadUInt16();
                        writer.Write((ushort)0xFFFF);
                        writer.Write(onOrOffValue);
                        UpdateSegments(file, fileReader, writer, updatedStream);
                        break;
                    case 1:
                        writer.Write(fileReader.ReadUInt16());
                        writer.Write((ushort)0xFFFF);
                        writer.Write(onOrOffValue);
                        UpdateSegments(file, fileReader, writer, updatedStream);
                        break;
                    default:
                        writer.Write(fileReader.ReadBytes((int)(file.Length - file.Position - 2)));
                        break;
                }
                // Position is reset so callers read the upgraded file from its start.
                ushort cbCrc16 = CRCMaker.CalculateCRC(updatedStream);
                writer.Write(cbCrc16);
                updatedStream.Position = 0;
            }
            return updatedStream;
        }

        private static void UpdateSegments(MemoryStream file, BinaryReader fileReader, BinaryWriter writer, MemoryStream updatedStream)
        {
            // Update the segments
            Queue<Stream> flashSegments = new Queue<Stream>();
            List<int> flashSegmentLengths = new List<int>();
            // Segments are a 32-bit length plus that many bytes, read until 128 bytes or fewer
            // remain; that tail is not copied. With no segment, the final Dequeue fails.
            while (file.Length - file.Position > 128)
            {
                int flashSegmentLength = fileReader.ReadInt32();
                flashSegmentLengths.Add(flashSegmentLength);
                MemoryStream flashSegment = new MemoryStream(fileReader.ReadBytes(flashSegmentLength));
                flashSegments.Enqueue(flashSegment);
            }
            int segmentIndex = 0;
            // All but the last segment are written as length and bytes; the last gets a zero int
            // before its length.
            while (flashSegments.Count > 1)
            {
                writer.Write(flashSegmentLengths[segmentIndex]);
                CopyStream(writer, flashSegments.Dequeue());
                ++segmentIndex;
            }
            // last segment is special (it contains the crc, so we have to send it in chunks)
            writer.Write((int)0);
            writer.Write(flashSegmentLengths[flashSegmentLengths.Count - 1]);
            CopyStream(writer, flashSegments.Dequeue());

            // Finally, make sure the whole file is full size
            long fillSize = 128 - ((updatedStream.Length + 2) % 128);
            // Pads zeros so length plus the two CRC bytes is a multiple of 128: length 300 gives
            // 128 - 302 % 128 = 82, reaching 384 with the CRC.
            if (fillSize != 128)
            {
                for (int i = 0; i < fillSize; ++i)
                {
                    writer.Write((byte)0);
                }
            }
        }

        private static void CopyStream(BinaryWriter file, Stream subStream)
        {
            // Rewinds each segment before copying it in 16 KB chunks.
            subStream.Position = 0;
            byte[] buffer = new byte[16384];
            int bytesRead;
            while ((bytesRead = subStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                file.Write(buffer, 0, bytesRead);
            }
        }

    }
}
