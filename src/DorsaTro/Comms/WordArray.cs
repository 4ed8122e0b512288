/*
 * List of 16-bit words, filled from an array, from a list, or from a byte range read as big-endian
 * pairs.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class WordArray : List<UInt16>
    {
        public WordArray()
        {
        }

        public WordArray(UInt16 [] awords)
        {
            foreach (UInt16 word in awords)
            {
                this.Add(word);
            }
        }

        public WordArray(IList<UInt16> awords)
        {
            foreach (UInt16 word in awords)
            {
                this.Add(word);
            }
        }

        public WordArray(ByteArray data, int start, int count)
        {
            // Adds nothing if the range runs past the data or count is odd. Bytes 0x12 and 0x34 at
            // start give the word 0x1234.
            if ((data.Count >= (start + count)) && ((count % 2) == 0))
            {
                for (int i = start; i < start + count; i += 2)
                {
                    this.Add((UInt16)((data[i] << 8) | data[i + 1]));
                }
            }
        }
    }
}
