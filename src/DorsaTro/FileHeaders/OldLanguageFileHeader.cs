using System;
using System.Text;
using System.IO;
using DorsaTro.Common.Utils;
using DorsaTro.Common.FileHandling;
using DorsaTro.Exceptions;

namespace DorsaTro.FileHeaders
{
    // Retrieved by going to chunk 0 and reading to chunk 1.
    public class SubLanguageInfo
    {
        public readonly byte Major;
        public readonly byte Minor;
        public readonly byte  Build;
        public readonly UInt32  StringCount;
        public readonly UInt16  LanguageCode;
        public readonly UInt32  MessageOffset;

        public SubLanguageInfo(byte major, byte minor, byte build, UInt32 stringCount, UInt16 languageCode,
            UInt32 messageOffset)
        {
            this.Major = major;
            this.Minor = minor;
            this.Build = build;
            this.StringCount = stringCount;
            this.LanguageCode = languageCode;
            this.MessageOffset = messageOffset;
        }

        public static SubLanguageInfo Parse(BinaryReader reader, long subLanguageStart)
        {
            SubLanguageInfo retValue = null;
            // At least 21 bytes must remain past the start. Otherwise null is returned, and the
            // header constructor treats that as an error.
            if (reader.BaseStream.Length > subLanguageStart + 20)
            {
                reader.BaseStream.Position = subLanguageStart;
                // Each version field is stored as 16 bits and the language code as 32 bits; values
                // are cut to byte and UInt16.
                byte major = (byte) reader.ReadUInt16();
                byte minor = (byte) reader.ReadUInt16();
                byte build = (byte) reader.ReadUInt16();
                // This word is read only to move past it.
                UInt16 unknown = reader.ReadUInt16();
                UInt32 stringCount = reader.ReadUInt32();
                UInt16 languageCode = (UInt16) reader.ReadUInt32();
                UInt32 messageOffsets = reader.ReadUInt32();

                retValue = new SubLanguageInfo(major, minor, build, stringCount, languageCode, messageOffsets);
            }
            return retValue;
        }
    }

    /// <summary>
    /// This class represent the binary format of the custom languages files.
    /// </summary>
    /// <remarks>
    /// The value of the custom language file is basically an ASCII string with 
    /// a language description embedded as well as a custom 'header file' (not really a header file at all,
    /// it's a custom datastructure that just happened to be put at the front of the file) 
    /// containing two completely embedded resource records, one for English and the other being whatever
    /// language the user downloaded from the internet.
    /// 
    /// The embedded resource files follow the same format as the header file, with a separate 'Resource block'
    /// embedded into that resource block, so the definition isn't completely straighforward.
    /// </remarks>
    [Serializable]
    public class OldLanguageFileHeader : GenericFileHeader // Description inherits FileHeader to match how other files implement the header.
    {
        /// <summary>
        /// Holds the size in bytes of the description field.  The description field is also the
        /// name of the language the user has downloaded.  For example 'Czech'
        /// </summary>
        /// <remarks>
        /// Len (bytes):  128*1 (wchar)
        /// </remarks>
        public const int languageDescriptionLength = 128;

        /// <summary>
        /// The size of the Language File Header - plus 4 unknown bytes at the start of the file that
        /// are between the generic header, and the description
        /// Determines how much of the file we can guarantee we have when trying to read it, or
        /// when trying to confirm it is a valid language file.
        /// </summary>
        public const int languageHeaderLength = 140; // 128 + 3*4 waypoint and 4 byte of a even number for paragraph alignment

        /// <summary>
        /// The offset to the start of the normal, non-language header data from the start of the Generic File String
        /// </summary>
        public const int totalHeaderLength = 148; // language Header Length + GenericHeader01Field Count (2 Bytes) + 
        // GenericHeader01Field Length (2 bytes) + Number of GenericmHeader01Fields (8 bytes)
        
        /// <summary>
        /// Known File Type for an Config Suite Language File: 0x2000
        /// </summary>
        public const ushort LANGUAGE_FILE_TYPE_CODE = 0x2000;


        public const ushort MODULE_CLASS = 0;


