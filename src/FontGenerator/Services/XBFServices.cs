/*
 * Reads, trims and writes XBF font data held in an XBF object. Loading reads a header, then one
 * index entry per code point in the range held in the header's Units and Checksum fields, then a
 * metrics record and bitmap for each entry with a nonzero span. Each read step depends on what the
 * step before it stored. FilterChars reduces the font to a set of characters: it empties and trims
 * index entries, drops glyphs, reassigns data offsets and resets the header range to match the
 * index ToBytes writes. ExportText prints the loaded values with running byte positions for
 * debugging.
 */
using System;
using System.Linq;
using System.Text;

namespace FontGenerator.Services
{
    using System.Reflection;
    using FontGenerator.FontModel;

    using System.IO;
    using System.Text;
    using Archives;
    using FontGenerator.Models;

    public static class XBFServices
    {
        #region Uility

        internal static XBF LoadFromResource(this XBF me,
            string postfix)
        {
            var resourcePath = LocalizedStrings.BaseFontFolder
                + postfix
                + LocalizedStrings.Extension;

            // GetManifestResourceStream returns null when no resource has that name, and the
            // BinaryReader constructor then throws ArgumentNullException.
            using (Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(resourcePath))
            {
                using (var br = new BinaryReader(stream))
                {
                    // ReadIndex needs the header's range and ReadGlyphs needs the entries, so the
                    // three reads must stay in this order. Entries and glyphs are appended to, so
                    // each load should go into a fresh XBF.
                    ReadHeader(me, br);
                    ReadIndex(me, br);
                    ReadGlyphs(me, br);
                }
            }

            return me;
        }

        internal static XBF LoadFromBytes(this XBF me,
            byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (var br = new BinaryReader(ms))
                {
                    // This is the same three-step read as LoadFromResource, over an in-memory
                    // stream of the given bytes.
                    ReadHeader(me, br);
                    ReadIndex(me, br);
                    ReadGlyphs(me, br);
                }
            }

            return me;
        }

        #endregion

        #region Save

        internal static void SaveToFile(this XBF me, string filePath)
        {
            var bytesData = ToBytes(me);

            File.WriteAllBytes(filePath, bytesData);
        }

        internal static byte[] ToBytes(this XBF me)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    WriteHeader(me, bw);
                    WriteIndex(me, bw);
                    WriteGlyphs(me, bw);
                    // The bytes from GetMagicBytes follow the glyph data, and zero padding to a
                    // 128-byte multiple comes after them.
                    var footer = me.GetMagicBytes();
                    bw.Write(footer);

                    // Align 
                    long padding = 128 - (bw.BaseStream.Length % 128);

