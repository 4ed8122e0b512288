/*
 * Creates resource managers of one configurable type, PELRETOResourceManager by default, by
 * passing the given arguments to Activator.CreateInstance, which picks the public constructor
 * matching them. Overloads either return the manager or hand it out through an out parameter typed
 * as ComponentResourceManager or ResourceManager. The ComponentResourceManager casts throw
 * InvalidCastException when the configured type does not derive from it. Setting
 * ResourceManagerType changes what every later call creates.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Zentrale Klasse, mit welcher für Komponenten sowohl ResourceManager direkt als auch ComponentResourceManager angelegt werden können.
    /// Zusätzlich kann der jeweils zu verwendente ResourcenManger genutzt werden.
    /// </summary>
    [ComVisible(true)]
    public static class ResourceManagerProvider
    {
        public static void GetResourceManager(System.Type resourceSource, out System.ComponentModel.ComponentResourceManager resourceManager)
        {
            // Activator wraps an exception thrown inside the chosen constructor in
            // TargetInvocationException, and throws MissingMethodException when no constructor
            // fits the arguments.
            resourceManager = (ComponentResourceManager)Activator.CreateInstance(resourceManagerType, resourceSource);
        }

        public static void GetResourceManager(string baseName, System.Reflection.Assembly assembly, out System.ComponentModel.ComponentResourceManager resourceManager)
        {
            resourceManager = (ComponentResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly);
        }

        public static void GetResourceManager(string baseName, System.Reflection.Assembly assembly, System.Type resourceSource, out System.ComponentModel.ComponentResourceManager resourceManager)
        {
            // The configured type needs a public constructor taking a base name, an assembly and a
            // type, in that order.
            resourceManager = (ComponentResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly, resourceSource);
        }

        public static void GetResourceManager(System.Type resourceSource, out System.Resources.ResourceManager resourceManager)
        {
            resourceManager = (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, resourceSource);
        }

        public static void GetResourceManager(string baseName, System.Reflection.Assembly assembly, out System.Resources.ResourceManager resourceManager)
        {
            resourceManager = (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly);
        }

        public static void GetResourceManager(string baseName, System.Reflection.Assembly assembly, System.Type resourceSource, out System.Resources.ResourceManager resourceManager)
        {
            resourceManager = (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly, resourceSource);
        }

        public static System.Resources.ResourceManager GetResourceManager(System.Type resourceSource)
        {
            return (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, resourceSource);
        }

        public static System.Resources.ResourceManager GetResourceManager(string baseName, System.Reflection.Assembly assembly)
        {
            try
            {
                return (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly);
            }
            catch (MissingMethodException)
            {
                // When the type has no constructor for a base name and an assembly, the type named
                // by baseName is looked up in the assembly and passed to a Type constructor, e.g.
                // baseName "Ns.MainForm" uses that class.
                return (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, assembly.GetType(baseName));
            }
        }

        public static System.Resources.ResourceManager GetResourceManager(string baseName, System.Reflection.Assembly assembly, System.Type resourceSource)
        {
            return (System.Resources.ResourceManager)Activator.CreateInstance(resourceManagerType, baseName, assembly, resourceSource);
        }

        public static System.Type ResourceManagerType
        {
            get { return resourceManagerType; }
            set
            {
                // Accepts ResourceManager itself or any type derived from it, e.g.
                // ResXResourceManager through ComponentResourceManager; any other type throws
                // ApplicationException and leaves the current type in place.
                if (value.FullName == "System.Resources.ResourceManager" || value.IsSubclassOf(typeof(System.Resources.ResourceManager)))
                {
                    resourceManagerType = value;
                }
                else
                {
                    throw new System.ApplicationException("Type is neither System.Resources.ResourceManager nor derived from System.Resources.ResourceManager!");
                }
            }
        }

        /// <summary>
        /// Static and shared by all callers, so a change applies process-wide.
        /// </summary>
        private static System.Type resourceManagerType = typeof(PELRETOResourceManager);
    }
}
