/*
 * A growable byte list that writes numbers and strings big-endian, most significant byte first,
 * and reads them back from the front. The Add and Insert methods place fields, and the Extract
 * methods consume the array from index 0 in the same order, so a buffer built by one sequence of
 * Adds is read by the matching sequence of Extracts. Operators and constructors build new arrays
 * from existing ones, while GetWord and ToString read without consuming.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DorsaTro.Exceptions;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    ///  ByteArray is used to create arrays of bytes, convert numbers to bytes
    /// </summary>
    public class ByteArray : List<byte>
    {
            /// <summary>
            /// Inserts a 32-bit value at index, most significant byte first.
            /// </summary>
            public void InsertI(int index, int value)
            {
                InsertRange(index, new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            }

            /// <summary>
            /// Inserts a 16-bit value at index, most significant byte first.
            /// </summary>
            public void InsertW(int index, ushort value)
            {
                InsertRange(index, new byte[] { (byte)(value >> 8), (byte)value });
            }

            #region Constructors
                public ByteArray()
                {
                }
                public ByteArray(ByteArray ba)
                {
                    foreach (byte b in ba)
                        this.Add(b);
                }
                public ByteArray(byte[] barray)
                {
                    foreach (byte b in barray)
                        this.Add(b);
                }
                /// <summary>
                /// Each word goes through Add(UInt16), so it becomes two bytes with the high byte
                /// first.
                /// </summary>
                public ByteArray(UInt16[] warray)
                {
                    foreach (UInt16 u16 in warray)
                        this.Add(u16);
                }
                public ByteArray(ByteArray ba, int startingOffset)
                {
                    // An offset equal to Count, which would give an empty copy, also throws.
                    if (startingOffset < ba.Count)
                    {
                        for (int i = startingOffset; i < ba.Count; ++i)
                        {
                            Add(ba[i]);
                        }
                    }
                    else 
                    {
                        throw new DSEException("ByteArray: Not enough data in ByteArray to populate with the specified offset");
                    }
                }
                public ByteArray(ByteArray ba, int startingOffset, int length)
                {
                    // If the range runs past the end, no error is raised and the new array stays
                    // empty.
                    if ((startingOffset + length) <= ba.Count)
                    {
                        for (int i = 0; i < length; ++i)
                        {
                            Add(ba[startingOffset + i]);
                        }
                    }
                }
            #endregion
         
                #region Overridden ADD Methods
                /// <summary>
                /// Example: 0x12345678 is appended as 12 34 56 78.
                /// </summary>
                public void Add(UInt32 u32)
                {
                base.Add((byte)((u32 >> 24) & 0xFF));
                base.Add((byte)((u32 >> 16) & 0xFF));
                base.Add((byte)((u32 >> 8) & 0xFF));
                base.Add((byte)((u32 >> 0) & 0xFF));
 
                }
                public void Add(UInt16 u16)
                {
                    byte[] byteArr = new byte[2];
                    byteArr[0] = (byte)((u16 >> 8) & 0xFF);
                    
                    base.Add(byteArr[0]);
                    base.Add((byte)((u16 >> 0) & 0xFF));
                }
                /// <summary>
                /// Overload choice matters here. A constant such as 5 picks this byte overload, but
                /// a plain int variable converts implicitly only to Int64 among these overloads, so
                /// it appends eight bytes.
                /// </summary>
                public void Add(byte item)
                {
                    base.Add(item);
                }
                public void Add(byte[] data)
                {
                    foreach (byte b in data)
                        base.Add(b);
                }
                /// <summary>
                /// The bytes come from Encoding.Default and carry no length prefix, so the reader
                /// must know how many bytes belong to the string.
                /// </summary>
                public void Add(string s)
                {
                    this.Add(System.Text.Encoding.Default.GetBytes(s));
                }
                /// <summary>
                /// Big-endian: eight bytes, most significant first.
                /// </summary>
                public void Add(Int64 i64)
                {
                    // Casting through UInt64 keeps the two's-complement bits, so -1 becomes eight
                    // 0xFF bytes.
                    this.Add((UInt32)((UInt64)i64 >> 32));
                    this.Add((UInt32)((UInt64)i64 & 0xFFFFFFFF));
                }
                /// <summary>
                /// A Unicode string: its length in characters as a word, then each character as a
                /// word, all big-endian. Null is written as the empty string.
                /// </summary>
                public void AddUString(string s)
                {
                    s = s ?? string.Empty;
                    this.Add((UInt16)s.Length);
                    foreach (char c in s)
                        this.Add((UInt16)c);
                }
            #endregion

            #region Extract operations
                /// <summary>
                /// Removes and returns the first byte. The Extract methods read the front of the
                /// array in the order the Add methods append, so a reply is read field by field.
                /// </summary>
                public byte Extract()
                {
                    if (Count < 1)
                        throw new DSEException("ByteArray: Not enough data in ByteArray to extract from");
                    byte b = this[0];
                    // Each removal shifts every remaining byte down one place.
                    RemoveAt(0);
                    return b;
                }
                public bool ExtractBool()
                {
                    return Extract() != 0;
                }
                public UInt16 ExtractW()
                {
                    // The first byte read is the high byte, so 12 34 gives 0x1234. If only one
                    // byte is left, it is consumed before the second Extract throws.
                    UInt16 w = Extract();
                    w <<= 8;
                    w |= Extract();
                    return w;
                }
                public Int32 ExtractI()
                {
                    UInt32 u32 = ExtractW();
                    u32 <<= 16;
                    u32 |= ExtractW();
                    // The cast reinterprets the bits, so FF FF FF FF returns -1.
                    return (Int32)u32;
                }
                public Int64 ExtractL()
                {
                    // Casting each half to UInt32 stops a negative low half from sign-extending
                    // over the high 32 bits when it is ORed in.
                    UInt64 u64 = (UInt32)ExtractI();
                    u64 <<= 32;
                    u64 |= (UInt32)ExtractI();
                    return (Int64)u64;
                }
                /// <summary>
                /// Reads a string written by AddUString.
                /// </summary>
                public string ExtractUString()
                {
                    int length = ExtractW();
                    StringBuilder sb = new StringBuilder(length);
                    for (int i = 0; i < length; ++i)
                        sb.Append((char)ExtractW());
                    return sb.ToString();
                }
            #endregion

            #region operators
                /// <summary>
                /// Copies into a new array, so later changes to the ByteArray do not reach it.
                /// </summary>
                public static byte[] ToBytes(ByteArray ba)
                {
                    byte[] retArr = new byte[ba.Count];
                    for (int i = 0; i < ba.Count; ++i)
                    {
                        retArr[i] = ba[i]; 
                    }
                    return retArr;
                }
                #region Binary operations on ByteArray
                /// <summary>
                ///  Add a single byte at the front of a bytearray
                /// </summary>
                public static ByteArray operator +(byte b1, ByteArray ba)
                {
                    // The operators build a new array and leave both operands unchanged.
                    ByteArray ba1 = new ByteArray();
                    ba1.Add(b1);
                    foreach (byte b in ba)
                        ba1.Add(b);
                    return ba1;
                }
                /// <summary>
                ///  Add a single byte at the end of a bytearray
                /// </summary>
                public static ByteArray operator +(ByteArray ba, byte b1)
                {
                    ByteArray ba1 = new ByteArray();
                    foreach (byte b in ba)
                        ba1.Add(b);
                    ba1.Add(b1);
                    return ba1;
                }
                /// <summary>
                ///  Concatenate two bytearrays
                /// </summary>
                public static ByteArray operator +(ByteArray ba1, ByteArray ba2)
                {
                    ByteArray ba = new ByteArray(ba1);
                    foreach (byte b in ba2)
                        ba.Add(b);
                    return ba;
                }
                #endregion
            #endregion
 
                #region Bytearray to number operations
                public static ByteArray Word2ByteArray(UInt16 w)
                {
                    // Uses the same layout as Add(UInt16): 0x1234 gives 12 34.
                    return new ByteArray() { (byte)((w >> 8) & 0xFF), (byte)((w >> 0) & 0xFF) };
                }

                public UInt16 GetWord(int offset, Endianness se)
                {
                    UInt16 i = 0;
                    // Returns 0 instead of throwing when fewer than two bytes exist from offset.
                    if (Count > (offset + 1))
                    {
                        // With LittleEndian the byte at offset is the high byte, so 12 34 gives
                        // 0x1234; any other value gives 0x3412.
                        if (se == Endianness.LittleEndian)
                        {
                            i = this[offset];
                            i <<= 8;
                            i |= this[offset + 1];
                        }
                        else
                        {
                            i = this[offset + 1];
                            i <<= 8;
                            i |= this[offset];
                        }
                    }
                    return i;
                }
                #endregion

                #region Printing
                /// <summary>
                ///  Create a strings from this bytearray
                /// </summary>
                public override string ToString()
                {
                    StringBuilder sb = new StringBuilder();

                    for (int i = 0; i < Count; ++i)
                    {
                        // Prints hex with no padding or prefix, so 0x0A and 0xFF come out as "a,
                        // ff".
                        sb.Append(Convert.ToString(this[i], 16));
                        if (i < (Count - 1))
                            sb.Append(", ");
                    }

                    return sb.ToString();
                }
                #endregion
        }
}
