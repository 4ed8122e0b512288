namespace DorsaTro.Attributes
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using DorsaTro.Attributes;

    /// <summary>
    /// Holds meta data for the network
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class PELRETONetworkInformationAttribute : Attribute
    {
        /// <summary>
        /// This is the network schema we're currently using.
        /// </summary>
        private const int currentNetworkSchemaVersion = 2;

        private PELRETONetworkType networkType;
        private PELRETONetworkFlags networkFlags;
        private string familyName;
        private string unitName;
        private ushort moduleTypeCode;
        private byte moduleMajorVersion;
        private byte moduleMinorVersion;
        private int assemblyMinor;
        private int assemblyBuild;
        private string buildDescription;
        private string buildComment;
        private string requiredFeatureExpression;
        /// <summary>
        /// A schema version left unset stays 0, so IsCurrentSchema is false unless it is set to 2
        /// explicitly.
        /// </summary>
        private int schemaVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="PELRETONetworkInformationAttribute"/> class.
        /// </summary>
        public PELRETONetworkInformationAttribute()
        {
        }

        /// <summary>
        /// Gets or sets the network type.
        /// </summary>
        public PELRETONetworkType NetworkType
        {
            get
            {
                return networkType;
            }

            set
            {
                networkType = value;
            }
        }

        /// <summary>
        /// Gets or sets the network flags.
        /// </summary>
        [Editor(typeof(FlaggedEnumEditor), typeof(UITypeEditor))]
        public PELRETONetworkFlags NetworkFlags
        {
            get
            {
                return networkFlags;
            }

            set
            {
                networkFlags = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the family.
        /// </summary>
        public string FamilyName
        {
            get
            {
                return familyName;
            }

            set
            {
                familyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        public string UnitName
        {
            get
            {
                return unitName;
            }

            set
            {
                unitName = value;
            }
        }

        /// <summary>
        /// Gets or sets the module type code.
        /// </summary>
        public ushort ModuleTypeCode
        {
            get
            {
                return moduleTypeCode;
            }

            set
            {
                moduleTypeCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the module major version.
        /// </summary>
        public byte ModuleMajorVersion
        {
            get
            {
                return moduleMajorVersion;
            }

            set
            {
                moduleMajorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the module minor version.
        /// </summary>
        public byte ModuleMinorVersion
        {
            get
            {
                return moduleMinorVersion;
            }

            set
            {
                moduleMinorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the assembly minor version.
        /// </summary>
        public int AssemblyMinor
        {
            get
            {
                return assemblyMinor;
            }

            set
            {
                assemblyMinor = value;
            }
        }

        /// <summary>
        /// Gets or sets the assembly build version.
        /// </summary>
        public int AssemblyBuild
        {
            get
            {
                return assemblyBuild;
            }

            set
            {
                assemblyBuild = value;
            }
        }

        /// <summary>
        /// Gets or sets the build description.
        /// </summary>
        public string BuildDescription
        {
            get
            {
                return buildDescription;
            }

            set
            {
                buildDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the build comment.
        /// </summary>
        public string BuildComment
        {
            get
            {
                return buildComment;
            }

            set
            {
                buildComment = value;
            }
        }

        /// <summary>
        /// Gets or sets the required feature expression.
        /// </summary>
        public string RequiredFeatureExpression
        {
            get
            {
                return requiredFeatureExpression;
            }

            set
            {
                requiredFeatureExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the schema version.
        /// </summary>
        [Browsable(false)]
        public int SchemaVersion
        {
            get
            {
                return schemaVersion;
            }
            set
            {
                schemaVersion = value;
            }
        }

        /// <summary>
        /// Gets the network schema version we're using now.
        /// </summary>
        public static int CurrentNetworkSchemaVersion
        {
            get { return currentNetworkSchemaVersion; }
        }

        /// <summary>
        /// Gets a value indicating whether this is the current network schema.
        /// </summary>
        [Browsable(false)]
        public bool IsCurrentSchema
        {
            get
            {
                // This only tests for equality, so a newer schema version also counts as not
                // current.
                return SchemaVersion == PELRETONetworkInformationAttribute.CurrentNetworkSchemaVersion;
            }
        }

        /// <summary>
        /// Returns a composite version number.
        /// </summary>
        /// <returns>The combined version number.</returns>
        public ushort CombinedVersion()
        {
            // Major goes in the high byte and minor in the low byte. For example, 3.12 gives (3 <<
            // 8) | 12 = 0x030C = 780.
            return (ushort)((moduleMajorVersion << 8) | moduleMinorVersion);
        }

        /// <summary>
        /// Gets the type id.
        /// </summary>
        [Browsable(false)]
        public override object TypeId
        {
            get
            {
                // This is overridden only to attach Browsable(false) so it is hidden from property
                // grids. The value returned is the base TypeId.
                return base.TypeId;
            }
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current <see cref="object"/>.</returns>
        public override string ToString()
        {
            // A null unitName formats as an empty string, leaving a leading space.
            return string.Format("{0} {1}", unitName, VersionString());
        }

        /// <summary>
        /// Gets the version string of the module.
        /// </summary>
        /// <returns>Returns the version string as "M.m" where M is the major version and m is the minor version.</returns>
        public string VersionString()
        {
            // This uses the resource format "Module Version {0}.{1}", so it does not return the
            // bare "M.m" that the summary suggests. The format also uses the current culture
            // rather than Base_Resources.Culture.
            return string.Format(Base_Resources.ModuleVersion, moduleMajorVersion, moduleMinorVersion);
        }

        /// <summary>
        /// Gets a value indicating whether a network flag is set.
        /// </summary>
        /// <param name="flagToCheck">The network flag to check.</param>
        /// <returns>True if the flag is set, false otherwise.</returns>
        public bool IsFlagSet(PELRETONetworkFlags flagToCheck)
        {
            // Every bit of flagToCheck must be set. A zero flag always returns true.
            return (networkFlags & flagToCheck) == flagToCheck;
        }
    }
}
