/*
 * Reads and writes one module's translation table in three formats: an XML document, the current
 * binary language file, and an older binary layout. LoadTranslation tries the current binary
 * reader first, then the old binary reader, then XML, and keeps the first non-null result. Each
 * reader catches its own parse or CRC errors and returns null, so the next reader can try. The
 * binary writer builds the whole body in a scratch stream before copying it to the target: header,
 * id/offset table, NUL-terminated UTF-8 strings, padding and CRC. It can put a four-byte size
 * header in front. Both binary readers share ReadStringTable and CheckCRC, which measure offsets
 * and the CRC from the start of the body.
 */
using Chrysalis.ModuleTranslator.Properties;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using DorsaTro.FileHeaders;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace DorsaTro.ModuleTranslator
{
    /// <summary>
    /// Only the Translation text of each entry is written in either format, and loaded entries are
    /// rebuilt through the one-argument TranslatedString constructor, so ResourceSetName and Name
    /// do not survive a save and load.
    /// </summary>
    public class ModuleTranslatedStrings : TranslatedStrings
    {
        //PELRETO XML Attribute Constants
        private const string XMLModuleTranslationAttribName = "Module_Translation";
        private const string XMLModuleDescriptionAttribName = "Description";
        private const string XMLModuleTranslationsAttribName = "Translations";
        private const string XMLModuleIsRTLName = "RTL";
        private const string XMLModuleContainsOversizeStringsName = "ContainsOversizeStrings";

        public ModuleTranslatedStrings(ResourceVersion version, string description)
            : base(version, description)
        {
        }

        /// <summary>
        /// Writes a root element carrying Description, IsRTL and ContainsOversizeStrings as
        /// attributes, then a Version child, then a Translations child with one element per id;
        /// bool.ToString output is what bool.Parse reads back in LoadFromXmlFile.
        /// </summary>
        public void SaveToXml(string fileName)
        {
            var xmlDoc = new XmlDocument();
            var rootNode = xmlDoc.CreateElement(XMLModuleTranslationAttribName);
            xmlDoc.AppendChild(rootNode);
            XMLUtils.AppendAttribute(rootNode, XMLModuleDescriptionAttribName, Description);
            XMLUtils.AppendAttribute(rootNode, XMLModuleIsRTLName, IsRTL.ToString());
            XMLUtils.AppendAttribute(rootNode, XMLModuleContainsOversizeStringsName, ContainsOversizeStrings.ToString());
            Version.SaveToXML(rootNode);
            var translationNode = XMLUtils.AppendElement(rootNode, XMLModuleTranslationsAttribName);
            foreach (var translation in translations)
            {
                // The element name is the LocalizedStrings.Di() prefix followed by the
                // invariant-culture id, because an XML name cannot start with a digit;
                // LoadFromXmlFile drops the first character of the name and parses the rest as the
                // id.
                XMLUtils.AppendElementWithValue(translationNode,
                                LocalizedStrings.Di() + translation.Key.ToString(CultureInfo.InvariantCulture),
                                translation.Value.Translation);
            }

            xmlDoc.Save(fileName);
        }

        internal static ModuleTranslatedStrings LoadFromXmlFile(string fileName)
        {
            ModuleTranslatedStrings translations;

            try
            {
                var xmlDoc = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                XmlElement rootNode = xmlDoc.DocumentElement;

                var version = ResourceVersion.LoadFromXml(rootNode);
                var description = rootNode.Attributes[XMLModuleDescriptionAttribName].Value;
                translations = new ModuleTranslatedStrings(version, description);
                translations.IsRTL = bool.Parse(rootNode.Attributes[XMLModuleIsRTLName].Value);
                translations.ContainsOversizeStrings = bool.Parse(rootNode.Attributes[XMLModuleContainsOversizeStringsName].Value);
                var translationsNode = XMLUtils.SubElement(rootNode, XMLModuleTranslationsAttribName);
                foreach (XmlNode xmlStringNode in translationsNode.ChildNodes)
                {
                    // Example: for an element named with a one-character prefix and "42",
                    // Remove(0, 1) leaves "42", which becomes id 42; a name that does not parse
                    // ends in the catch below.
                    int id = int.Parse(xmlStringNode.Name.Remove(0, 1));
                    string strVal = xmlStringNode.InnerText;
                    // SetTranslation cleans the text and skips empty values, so an empty element
                    // adds no entry.
                    translations.SetTranslation(id, new TranslatedString(strVal));
                }
            }
            catch
            {
                // A missing attribute, a missing Version or Translations element, or a bad number
                // makes the whole load return null, not a partial table.
                translations = null;
            }

            return translations;
        }

        public static ModuleTranslatedStrings CreateFromVersionAndStrings(string languageName, ResourceVersion moduleVersion, List<KeyValuePair<int, string>> langaugeTranslations)
        {
            var module = new ModuleTranslatedStrings(moduleVersion, languageName);
            foreach (KeyValuePair<int, string> langaugeTranslation in langaugeTranslations)
            {
                // The indexer setter goes through SetTranslation, so values are cleaned, empty
                // ones are dropped, and a later pair with the same key replaces an earlier one.
                module[langaugeTranslation.Key] = new TranslatedString(LocalizedStrings.L(), LocalizedStrings.L(), langaugeTranslation.Value);
            }
            return module;
        }

        /// <summary>
        /// The order matters, because the current binary format is checked first and XML last; a
        /// file that no reader accepts gives null.
        /// </summary>
        public static ModuleTranslatedStrings LoadTranslation(string fileName)
        {
            var module = LoadFromBinaryLanFile(fileName);
            if (module == null)
            {
                module = LoadFromOldLanFile(fileName);
            }
            if (module == null)
            {
                module = LoadFromXmlFile(fileName);
            }
            return module;
        }

        public static ModuleTranslatedStrings LoadFromBinaryLanFile(string fileName)
        {
            // File.OpenRead is outside any catch, so a missing or locked file throws here instead
            // of returning null.
            var languageModuleFile = File.OpenRead(fileName);
            var module = LoadFromBinary(languageModuleFile);
            languageModuleFile.Close();
            return module;
        }

        public static ModuleTranslatedStrings LoadFromBinary(Stream fileStream)
        {
            var br = new BinaryReader(fileStream);
            return LoadFromBinaryReader(br);
        }

        /// <summary>
        /// The plain variant writes only the body; the WithHeader variant puts the block count and
        /// zero word in front of it.
        /// </summary>
        public void SaveToBinaryLanFile(string fileName) => SaveToBinaryLanFile(fileName, false);
        public void SaveToBinaryLanFileWithHeader(string fileName) => SaveToBinaryLanFile(fileName, true);

        /// <summary>
        /// The MemoryStream holds the header plus the padded body, and ToArray copies it out before
        /// the stream is disposed.
        /// </summary>
        public byte[] SaveByteArrayWithHeader()
        {
            using (var ms = new MemoryStream())
            {
                var bw = new BinaryWriter(ms);
                SaveToBinaryLanFile(bw, true);
                return ms.ToArray();
            }
        }

        public byte[] SaveByteArrayWithoutHeader()
        {
            using (var ms = new MemoryStream())
            {
                var bw = new BinaryWriter(ms);
                SaveToBinaryLanFile(bw, false);
                return ms.ToArray();
            }
        }

        private void SaveToBinaryLanFile(string fileName, bool includeHeader)
        {
            var fwsaveMod = File.Open(fileName, FileMode.Create);
            var bwsaveMod = new BinaryWriter(fwsaveMod);
            SaveToBinaryLanFile(bwsaveMod, includeHeader);
            fwsaveMod.Close();
        }


        /// <summary>
        /// The stream is returned at position 0 without the size header, and the caller owns it;
        /// the BinaryWriter is never disposed, so the stream stays open.
        /// </summary>
        public MemoryStream SaveToStream()
        {
            var ms = new MemoryStream();
            var bwsaveMod = new BinaryWriter(ms);
            this.SaveToBinaryLanFile(bwsaveMod, false);
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }


        public static ModuleTranslatedStrings LoadFromOldLanFile(string fileName)
        {
            var languageModuleFile = File.OpenRead(fileName);
            var module = LoadFromOldBinary(languageModuleFile);
            languageModuleFile.Close();
            return module;
        }

        public static ModuleTranslatedStrings LoadFromOldBinary(Stream fileStream)
        {
            var br = new BinaryReader(fileStream);
            return LoadFromOldBinaryReader(br);
        }

        private static ModuleTranslatedStrings LoadFromBinaryReader(BinaryReader br)
        {
            ModuleTranslatedStrings module = null;
            try
            {
                // The string offsets and the CRC count from the start of the body, which follows
                // the optional size header (a block count and a zero word, where a body starts
                // with the magic number's letters).
                var body = br.ReadBytes((int)(br.BaseStream.Length - br.BaseStream.Position));
                int bodyStart = (body.Length >= 4 && body[2] == 0 && body[3] == 0) ? 4 : 0;
                br = new BinaryReader(new MemoryStream(body, bodyStart, body.Length - bodyStart));
                var languageFileHeader = new LanguageFileHeader(br);
                // The version is rebuilt from the header's module class and major and minor
                // numbers, and the header's description becomes the Description.
                module = new ModuleTranslatedStrings(new ResourceVersion(languageFileHeader.ModuleClass, languageFileHeader.MajorVersion, languageFileHeader.MinorVersion), languageFileHeader.Description); //No Langauge ID
                module.IsRTL = languageFileHeader.IsRTL;
                module.ContainsOversizeStrings = languageFileHeader.ContainsOversizeStrings;
                uint stringsInLanguageFile = languageFileHeader.StringCount;
                // At this point br is directly after the header, which is where the writer puts
                // the id/offset table.
                module.ReadStringTable(br, stringsInLanguageFile);
                // The CRC check runs after the strings are read, so a bad CRC throws into the
                // catch and the loaded data is thrown away.
                CheckCRC(br);
            }
            catch
            {
                module = null;
            }
            return module;
        }

        /// <summary>
        /// The body is built in a scratch stream so that string offsets, padding, CRC and block
        /// count can all be worked out from its final size before anything reaches bw.
        /// </summary>
        private void SaveToBinaryLanFile(BinaryWriter bw, bool includeAndroidHeader)
        {
            var ms = new MemoryStream();
            var bwTemp = new BinaryWriter(ms);
            var lg = new LanguageFileHeader(Version.MajorVersion, Version.MinorVersion)
            {
                IsRTL = IsRTL,
                ContainsOversizeStrings = ContainsOversizeStrings,
                Description = Description,
                ModuleClass = Version.ModuleClass,
                StringCount = (uint)Count
            };
            // The header's StringCount is taken from Count, which is the number of table rows
            // written below.
            lg.Save(bwTemp);
            var utf8Enc = new UTF8Encoding();
            // The UTF-8 bytes are computed once here, so the offsets below use byte lengths, not
            // character counts.
            var translationsOffsets = new Dictionary<int, byte[]>();
            foreach (KeyValuePair<int, TranslatedString> entry in translations)
            {
                var s = utf8Enc.GetBytes(entry.Value.Translation);
                translationsOffsets.Add(entry.Key, s);
            }
            //Write String Table 
            var entries = new List<byte[]>();
            // Each table row is two Int32 values, so 8 bytes. Example: a header ending at 40 with
            // 3 strings gives baseOffset 40 + 3 × 8 = 64.
            int baseOffset = (int)bwTemp.BaseStream.Position + translationsOffsets.Count * 2 * 4;//Calculate start position for writing strings
            int offset = baseOffset;
            foreach (KeyValuePair<int, byte[]> pair in translationsOffsets)
            {
                bwTemp.Write(pair.Key);
                bwTemp.Write(offset);
                // The extra byte is the NUL terminator. Example: "abc" at offset 64 takes 3 + 1
                // bytes, so the next string starts at 68.
                offset += pair.Value.Length + 1;
                entries.Add(pair.Value);
            }

            // If the table did not end exactly at the computed base, every stored offset would be
            // wrong, so the save stops with an exception.
            if (bwTemp.BaseStream.Position != baseOffset)
            {
                throw PELRETOExceptionFactory.CreateException(Resources.ModuleTranslation_Offset_Calculation_Error);
            }

            //Write translated strings
            foreach (var bytes in entries)
            {
                bwTemp.Write(bytes);
                bwTemp.Write((byte)0);
            }

            //Write Android Padding
            var paddingNeeded = (128 - (bwTemp.BaseStream.Position + 2) % 128) % 128;
            // The 2 counts the CRC, so padding plus CRC bring the body to a multiple of 128 bytes.
            // Example: position 300 gives (128 − 302 % 128) % 128 = 82 bytes, and 300 + 82 + 2 =
            // 384.
            bwTemp.Write(new byte[paddingNeeded]);

            //Write CRC to file
            var crc = CRCMaker.CalculateCRC(bwTemp.BaseStream);
            // The CRC is computed with the stream positioned just after the padding; CheckCRC
            // reproduces that position by seeking to two bytes before the end.
            bwTemp.Write(crc);

            if (includeAndroidHeader)
            {
                // Since the body is a multiple of 128 bytes, this division is exact; for a
                // 384-byte body it writes 3.
                bw.Write((ushort)(bwTemp.BaseStream.Length / 128));
                bw.Write((ushort)0); //Write padding!
            }

            //Copy from temp to saved file
            bwTemp.BaseStream.Position = 0;
            // The whole scratch body is copied in one write, after the optional header, so offsets
            // inside it stay relative to the body start.
            var buffer = new byte[bwTemp.BaseStream.Length];
            bwTemp.BaseStream.Read(buffer, 0, (int)bwTemp.BaseStream.Length);
            bw.Write(buffer);
        }

        private static ModuleTranslatedStrings LoadFromOldBinaryReader(BinaryReader br)
        {
            ModuleTranslatedStrings module = null;
            try
            {
                // The old layout carries no description, so a fixed resource text is used in its
                // place, and the string table is found through the second language block's
                // MessageOffset.
                var langauge = new OldLanguageFileHeader(br);
                module = new ModuleTranslatedStrings(new ResourceVersion(langauge.ModuleClass, langauge.MajorVersion, langauge.MinorVersion), Resources.ModuleTranslations_OldLanguageLoadDescription); //No Langauge ID
                uint stringsInLanguageFile = langauge.LanguageTwoInfo.StringCount;
                uint offsetStart = langauge.LanguageTwoInfo.MessageOffset;
                // Here the offsets are absolute positions in the given stream, because no header
                // is stripped for this format.
                br.BaseStream.Seek(offsetStart, SeekOrigin.Begin);
                module.ReadStringTable(br, stringsInLanguageFile);
                CheckCRC(br);
            }
            catch
            {
                module = null;
            }

            return module;
        }

        /// <summary>
        /// Both binary loaders reach this method with br positioned at the first id/offset row.
        /// </summary>
        private void ReadStringTable(BinaryReader br, uint stringsInLanguageFile)
        {
            var translationOffsets = new Dictionary<int, int>();
            // Reading all rows before seeking anywhere keeps the sequential table read intact; a
            // repeated id makes Dictionary.Add throw, and the caller turns that into null.
            for (int i = 0; i < stringsInLanguageFile; i++)
            {
                var strID = br.ReadInt32();
                var stringOffset = br.ReadInt32();
                translationOffsets.Add(strID, stringOffset);
            }

            //Clear string cache
            Clear();

            // This second reader shares the same stream, and the string reads below seek that
            // stream directly.
            var brNoClosing = new BinaryReader(br.BaseStream, Encoding.UTF8);
            foreach (KeyValuePair<int, int> entry in translationOffsets)
            {
                br.BaseStream.Seek(entry.Value, SeekOrigin.Begin);
                var s = new StringBuilder();
                char c;
                // Characters are decoded as UTF-8 until a zero character, which matches the NUL
                // byte the writer adds after each string.
                while ((c = brNoClosing.ReadChar()) != 0)
                    s.Append(c);
                var translation = s.ToString();
                SetTranslation(entry.Key, new TranslatedString(translation));
            }
        }

        /// <summary>
        /// A mismatch throws, and both binary loaders catch it and return null.
        /// </summary>
        private static void CheckCRC(BinaryReader br)
        {
            // Seeking to two bytes before the end leaves the stream at the same position the
            // writer had when it computed the CRC, and ReadUInt16 then reads the stored value.
            br.BaseStream.Seek(-2, SeekOrigin.End);
            var storedcrc = CRCMaker.CalculateCRC(br.BaseStream);
            if (br.ReadUInt16() != storedcrc)
            {
                throw PELRETOExceptionFactory.CreateException(Resources.ModuleTranslation_CRCERR_Invalid_Language_File);
            }
        }
    }
}
