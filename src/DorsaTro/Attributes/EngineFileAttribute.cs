namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Holds information about an engine file.
    /// </summary>
    [Serializable]
    public class EngineFileAttribute : Attribute
    {
        /// <summary>
        /// Magic number.
        /// </summary>
        private string magicNumber;

        /// <summary>
        /// File type code.
        /// </summary>
        private ushort fileTypeCode;

        /// <summary>
        /// Engine interface major version.
        /// </summary>
        private byte majorVersion;

        /// <summary>
        /// Engine interface minor version.
        /// </summary>
        private byte minorVersion;

        /// <summary>
        /// Engine type code.
        /// </summary>
        private ushort engineTypeCode;

        /// <summary>
        /// Engine type flags.
        /// </summary>
        private ushort engineTypeFlags;

        /// <summary>
        /// The 'major' part of the Engine version.
        /// </summary>
        private byte engineMajorVersion;

        /// <summary>
        /// Engine file minor version.  This will always be a multiple of 10.
        /// </summary>
        private byte engineMinorVersion;

        /// <summary>
        /// Engine Description.
        /// </summary>
        private string fileDescription;

        /// <summary>
        /// Compatible Interfaces comma separated.
        /// </summary>
        private string compatibleInterfaces;

        /// <summary>
        /// Feature expression.
        /// </summary>
        private string features;

        /// <summary>
        /// Build version.
        /// </summary>
        private byte engineBuildVersion;

        /// <summary>
        /// List of features.
        /// </summary>
        private int[] featureList;

        /// <summary>
        /// List of instrumentation.
        /// </summary>
        private int[] instrumentationList;

        /// <summary>
        /// List of Ignored SPNs.
        /// </summary>
        private int[] ignoredSPNs;

        /// <summary>
        /// Default CAN Address.
        /// </summary>
        private ushort defaultCanAddress;

        /// <summary>
        /// Gets or sets a value indicating whether this image is a custom firmware.
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineFileAttribute"/> class.
        /// </summary>
        public EngineFileAttribute()
        {
            // These three strings start empty rather than null. Description is not initialised, so
            // it can be null.
            this.magicNumber = string.Empty;
            this.compatibleInterfaces = string.Empty;
            this.features = string.Empty;
        }

        #region Properties

        /// <summary>
        /// Gets or sets magic number.
        /// </summary>
        public string MagicNumber
        {
            get
            {
                return this.magicNumber;
            }

            set
            {
                this.magicNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets file type code.
        /// </summary>
        public ushort FileTypeCode
        {
            get
            {
                return this.fileTypeCode;
            }

            set
            {
                this.fileTypeCode = value;
            }
        }

        /// <summary>
        /// Gets or sets engine interface major version.
        /// </summary>
        public byte EngineInterfaceMajorVersion
        {
            get
            {
                return this.majorVersion;
            }

            set
            {
                this.majorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets engine interface minor version.
        /// </summary>
        public byte EngineInterfaceMinorVersion
        {
            get
            {
                return this.minorVersion;
            }

            set
            {
                this.minorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets engine type code.
        /// </summary>
        public ushort EngineTypeCode
        {
            get
            {
                return this.engineTypeCode;
            }

            set
            {
                this.engineTypeCode = value;
            }
        }

        /// <summary>
        /// Gets or sets engine type flags.
        /// </summary>
        public ushort EngineTypeFlags
        {
            get
            {
                return this.engineTypeFlags;
            }

            set
            {
                this.engineTypeFlags = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'major' part of the Engine version.
        /// </summary>
        public byte EngineMajorVersion
        {
            get
            {
                return this.engineMajorVersion;
            }

            set
            {
                this.engineMajorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the engine file minor version.  This will always be a multiple of 10.
        /// </summary>
        public byte EngineMinorVersion
        {
            // The multiple-of-10 rule is not enforced; any byte from 0 to 255 is accepted.
            get
            {
                return this.engineMinorVersion;
            }

            set
            {
                this.engineMinorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the engine build version.
        /// </summary>
        public byte EngineBuildVersion
        {
            get
            {
                return this.engineBuildVersion;
            }

            set
            {
                this.engineBuildVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets engine description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.fileDescription;
            }

            set
            {
                this.fileDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets compatible interfaces.
        /// </summary>
        public string CompatibleInterfaces
        {
            get
            {
                return this.compatibleInterfaces;
            }

            set
            {
                this.compatibleInterfaces = value;
            }
        }

        /// <summary>
        /// Gets or sets feature expression.
        /// </summary>
        public string Features
        {
            get
            {
                return this.features;
            }

            set
            {
                // Assigning null is turned into an empty string, so Features never returns null.
                // CompatibleInterfaces and MagicNumber have no such guard.
                this.features = value == null ? string.Empty : value;
            }
        }

        /// <summary>
        /// Gets or sets feature list.
        /// </summary>
        public int[] FeatureList
        {
            // The array is returned by reference, so callers share it and can change its contents.
            // It is null until set.
            get
            {
                return this.featureList;
            }

            set
            {
                this.featureList = value;
            }
        }

        /// <summary>
        /// Gets or sets instrumentation list.
        /// </summary>
        public int[] InstrumentationList
        {
            get
            {
                return this.instrumentationList;
            }

            set
            {
                this.instrumentationList = value;
            }
        }

        /// <summary>
        /// Gets or sets ignored SPNs.
        /// </summary>
        public int[] IgnoredSPNs
        {
            get
            {
                return this.ignoredSPNs;
            }

            set
            {
                this.ignoredSPNs = value;
            }
        }

        /// <summary>
        /// Gets or sets default CAN address.
        /// </summary>
        public ushort DefaultCanAddress
        {
            get
            {
                return this.defaultCanAddress;
            }

            set
            {
                this.defaultCanAddress = value;
            }
        }
        #endregion
    }
}
