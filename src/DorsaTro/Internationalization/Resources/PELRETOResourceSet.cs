using System;
using System.Resources;
using System.Globalization;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// The table is filled from the reader at construction, so store changes are seen only through
    /// a new set, such as the one PELRETOResourceManager.Refresh builds.
    /// </summary>
    [ComVisible(true)]
    public class PELRETOResourceSet : CustomResourceSet
    {
        public PELRETOResourceSet(string baseName, System.Globalization.CultureInfo culture) : base(new PELRETOResourceReader(baseName, culture)) 
        {
            this.baseName = baseName;
            this.culture = culture;
        }

        public override System.Type GetDefaultReader()
        {
            return typeof(PELRETOResourceReader);
        }

        public override System.Type GetDefaultWriter()
        {
            return typeof(PELRETOResourceWriter);
        }

        /// <summary>
        /// Overridden because the reader and writer need a base name and culture; the
        /// Activator-based defaults call parameterless constructors.
        /// </summary>
        public override System.Resources.IResourceReader CreateDefaultReader()
        {
            return new PELRETOResourceReader(baseName, culture);
        }

        public override System.Resources.IResourceWriter CreateDefaultWriter()
        {
            // The writer targets the same base name and culture, but saving does not update this
            // set's table.
            return new PELRETOResourceWriter(baseName, culture);
        }


        private string baseName;
        private System.Globalization.CultureInfo culture;
    }
}
