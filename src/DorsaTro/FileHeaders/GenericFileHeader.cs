/*
 * Reads, builds and writes the 8-byte header at the start of these binary files: four magic
 * characters expected to be DSEB, a 16-bit file type code stored low byte first, then a major and
 * a minor version byte. The BinaryReader constructors peek at the header and leave the stream
 * where it was, the byte[] constructor decodes a header already read, and Save writes the same
 * layout back.
 */
using System;
using System.IO;
using DorsaTro.Exceptions;

namespace DorsaTro.FileHeaders
{
    [Serializable]
    public class GenericFileHeader
    {
        public const int HEADER_LENGTH = 8; //length of stored header

        private const string expectedMagicNumber = "DSEB";
        private const int majorVersionOffset = 6;
        private const int minorVersionOffset = 7;
        private const int fileTypeCodeStartOffset = 4;
        #region Private Member Variables
            private string magicNumber;
            private UInt16 fileTypeCode;
            private byte majorVersion;
            private byte minorVersion;
        #endregion
        #region Constructors
        public GenericFileHeader(BinaryReader rdr)
        {
                this.magicNumber = string.Empty;
            // Saved so that, whether construction succeeds or throws, the finally block puts the
            // reader back at the header start.
            long startingOffset = rdr.BaseStream.Position;

            try
            {
                // Fewer than eight bytes left from the current position throws instead of reading
                // a partial header.
                if (rdr.BaseStream.Length >= rdr.BaseStream.Position + HEADER_LENGTH)
                {
                    magicNumber = new string(rdr.ReadChars(4));
                    // BinaryReader reads this little-endian, as does the byte[] constructor below.
                    fileTypeCode = rdr.ReadUInt16();
                    majorVersion = rdr.ReadByte();
                    minorVersion = rdr.ReadByte();

                    if (this.magicNumber != expectedMagicNumber)
                        throw new DSEException("File header cannot be read. Invalid format.");
                }
                else
                {
                    throw new DSEException("File header cannot be read. Not enough data in file and invalid format.");
                }
            }
            finally
            {
                rdr.BaseStream.Position = startingOffset;
            }
        }
        public GenericFileHeader(BinaryReader rdr, UInt16 SpecifiedFileTypeCode) : this(rdr)
        {
            // The chained constructor has already rewound the stream, so a type mismatch also
            // leaves the position unchanged.
            if (FileTypeCode != SpecifiedFileTypeCode)
                throw new DSEException("File header cannot be read. Not of expected type.");
        }
        public GenericFileHeader(UInt16 FileTypeCode, byte MajorVersion, byte MinorVersion)
        {
                this.magicNumber = string.Empty;
                this.magicNumber = expectedMagicNumber;
                this.fileTypeCode = FileTypeCode;
                this.majorVersion = MajorVersion;
                this.minorVersion = MinorVersion;
        }
        public GenericFileHeader(byte[] data)
        {
                this.magicNumber = string.Empty;
            // MagicNumber is decoded from the first four bytes but not compared with DSEB here.
            if (data.Length != HEADER_LENGTH)
                throw new DSEException(string.Format("File header cannot be read. Header must be {0} bytes", HEADER_LENGTH));
            byte[] rawBytes = new byte[expectedMagicNumber.Length];
            System.Buffer.BlockCopy(data, 0, rawBytes, 0, expectedMagicNumber.Length);
            this.magicNumber = System.Text.Encoding.Default.GetString(rawBytes);
            // Low byte first: bytes 0x34, 0x12 at offsets 4 and 5 give 0x1234.
            this.fileTypeCode = (UInt16)(data[fileTypeCodeStartOffset] + (data[fileTypeCodeStartOffset + 1] << 8));
            this.majorVersion = data[majorVersionOffset];
            this.minorVersion = data[minorVersionOffset];
        }
        #endregion
        #region Serialization Methods
        public void Save(BinaryWriter wr)
        {
            // The magic is written through a second writer with ASCII encoding on the same base
            // stream, one byte per character. bw is left undisposed because disposing a
            // BinaryWriter closes its stream, which wr still uses.
            BinaryWriter bw = new BinaryWriter(wr.BaseStream, System.Text.Encoding.ASCII);
            bw.Write(magicNumber.ToCharArray());
            // Writes the type code little-endian, matching both reading constructors.
            wr.Write(fileTypeCode);
            wr.Write(majorVersion);
            wr.Write(minorVersion);
        }
        #endregion
        #region Accessor Methods
        public string MagicNumber
        {
            get { return this.magicNumber; }
        }
        public UInt16 FileTypeCode
        {
            get { return fileTypeCode; }
        }
        public Byte MajorVersion
        {
            get { return majorVersion; }
        }
        public Byte MinorVersion
        {
            get { return minorVersion; }
        }
        #endregion
    }
}
