/*
 * Enumerable lookup contract with integer IDs, a membership test by ID, and object access by
 * index.
 */
using System.Collections;
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public interface ILookupDictionary : IEnumerable
    {
        IEnumerable<int> IDs { get; }
        bool Contains(int id);
        object FromIndex(int index);
    }
}