        /// <summary>
        /// Contains the description string for the main string file.  
        /// 
        /// This is often the same as the Language Name, and is probably left-over data from previous
        /// language formats, and is not used by the software.
        /// 
        /// Default = ""
        /// </summary>
        private readonly string description;

        private readonly UInt32 fontOffset;
        private readonly UInt32 englishOffset;
        private readonly UInt32 languageTwoOffset;

        // Pull this information out and make it easier to access

        private SubLanguageInfo englishInfo, languageTwoInfo;

        /// <summary>
        /// The base constructor checks for file type 0x2000 before any language fields are read.
        /// </summary>
        public OldLanguageFileHeader(BinaryReader reader) : base(reader, LANGUAGE_FILE_TYPE_CODE)
        {
            long headerStart = reader.BaseStream.Position;

            try
            {

                //Verify we have a valid length and read...
                if (reader.BaseStream.Length >= (reader.BaseStream.Position + totalHeaderLength))
                {
                    //...then throw away the first 8 bytes that lay before the language description
                    reader.ReadBytes(8);
                    


                    // ...then read the language description: a string that can represent the language name that
                    // the user selected when they downloaded this language structure
                    // Just like other strings in Config Suite, this string is a 
                    // Fixed length, NULL terminated at the first 0x00, character string
                    // Padded with 0x00.
                    char[] languageDescription = new BinaryReader(reader.BaseStream,
                        Encoding.Unicode).ReadChars(languageDescriptionLength / 2);

                    //...read the name field until we get to a terminating NULL character...
                    StringBuilder descriptionField = new StringBuilder();
                    for (int i = 0; i < languageDescription.Length && languageDescription[i] != 0; ++i)
                    {
                        descriptionField.Append(languageDescription[i]);
                    }

                    description = descriptionField.ToString();

                    fontOffset = reader.ReadUInt32();
                    englishOffset = reader.ReadUInt32();
                    languageTwoOffset = reader.ReadUInt32();

                    // ...language information...
                    englishInfo = SubLanguageInfo.Parse(reader, headerStart + englishOffset);
                    languageTwoInfo = SubLanguageInfo.Parse(reader, headerStart + languageTwoOffset);
                }
                else
                    throw new DSEException(
                           global::StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓕᓊᓗᓐᓞᓊᓐᓎᒉᓏᓒᓕᓎᒉᓑᓎᓊᓍᓎᓛ"));

                // Both sub-language blocks must parse; either one missing rejects the file.
                if (englishInfo == null 
                    || languageTwoInfo == null)
                {
                    throw new DSEException(
                           global::StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓕᓊᓗᓐᓞᓊᓐᓎᒉᓏᓒᓕᓎᒉᓑᓎᓊᓍᓎᓛ"));
                }
            }
            finally
            {
                // The stream position is always restored, even when an exception is thrown, so
                // callers can read on from the header start.
                reader.BaseStream.Position = headerStart;
            }
        }

        #region Properties

        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Chunk number for where the font chunk header starts, not where the actual font data sits.
        /// </summary>
        public UInt32 FontOffset
        {
            get { return this.fontOffset; }
        }

        /// <summary>
        /// Chunk number for where the English language string table chunk header starts, not the data itself.
        /// </summary>
        public UInt32 EnglishOffset
        {
            get { return this.englishOffset; }
        }

        /// <summary>
        /// Chunk number for where the second (possibly foreign) language string table chunk header starts, not the data itself.
        /// </summary>
        public UInt32 LanguageTwoOffset
        {
            get { return this.languageTwoOffset; }
        }

        public SubLanguageInfo EnglishInfo
        {
            get { return this.englishInfo; }
        }

        public SubLanguageInfo LanguageTwoInfo
        {
            get { return this.languageTwoInfo; }
        }

        /// <summary>
        /// Gets the Module Class that we expect in this file.
        /// </summary>
        /// <value>The Module Class that we expect in this file</value>
        /// <remarks>
        /// This value always reads 0.
        /// </remarks>
        public UInt16 ModuleClass
        {
            // A constant; this file format has no module class field.
            get { return MODULE_CLASS; }
        }
       
        #endregion
    }
}
