/*
 * Plain data holders for font contents: one class per glyph with its metrics and raw bitmap, one
 * per code-point mapping, and one for font-wide header values. GlyphEntry and CharMapping each
 * keep a char view that is derived from a ushort code and updated only through that code's setter.
 */
using System;

namespace Archives {
  internal class GlyphEntry {
    private ushort code;
    internal ushort Code {
      get => code;
      // Setting Code also sets Character, so the two always stay in step. Convert.ToChar accepts
      // every ushort value, so this never throws; for example, 65 gives 'A'.
      set {
        code = value;
        Character = Convert.ToChar(value);
      }
    }

    internal char Character {
      get => character;
      // The setter is private, so Character changes only by way of Code.
      private set => character = value;
    }

    private char character;
    /// <summary>
    /// Metrics and Bitmap start as null and are not checked here; callers must assign them before
    /// use.
    /// </summary>
    private Metrics metrics;
    internal Metrics Metrics {
      get => metrics;
      set => metrics = value;
    }

    internal byte[] Bitmap {
      get => bitmap;
      set => bitmap = value;
    }

    private byte[] bitmap;
  }

  /// <summary>
  /// Per-glyph positioning values. Every field is an unsigned 16-bit number, so none of them can
  /// hold a negative value.
  /// </summary>
  internal class Metrics {
    private ushort originX;
    internal ushort OriginX {
      get => originX;
      set => originX = value;
    }

    private ushort originY;
    internal ushort OriginY {
      get => originY;
      set => originY = value;
    }

    private ushort advance;
    internal ushort Advance {
      get => advance;
      set => advance = value;
    }

    private ushort bearingX;
    internal ushort BearingX {
      get => bearingX;
      set => bearingX = value;
    }

    private ushort bearingY;
    internal ushort BearingY {
      get => bearingY;
      set => bearingY = value;
    }

    private ushort spacing;
    internal ushort Spacing {
      get => spacing;
      set => spacing = value;
    }
  }

  internal class CharMapping {
    private ushort codepoint;
    internal ushort Codepoint {
      get => codepoint;
      // Same pattern as GlyphEntry.Code: writing Codepoint refreshes Symbol.
      set {
        codepoint = value;
        Symbol = Convert.ToChar(value);
      }
    }

    internal char Symbol {
      get => symbol;
      private set => symbol = value;
    }

    private char symbol;
    private uint index;
    internal uint Index {
      get => index;
      set => index = value;
    }

    private ushort span;
    internal ushort Span {
      get => span;
      set => span = value;
    }
  }

  /// <summary>
  /// Font-wide values. FamilyName starts as null, and Checksum is only stored here, never computed.
  /// </summary>
  internal class FontInfo {
    private string familyName;
    internal string FamilyName {
      get => familyName;
      set => familyName = value;
    }

    private ushort version;
    internal ushort Version {
      get => version;
      set => version = value;
    }

    private ushort revision;
    internal ushort Revision {
      get => revision;
      set => revision = value;
    }

    private ushort ascent;
    internal ushort Ascent {
      get => ascent;
      set => ascent = value;
    }

    private ushort descent;
    internal ushort Descent {
      get => descent;
      set => descent = value;
    }

    private ushort lineGap;
    internal ushort LineGap {
      get => lineGap;
      set => lineGap = value;
    }

    private ushort units;
    internal ushort Units {
      get => units;
      set => units = value;
    }

    private ushort checksum;
    internal ushort Checksum {
      get => checksum;
      set => checksum = value;
    }
  }
}
