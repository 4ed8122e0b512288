using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Process-wide cache of PELRETOResource instances keyed by base name, with the standard base
    /// names as constants.
    /// </summary>
    [ComVisible(true)]
    public static class PELRETOResources
    {
        public const string ModuleSpecificBaseName = "ModuleSpecific";
        public const string NetworkBaseName = "Network";
        public const string AlarmStringBaseName = "AlarmStrings";
        public const string LanguageTargetBaseName = "LanguageTarget";

        public static string Translate(string baseName, string entryName)
        {
            // Stays null when the entry is missing, empty or filtered out by the project-specific
            // rule.
            string translation = null;

            PELRETOResource re = Resources(baseName);
            if (re != null)
            {
                translation = re.GetString(entryName);
            }

            return translation;
        }

        public static PELRETOResource NetworkResources
        {
            get { return PELRETOResources.Resources("Network"); }
        }

        public static PELRETOResource AlarmStringResources
        {
            get { return PELRETOResources.Resources("AlarmStrings"); }
        }

        public static PELRETOResource ModuleSpecificResources
        {
            get { return PELRETOResources.Resources("ModuleSpecific"); }
        }

        public static PELRETOResource LanguageTargets
        {
            get { return PELRETOResources.Resources("LanguageTarget"); }
        }

        /// <summary>
        /// manages a global singleton for the desired standard resources
        /// this might not be desirable, if you want to manage localization manually
        /// and have to change languages on the fly.
        /// </summary>
        public static PELRETOResource Resources(string baseName)
        {
            PELRETOResource re = null;
            // The key is the base name only, so the first caller fixes how the instance is built.
            lock (syncRoot)
            {
                if (globalResourceList.ContainsKey(baseName))
                {
                    re = globalResourceList[baseName];
                }
                else
                {
                    re = new PELRETOResource(baseName, IsProjectSpecificResource(baseName));
                    
                    globalResourceList[baseName] = re;
                }

            }
            return re;
        }
        
        /// <summary>
        /// clears the global singleton cache of resources
        /// </summary>
        public static void ClearCache()
        {
            // Entries buffered but not generated in a dropped instance are not saved.
            globalResourceList.Clear();
        }

        /// <summary>
        /// manages a global singleton for the desired localized resources for a component
        /// </summary>
        public static PELRETOResource Resources(Type resourceSource, string baseName)
        {
            PELRETOResource re;
            lock (syncRoot)
            {
                // Shares its cache with the other overload. If Resources(baseName) ran first,
                // resourceSource is ignored here and no surrogate is used, and the reverse also
                // holds.
                if (globalResourceList.ContainsKey(baseName))
                {
                    re = globalResourceList[baseName];
                }
                else
                {
                    re = new PELRETOResource(resourceSource, baseName, IsProjectSpecificResource(baseName));
                    globalResourceList[baseName] = re;
                }

            }
            return re;
        }

        /// <summary>
        /// releases resources cached for a certain Resource set
        /// </summary>
        public static bool ReleaseResources(string baseName)
        {
            // Returns false when nothing was cached. The next access builds a fresh instance that
            // reads the current store.
            bool b = false;
            lock (syncRoot)
            {
                if (globalResourceList.ContainsKey(baseName))
                {
                    globalResourceList.Remove(baseName);
                    b = true;
                }
            }
            return b;
        }

        private static bool IsProjectSpecificResource(string baseName)
        {
            // Only "Network" is project-specific, so its GetString serves only names starting with
            // "Package".
            return (baseName == "Network");
        }

        private static readonly Dictionary<string, PELRETOResource> globalResourceList = new Dictionary<string, PELRETOResource>();
        private static object syncRoot = new object();
    }
}
