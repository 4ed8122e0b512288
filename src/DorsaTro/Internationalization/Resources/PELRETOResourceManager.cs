/*
 * A ComponentResourceManager whose per-culture sets are PELRETOResourceSet instances, created on
 * first request and cached in ResourceSets under each culture's name. A static lock shared by all
 * instances guards both that creation and Refresh, which swaps in a freshly read set. Only the
 * constructor taking just a base name leaves the surrogate null.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Globalization;

namespace DorsaTro.Internationalization.Resources
{
	/// <summary>
	/// Builds one PELRETODictionary-backed set per culture name. The surrogate, when present,
	/// answers lookups the dictionary leaves null or empty.
	/// </summary>
	[ComVisible(true)]
	public class PELRETOResourceManager : ComponentResourceManager
	{
		protected virtual void Initialize(string baseName, Assembly assembly) 
		{
			// The assembly argument is not kept; ResourceSets is replaced with an empty Hashtable
			// so the culture-name cache below starts empty.
			this.baseName = baseName;
			ResourceSets = new Hashtable();
		}

        public string BaseName
        {
            get { return baseName; }
        }


		public PELRETOResourceManager(string baseName, Assembly assembly) 
		{
			// A plain ResourceManager surrogate, so ApplyResources below skips it and applies only
			// this manager's own values.
			surrogate = new ResourceManager(baseName, assembly);
			
			Initialize(baseName, assembly);
		}

		public PELRETOResourceManager(string baseName) 
		{
			Initialize(baseName, null);
		}
        
		public PELRETOResourceManager(Type resourceSource)  
		{
			surrogate = new ComponentResourceManager(resourceSource);
			// The base name is the type's short Name, without namespace, while the next
			// constructor uses the base name it is given.
			Initialize(resourceSource.Name, resourceSource.Assembly);
		}

		public PELRETOResourceManager(Type resourceSource, string baseName)  
		{
			surrogate = new ComponentResourceManager(resourceSource);
			Initialize(baseName, null);
		}

		protected override System.Resources.ResourceSet InternalGetResourceSet(System.Globalization.CultureInfo culture, 
			bool createIfNotExists, bool tryParents) 
		{
            lock (syncRoot)
            {
                // Keyed by culture name, so the invariant culture uses the empty string;
                // createIfNotExists and tryParents are not consulted, and an uncached culture
                // always gets a new set.
                if (ResourceSets.Contains(culture.Name))
                {
                    return ResourceSets[culture.Name] as System.Resources.ResourceSet;
                }

                System.Resources.ResourceSet resourceSet = new PELRETOResourceSet(baseName, culture);
                ResourceSets.Add(culture.Name, resourceSet);

                return resourceSet;
            }
		}

        public override void ReleaseAllResources()
        {
            base.ReleaseAllResources();
        }

        public System.Resources.ResourceSet Refresh(CultureInfo culture)
        {
            lock (syncRoot)
            {
                // Remove does nothing when the culture is not cached; the new set's constructor
                // reads the store, so changes saved since the old set was built become visible.
                ResourceSets.Remove(culture.Name);

                System.Resources.ResourceSet resourceSet = new PELRETOResourceSet(baseName, culture);
                ResourceSets.Add(culture.Name, resourceSet);

                return resourceSet;
            }
        }

		public override void ApplyResources(Object value, string objectName, CultureInfo culture)                             
		{
            // Surrogate values are applied first and this manager's second, so where both set the
            // same property the dictionary value wins.
            if (surrogate is ComponentResourceManager)
            {
                (surrogate as ComponentResourceManager).ApplyResources(value, objectName, culture);
            }

            base.ApplyResources(value, objectName, culture);
		}

        public override object GetObject(string name)
        {
            object o = base.GetObject(name);
            if (o == null && surrogate != null)
                o = surrogate.GetObject(name);
            return o;
        }

        public override string GetString(string name)
        {
            string s = base.GetString(name);
            // Empty strings also fall through, e.g. a stored "" yields the surrogate's text, while
            // GetObject falls back only on null.
            if (String.IsNullOrEmpty(s) && surrogate != null)
                s = surrogate.GetString(name);
            return s;
        }

        public override object GetObject(string name, System.Globalization.CultureInfo culture)
        {
            object o = base.GetObject(name, culture);
            if (o == null && surrogate != null)
                o = surrogate.GetObject(name, culture);
            return o;
        }

        public override string GetString(string name, System.Globalization.CultureInfo culture)
        {
            string s = base.GetString(name, culture);
            if (String.IsNullOrEmpty(s) && surrogate != null)
                s = surrogate.GetString(name, culture);
            return s;
        }

        private string baseName;
        private ResourceManager surrogate;

        private static object syncRoot = new object();
	}
}
