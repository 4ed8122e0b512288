using System;
using System.IO;
using DorsaTro.Common.FileHandling;
using DorsaTro.Exceptions;

namespace DorsaTro.FileHeaders
{
    /// <summary>
    /// File Header for the Engine Assembly File.  This contains additional information
    /// to quickly identify which engine file should be loaded for a specific piece of equipment.
    /// </summary>
    [Serializable]
    public class EngineFileHeader : GenericFileHeader
    {
        #region Constants

        /// <summary>
        /// The Length of the Engine File Header structure in the file.  8 bytes.
        /// </summary>
        public const int ENGINE_FILE_HEADER_LENGTH = 8;

        /// <summary>
        /// The length of all headers in the Engine Assembly files.  Since the
        /// Engine Code File can only contain ONE header, and it has both
        /// additional header fields (needed) and the embedded Module File,
        /// this header is always the same length.
        /// </summary>
        public const int TOTAL_HEADER_LENGTH = 16;

        /// <summary>
        /// If an engine file is not valid, this will be its Engine Type Code
        /// </summary>
        public const ushort ILLEGAL_ENGINE_TYPE_CODE = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor used when reading files from disk.
        /// </summary>
        /// <param name="reader">Binary Reader at the position the header should start at</param>
        /// <remarks>
        /// On completion, the stream position is restored to the entry value.
        /// </remarks>
        /// <exception cref="DSEException">Thrown if there are 
        /// not enough bytes left in the file to read the engine file header information</exception>
        public EngineFileHeader(BinaryReader reader)
            : base(reader)
        {
            // The position is saved before any reads, so the finally block can put it back and the
            // caller can read the same header again.
            long startPosition = reader.BaseStream.Position;

            try
            {

                // 16 bytes must remain: 8 skipped plus up to 8 bytes of engine fields. Otherwise
                // an exception is thrown.
                if (reader.BaseStream.Length >= reader.BaseStream.Position + TOTAL_HEADER_LENGTH)
                {
                    // Throw the first 8 bytes away

                    // ...since EngineFileHeader inherits from FileHeader, the number of generic headers
                    // will have already been read (4 bytes) and need to be thrown away.
                    // ...same with the number of headers themselves, which takes another 4 bytes.
                    reader.ReadBytes(8);
                    {
                        // The layout depends on the header major version. Below 7 there are flags
                        // and no build number; from 7 there is a build byte and no flags, and the
                        // unread field stays 0.
                        if (MajorVersion < 7)
                        {
                            engineTypeCode = reader.ReadUInt16();
                            engineTypeFlags = reader.ReadUInt16();
                            engineMajorVersion = reader.ReadByte();
                            engineMinorVersion = reader.ReadByte();
                        }
                        else
                        {
                            engineTypeCode = reader.ReadUInt16();
                            engineMajorVersion = reader.ReadByte();
                            engineMinorVersion = reader.ReadByte();
                            engineBuildVersion = reader.ReadByte();
                        }
                    }
                }
                else
                    throw new DSEException(
                           global::StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓌᓛᓎᓊᓝᓎᒉᓎᓗᓐᓒᓗᓎᒉᓏᓒᓕᓎᒉᓑᓎᓊᓍᓎᓛᒕᒉᓗᓘᓝᒉᓎᓗᓘᓞᓐᓑᒉᓋᓢᓝᓎᓜ"));
            }
            finally
            {
                // Restored even on failure, as the constructor's remarks promise.
                reader.BaseStream.Position = startPosition;
            }
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the Engine Type Code Line being used in the Engine File Header
        /// </summary>
        /// <value>An UInt16 value of the EngineTypeCode used by this file.</value>
        /// <remarks>
        /// Known values:
        /// 
        /// 0x0300 = PELRETO7xxx_Engine.DLL
        /// </remarks>
        public UInt16 EngineTypeCode
        {
            get
            {
                return engineTypeCode;
            }
        }

        /// <summary>
        /// Gets the engine Engine Type Flags   Line being used in the Engine File Header
        /// </summary>
        /// <value>An UInt16 value of the EngineTypeFlags used by this file.</value>
        /// <remarks>
        /// Known values:
        /// 
        /// 0x0000 = none.
        /// </remarks>
        public UInt16 EngineTypeFlags
        {
            get
            {
                return engineTypeFlags;
            }
        }

        /// <summary>
        /// Gets the engine MajorVersion Line being used in the Engine File Header
        /// </summary>
        /// <value>An byte value of the MajorVersion used by this file.</value>
        /// <remarks>
        /// Known values:
        /// 
        /// 0x08 (8) = v8.4
        /// </remarks>
        public byte EngineMajorVersion
        {
            get { return engineMajorVersion; }
        }

        /// <summary>
        /// Gets the engine MinorVersion Line being used in the Engine File Header
        /// </summary>
        /// <value>An byte value of the EngineTypeCode MinorVersion.</value>
        /// <remarks>
        /// Known values:
        /// 
        /// 0x04 (4) = 8.4
        /// </remarks>
        public byte EngineMinorVersion
        {
            get { return engineMinorVersion; }
        }

        /// <summary>
        /// Gets the Engine Version build number in the Engine File Header
        /// </summary>
        /// <value>An byte value representing the Build Number of the Engine File.</value>
        public byte EngineBuildVersion
        {
            // Always 0 for files with header major version below 7, which have no build byte.
            get { return engineBuildVersion; }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Value of the EngineTypeCode used in this file.  Capable of representing any existing
        /// engine type.  Don't attempt to do a switch statement off this unless you really know what
        /// you are doing.
        /// </summary>
        private UInt16 engineTypeCode;

        /// <summary>
        /// Holds any additional bitwise flags about this specific engine.
        /// 
        /// Known uses:
        /// 1) Project Invincible needs an additional engine code to be stored in the file to select
        /// which variant of the hardware is being used (basic versus pro).  
        /// </summary>
        private ushort engineTypeFlags;

        /// <summary>
        /// Major Version Code of the EngineTypeCode Engine in Engine Assembly File
        /// Known values <= 8 (MK8)
        /// </summary>
        private byte engineMajorVersion;

        /// <summary>
        /// Minor Version Code of the EngineTypeCode Engine in Engine Assembly File
        /// Known values 4 (.4)
        /// </summary>
        private byte engineMinorVersion;

        /// <summary>
        /// The number of the current engine build.  This is expected to be added
        /// to the major/minor version number when displaying the version to the end user.
        /// 
        /// The programmer will be solely responsible for making sure the Major/Minor/Build numbers match what
        /// he has added to the version string in the DLL.
        /// </summary>
        private byte engineBuildVersion;
        #endregion
    }
}
