/*
 * Delegate returning a function name and an int-to-string dictionary.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void StringDictionaryDefiner(out string functionName, out Dictionary<int, string> dictionary);
}
