using System.Collections;
using System.Collections.Generic;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// The text resources of the network resource set, by name, as they stood when this was
    /// created: the texts a value can be matched against and the names a new key must not take.
    /// </summary>
    public class ResourceFile
    {
        private readonly SortedDictionary<string, string> _entries = new SortedDictionary<string, string>();

        public ResourceFile()
        {
            IDictionaryEnumerator enumerator = PELRETOResources.NetworkResources.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Images and other non-text resources are left out.
                string text = enumerator.Value as string;
                if (text != null)
                {
                    _entries[enumerator.Key.ToString()] = text;
                }
            }
        }

        /// <summary>
        /// Whether a resource of that name exists.
        /// </summary>
        public bool Contains(string name)
        {
            return _entries.ContainsKey(name);
        }

        /// <summary>
        /// Name and text of each resource, in name order.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Entries
        {
            get { return _entries; }
        }
    }
}
