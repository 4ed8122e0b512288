using System;

namespace DorsaTro.Common.Utils
{
	/// <summary>
	/// Encapsulates the DorsaTro Interface Modules version.
	/// </summary>
	public class EngineVersion
	{
        private readonly Version _version;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="patch"></param>
        public EngineVersion(int major, int minor, int patch)
        {
            _version = new Version(major, minor, patch);
        }
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="huh"></param>
        /// <param name="patch"></param>
        public EngineVersion(ushort huh, int patch)
        {
            // Major is taken from the high byte and minor from the low byte; for example 0x0203
            // gives 2.3.
            byte major = (byte)((huh >> 8) & 0xFF);
            byte minor = (byte)(huh & 0xFF);
            
            // A negative patch makes the Version constructor throw ArgumentOutOfRangeException.
            _version = new Version(major, minor, patch);
        }

        /// <summary>
        /// Checks to see if this version is the "Not Applicable" version.
        /// </summary>
        /// <returns></returns>
        public bool IsNotApplicable()
        {
            // Packed value 0xFFFF gives 255.255, which is the marker that this method checks for.
            return _version.Major == 0xFF && _version.Minor == 0xFF;
        }

        /// <summary>
        /// Gets the inner version component.
        /// </summary>
        public Version InnerVersion { get { return _version; } }
        /// <summary>
        /// Checks to see if this version is newer than the passed version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool NewerVersionThan(EngineVersion version) { return (_version > version.InnerVersion); }
		/// <summary>
		/// Checks to see if this version is equal to the passed version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public bool SameVersionAs(EngineVersion version) { return (_version == version.InnerVersion); }
        /// <summary>
        /// Construct a string out of the underlying version.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Always three parts, for example "1.2.3"; no revision component is set.
            return _version.ToString(3);
        }
	}
}
