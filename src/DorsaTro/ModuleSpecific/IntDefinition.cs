/*
 * Delegate returning a function name and an int-to-int dictionary through out parameters.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void IntDictionaryDefiner(out string functionName, out Dictionary<int, int> dictionary);
}