                    if (padding != 128)
                    {
                        for (int i = 0; i < padding; i++)
                        {
                            // Padding is one byte in length 
                            bw.Write((byte)0x00);
                        }
                    }
                }

                return ms.ToArray();
            }
        }

        #endregion

        internal static void FilterChars(this XBF me,
            char[] chars)
        {
            // Order matters: entries are emptied and trimmed first, then glyphs are dropped, then
            // offsets are recomputed over the remaining glyphs, and only then is the header range
            // taken from the first and last remaining entry. If no requested character has an
            // entry with data, Entries ends up empty and SetRangeFromIndex throws
            // InvalidOperationException.
            RemoveUnused(me, chars);
            FilterGlyphs(me, chars);
            RecomputeOffsets(me);
            SetRangeFromIndex(me);
        }

        #region Debugging

        internal static void ExportText(this XBF me, string filePath)
        {
            using (StreamWriter sw = new StreamWriter(filePath, false))
            {
                // Positions start at the header size, grow by the per-entry index size for each
                // entry, and then grow by metrics size plus bitmap length for each glyph, which is
                // the layout RecomputeOffsets assumes.
                var headerSize = me.GetBlockBytes();
                var charListSize = me.GetRecordBytes();
                var charInfoSize = me.GetPaddingBytes();
                var charSize = 0;

                var header = me.Header;
                var charInfos = me.Entries;
                var chars = me.Glyphs;

                sw.WriteLine(new string('-', 25));
                sw.WriteLine("XBF FILE HEADER");
                sw.WriteLine(new string('-', 25));

                // The labels name the SIF fields that SetSifHeader copies each header value into,
                // and Units and Checksum are printed as the bounds of the character range.
                sw.WriteLine("Id: " + header.FamilyName);
                sw.WriteLine("YSize: " + header.Version.ToString());
                sw.WriteLine("YDist: " + header.Revision.ToString());
                sw.WriteLine("Baseline: " + header.Ascent.ToString());
                sw.WriteLine("LowerCaseHeight: " + header.Descent.ToString());
                sw.WriteLine("UpperCaseHeight: " + header.LineGap.ToString());
                sw.WriteLine("CharRangeMin: " + header.Units.ToString());
                sw.WriteLine("CharRangeMax: " + header.Checksum.ToString());

                charSize += headerSize;

                sw.WriteLine(new string('-', 25));
                sw.WriteLine("XBF CHAR INFOS");
                sw.WriteLine(new string('-', 25));

                foreach (var info in charInfos)
                {
                    sw.WriteLine(new string('-', 40) + string.Format(" {0} - size = a", charSize));

                    sw.WriteLine("CharValue: " + info.Codepoint.ToString());
                    sw.WriteLine("Index : " + info.Index.ToString());
                    sw.WriteLine("Size: " + info.Span.ToString());

                    charSize += charInfoSize;
                }

                sw.WriteLine(new string('-', 25));
                sw.WriteLine("XBF CHARS");
                sw.WriteLine(new string('-', 25));

                foreach (var c in chars)
                {
                    sw.WriteLine(new string('-', 40) +
                        string.Format(" {0} - size = a", charSize));

                    sw.WriteLine("CharValue: " + c.Code.ToString());
                    sw.WriteLine("WidthPixels: " + c.Metrics.OriginX.ToString());
                    sw.WriteLine("XSize: " + c.Metrics.OriginY.ToString());
                    sw.WriteLine("XOffset: " + c.Metrics.BearingX.ToString());
                    sw.WriteLine("YSize: " + c.Metrics.Advance.ToString());
                    sw.WriteLine("YOffset: " + c.Metrics.Spacing.ToString());
                    sw.WriteLine("Offset Data: " + string.Format("byte[{0}]", c.Bitmap.Length));

                    // The metrics record size plus the bitmap length gives the glyph's full span,
                    // so positions advance the same way as in RecomputeOffsets.
                    charSize += c.Bitmap.Length + charListSize;
                }
            }
        }

        #endregion

        #region Update

        internal static void SetRangeFromIndex(XBF me)
        {
            // ReadIndex loops from Units to Checksum inclusive, so these two fields must hold the
            // first and last entry's code point for the written index to be read back with the
            // right entry count. An empty Entries list throws here.
            me.Header.Units = me.Entries.First().Codepoint;
            me.Header.Checksum = me.Entries.Last().Codepoint;
        }

        internal static void RecomputeOffsets(XBF me)
        {
            // Glyph data starts after the header block and one index entry per remaining code
            // point. For example, a 20-byte header and 6-byte entries over 3 code points put the
            // first glyph at 20 + 18 = 38.
            int runningOffset = 0;

            runningOffset += me.GetBlockBytes();
            runningOffset += me.GetPaddingBytes() * me.Entries.Count;

            // Offsets are handed out in Glyphs order, which must match the order WriteGlyphs
            // writes them in. Entries emptied by RemoveUnused keep Index 0 and Span 0. A glyph
            // with no matching entry leaves xbfCharInfo null and throws NullReferenceException.
            foreach (var xbfChar in me.Glyphs)
            {
                var xbfCharInfo = me.Entries.FirstOrDefault(x => x.Symbol == xbfChar.Character);

                xbfCharInfo.Index = Convert.ToUInt32(runningOffset);
                // Span covers the metrics record plus the bitmap, so the next glyph starts right
                // after this one: spans of 20 and 30 starting at 38 give offsets 38 and 58.
                runningOffset += xbfCharInfo.Span;
            }


        }

        #endregion

        #region Trim

        internal static void FilterGlyphs(
            XBF me,
            char[] chars)
        {
            // Keeps the remaining glyphs in their original order, which is code point order from
            // ReadGlyphs.
            me.Glyphs = me.Glyphs
                .Where(x => chars.Contains(x.Character))
                .ToList();
        }

        internal static void RemoveUnused(
            XBF me,
            char[] chars)
        {
            // Set unused to empty
            foreach (var charInfo in me.Entries)
            {
                // Entries are zeroed rather than removed, so interior code points stay in the
                // index and its range remains contiguous.
                if (!chars.Contains(charInfo.Symbol))
                {
                    charInfo.Span = 0;
                    charInfo.Index = 0;
                }
            }

            // Only leading and trailing empty entries are removed. With entries 'a' to 'e' and
            // kept characters 'b' and 'd', the entries 'a', 'c' and 'e' are zeroed, then 'a' and
            // 'e' are trimmed, leaving b, c, d with c empty. Entries that already had span 0 are
            // trimmed the same way.
            var allCharInfos = me.Entries;

            // Remove empty entries at start
            while (allCharInfos.Count > 0 && allCharInfos[0].Span == 0)
            {
                allCharInfos.RemoveAt(0);
            }

            // Remove empty entries at end
            while (allCharInfos.Count > 0 && allCharInfos[allCharInfos.Count - 1].Span == 0)
            {
                allCharInfos.RemoveAt(allCharInfos.Count - 1);
            }
        }

        #endregion

        #region Helpers - Read 

        internal static void ReadHeader(XBF me, BinaryReader br)
        {
            // The id is exactly four ASCII bytes, followed by seven ushorts in the order listed,
            // 18 bytes in total.
            var idBytes = br.ReadBytes(4);
            var id = Encoding.ASCII.GetString(idBytes);

            me.Header = new FontInfo
            {
                FamilyName = id,
                Version = br.ReadUInt16(),
                Revision = br.ReadUInt16(),
                Ascent = br.ReadUInt16(),
                Descent = br.ReadUInt16(),
                LineGap = br.ReadUInt16(),
                Units = br.ReadUInt16(),
                Checksum = br.ReadUInt16()
            };
        }

        internal static void WriteHeader(XBF xbf, BinaryWriter bw)
        {
            var xbfHeader = xbf.Header;

            // FamilyName is written as its ASCII bytes with no length check, while ReadHeader
            // always reads four, so a name of any other length shifts everything after it.
            var idBytes = Encoding.ASCII.GetBytes(xbfHeader.FamilyName);
            bw.Write(idBytes);
            bw.Write(xbfHeader.Version);
            bw.Write(xbfHeader.Revision);
            bw.Write(xbfHeader.Ascent);
            bw.Write(xbfHeader.Descent);
            bw.Write(xbfHeader.LineGap);
            bw.Write(xbfHeader.Units);
            bw.Write(xbfHeader.Checksum);
        }

        internal static void ReadIndex(XBF me, BinaryReader br)
        {
            // For each available char value
            for (int charIndex = me.Header.Units; charIndex <= me.Header.Checksum; charIndex++)
            {
                // One entry is read per code point from Units through Checksum inclusive, each
                // made of a uint offset and a ushort span. A range of 32 to 126 reads 95 entries,
                // and a Checksum below Units reads none.
                var index = br.ReadUInt32();
                var size = br.ReadUInt16();

                // The code point is not stored in the file; it comes from the entry's position in
                // the range.
                var xbfCharInfo = new CharMapping
                {
                    Codepoint = Convert.ToUInt16(charIndex),
                    Index = index,
                    Span = size
                };

                me.Entries.Add(xbfCharInfo);
            }
        }

        internal static void WriteIndex(XBF xbf, BinaryWriter bw)
        {
            foreach (var xbfCharInfo in xbf.Entries)
            {
                // Only offset and span are written, because code points are implied by position
                // and the header range, which SetRangeFromIndex keeps in step.
                bw.Write(xbfCharInfo.Index);
                bw.Write(xbfCharInfo.Span);
            }
        }

        internal static void ReadGlyphs(XBF me, BinaryReader reader)
        {
            // A nonzero span covers the metrics record plus the bitmap, and this is the record's
            // size.
            var numPixelsToFollow = me.GetRecordBytes();

            foreach (var charInfo in me.Entries)
            {
                var xbfChar = new GlyphEntry();

                xbfChar.Code = charInfo.Codepoint;

                // Entries with span 0 have no data in the file and produce no glyph, so Glyphs can
                // be shorter than Entries.
                if (charInfo.Span != 0)
                {
                    var xbfCharInfo = new Metrics();

                    xbfCharInfo.OriginX = reader.ReadUInt16();
                    xbfCharInfo.OriginY = reader.ReadUInt16();
                    xbfCharInfo.Advance = reader.ReadUInt16();
                    xbfCharInfo.BearingX = reader.ReadUInt16();
                    xbfCharInfo.BearingY = reader.ReadUInt16();
                    xbfCharInfo.Spacing = reader.ReadUInt16();

                    xbfChar.Metrics = xbfCharInfo;

                    const char PERIOD = (char)0x2e;
                    // Adjust punctuation because of different implementation in XBF and SIF
                    if (charInfo.Codepoint == PERIOD)
                    {
                        var xbfCharInfo2 = xbfChar.Metrics;
                        xbfCharInfo2.OriginX = (ushort)(xbfCharInfo2.OriginX + 2);

                        var xbfCharInfo3 = xbfChar.Metrics;
                        xbfCharInfo3.OriginY = (ushort)(xbfCharInfo3.OriginY + 3);
                    }

                    // The bitmap length is the span minus the record size: a span of 40 with a
                    // 12-byte record reads 28 bytes.
                    xbfChar.Bitmap = reader.ReadBytes(charInfo.Span - numPixelsToFollow);

                    me.Glyphs.Add(xbfChar);
                }
            }
        }

        internal static void WriteGlyphs(XBF xbf, BinaryWriter bw)
        {
            // Writes six ushorts and the bitmap for each glyph in Glyphs order, the same order
            // RecomputeOffsets assigned offsets in, with no separators.
            foreach (var xbfChar in xbf.Glyphs)
            {
                bw.Write(xbfChar.Metrics.OriginX);
                bw.Write(xbfChar.Metrics.OriginY);
                bw.Write(xbfChar.Metrics.Advance);
                bw.Write(xbfChar.Metrics.BearingX);
                bw.Write(xbfChar.Metrics.BearingY);
                bw.Write(xbfChar.Metrics.Spacing);
                bw.Write(xbfChar.Bitmap);
            }
        }

        #endregion
    }
}
