/*
 * Builds a SIF font from a loaded XBF font and serializes it to bytes. ImportFont fills the SIF in
 * three steps: header values copied from the XBF header, a list of consecutive character ranges,
 * and per-character info plus pixel bitmaps for requested characters that have an XBF glyph.
 * ToBytes then writes the header, ranges, char infos, pixels and footer in that order, and pads
 * the result with zeros to a multiple of 128 bytes. The remaining helpers extend a character set
 * with Arabic presentation forms and print the character ranges found in a byte array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FontGenerator.FontModel;

namespace FontGenerator.Services
{
    using System.IO;
    using Archives;
    using FontGenerator.Models;

    using FontGenerator.Models.SIFModel;

    public static class SIFServices
    {
        #region SIF Components

        internal static void ImportFont(
            this SIF me,
            XBF xbf,
            char[] charsToWrite)
        {
            // The char infos are built last because their data offsets start after the header,
            // char area and char info sizes the SIF reports.
            me.SetSifHeader(xbf);
            me.SetSifCharArea(charsToWrite);
            me.SetCharInfosAndPixels(xbf, charsToWrite);
        }

        #endregion

        #region SIF Save

        internal static byte[] ToBytes(this SIF me)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // The sections are written back to back with no separators, so pixel data
                    // begins right after the last char info, where the offsets from
                    // SetCharInfosAndPixels expect it.
                    WriteSifHeader(me, bw);
                    WriteSifCharArea(me, bw);
                    WriteSifCharInfo(me, bw);
                    WriteSifPixels(me, bw);
                    bw.Write(me.Footer);
                    
                    WriteAln(bw);
                }

                return ms.ToArray();
            }
        }

        private static void WriteAln(BinaryWriter b)
        {
            // Align 
            long padding = 128 - (b.BaseStream.Length % 128);

            if (padding != 128)
            {
                for (int i = 0; i < padding; i++)
                {
                    // Padding is one byte in length 
                    b.Write((byte)0x00);
                }
            }
        }

        internal static void SaveToFile(this SIF me, string filePath)
        {
            byte[] fileBytes = ToBytes(me);

            File.WriteAllBytes(filePath, fileBytes);
        }

        #endregion

        #region Helpers

        private static void SetSifHeader(this SIF me, XBF xbf)
        {
            // The five XBF header values are copied so that WriteSifHeader emits them in the same
            // order ReadHeader read them: Version, Revision, Ascent, Descent, LineGap.
            me.Header = new SIFHeader
            {
                Baseline = xbf.Header.Ascent,
                LowerCaseHeight = xbf.Header.Descent,
                UpperCaseHeight = xbf.Header.LineGap,
                YDist = xbf.Header.Revision,
                YSize = xbf.Header.Version
            };
        }

        private static void SetSifCharArea(this SIF me, IEnumerable<char> charsToWrite)
        {
            var charAreas = new List<CharArea>();

            // Duplicates are dropped and the characters are sorted, so runs of consecutive code
            // units can be found in one pass.
            var charsToWriteArr =
                charsToWrite.Distinct().OrderBy(x => x).ToArray();

            int firstChar = 0;

            // Each break in the sequence closes the current run. For 'a','b','c','e', the break at
            // 'e' adds the range a–c, and the final range e–e is added after the loop.
            for (int i = 1; i < charsToWriteArr.Length; i++)
            {
                if (charsToWriteArr[i] != charsToWriteArr[i - 1] + 1)
                {
                    charAreas.Add(new CharArea(
                        charsToWriteArr[firstChar],
                        charsToWriteArr[i - 1]));
                    firstChar = i;
                }
            }
            // The last run is always added here, so the input must contain at least one character;
            // with an empty set this indexing throws IndexOutOfRangeException.
            charAreas.Add(new CharArea(
                charsToWriteArr[firstChar],
                charsToWriteArr[charsToWriteArr.Length - 1]));

            me.CharArea = new SIFCharArea(charAreas);
        }

        /// <summary>
        /// Builds one char info per character that has a glyph, with offsets counted from the start
        /// of the file. Pixels are added only for characters that have a glyph.
        /// </summary>
        private static void SetCharInfosAndPixels(
            this SIF me,
            XBF xbf,
            char[] charsToWrite)
        {
            var charInfos = new List<SIFCharInfo>();
            var offsetDataList = new List<byte[]>();
            var pixels = new List<PixelData>();

            // Only glyphs whose code is among the requested characters are kept, and their count
            // sizes the char info table.
            var xbfChars = xbf.Glyphs
                .Where(c => charsToWrite.Any(x => x == c.Code)).ToList();

            // Pixel data begins right after the header, char area and char info table, so the
            // first glyph's offset equals their combined size.
            var dataOffset = me.GetHeaderSize() +
                me.GetCharAreaSize() +
                me.GetCharInfosSize(xbfChars.Count);

            // Characters are visited in the order of their first occurrence in charsToWrite, not
            // in the sorted order used for the char area. Characters without a glyph are skipped
            // and get no char info.
            foreach (var c in charsToWrite.Distinct())
            {
                var xbfChar = xbfChars.FirstOrDefault(x => x.Code == c);

                if (xbfChar != null)
                {
                    // Six XBF metrics map into five SIF fields: OriginY goes to XSize, Advance to
                    // YSize, and Metrics.Spacing is not carried over.
                    var charInfo = new SIFCharInfo
                    {
                        XDistance = xbfChar.Metrics.OriginX,
                        XSize = xbfChar.Metrics.OriginY,
                        YSize = xbfChar.Metrics.Advance,
                        XOffset = xbfChar.Metrics.BearingX,
                        YOffset = xbfChar.Metrics.BearingY,
                        OffsetData = dataOffset
                    };

                    // Each bitmap advances the running offset by its length: with a first offset
                    // of 100 and a 12-byte bitmap, the next glyph's data sits at 100 + 12 = 112.
                    dataOffset += xbfChar.Bitmap.Length;

                    charInfos.Add(charInfo);

                    offsetDataList.Add(xbfChar.Bitmap);

                    // Pixels are appended in the same order as the char infos, which
                    // WriteSifPixels relies on for each offset to point at the right bytes.
                    var pixelData = new PixelData(c, xbfChar.Bitmap);
                    pixels.Add(pixelData);
                }

            }

            me.CharInfos = charInfos;
            me.Pixels = pixels;
        }

        private static void WriteSifHeader(
            this SIF me,
            BinaryWriter bw)
        {
            var sifHeader = me.Header;

            // The Id is written as raw ASCII bytes with no length prefix, so its byte count
            // decides where the following values land.
            var idBytes = Encoding.ASCII.GetBytes(sifHeader.Id);
            bw.Write(idBytes);
            bw.Write(sifHeader.YSize);
            bw.Write(sifHeader.YDist);
            bw.Write(sifHeader.Baseline);
            bw.Write(sifHeader.LowerCaseHeight);
            bw.Write(sifHeader.UpperCaseHeight);
        }

        private static void WriteSifCharArea(
            this SIF me,
            BinaryWriter bw)
        {
            var charArea = me.CharArea;

            // The range count comes first, then each range as the bytes BitConverter.GetBytes
            // gives for its first and last character.
            bw.Write(charArea.Count);

            foreach (var c in charArea.Ranges)
            {
                bw.Write(BitConverter.GetBytes(c.FirstChar));
                bw.Write(BitConverter.GetBytes(c.LastChar));
            }
        }

        private static void WriteSifCharInfo(
            this SIF me,
            BinaryWriter bw)
        {
            // Fields are written in a different order from the one they are set in: XSize, YSize,
            // XOffset, YOffset, XDistance, a two-byte zero, then the data offset.
            foreach (var charInfo in me.CharInfos)
            {
                bw.Write(charInfo.XSize);
                bw.Write(charInfo.YSize);
                bw.Write(charInfo.XOffset);
                bw.Write(charInfo.YOffset);
                bw.Write(charInfo.XDistance);
                bw.Write((UInt16)0x0);
                bw.Write(charInfo.OffsetData);
            }
        }

        private static void WriteSifPixels(
            this SIF me,
            BinaryWriter bw)
        {
            // Bitmaps are written back to back with no padding between them, matching the running
            // offsets stored in the char infos.
            foreach (var pixel in me.Pixels)
            {
                bw.Write(pixel.Data);
            }
        }

        #endregion

        #region Additional Utility

        public static char[] AddArabicPresentationForms(char[] input)
        {
            // When no character falls in 0x600 through 0x7B0, the input array itself is returned
            // unchanged.
            if (!input.Any(InArabicPresentationRange))
            {
                return input;
            }

            var charsToAdd = GetArabicPresentationChars();

            // The presentation characters are appended without removing duplicates; SetSifCharArea
            // later drops any repeats.
            return input.Concat(charsToAdd).ToArray();
        }

        private static bool InArabicPresentationRange(char arg)
        {
            return arg >= 0x600 && arg <= 0x7B0;
        }

        private static char[] GetArabicPresentationChars()
        {
            // Concatenates five fixed runs of code units, 704 characters in all: 0xFB50–0xFBB1,
            // 0xFBD0–0xFD30, 0xFD50–0xFD8F, 0xFD92–0xFDC7 and 0xFE76–0xFEFC.
            return Enumerable.Concat(
                    Enumerable.Concat(
                        Enumerable.Concat(
                            Enumerable.Concat(
                                Enumerable.Concat(
                                    new char[] { }.Select(x => x),
                                    Enumerable.Range(0xFB50, 98).Select(x => (char)x)),
                                Enumerable.Range(0xFBD0, 353).Select(x => (char)x)),
                            Enumerable.Range(0xFD50, 64).Select(x => (char)x)),
                        Enumerable.Range(0xFD92, 54).Select(x => (char)x)),
                    Enumerable.Range(0xFE76, 135).Select(x => (char)x))
                .ToArray();
        }

        internal static void WriteGlyphDump(StreamWriter textWriter, byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            // The Unicode encoding makes ReadChar consume two bytes per character, read as UTF-16
            // code units.
            BinaryReader br = new BinaryReader(ms, Encoding.Unicode);

            // Skips the first 14 bytes; the ushort at that position is taken as the number of
            // ranges that follow.
            ms.Position += 14;

            ushort size = br.ReadUInt16();

            for (int i = 0; i < size; i++)
            {
                char first = br.ReadChar();
                char last = br.ReadChar();

                textWriter.WriteLine(string.Format("{0}-{1} ({2:x4}-{3:X4})", first, last, (int)first, (int)last));

                // Each range is expanded into every code unit from first through last inclusive,
                // so the range 'a'–'c' yields three characters for the dump.
                var chars = new char[1 + last - first];
                var charIndex = 0;

                for (char c = first; c <= last; c++)
                {
                    chars[charIndex++] = c;
                }

                DumpUtility.WriteCharDump(textWriter, chars, LocalizedStrings.DividerLine);
            }

            ms.Close();
            br.Close();
        }


        #endregion
    }
}
