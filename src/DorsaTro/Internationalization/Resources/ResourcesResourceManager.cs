/*
 * A ComponentResourceManager that builds a ResourcesResourceSet per culture from a base name and a
 * file extension, caching each set under the culture's name.
 */
using System;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    [ComVisible(true)]
    public class ResourcesResourceManager : System.ComponentModel.ComponentResourceManager
    {
        protected string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Virtual and called from the constructors, so a derived override runs before the derived
        /// constructor body; ResXResourceManager uses this to set Extension.
        /// </summary>
        protected virtual void Initialize(string baseName, Assembly assembly)
        {
            this.baseName = baseName;
            ResourceSets = new System.Collections.Hashtable();
        }

        private string extension = "resources";

        public ResourcesResourceManager(string baseName, Assembly assembly)
        {
            Initialize(baseName, assembly);
        }

        public ResourcesResourceManager(string baseName) : this(baseName, null)
        {
        }

        public ResourcesResourceManager(Type resourceSource) 
        {
            extension = "resources";
            // Uses the type's short Name as base name, without namespace.
            Initialize(resourceSource.Name, resourceSource.Assembly);
        }
      
        protected override System.Resources.ResourceSet InternalGetResourceSet(
            System.Globalization.CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            // No lock and no use of createIfNotExists or tryParents: any uncached culture gets a
            // new set built with the current extension.
            if (ResourceSets.Contains(culture.Name)) 
            {
                return ResourceSets[culture.Name] as System.Resources.ResourceSet;
            }

            System.Resources.ResourceSet resourceSet =
                new ResourcesResourceSet(baseName, culture, extension);

            ResourceSets.Add(culture.Name, resourceSet);

            return resourceSet;
        }

        private string baseName;
    }
}
