using System.IO;
using DorsaTro.FileHeaders;

namespace DorsaTro.Common.File_Handling
    {
    /// <summary>
    /// This class takes a look at a file and determines what type of file it is.
    /// </summary>
    public static class ConfigFileType
        {
        /// <summary>
        /// The numeric values may be stored or compared elsewhere, so they should stay fixed.
        /// </summary>
        public enum SavedFileType
            {
            Unknown = 0,
            NetworkAssembly = 1,
            XMLConfig = 2
            }

        public static SavedFileType DetermineFileType(string fileLocation)
            {
            SavedFileType result = SavedFileType.Unknown;

            try
                {
                using ( FileStream fileStream = new FileStream(fileLocation, FileMode.Open, FileAccess.Read) )
                    {
                    byte[] buffer = new byte[30];
                    // A single Read may return fewer than 30 bytes; the rest of the buffer then
                    // stays zero.
                    fileStream.Read(buffer, 0, buffer.Length);

                    if ( ConfigFileType.DoesPatternMatch(buffer, StringDecoder.Decode("ᒥᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒯᓒᓕᓎ")) )
                        result = SavedFileType.XMLConfig;
                    else
                        result = SavedFileType.NetworkAssembly;
                    }
                }
            catch
                {
                result = SavedFileType.Unknown;
                }

            return result;
            } // DetermineFileType()

        private static bool DoesPatternMatch(byte[] buffer, string pattern)
            {
            bool results = false;
            int index = pattern.Length;
            // The pattern must be strictly shorter than the 30-byte buffer, so at most 29
            // characters can be matched.
            if ( index < buffer.Length )
                {
                results = true;
                --index;
                while ( results && index >= 0 )
                    {
                    char checkChar = pattern[index];
                    // Each byte is compared with a whole char, so only characters below 256 can
                    // ever match.
                    results = buffer[index] == checkChar;

                    --index;
                    } // check each character of the pattern
                } // if we have enough characters to look at

            return results;
            } // DoesPatternMatch

        } // End of class
    } // end of namespace
