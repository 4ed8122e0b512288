using System;
using System.Collections;
using System.Collections.Generic;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// LookupDictionary is a wrapper around a dictionary.  This handles
  /// throwing an error if an unknown ID is received from a module.
  /// </summary>
  public class LookupDictionary<T> : IEnumerable<T>, ILookupDictionary
    where T : IComparable<T>
  {
    /// <summary>
    /// This initial dictionary is replaced by the constructor argument; the wrapper shares, not
    /// copies, the passed dictionary.
    /// </summary>
    private Dictionary<int, T> dict = new Dictionary<int, T>();
    // --------------------------------------------------------------------
    /// <summary>
    /// Initializes a new instance wrapping the given dictionary.
    /// </summary>
    // --------------------------------------------------------------------
    public LookupDictionary(Dictionary<int, T> d)
    {
      dict = d;
    }
    // --------------------------------------------------------------------
    /// <summary>
    /// Adds a value, throwing if the ID is already present.
    /// </summary>
    // --------------------------------------------------------------------
    protected void Add(int id, T val)
    {
      if (dict.ContainsKey(id) == true)
      {
        // Unlike the indexer setter of Dictionary, a repeated id is an error here.
        throw new LookupDictionaryException("Found duplicate ID in lookup dictionary.");
      }

      dict[id] = val;
    }

    // --------------------------------------------------------------------
    /// <summary>
    /// Determines whether the ID is present.
    /// </summary>
    // --------------------------------------------------------------------
    public bool Contains(int id)
    {
      return dict.ContainsKey(id);
    }

    // --------------------------------------------------------------------
    /// <summary>
    /// Gets the value for the ID.
    /// </summary>
    // --------------------------------------------------------------------
    public T Get(int id)
    {
      // An unknown id throws KeyNotFoundException from Dictionary, not LookupDictionaryException.
      return dict[id];
    }

    /// <summary>
    /// Gets the index of the object value from an.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public object FromIndex(int index)
    {
      return this.Get(index);
    }

    // --------------------------------------------------------------------
    /// <summary>
    /// Indexer based on ID.  Throws exception is ID is not valid.
    /// </summary>
    // --------------------------------------------------------------------
    public T this[int id]
    {
      get
      {
        return Get(id);
      }
    }
    // --------------------------------------------------------------------
    /// <summary>
    /// Gets the value for the ID, or the given default when not present.
    /// </summary>
    // --------------------------------------------------------------------
    public T GetDefault(int id, T dflt)
    {
      T val;

      // Use this instead of the indexer when an id from a module may be unknown.
      if (dict.TryGetValue(id, out val) == false)
      {
        val = dflt;
      }

      return val;
    }

    // --------------------------------------------------------------------
    /// <summary>
    /// Values of all elements in lookup.
    /// </summary>
    // --------------------------------------------------------------------
    public IEnumerator<T> Values
    {
      get
      {
        // Each read returns a fresh enumerator over the values, in dictionary order.
        return GetEnumerator();
      }
    }

    // --------------------------------------------------------------------
    /// <summary>
    /// Iterator over list of IDs.
    /// </summary>
    // --------------------------------------------------------------------
    public IEnumerable<int> IDs
    {
      get
      {
        // A live view of the keys; adding to the wrapped dictionary while iterating throws.
        return dict.Keys;
      }
    }


    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<T> GetEnumerator()
    {
      return this.dict.Values.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
  }
}
