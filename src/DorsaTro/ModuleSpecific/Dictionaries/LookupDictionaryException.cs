using System;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Exception thrown by a <see cref="LookupDictionary{T}"/>.
  /// </summary>
  public class LookupDictionaryException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LookupDictionaryException"/> class.
    /// </summary>
    public LookupDictionaryException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LookupDictionaryException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    public LookupDictionaryException(string message) : base(message)
    {
    }
  }
}
