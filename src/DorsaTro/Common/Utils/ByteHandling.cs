/*
 * Converts between byte or word buffers and integers. GetWord, GetDWord and GetQWord read 2, 4 or
 * 8 bytes at an offset in the byte order chosen by an Endianness value, and they throw
 * DSEException when the buffer is too short. ByteArrayToLong and LongToByteArray treat the last
 * byte as most significant, and WordArrayToLong and LongToWordArray do the same for 16-bit words,
 * with optional sign extension when reading.
 */
using System;
using DorsaTro.Exceptions;

namespace DorsaTro.Common.Utils
{
        public static class ByteHandling
        {
                public static UInt16 GetWord(byte[] data, int offset, Endianness MSBchip)
                {
                        UInt16 i = 0;
                        // offset < Length - 1 guarantees that both offset and offset + 1 are in
                        // range.
                        if (offset < data.Length - 1)
                        {
                                // LittleEndian takes the byte at offset as the high byte, so 12 34
                                // gives 0x1234; any other value gives 0x3412.
                                i = data[offset + ((MSBchip == Endianness.LittleEndian)? 0: 1)];
                                i <<= 8;
                                i |= data[offset + ((MSBchip == Endianness.LittleEndian) ? 1 : 0)];
                        }
                        else
                        {
                                throw new DSEException("GetWord called with improper offset and data length.");
                        }
                        return i;
                }
                public static UInt32 GetDWord(byte[] data, int offset, Endianness MSBchip)
                {
                        UInt32 i = 0;
                        if (offset + 4 <= data.Length)
                        {
                                // LittleEndian shifts bytes in from offset upward, so data[offset]
                                // ends up most significant and 12 34 56 78 gives 0x12345678. Any
                                // other value walks the bytes backwards and gives 0x78563412.
                                if (MSBchip == Endianness.LittleEndian)
                                {
                                        for (int j = offset; j < offset + 4; j++)
                                        {
                                                i <<= 8;
                                                i |= data[j];
                                        }
                                }
                                else
                                {
                                        for (int j = offset + 4 - 1; j >= offset; j--)
                                        {
                                                i <<= 8;
                                                i |= data[j];
                                        }
                                }
                        }
                        else
                        {
                                throw new DSEException("GetDWord called with improper offset and data length.");
                        }
                        return i;
                }
                public static UInt64 GetQWord(byte[] data, int offset, Endianness MSBchip)
                {
                        UInt64 i = 0;
                        if (offset + 8 <= data.Length)
                        {
                                // The same two walks as GetDWord, over eight bytes.
                                if (MSBchip == Endianness.LittleEndian)
                                {
                                        for (int j = offset; j < offset + 8; j++)
                                        {
                                                i <<= 8;
                                                i |= data[j];
                                        }
                                }
                                else
                                {
                                        for (int j = offset + 8 - 1; j >= offset; j--)
                                        {
                                                i <<= 8;
                                                i |= data[j];
                                        }
                                }
                        }
                        else
                        {
                                throw new DSEException("GetDWord called with improper offset and data length.");
                        }
                        return i;
                }

                public static long ByteArrayToLong(byte[] bytes, bool isSigned)
                {
                        int n = bytes.Length;
                        // Only 1 to 4 bytes are accepted.
                        if (n > 4 || n < 1)
                                throw new DSEException("Error! Invalid Byte Array given, only System Ints are supported.");

                        byte MSB = bytes[n - 1];
                        // Only the last byte is sign-extended; the loop then shifts in the lower
                        // bytes from the end toward index 0. Example: FF FF signed starts at -1,
                        // shifts to -256 and adds 0xFF to give -1, while unsigned gives 65535.
                        long ret = isSigned == true ? (sbyte)MSB : MSB;
                        for (int i = n - 1; i > 0; i--)
                        {
                                ret <<= 8;
                                ret += bytes[i - 1];
                        }
                        return ret;

                }

                public static long WordArrayToLong(bool isSigned, params UInt16[] words)
                {
                        int n = words.Length;
                        // Takes one or two words, and the last one is the high word.
                        if (n != 1 && n != 2)
                                throw new DSEException("Error! Invalid Byte Array given, only System Ints are supported.");

                        long ret = words[n - 1];
                        // Signed reads sign-extend only the high word. Example {0x0001, 0xFFFF}
                        // signed: -1 shifted left 16 is -65536, and adding 1 gives -65535.
                        if (isSigned)
                                ret = (short)words[n - 1];
                        if (n == 2)
                        {
                                ret <<= 16;
                                ret += words[0];
                        }
                        return ret;
                }

                /// <summary>
                /// Creates an array of byte in little endian order from a long value.
                /// </summary>
                /// <param name="value">value to commute</param>
                /// <param name="size">size in bytes</param>
                public static byte[] LongToByteArray(long value, int size)
                {
                        if (size < 1 || size > 4)
                                throw new DSEException("Error! Invalid Byte Array given, only System Ints are supported.");

                        byte[] ret = new byte[size];

                        // Writes the low byte first, the order ByteArrayToLong reads, and drops
                        // bits above size bytes. Example: 0x1234 with size 2 gives {0x34, 0x12},
                        // and -1 gives {0xFF, 0xFF} because the shift keeps the sign.
                        for (int i = 0; i < size; ++i)
                        {
                                ret[i] = (byte)(value & (long)(0xFF));
                                value >>= 8;
                        }

                        return ret;
                }

                public static UInt16[] LongToWordArray(long value, int size)
                {
                        UInt16[] ret = new UInt16[size];

                        // Writes the low word first, matching WordArrayToLong, and drops higher
                        // bits. Example: 0x12345678 with size 2 gives {0x5678, 0x1234}.
                        switch (size)
                        {
                                case 1:
                                        ret[0] = (UInt16)(value & 0xFFFF);
                                        break;
                                case 2:
                                        ret[0] = (UInt16)(value & 0xFFFF);
                                        value >>= 16;
                                        ret[1] = (UInt16)(value & 0xFFFF);
                                        break;
                                default:
                                        throw new DSEException("Error! Invalid word array size requested.");
                        }

                        return ret;
                }
        }
}
