using System;
using DorsaTro.Attributes;

namespace DorsaTro.Common.Utils
{
	/// <summary>
	/// Encapsulates the DorsaTro Interface Modules version.
	/// </summary>
	public struct ModuleVersion
	{
		/// <summary>
		/// The type code takes no part in version comparisons; only major and minor are compared.
		/// </summary>
		private readonly ushort _typecode;
		private readonly byte _major;
		private readonly byte _minor;

		/// <summary>
		/// Not Applicable means the packed value 0xFFFF, which is 255.255.
		/// </summary>
		public const ushort VERSION_NotApplicable = 0xFFFF;

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public ModuleVersion(ushort typecode, byte major, byte minor)
		{
			_typecode = typecode;
			_major = major;
			_minor = minor;
		}
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public ModuleVersion(ushort typecode, ushort version)
		{
			_typecode = typecode;

			// Same packing as Combine: for example 0x0105 gives major 1 and minor 5.
			_major = (byte)((version >> 8) & 0xFF);
			_minor = (byte)(version & 0xFF);
		}
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public ModuleVersion(PELRETONetworkInformationAttribute netinfo)
		{
			_typecode = netinfo.ModuleTypeCode;
			_major = netinfo.ModuleMajorVersion;
			_minor = netinfo.ModuleMinorVersion;
		}

		/// <summary>
		/// Gets the Module's Type Code
		/// </summary>
		public ushort ModuleTypeCode { get { return _typecode; } }
		/// <summary>
		/// Gets the major version.
		/// </summary>
		public byte Major { get { return _major; } }
		/// <summary>
		/// Gets the minor version.
		/// </summary>
		public byte Minor { get { return _minor; } }
		/// <summary>
		/// Gets the combined value.
		/// </summary>
		public ushort Combined { get { return Combine(_major, _minor); } }
		/// <summary>
		/// Checks to see if this version is equal to the passed version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public bool SameVersionAs(ModuleVersion version) { return (Combined == version.Combined); }
		/// <summary>
		/// Checks to see if this version is newer than the passed version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public bool NewerVersionThan(ModuleVersion version) { return (_major > version._major || (_major == version._major && _minor > version._minor)); }
		/// <summary>
		/// Checks to see if this version is lower than the passed version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public bool OlderVersionThan(ModuleVersion version) { return (!SameVersionAs(version) && version.NewerVersionThan(this)); }
		/// <summary>
		/// Constructs a string from the major and minor version.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("{0}.{1}", _major, _minor);
		}
		/// <summary>
		/// Constructs a string from the major and minor version including the module type code.
		/// </summary>
		/// <returns></returns>
		public string ToModuleVersionString()
		{
			return string.Format("{0}-{1}", _typecode, ToString());
		}

		/// <summary>
		/// Combines the two values into one, where the major version is the left-most byte and the
		/// minor version is the right-most byte.
		/// </summary>
		/// <param name="major"></param>
		/// <param name="minor"></param>
		/// <returns></returns>
		public static ushort Combine(byte major, byte minor)
		{
			// Major goes in the high byte and minor in the low byte; for example 2 and 7 give
			// 0x0207, which is 519.
			return (ushort)((major << 8) | minor);
		}
		/// <summary>
		/// Splits out the major version from the combined version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public static byte SplitMajor(ushort version)
		{
			return (byte)((version >> 8) & 0xFF);
		}
		/// <summary>
		/// Splits out the minor version from the combined version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public static byte SplitMinor(ushort version)
		{
			return (byte)(version & 0xFF);
		}

		/// <summary>
		/// Checks to see if the combined version is the "Not Applicable" or "Bad" version.
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		public static bool IsNotApplicable(ushort version)
		{
			return version == VERSION_NotApplicable;
		}
		/// <summary>
		/// Checks to see if the combined version is the "Not Applicable" or "Bad" version.
		/// </summary>
		/// <param name="major"></param>
		/// <param name="minor"></param>
		/// <returns></returns>
		public static bool IsNotApplicable(byte major, byte minor)
		{
			return ModuleVersion.IsNotApplicable(ModuleVersion.Combine(major, minor));
		}
	}
}
