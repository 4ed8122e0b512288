/*
 * Describes the character ranges a SIF font covers, each given by a first and last character, and
 * exposes the number of ranges as a ushort.
 */
using System.Collections.Generic;

namespace FontGenerator.Models.SIFModel
{
    public class SIFCharArea
    {
        /// <summary>
        /// List of char ranges covered by the file
        /// </summary>
        public List<CharArea> Ranges { get; private set; }

        public ushort Count
        {
            get
            {
                // The cast wraps once there are more than 65535 ranges.
                return (ushort) Ranges.Count;
            }
        }

        public SIFCharArea(List<CharArea> ranges)
        {
            Ranges = ranges;
        }

    }

    public class CharArea
    {
        private char firstChar;
        private char lastChar;

        public char FirstChar
        {
            get
            {
                return firstChar;
            }
            set
            {
                firstChar = value;
            }
        }

        public char LastChar
        {
            get
            {
                return lastChar;
            }
            set
            {
                lastChar = value;
            }
        }

        /// <summary>
        /// Nothing checks that the first character is not greater than the last.
        /// </summary>
        public CharArea(char firstChar, char lastChar)
        {
            FirstChar = firstChar;
            LastChar = lastChar;
        }
    }
}
