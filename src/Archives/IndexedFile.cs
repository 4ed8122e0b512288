/*
 * Reads and writes a binary layout made of a file header, three int values and a table of ints,
 * and can also print those values as a text report. Load reads the header, jumps to byte 8 of the
 * stream, reads the three ints, and then reads as many table ints as the second of them says. Save
 * writes the header, the three ints and the table back in that same order.
 */
namespace Archives
{
    #region Global Usings

    using System.IO;

    using DorsaTro.FileHeaders;

    using FontGenerator.Models;

    #endregion

    /// <summary>
    /// Holds a file header, two int values, an entry count and an int table, in the order Save
    /// writes them.
    /// </summary>
    internal class IndexedFile
    {
        #region Constructors and Destructors

        /// <summary>
        /// Arguments come in a different order from the stored layout: firstValue is last and
        /// defaults to 0, and Load passes the first int it reads in that slot.
        /// </summary>
        internal IndexedFile(GenericFileHeader fileHeader, int entryCount, int secondValue, int[] entries, int firstValue = 0)
        {
            this.FileHeader = fileHeader;
            this.FirstValue = firstValue;
            this.EntryCount = entryCount;
            this.SecondValue = secondValue;
            this.Entries = entries;
        }

        #endregion

        #region Properities

        private GenericFileHeader FileHeader { get; set; }

        internal int FirstValue { get; set; }

        internal int EntryCount { get; set; }

        internal int SecondValue { get; set; }

        internal int[] Entries { get; set; }

        #endregion

        #region Methods - Internal

        /// <summary>
        /// EntryCount is written as stored and every element of Entries follows, so the count field
        /// and the table length agree only if the caller keeps Entries.Length equal to EntryCount.
        /// </summary>
        internal void Save(BinaryWriter bw)
        {
            this.FileHeader.Save(bw);
            bw.Write(this.FirstValue);
            bw.Write(this.EntryCount);
            bw.Write(this.SecondValue);
            foreach (var offset in this.Entries)
            {
                bw.Write(offset);
            }
        }

        internal static IndexedFile Load(BinaryReader br)
        {
            var fileHeader = new GenericFileHeader(br);

            // The seek is absolute, so the three ints are always read from byte 8 onward, whatever
            // position the header constructor left the reader at, and the table starts at byte 20.
            br.BaseStream.Seek(8, SeekOrigin.Begin);

            var baseOffset = br.ReadInt32();
            var numCharInfo = br.ReadInt32();
            var charInfoSize = br.ReadInt32();

            var remainingBytes = br.BaseStream.Length - br.BaseStream.Position;
            // Rejects a negative count or one that needs more bytes than remain. For example, with
            // 40 bytes left after the three ints, at most 10 entries are accepted, so a damaged
            // count cannot allocate a huge array.
            if (numCharInfo < 0 || numCharInfo > remainingBytes / sizeof(int))
            {
                throw new InvalidDataException("Entry count does not fit in the file.");
            }

            var charInfoOffsets = new int[numCharInfo];

            for (var i = 0; i < numCharInfo; i++)
            {
                charInfoOffsets[i] = br.ReadInt32();
            }

            // The first int read becomes FirstValue, the second EntryCount and the third
            // SecondValue, which matches the order Save writes them in.
            return new IndexedFile(fileHeader, numCharInfo, charInfoSize, charInfoOffsets, baseOffset);
        }

        internal void WriteReport(StreamWriter writer)
        {
            writer.WriteLine(LocalizedStrings.XbfHeader);
            writer.WriteLine(string.Format(LocalizedStrings.XbfHeaderFileFormat, this.FileHeader.FileTypeCode, this.FileHeader.FileTypeCode));
            writer.WriteLine(string.Format(LocalizedStrings.XbfHeaderFileVersionFormat, this.FileHeader.MajorVersion, this.FileHeader.MinorVersion));
            writer.WriteLine(LocalizedStrings.DividerLine);
            writer.WriteLine(string.Format(LocalizedStrings.XbfHeaderSizeFormat, this.FirstValue));
            writer.WriteLine(string.Format(LocalizedStrings.XbfHeaderNumberFormat, this.EntryCount));
            writer.WriteLine(LocalizedStrings.DividerLine);
            writer.WriteLine(LocalizedStrings.XbfHeaderOffets);
            writer.WriteLine(string.Format(LocalizedStrings.XbfHeaderFirstOffsetFormat, this.SecondValue));
            // The loop runs to EntryCount rather than Entries.Length, so Entries must hold at
            // least EntryCount items or indexing throws IndexOutOfRangeException.
            for (var i = 0; i < this.EntryCount; i++)
            {
                writer.WriteLine(
                    string.Format(LocalizedStrings.XbfHeaderOffsetFormat, (i), this.Entries[i]));
            }

            writer.WriteLine(LocalizedStrings.DividerLine);
        }

        #endregion
    }
}
