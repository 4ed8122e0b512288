/*
 * A ResourceManager that forwards GetObject, GetString and GetResourceSet to an inner manager. It
 * creates that manager from the static ResourceManagerType, passing a base name and an assembly to
 * that type's constructor. ResourceManagerType has no default, so it must be assigned before any
 * instance is built. Derived classes reach the inner manager through ResourceManager.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// base class designed as a template to derive surrogate resource managers,
    /// especially for handling of standard properties of a ControlManager (derived from SurrogateResourceManager).
    /// </summary>
    [ComVisible(true)]
    public class SurrogateResourceManager : System.Resources.ResourceManager
    {
        protected virtual void Initialize(string baseName, Assembly assembly)
        {
            // Checked first, so an unset type fails with ArgumentException before any field is
            // assigned.
            if (ResourceManagerType == null)
            {
                throw new System.ArgumentException(
                    "invalid System.Resources.ResourceManager of type " +
                    "PELRETO.Internationalization.Resources.SurrogateResourceManager.ResourceManagerType");
            }

            resourceManagerName = baseName;
            // MainAssembly is the base ResourceManager's protected field; the same assembly is
            // also handed to the inner manager.
            MainAssembly = assembly;
            resourceManager = CreateResourceManager(baseName, assembly);
        }

        /// <summary>
        /// standard constructor for derived classes to define standard constructor of ResourceManager.
        /// </summary>
        public SurrogateResourceManager(string baseName, Assembly assembly)
        {
            Initialize(baseName, assembly);
        }

        /// <summary>
        /// NoInlining keeps this constructor as its own frame, so GetCallingAssembly reports the
        /// assembly of the code that invoked it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SurrogateResourceManager(string baseName)
        {
            Initialize(baseName, Assembly.GetCallingAssembly());
        }

        public SurrogateResourceManager(System.Type resourceSource)
        {
            // Uses the type's FullName, namespace included, as base name.
            Initialize(resourceSource.FullName, resourceSource.Assembly);
        }

        /// <summary>
        /// through this property an alternative System.Resources.ResourceManager may be defined.
        /// </summary>
        public static System.Type ResourceManagerType
        {
            get { return resourceManagerType; }
            // Static, so one setting applies to every instance created afterwards; existing
            // instances keep the inner manager they already built.
            set { resourceManagerType = value; }
        } private static System.Type resourceManagerType;

        protected System.Resources.ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }

        /// <summary>
        /// virtual method for creating the actually used System.Resources.ResourceManager.
        /// </summary>
        protected virtual System.Resources.ResourceManager CreateResourceManager(string baseName, Assembly assembly)
        {
            try
            {
                return (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Unwraps the exception Activator wraps around a failing constructor, so callers
                // see that constructor's own exception.
                throw e.InnerException;
            }
        }

        public override object GetObject(string entryName, System.Globalization.CultureInfo culture)
        {
            // These overrides answer from the inner manager only, not from this instance's own
            // resource sets.
            return resourceManager.GetObject(entryName, culture);
        }

        public override System.Resources.ResourceSet GetResourceSet(System.Globalization.CultureInfo culture, 
            bool createIfNotExists, bool tryParents)
        {
            return resourceManager.GetResourceSet(culture, createIfNotExists, tryParents);
        }

        public override string GetString(string entryName, System.Globalization.CultureInfo culture)
        {
            return resourceManager.GetString(entryName, culture);
        }

        private System.Resources.ResourceManager resourceManager = null;
        private string resourceManagerName = null;
    }
}
