using DorsaTro.Attributes;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.ScadaComms;

namespace DorsaTro.FileTransfer
{
    /// <summary>
    /// <para>
    /// Identifies compatible comms versions, given a network type and a networking version.
    /// Compatible versions are only a concept for configuration and SCADA versions. Firmware file
    /// versions must exactly match the module versions
    /// </para>
    /// </summary>
    public sealed class CompatibilityChecker
    {

        /// <summary>
        /// True if the module represents a network configuration that is valid
        /// with the supplied network information attribute
        /// </summary>
        /// <param name="networkInfo">The network information custom attribute specifying a network to check against</param>
        /// <param name="module">The module information about a network</param>
        /// <returns>True if it is valid to communicate with that configuration</returns>
        public static bool ConfigIsCompatible(PELRETONetworkInformationAttribute networkInfo, ModuleVersionInfo module)
        {
            // Compares the module's configuration version against the attribute, and only for
            // configuration networks.
            return IsCompatible(PELRETONetworkType.Configuration, VersionType.requiredConfiguration, networkInfo, module);
        }


        /// <summary>
        /// True if the network described by the network information custom attribute
        /// is compatible with the supplied network type and exact target version
        /// </summary>
        /// <param name="networkType">The network type to check with</param>
        /// <param name="networkInfo">The network information describing a potential network</param>
        /// <param name="targetVersion">The version to match</param>
        /// <returns>True if compatible</returns>
        public static bool IsCompatible(PELRETONetworkType networkType, PELRETONetworkInformationAttribute networkInfo, ModuleVersion targetVersion)
        {
            // Exact match only: network type, module code, major and minor versions must all be
            // equal.
            return ((networkInfo.NetworkType == networkType) &&
                (networkInfo.ModuleTypeCode == targetVersion.ModuleTypeCode) &&
                (networkInfo.ModuleMajorVersion == targetVersion.Major) &&
                (networkInfo.ModuleMinorVersion == targetVersion.Minor));
        }

        /// <summary>
        /// True if the network described by the network information custom attribute
        /// is compatible with the supplied network type
        /// </summary>
        /// <param name="networkType">The network type to check with</param>
        /// <param name="networkInfo">The network information describing a potential network</param>
        /// <param name="targetVersion">The target version</param>
        /// <param name="lowestCompatibleVerson">The lowest compatible version</param>
        /// <returns>True if compatible</returns>
        public static bool IsCompatible(PELRETONetworkType networkType, PELRETONetworkInformationAttribute networkInfo, ModuleVersion targetVersion, ModuleVersion lowestCompatibleVerson)
        {
            bool retval = false;
            // The module code must still match exactly; only the version is allowed to range.
            if (networkInfo.NetworkType == networkType && networkInfo.ModuleTypeCode == targetVersion.ModuleTypeCode)
            {
                ModuleVersion networkVersion = new ModuleVersion(networkInfo);
                if (targetVersion.SameVersionAs(networkVersion))
                {
                    retval = true;
                }
                else if (targetVersion.NewerVersionThan(networkVersion) && !networkVersion.OlderVersionThan(lowestCompatibleVerson))
                {
                    retval = true;
                }
            }
            return retval;
        }

        /// <summary>
        /// True if the specified network version is compatible with the network
        /// described by the attribute
        /// </summary>
        /// <param name="networkType">The network type to check in</param>
        /// <param name="networkInfo">The network information describing a potential network - includes supported major and minor versions</param>
        /// <param name="versionType">The version type to compare against</param>
        /// <param name="module">The module information to check against</param>
        /// <returns>True if it is valid to communicate with the network</returns>
        public static bool IsCompatible(PELRETONetworkType networkType, VersionType versionType, PELRETONetworkInformationAttribute networkInfo, ModuleVersionInfo module)
        {
            bool retval = false;
            // An invalid module is never compatible, and it is not looked up at all.
            if (module.IsValid)
            {
                // The major and minor parts are taken from the requested version type of the
                // module.
                ModuleVersion targetVersion = new ModuleVersion(module[VersionType.modelNumber], module[versionType]);
                retval = IsCompatible(networkType, networkInfo, targetVersion);
            }
            return retval;
        }

        /// <summary>
        /// True if the module represents a SCADA network that is valid
        /// with the supplied network information attribute
        /// </summary>
        /// <param name="networkInfo">The network information custom attribute specifying a network to check against</param>
        /// <param name="module">The module information about a network</param>
        /// <returns>True if it is valid to communicate with that SCADA network</returns>
        public static bool ScadaIsCompatible(PELRETONetworkInformationAttribute networkInfo, ModuleVersionInfo module)
        {
            // Same check as for configuration, but with the SCADA version and the SCADA network
            // type.
            return IsCompatible(PELRETONetworkType.Scada, VersionType.requiredScada, networkInfo, module);
        }
    }
}
