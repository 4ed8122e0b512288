/*
 * String lookups drop empty results and, in project-specific mode, any name outside the Package
 * prefix, returning null in those cases. Nothing added reaches the store until Generate flushes
 * the writer. After that flush the invariant set is rebuilt, so GetEnumerator reflects the saved
 * entries.
 */
using System;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.InteropServices;

using DorsaTro.Common.Dictionary;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Pairs a PELRETOResourceManager with its invariant-culture set and a buffering writer for one
    /// base name. Reads go through the manager, writes through the writer.
    /// </summary>
    [ComVisible(true)]
    public class PELRETOResource
    {
        private PELRETOResource()
        {
        }

        public PELRETOResource(string baseName, bool projectSpecificOnly)
        {
            this.projectSpecificOnly = projectSpecificOnly;
            resourceManager = new PELRETOResourceManager(baseName);
            Initialize();
        }

        public PELRETOResource(Type resourceSource, string baseName, bool projectSpecificOnly)
        {
            this.projectSpecificOnly = projectSpecificOnly;
            resourceManager = new PELRETOResourceManager(resourceSource, baseName);
            Initialize();
        }

        private void Initialize()
        {
            // The writer comes from this invariant set, so every addition made through this object
            // is written under the invariant culture for this base name.
            resourceSet = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, false, false) as CustomResourceSet;
            currentWriter = resourceSet.CreateDefaultWriter();
        }

        public bool ResourceExists(string name)
        {
            // Unlike GetString, no prefix filter or null check applies here, and a value found
            // only through the manager's surrogate counts as existing.
            return resourceManager.GetString(name) != null;
        }

        public string GetString(string name)
        {
            string returnString = null;

            if (name != null && CheckProjectSpecificKey(name))
            {
                string resourceString = resourceManager.GetString(name);
                
                // An empty string is treated as missing, so callers see null both for absent names
                // and for entries stored empty.
                if (String.IsNullOrEmpty(resourceString) == false)
                {
                    returnString = resourceString;
                }                
            }
            
            return returnString;
        }

        private bool CheckProjectSpecificKey(string name)
        {
            // With projectSpecificOnly set, only names starting with "Package" pass, e.g.
            // "PackageTitle" is looked up but "Title" returns null; otherwise every name passes.
            return (projectSpecificOnly && name.StartsWith("Package")) || (projectSpecificOnly == false);
        }

        public void AddResource(string name, string value)
        {
            currentWriter.AddResource(name, value);
        }

        public void AddResource(string name, DSEDictionaryEntry value)
        {
            currentWriter.AddResource(name, value);
        }

        public void ReplaceResource(string name, string value)
        {
            currentWriter.AddResource(name, value);
        }

        public void Generate()
        {
            // Order matters: the writer saves to the store first, then Refresh replaces the cached
            // invariant set, whose constructor reads the store again. The writer empties its
            // buffer after saving, so it keeps collecting later additions.
            currentWriter.Generate();
            resourceSet = resourceManager.Refresh(CultureInfo.InvariantCulture) as CustomResourceSet;
        }

        public System.Collections.IDictionaryEnumerator GetEnumerator()
        {
            return resourceSet.GetEnumerator();
        }

        public void ApplyResources(Object value, string objectName)
        {
            resourceManager.ApplyResources(value, objectName);
        }
        
        
        private bool projectSpecificOnly;
        private CustomResourceSet resourceSet;
        private IResourceWriter currentWriter;
        
        public string BaseName
        {
            get { return resourceManager.BaseName;  }
        }

        public ComponentResourceManager Manager
        {
            get { return resourceManager; }
        }

        private static object syncRoot = new object();

        private readonly PELRETOResourceManager resourceManager;
    }
}
