/*
 * Writes human-readable text dumps of character index files, custom binaries and language files.
 * Dump reads the generic header, restores the stream position and dispatches on the type code, so
 * the chosen routine parses the file from its start. Character lists are printed sixteen per row
 * alongside a column of numeric codes. Language files are printed as header fields, a
 * key-to-offset table, and the null-terminated strings found at those offsets. The returned string
 * is null unless a caught failure or an unknown type code supplies a message.
 */
using DorsaTro.FileHeaders;
using FontGenerator.Models;
using FontGenerator.Models.CustomBinary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using a;
using Archives;

namespace FontGenerator.Services {
  public static class DumpUtility {
    /// <summary>
    /// Type code that routes to the language file dump.
    /// </summary>
    public const ushort LanguageFileCode = 0x2001;

    public static string Dump(BinaryReader reader, StreamWriter writer) {
      string text = null;
      long position = reader.BaseStream.Position;
      GenericFileHeader genericFileHeader = new GenericFileHeader(reader);
      // Building the header consumes bytes; seeking back lets the chosen dumper read the header
      // itself.
      reader.BaseStream.Position = position;
      switch (genericFileHeader.FileTypeCode) {
        case CharacterIndexFile.FileTypeCode:
          text = DumpUniqueCharsFile(reader, writer);
          break;
        case CustomBinaryFile.FileTypeCode:
          text = DumpCustomBinary(reader, writer);
          break;
        case LanguageFileCode:
          DumpLanguageFile(reader, writer);
          break;
        case CustomFileServices.CustomBinaryCode:
          // Uses the same parser as the custom binary case, flagged as the DFU form. Its returned
          // message is not kept, so Dump returns null for this case.
          DumpCustomBinary(reader, writer, isSpecialDFUFile: true);
          break;
        default:
          text = LocalizedStrings.E();
          break;
      }

      return text;
    }

    public static string DumpUniqueCharsFile(BinaryReader reader, StreamWriter writer) {
      string text = null;
      try {
        CharacterIndexFile p = new CharacterIndexFile();
        p.ReadFrom(reader);
        p.WriteCharacterDump(writer);
      } catch {
        text = LocalizedStrings.F();
      }

      return text;
    }

    public static string DumpCustomBinary(BinaryReader reader, StreamWriter writer, bool isSpecialDFUFile = false) {
      string text = null;
      try {
        CustomBinaryFile customBinaryFile = new CustomBinaryFile();
        customBinaryFile.ReadFrom(reader);
        customBinaryFile.WriteTextDump(writer, isSpecialDFUFile);
      } catch {
        text = LocalizedStrings.F();
      }

      return text;
    }

    /// <summary>
    /// Prints the count, then rows of 16 entries: one column holds the characters with control
    /// characters replaced, the other holds each numeric code followed by a separator. For example,
    /// 20 chars give one full row and then a row of 4.
    /// </summary>
    internal static void WriteCharDump(StreamWriter writer, char[] chars, string prefixTextEachLine = "") {
      writer.WriteLine(string.Format(LocalizedStrings.g(), chars.Length));
      StringBuilder stringBuilder = new StringBuilder();
      StringBuilder stringBuilder2 = new StringBuilder();
      int charsInRow = 0;
      for (int i = 0; i < chars.Length; i++) {
        char c = chars[i];
        if (char.IsControl(c)) {
          stringBuilder.Append(LocalizedStrings.h());
        } else {
          stringBuilder.Append(c);
        }

        stringBuilder2.Append(string.Format(LocalizedStrings.i(), (int)c));
        stringBuilder2.Append(LocalizedStrings.J());
        charsInRow++;
        if (charsInRow == 16) {
          writer.WriteLine(string.Format(LocalizedStrings.k(), prefixTextEachLine, stringBuilder, stringBuilder2));
          stringBuilder = new StringBuilder();
          stringBuilder2 = new StringBuilder();
          charsInRow = 0;
        }
      }

      if (charsInRow > 0) {
        // Pads only the character column of the last, partial row to 16; the code column stays
        // short.
        while (stringBuilder.Length < 16) {
          stringBuilder.Append(LocalizedStrings.J());
        }

        writer.WriteLine(string.Format(LocalizedStrings.k(), prefixTextEachLine, stringBuilder, stringBuilder2));
      }

      writer.WriteLine();
    }

