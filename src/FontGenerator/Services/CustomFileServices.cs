/*
 * Builds CustomBinaryFile packages that pair a character index with a font generated for the
 * characters that index lists, plus optional translation bytes. Each public entry point first gets
 * or merges CharacterIndexFile data from streams or arrays, then hands the index bytes and
 * character set on to BuildCustomBinary or BuildFontBytes. BuildFontBytes loads the font resource
 * into an XBF, adds a fixed default range and Arabic presentation forms to the requested
 * characters, and serializes a SIF built from the result. An index stream that is null, empty or
 * over 8192 bytes is replaced by an empty four-group index.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using a;
using Archives;
using FontGenerator.FontModel;
using FontGenerator.Models;
using FontGenerator.Models.CustomBinary;
using FontGenerator.Models.SIFModel;

namespace FontGenerator.Services {
  public static class CustomFileServices {
    /// <summary>
    /// File type code stamped by CreateDefaulFiles and recognized by DumpUtility.Dump.
    /// </summary>
    internal const ushort CustomBinaryCode = 0xF001;
    private const string DefaultFontName = "PELRETOUnifont";

    private static FontGenerator.FontModel.XBF LoadFont(string resourceName) {
      FontGenerator.FontModel.XBF font = new FontGenerator.FontModel.XBF();
      XBFServices.LoadFromResource(font, resourceName);
      return font;
    }

    /// <summary>
    /// The requested characters are unioned with GetDefaultCharacters, which drops duplicates, and
    /// sorted ascending before SIFServices.AddArabicPresentationForms sees them. An empty request
    /// still yields the 156 default characters.
    /// </summary>
    private static byte[] BuildFontBytes(string resourceName, char[] characters) {
      FontGenerator.FontModel.XBF font = LoadFont(resourceName);
      SIF sif = new SIF();
      char[] defaultCharacters = GetDefaultCharacters();
      char[] allCharacters = SIFServices.AddArabicPresentationForms(characters.Union(defaultCharacters).OrderBy(ch => ch).ToArray());
      SIFServices.ImportFont(sif, font, allCharacters);
      return SIFServices.ToBytes(sif);
    }

    /// <summary>
    /// Loads indexBytes into index, replaces group slot with characters and returns the
    /// re-serialized bytes. The caller reads every character from the same index object afterwards.
    /// </summary>
    private static byte[] UpdateCharacterIndex(ref CharacterIndexFile index, byte[] indexBytes, int slot, char[] characters) {
      index.LoadFromBytes(indexBytes);
      index.SetCharacterGroup(slot, characters);
      return index.SaveBytes();
    }

    /// <summary>
    /// Each group gets its own empty array rather than null, and the top-level character list is
    /// empty too.
    /// </summary>
    private static CharacterIndexFile CreateEmptyIndex(int groupCount) {
      char[][] groups = new char[groupCount][];
      for (int i = 0; i < groupCount; i++) {
        groups[i] = new char[] { };
      }

      return new CharacterIndexFile(new char[] { }, groups);
    }

    private static CustomBinaryFile BuildCustomBinary(byte[] indexBytes, byte[] translationBytes, string fontName, int slot, char[] characters) {
      CharacterIndexFile index = new CharacterIndexFile();
      byte[] updatedIndexBytes = UpdateCharacterIndex(ref index, indexBytes, slot, characters);
      // The font is built from the index after the update, so it covers the characters of every
      // group, not just the new ones.
      char[] allCharacters = index.GetAllCharacters();
      byte[] fontBytes = BuildFontBytes(fontName, allCharacters);
      return new CustomBinaryFile(slot, updatedIndexBytes, fontBytes, translationBytes);
    }

    /// <summary>
    /// Overload for callers with no translation: slot 0 and empty translation bytes.
    /// </summary>
    private static CustomBinaryFile BuildCustomBinary(byte[] indexBytes, string fontName, char[] characters) {
      int slot = 0;
      byte[] translationBytes = new byte[] { };
      return BuildCustomBinary(indexBytes, translationBytes, fontName, slot, characters);
    }

    private static byte[] ReadAllBytes(Stream stream) {
      using (MemoryStream memory = new MemoryStream()) {
        // Rewinds first, so the whole stream is copied even if it was already read. The stream
        // must therefore support seeking.
        stream.Seek(0, SeekOrigin.Begin);
        stream.CopyTo(memory);
        return memory.ToArray();
      }
    }

    /// <summary>
    /// Gathers every char of every string in every list without duplicates. HashSet order is not
    /// guaranteed, but BuildFontBytes sorts the set later.
    /// </summary>
    private static char[] CollectCharacters(params List<string>[] lists) {
      HashSet<char> characters = new HashSet<char>();
      foreach (List<string> list in lists) {
        foreach (string text in list) {
          for (int i = 0; i < text.Length; i++) {
            char ch = text[i];
            characters.Add(ch);
          }
        }
      }
      return characters.ToArray();
    }

    private static char[] GetDefaultCharacters() {
      // The range is inclusive: 187 - 32 + 1 = 156 chars, codes 32 through 187.
      int first = 32;
      int last = 187;
      return Enumerable.Range(first, last - first + 1).Select(code => (char) code).ToArray();
    }

    public static CustomBinaryFile CreateCustomBinaryFile(Stream uniqueCharStream, Stream translationStream, char[] characters, int selectedLanguageSlot) {
      byte[] indexBytes;
      // An index stream longer than 8192 bytes is treated the same as a missing or empty one.
      if (uniqueCharStream == null || uniqueCharStream.Length == 0 || uniqueCharStream.Length > 8192) {
        indexBytes = CreateEmptyIndex(4).SaveBytes();
      } else {
        indexBytes = ReadAllBytes(uniqueCharStream);
      }

      // translationStream has no null or size check; it is read in full.
      byte[] translationBytes = ReadAllBytes(translationStream);
      // The value of LocalizedStrings.A() is passed as the font resource name.
      return BuildCustomBinary(indexBytes, translationBytes, LocalizedStrings.A(), selectedLanguageSlot, characters);
    }

    public static CustomBinaryFile CreateCustomBinary(Stream uniqueCharStream, params List<string>[] lists) {
      byte[] indexBytes;
      if (uniqueCharStream == null || uniqueCharStream.Length == 0 || uniqueCharStream.Length > 8192) {
        indexBytes = CreateEmptyIndex(4).SaveBytes();
      } else {
        indexBytes = ReadAllBytes(uniqueCharStream);
      }

      char[] characters = CollectCharacters(lists);
      // Index handling matches CreateCustomBinaryFile, but the collected characters go into slot 0
      // with no translation bytes.
      return BuildCustomBinary(indexBytes, LocalizedStrings.A(), characters);
    }

    /// <summary>
    /// Writes three files into path: the packaged binary with CustomBinaryCode as its header, the
    /// raw font bytes, and the raw index bytes. Each file name is name followed by a string from
    /// LocalizedStrings.
    /// </summary>
    public static void CreateDefaulFiles(int languagesCount, string path, string name, byte[] languageFile) {
      CharacterIndexFile index = CreateEmptyIndex(languagesCount);
      byte[] indexBytes = index.SaveBytes();
      // The index holds no characters, so the font covers only the 156 default characters.
      byte[] fontBytes = BuildFontBytes(LocalizedStrings.A(), new char[] { });
      CustomBinaryFile customBinary = new CustomBinaryFile(0, indexBytes, fontBytes, languageFile);
      customBinary.SetFileHeader(CustomBinaryCode);
      customBinary.SaveToFile(Path.Combine(path, name + LocalizedStrings.b()));
      File.WriteAllBytes(Path.Combine(path, name + LocalizedStrings.c()), fontBytes);
      File.WriteAllBytes(Path.Combine(path, name + LocalizedStrings.D()), indexBytes);
    }

    public static CustomBinaryFile CreateCustomBinaryForFlashFile(MemoryStream configUniqueCharStream, char[][] languageChars) {
      CharacterIndexFile configIndex = new CharacterIndexFile();
      BinaryReader reader = new BinaryReader(configUniqueCharStream);
      configIndex.ReadFrom(reader);
      // If the configuration index has more groups than languageChars (for example, 4 against 2),
      // two empty groups are appended so the counts match. When languageChars has extra groups,
      // they are kept as they are.
      int missingGroups = configIndex.CharacterGroups.Length - languageChars.Length;
      if (missingGroups > 0) {
        List<char[]> groups = Enumerable.ToList(languageChars);
        groups.AddRange(Enumerable.Repeat(new char[] { }, missingGroups));
        languageChars = groups.ToArray();
      }

      // The top-level characters come from the configuration index; the groups come from
      // languageChars.
      CharacterIndexFile index = new CharacterIndexFile(configIndex.Characters, languageChars);
      return BuildCustomBinary(index.SaveBytes(), LocalizedStrings.A(), index.Characters);
    }

    public static CustomBinaryFile CreateCustomBinaryForKFT(Stream uniqueFileFromModule, Stream uniqueFileFromKFT) {
      CharacterIndexFile moduleIndex = new CharacterIndexFile();
      moduleIndex.ReadFrom(new BinaryReader(uniqueFileFromModule));
      CharacterIndexFile kftIndex = new CharacterIndexFile();
      kftIndex.ReadFrom(new BinaryReader(uniqueFileFromKFT));
      // The KFT index's top-level characters replace module group 0. Its first group goes into
      // module group 1 only when its header entry 0 is positive.
      moduleIndex.SetCharacterGroup(0, kftIndex.Characters);
      if (kftIndex.Header.Entries[0] > 0) {
        moduleIndex.SetCharacterGroup(1, kftIndex.CharacterGroups[0]);
      }

      byte[] indexBytes = moduleIndex.SaveBytes();
      char[] allCharacters = moduleIndex.GetAllCharacters();
      byte[] fontBytes = BuildFontBytes(LocalizedStrings.A(), allCharacters);
      return new CustomBinaryFile(0, indexBytes, fontBytes, new byte[] { });
    }

    public static CustomBinaryFile CreateCustomBinaryForBrareLia(Stream uniqueFileFromModule, Stream uniqueFileFromAssistant, bool amWritingLanguages, bool amWritingConfig) {
      CharacterIndexFile moduleIndex = new CharacterIndexFile();
      moduleIndex.ReadFrom(new BinaryReader(uniqueFileFromModule));
      CharacterIndexFile assistantIndex = new CharacterIndexFile();
      assistantIndex.ReadFrom(new BinaryReader(uniqueFileFromAssistant));
      int group;
      // Module group g is copied into assistant group g + 1; for example, module group 2 goes to
      // assistant group 3. When languages are not being written, every group is copied. Otherwise
      // a group is copied only where the assistant group is empty and the module group is not. The
      // assistant index needs at least as many groups as the module index for this indexing.
      for (group = 0; group < moduleIndex.CharacterGroups.Length; group++) {
        if (!amWritingLanguages || assistantIndex.CharacterGroups[group].Length == 0 && moduleIndex.CharacterGroups[group].Length != 0) {
          assistantIndex.SetCharacterGroup(group + 1, moduleIndex.CharacterGroups[group]);
        }
      }

      // Assistant group 0 takes the module's top-level characters unless config is being written.
      if (!amWritingConfig) {
        assistantIndex.SetCharacterGroup(0, moduleIndex.Characters);
      }

      byte[] indexBytes = assistantIndex.SaveBytes();
      char[] allCharacters = assistantIndex.GetAllCharacters();
      byte[] fontBytes = BuildFontBytes(LocalizedStrings.A(), allCharacters);
      return new CustomBinaryFile(0, indexBytes, fontBytes, new byte[] { });
    }
  }
}
