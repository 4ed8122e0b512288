/*
 * Holds one loaded font: its header, its code-point mappings and its glyph list, plus fixed layout
 * sizes and a signature byte sequence exposed through getters.
 */
using System.Collections.Generic;
using Archives;

namespace FontGenerator.FontModel {
  public class XBF {
    private byte[] magicBytes = new byte[] { 88, 66, 70, 3 };
    private const ushort BlockBytes = 18;
    private const ushort PaddingBytes = 6;
    private const ushort RecordBytes = 12;
    private List<CharMapping> entries = new List<CharMapping>();
    private List<GlyphEntry> glyphs = new List<GlyphEntry>();
    private FontInfo header;

    internal FontInfo Header {
      get => header;
      set => header = value;
    }

    internal List<CharMapping> Entries {
      get => entries;
      set => entries = value;
    }

    internal List<GlyphEntry> Glyphs {
      get => glyphs;
      set => glyphs = value;
    }

    internal ushort GetRecordBytes() => RecordBytes;

    internal int GetPaddingBytes() => PaddingBytes;

    internal int GetBlockBytes() => BlockBytes;

    /// <summary>
    /// Returns the field itself rather than a copy, so a caller that changes the array changes it
    /// for this instance.
    /// </summary>
    internal byte[] GetMagicBytes() => magicBytes;

  }
}