    internal static void WriteUtf8Dump(StreamWriter writer, byte[] bytes) {
      // The bytes are decoded as UTF-8 first, so a multi-byte sequence becomes one char, or two
      // for a surrogate pair.
      char[] chars = Encoding.UTF8.GetString(bytes).ToCharArray();
      WriteCharDump(writer, chars, LocalizedStrings.L());
    }

    private static void DumpLanguageFile(BinaryReader reader, StreamWriter writer) {
      // Reads from the current position to the end. Because Dump restored the position, this
      // includes the header.
      byte[] bytes = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
      WriteLanguageFile(writer, bytes);
    }

    internal static void WriteLanguageFile(StreamWriter writer, byte[] bytes) {
      BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytes));
      writer.WriteLine(LocalizedStrings.m());
      writer.WriteLine();
      writer.WriteLine(LocalizedStrings.n());
      writer.WriteLine(LocalizedStrings.O());
      // Fields in read order: 4 skipped bytes, a ushort, two bytes, a name of 64 UTF-16 chars (128
      // bytes) padded with zero chars, two ushorts, and a uint location count. All values are
      // little-endian, as BinaryReader reads them.
      binaryReader.ReadBytes(4);
      ushort num = binaryReader.ReadUInt16();
      byte b = binaryReader.ReadByte();
      byte b2 = binaryReader.ReadByte();
      writer.WriteLine(LocalizedStrings.P(), num);
      writer.WriteLine(LocalizedStrings.q(), b, b2);
      // A second reader on the same stream decodes the name as UTF-16. The outer reader then
      // continues right after it.
      string name = new string(new BinaryReader(binaryReader.BaseStream, Encoding.Unicode).ReadChars(64)).TrimEnd('\0');
      ushort num2 = binaryReader.ReadUInt16();
      ushort num3 = binaryReader.ReadUInt16();
      // A value outside 0 to 2 still casts and prints as its number.
      SectionKind sectionKind = (SectionKind)num3;
      uint locationsCount = binaryReader.ReadUInt32();
      writer.WriteLine(LocalizedStrings.R(), name);
      writer.WriteLine(LocalizedStrings.s(), num2);
      writer.WriteLine(LocalizedStrings.T(), num3, sectionKind);
      writer.WriteLine(LocalizedStrings.U(), locationsCount);
      writer.WriteLine();
      WriteLocations(binaryReader, locationsCount, writer);
      writer.WriteLine();
      writer.WriteLine(LocalizedStrings.v());
    }

    private static void WriteLocations(BinaryReader reader, uint locationsCount, StreamWriter writer) {
      writer.WriteLine();
      writer.WriteLine(LocalizedStrings.W());
      writer.WriteLine(LocalizedStrings.X());
      Dictionary<int, int> dictionary = new Dictionary<int, int>();
      // Each entry is two Int32 values. A repeated key makes Dictionary.Add throw.
      for (int i = 0; i < locationsCount; i++) {
        int key = reader.ReadInt32();
        int offset = reader.ReadInt32();
        dictionary.Add(key, offset);
        writer.WriteLine(LocalizedStrings.y(), key, offset);
      }

      writer.WriteLine();
      writer.WriteLine(LocalizedStrings.Z());
      writer.WriteLine(LocalizedStrings.bA());
      // Strings are read as UTF-8 chars from each absolute offset up to a zero char. A string with
      // no terminator reads until the end of the stream, where ReadChar throws.
      BinaryReader binaryReader = new BinaryReader(reader.BaseStream, Encoding.UTF8);
      foreach (KeyValuePair<int, int> item in dictionary) {
        reader.BaseStream.Seek(item.Value, SeekOrigin.Begin);
        StringBuilder stringBuilder = new StringBuilder();
        char c;
        while ((c = binaryReader.ReadChar()) != 0) {
          stringBuilder.Append(c);
        }

        writer.WriteLine(LocalizedStrings.bb(), item.Key, stringBuilder.ToString());
      }
    }

    /// <summary>
    /// Names printed beside the raw section number.
    /// </summary>
    private enum SectionKind {
      Unknown = 0,
      Primary = 1,
      Secondary = 2,
    }
  }
}
