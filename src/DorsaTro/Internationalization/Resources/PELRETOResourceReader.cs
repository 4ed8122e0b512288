/*
 * Holds no open source, so Close and Dispose have nothing to release; a ResourceSet built on this
 * reader takes every entry once through GetEnumerator.
 */
using System.Collections;
using System.Runtime.InteropServices;


namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Copies the entries of one base name and culture from PELRETODictionary into a new Hashtable
    /// on each enumeration, so callers get a snapshot.
    /// </summary>
    [ComVisible(true)]
    public class PELRETOResourceReader : System.Resources.IResourceReader 
    {
        public PELRETOResourceReader(string baseName, System.Globalization.CultureInfo culture)
        {
            this.baseName = baseName;
            this.culture = culture;
        }
      
        public IDictionaryEnumerator GetEnumerator()
        {
            System.Collections.Hashtable resourceTable = new System.Collections.Hashtable();
            
            // The lock is static, so enumerations by all readers are serialized while they walk
            // the store's entries.
            lock (syncRoot)
            {
                foreach (DorsaTro.Common.Dictionary.DSEDictionaryEntry dEntry in 
                    DorsaTro.Common.Dictionary.DSEDictionary.Entries(culture.Name, baseName).Values)
                {
                    object value = dEntry.Value;

                    // Image entries are turned into objects through GetObject; other entries keep
                    // their raw Value.
                    if (dEntry.IsImage == true)
                    {
                        value = dEntry.GetObject();
                    }

                    // Hashtable.Add throws on a repeated name, so two store entries with one name
                    // fail the whole enumeration.
                    resourceTable.Add(dEntry.Name, value);
                }
            }

            return resourceTable.GetEnumerator();
        }

        public void Close()
        {
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }


        private string baseName;
        private System.Globalization.CultureInfo culture;

        private static object syncRoot = new object();
    }
}
