/*
 * Exposes a ResourceSet's hashtable for in-memory edits through Table, Add and Replace, and builds
 * default readers and writers from the types GetDefaultReader and GetDefaultWriter report.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
	[ComVisible(true)]
	public class CustomResourceSet : System.Resources.ResourceSet
	{
		public CustomResourceSet(System.Resources.IResourceReader reader) : base(reader) {}

		public virtual System.Resources.IResourceReader CreateDefaultReader() 
		{
			return (System.Resources.IResourceReader)Activator.CreateInstance(GetDefaultReader());
		}

		public virtual System.Resources.IResourceWriter CreateDefaultWriter() 
		{
			return (System.Resources.IResourceWriter)Activator.CreateInstance(GetDefaultWriter());
		}

		public virtual void Add(string name, object value) 
		{
			this.Table.Add(name, value);
		}

		/// <summary>
		/// Removing first lets an existing name take the new value; Add alone would make
		/// Hashtable.Add throw on the duplicate.
		/// </summary>
		public virtual void Replace(string name, object value) 
		{
            if (this.Table.ContainsKey(name))
                this.Table.Remove(name);
            Add(name, value);
		}

		public System.Collections.Hashtable Table 
		{
			get 
			{
				return base.Table;
			}
		}
	}
}
