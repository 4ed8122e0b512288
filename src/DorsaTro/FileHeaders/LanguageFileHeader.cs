using System;
using System.IO;
using Microsoft.Win32;
using DorsaTro.Common.Utils;
using DorsaTro.Common.FileHandling;

namespace DorsaTro.FileHeaders
{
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
    /// 
    /// The content of this and all embedded files is UTF16LE.
    /// </remarks>
    [Serializable]
    public class LanguageFileHeader : GenericFileHeader // Description inherits FileHeader to match how other files implement the header.
    {
        #region Constants

        /// <summary>
        /// Holds the size in characters of the description field.  The description field is also the
        /// name of the language the user has downloaded.  For example 'Czech'
        /// </summary>
        private const int descriptionLength = 64;

        /// <summary>
        /// Known File Type for an Config Suite Language File: 0x2001
        /// </summary>
        public const ushort LANGUAGE_FILE_TYPE_CODE = 0x2001;

        /// <summary>
        /// English is always the fixed language slot.
        /// </summary>
        public const ushort englishLanguageSlot = 0;

        /// <summary>
        /// The Language stored in the header that is not english.  Foreign may also return English.
        /// </summary>
        public const ushort foreignLanguageSlot = 1;

        /// <summary>
        /// Default folder for the language files, below the common application data folder.
        /// </summary>
        private const string langFilePath = "Example Controls Ltd\\Configuration Suite\\Language Files";

        /// <summary>
        /// Where to find the path to the language files.
        /// </summary>
        private const string langPathRegistryKey = "SOFTWARE\\Example Controls Ltd";
        /// <summary>
        /// Value name under HKLM\SOFTWARE\Example Controls Ltd that holds the language folder.
        /// </summary>
        private const string langPathRegistryValue = "CommonLanguageFilesPath";

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for a the Language File Header
        /// </summary>
        /// <param name="majorVersion">Assumed, but not guaranteed, to be 3.</param>
        /// <param name="minorVersion">Assumed, but not guaranteed, to be 0.</param>
        public LanguageFileHeader(byte majorVersion, byte minorVersion)
            :base(LANGUAGE_FILE_TYPE_CODE, majorVersion, minorVersion)
        {
        }

        /// <summary>
        /// Reads a header from a language file: the generic header, then the module class, a flags
        /// byte (bit 0 right-to-left, bit 1 oversize strings), the string count and a description
        /// of descriptionLength ASCII bytes padded with zeros.
        /// </summary>
        public LanguageFileHeader(BinaryReader rdr)
            : base(rdr)
        {
            // The generic header's constructor leaves the reader where it found it.
            rdr.ReadBytes(HEADER_LENGTH);
            this.moduleClass = rdr.ReadUInt16();
            byte flags = rdr.ReadByte();
            this.isRTL = (flags & 0x01) != 0;
            this.containsOversizeStrings = (flags & 0x02) != 0;
            this.stringCount = rdr.ReadUInt32();
            this.description = System.Text.Encoding.ASCII.GetString(rdr.ReadBytes(descriptionLength)).TrimEnd('\0');
        }

        #endregion

        #region Properties

        /// <summary>
        /// Flags the currently running Window System as having to write languages right to left.
        /// </summary>
        public bool IsRTL
        {
            get
            {
                return this.isRTL;
            }
            set
            {
                this.isRTL = value;
            }
        }

        /// <summary>
        /// Indicates whether the file contains string tables with oversized strings.
        /// </summary>
        /// <remarks>
        /// The language format supports the use of oversize strings, where the length of the string is stored in
        /// an extra 32-bit prefix and the length of the oversize string is terminated with a '0xFFFF' and a duplicate
        /// length.
        /// 
        /// Those string lengths are counted as two bytes in the string length, however the entire data structure is
        /// actually three lines.
        /// </remarks>
        public bool ContainsOversizeStrings
        {
            get
            {
                return this.containsOversizeStrings;
            }
            set
            {
                this.containsOversizeStrings = value;
            }
        }

        /// <summary>
        /// Gets the Module Class that we expect in this file.
        /// </summary>
        /// <value>The Module Class that we expect in this file</value>
        public UInt16 ModuleClass
        {
            get
            {
                return this.moduleClass;
            }
            set
            {
                this.moduleClass = value;
            }
        }

        /// <summary>
        /// The number of strings in each string table.
        /// 
        /// This is the number of strings in the english string table - and is usually the same
        /// as the number of strings in the foreign string table.
        /// </summary>
        public UInt32 StringCount
        {
            get
            {
                return stringCount;
            }
            set
            {
                stringCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the description field for this language file
        /// </summary>
        /// <value>The description value to be written to this file.</value>
        /// <remarks>
        /// Note - in original programs this is used to hold the name of the language
        /// we are writing.  For example, for Czech, the language description is 'Cesky'
        /// </remarks>
        public string Description
        {
            get 
            {
                return this.description;
            }
            set 
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Registry save and retrieved directory path to the current location of the language files
        /// installed for Config Suite.
        /// </summary>
        public static string LanguageFilePath
        {
            get
            {
                string langFilePath = null;
                try
                {
                    // Any registry error counts as no path, and falls back to the default folder.
                    RegistryKey langKey = Registry.LocalMachine.OpenSubKey(
                        LanguageFileHeader.langPathRegistryKey);
                    if (langKey != null)
                    {
                        langFilePath = langKey.GetValue(LanguageFileHeader.langPathRegistryValue) as string;
                        langKey.Close();
                    }
                }
                catch
                {
                    langFilePath = null;
                }

                // If we couldn't find the language file directory, try and create it.  This is
                // the default location, and the language setup program will look for it
                // in this location if an alternative location is not specified.
                if (string.IsNullOrEmpty(langFilePath)
                    || !System.IO.Directory.Exists(langFilePath))
                {
                    langFilePath = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                            LanguageFileHeader.langFilePath);
                    try
                    {
                        // Failing to create the folder is ignored, so the returned path may not
                        // exist.
                        Directory.CreateDirectory(langFilePath);
                    }
                    catch
                    {
                    }

                    // Save this path back to the registry for future reference.
                    LanguageFilePath = langFilePath;
                }
                return langFilePath;
            }
            set
            {
                // The key is opened for write under HKLM. If the key is missing or access is
                // denied, nothing is saved and no error is raised.
                try
                {
                    RegistryKey langKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        LanguageFileHeader.langPathRegistryKey, true);
                    if (langKey != null)
                    {
                        langKey.SetValue(LanguageFileHeader.langPathRegistryValue, value);
                        langKey.Close();
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Holds the description - originally this would be the human-friendly name of the
        /// language - for example 'Czech'.
        /// </summary>
        private string description;

        /// <summary>
        /// Read from a file's header, or set through the property.
        /// </summary>
        private ushort moduleClass;
        private bool isRTL;
        private bool containsOversizeStrings;
        private UInt32 stringCount;
        #endregion
    }
}
