using System;

namespace DorsaTro.Attributes
{
    /// <summary>
    /// Placed on a display definition class to hold file information.
    /// </summary>
    [Serializable]
    public class DisplayDefinitionFileAttribute : Attribute
    {
        /// <summary>
        /// The type code is an int here, while EngineFileAttribute keeps its type code as a ushort.
        /// </summary>
        private int fileTypeCode;
        /// <summary>
        /// Both version parts are bytes, so each stays in the range 0 to 255.
        /// </summary>
        private byte majorVersion;
        private byte minorVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayDefinitionFileAttribute"/> class.
        /// </summary>
        public DisplayDefinitionFileAttribute()
        {
        }

        /// <summary>
        /// Gets or sets the file type code.
        /// </summary>
        public int FileTypeCode
        {
            get
            {
                return fileTypeCode;
            }
            set
            {
                fileTypeCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the major version.
        /// </summary>
        public byte MajorVersion
        {
            get
            {
                return majorVersion;
            }
            set
            {
                majorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the minor version.
        /// </summary>
        public byte MinorVersion
        {
            get
            {
                return minorVersion;
            }
            set
            {
                minorVersion = value;
            }
        }

        /// <summary>
        /// Gets the full version (major and minor).
        /// </summary>
        public Version FullVersion
        {
            get
            {
                // The Version(int, int) constructor is used, so Build and Revision are left
                // undefined (-1) and compare lower than any set component.
                return new Version(majorVersion, minorVersion);
            }
        }
    }
}
