using System;
using System.Collections.Generic;
using System.IO;

using DorsaTro.Attributes;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.Exceptions;

namespace DorsaTro.FileTransfer
{
    /// <summary>
    /// Manages the assembly information objects across an application domain
    /// </summary>
    public static class AssemblyInfoCache
    {
        /// <summary>
        /// Internal list of assemblies
        /// </summary>
        static readonly List<NetworkInfoAssembly> assemblies = new List<NetworkInfoAssembly>();


        /// <summary>
        /// Additional model descriptions
        /// </summary>
        /// <remarks>
        /// <para>
        /// Allows the application to supply descriptions of modules that are not explicitly known to the network definition
        /// assemblies. Entries are looked up by module value.
        /// </para>
        /// </remarks>
        public static Dictionary<ushort, string> AdditionalModelDescriptions
        {
            get;
            set;
        }

        #region Constructors

        /// <summary>
        /// Runs once per application domain, before first use; every lookup in this class sees only
        /// what was loaded here.
        /// </summary>
        static AssemblyInfoCache() 
        {
            // Any failure while loading leaves the cache with whatever was added before the
            // exception, and the exception is not passed on.
            try
            {
                // FindUnderRoot yields the root directory itself when the folder is not found, so
                // that value means there is nothing to load and the cache stays empty.
                string programDataDir = ProjectRoot.FindUnderRoot(@"common_data", @"ProductData\NetworkFileAssemblies");
                if (programDataDir != ProjectRoot.RootDirectory)
                {
                    List<NetworkInfoAssembly> assemblyList = new List<NetworkInfoAssembly>();

                    // Only the top directory is searched; assemblies in subfolders are not loaded.
                    AssemblyInspector<PELRETONetworkInformationAttribute, NetworkInfoAssembly, NullValidator<NetworkInfoAssembly>>.InspectAssemblies
                        (programDataDir, ref assemblyList, SearchOption.TopDirectoryOnly);

                    FeatureKeyManager keyManager = new FeatureKeyManager();
                    foreach (NetworkInfoAssembly networkAssembly in assemblyList)
                    {
                        string featureExpression = networkAssembly.CustomAttribute.RequiredFeatureExpression;
                        // An assembly with no feature expression is always loaded; otherwise the
                        // current feature keys must satisfy the expression.
                        if (string.IsNullOrEmpty(featureExpression) || keyManager.IsValid(featureExpression))
                        {
                            // Goes through AddIfNewer so that only one assembly per network type,
                            // module code and version is kept.
                            AddIfNewer(assemblies, networkAssembly);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        #endregion Constructors

        /// <summary>
        /// The list of available NetworkInformationAssembly objects
        /// </summary>
        public static IList<NetworkInfoAssembly> AssemblyList
        {
            get
            {
                // Callers get a read-only view, so they cannot change the cache, but they still
                // see later changes to it.
                return assemblies.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the necessary assembly data for the supplied configuration networks
        /// </summary>
        /// <param name="configModule">The configuration network module</param>
        /// <returns>The NetworkInfoAssembly of that network, or <b>null</b> if the assembly wasn't available</returns>
        public static NetworkInfoAssembly ConfigAssemblyFromModule(ModuleVersionInfo configModule)
        {
            // Only the configuration version of the module is used, together with its module code.
            return GetAssemblyFile(new ModuleVersion(configModule[VersionType.modelNumber], configModule[VersionType.requiredConfiguration]),
                PELRETONetworkType.Configuration);
        }

        /// <summary>
        /// Finds a file for an exact assembly version
        /// </summary>
        /// <param name="version">The version data</param>
        /// <param name="networkType">The network type</param>
        public static NetworkInfoAssembly GetAssemblyFile (ModuleVersion version, PELRETONetworkType networkType)
        {
            NetworkInfoAssembly retval = null;
            // Takes the first exact match in load order; if several assemblies match, later ones
            // are never returned.
            foreach(NetworkInfoAssembly candidate in assemblies)
            {
                if (CompatibilityChecker.IsCompatible(networkType, candidate.CustomAttribute, version))
                {
                    retval = candidate;
                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns the best assembly file for the available versions
        /// </summary>
        /// <param name="version">The target version</param>
        /// <param name="lowestCompatibleVersion">The lowest compatible version</param>
        /// <param name="networkType">The network type</param>
        /// <returns>The network object, or <b>null</b> if not supported</returns>
        public static NetworkInfoAssembly GetBestAssemblyFile(ModuleVersion version, ModuleVersion lowestCompatibleVersion, PELRETONetworkType networkType)
        {
            NetworkInfoAssembly retval = null;
            foreach (NetworkInfoAssembly candidate in assemblies)
            {
                // A candidate is taken either on an exact version match or when it is older than
                // the target but not older than the lowest compatible version.
                if (CompatibilityChecker.IsCompatible(networkType, candidate.CustomAttribute, version, lowestCompatibleVersion))
                {
                    if (retval == null)
                    {
                        retval = candidate;
                    }
                    else if (new ModuleVersion(candidate.CustomAttribute).NewerVersionThan(new ModuleVersion(retval.CustomAttribute)))
                    {
                        retval = candidate;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// True if we have a network that has the supplied capability
        /// </summary>
        /// <param name="flag">The flag value to check for</param>
        /// <returns>True if that flag exists in the network capabilities</returns>
        public static bool HaveFlaggedNetwork(PELRETONetworkFlags flag)
        {
            bool retval = false;
            foreach (NetworkInfoAssembly assembly in assemblies)
            {
                if (assembly.CustomAttribute.IsFlagSet(flag))
                {
                    retval = true;
                    break;
                }
            }
            return retval;
        }


        /// <summary>
        /// True if we have a network that does not have the supplied capability
        /// </summary>
        /// <param name="flag">The flag value to check for</param>
        /// <returns>True if that flag does not exist in the network capabilities</returns>
        public static bool HaveUnflaggedNetwork(PELRETONetworkFlags flag)
        {
            bool retval = false;
            foreach (NetworkInfoAssembly assembly in assemblies)
            {
                // Returns true as soon as any single assembly lacks the flag, not only when all of
                // them lack it.
                if (!assembly.CustomAttribute.IsFlagSet(flag))
                {
                    retval = true;
                    break;
                }
            }
            return retval;   
        }

        /// <summary>
        /// Test for presence of a known network type
        /// </summary>
        /// <param name="networkType">The type to test for</param>
        public static bool HaveNetwork(PELRETONetworkType networkType)
        {
            bool retval = false;
            foreach (NetworkInfoAssembly assembly in assemblies)
            {
                if (assembly.CustomAttribute.NetworkType == networkType)
                {
                    retval = true;
                    break;
                }
            }
            return retval;
        }


        /// <summary>
        /// Finds a model description from the information cache
        /// </summary>
        /// <param name="module">The module of interest</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <returns>The information necessary to update the specified module</returns>
        /// <remarks>
        /// <para>If no supported version is found, the string representation of the module value is returned instead</para>
        /// <para>Supports checking the cache NOT based on network types</para>
        /// </remarks>
        public static string ModelCodeDescription(ushort module, byte majorVersion, byte minorVersion)
        {
            // try for an absolute match first
            ModuleVersion targetVersion = new ModuleVersion(module, majorVersion, minorVersion);

            // any version of the module is allowed as the lowest compatible version
            ModuleVersion lowestCompatibleVersion = new ModuleVersion(module, 0, 0);

            // Configuration networks are tried first, then SCADA, then firmware; the first type
            // that finds a match supplies the name.
            NetworkInfoAssembly assembly = GetBestAssemblyFile(targetVersion, lowestCompatibleVersion, PELRETONetworkType.Configuration);
            if (assembly == null)
            {
                assembly = GetBestAssemblyFile(targetVersion, lowestCompatibleVersion, PELRETONetworkType.Scada);
                if (assembly == null)
                {
                    assembly = GetBestAssemblyFile(targetVersion, lowestCompatibleVersion, PELRETONetworkType.Firmware);
                }
            }

            // The module number as text is the fallback when neither the cache nor
            // AdditionalModelDescriptions has an entry.
            string retval = module.ToString();

            if (assembly != null)
            {
                retval = assembly.CustomAttribute.UnitName;
            }

            else if (AdditionalModelDescriptions != null)
            {
                string description;
                if (AdditionalModelDescriptions.TryGetValue(module, out description))
                {
                    retval = description;
                }
            }
            return retval;
        }

        /// <summary>
        /// Finds a model description from the information cache
        /// </summary>
        /// <param name="module">The module of interest</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <returns>The information necessary to update the specified module</returns>
        public static string ModelCodeDescription(ushort module, ushort majorVersion, ushort minorVersion)
        {
            // Values above 255 are truncated to their low byte, so for example 0x0103 becomes 3.
            return ModelCodeDescription(module, (byte)majorVersion, (byte)minorVersion);
        }


        /// <summary>
        /// Update the list of network assembly definitions with the specified assembly if that assembly is for an existing network type, but
        /// has a higher build number
        /// </summary>
        /// <param name="existingAssemblies">The current list of network assemblies</param>
        /// <param name="newAssembly">The candidate new assembly</param>
        private static void AddIfNewer(List<NetworkInfoAssembly> existingAssemblies, NetworkInfoAssembly newAssembly)
        {
            bool found = false;
            // Assemblies whose combined version is not applicable are never added to the cache.
            if (!ModuleVersion.IsNotApplicable(newAssembly.CustomAttribute.CombinedVersion()))
            {
                for (int index = 0; index < existingAssemblies.Count; index++)
                {
                    NetworkInfoAssembly currentAssembly = existingAssemblies[index];
                    // Two assemblies count as the same entry when network type, module code, major
                    // and minor version all match; the build number only decides which of them is
                    // kept.
                    if (currentAssembly.CustomAttribute.NetworkType == newAssembly.CustomAttribute.NetworkType && currentAssembly.CustomAttribute.ModuleTypeCode == newAssembly.CustomAttribute.ModuleTypeCode
                        && currentAssembly.CustomAttribute.ModuleMajorVersion == newAssembly.CustomAttribute.ModuleMajorVersion && currentAssembly.CustomAttribute.ModuleMinorVersion == newAssembly.CustomAttribute.ModuleMinorVersion)
                    {
                        // A higher build replaces the entry in place, so its position in the list
                        // and the first-match order stay the same.
                        if (newAssembly.CustomAttribute.AssemblyBuild > currentAssembly.CustomAttribute.AssemblyBuild)
                        {
                            existingAssemblies[index] = newAssembly;
                        }
                        else if (newAssembly.CustomAttribute.AssemblyBuild == currentAssembly.CustomAttribute.AssemblyBuild)
                        {
                            // With an equal build the existing entry is kept and only a console
                            // message is written.
                            Console.WriteLine(@"A network information assembly with the same module type code as an existing assembly");
                        }

                        found = true;
                        break;
                    }
                }
                // A new key is appended, so the list holds at most one assembly per key.
                if (!found)
                {
                    existingAssemblies.Add(newAssembly);
                }
            }
        }
    }
}
