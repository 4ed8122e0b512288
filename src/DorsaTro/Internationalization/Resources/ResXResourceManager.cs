/*
 * A ResourcesResourceManager whose sets use the "resx" extension.
 */
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    [ComVisible(true)]
    public class ResXResourceManager : ResourcesResourceManager
    {
        protected override void Initialize(string baseName, Assembly assembly)
        {
            // Set before base.Initialize; every constructor path reaches this override, even the
            // Type constructor that first assigns "resources".
            Extension = "resx";
            
            base.Initialize(baseName, assembly);
        }

        public ResXResourceManager(string baseName, Assembly assembly) : base(baseName, assembly) {}
        public ResXResourceManager(string baseName) : base(baseName) {}
        public ResXResourceManager(System.Type resourceSource) : base(resourceSource) {}
    }
}
