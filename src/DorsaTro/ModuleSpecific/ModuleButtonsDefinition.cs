/*
 * Delegate returning a function name and integer-keyed module button info.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void ModuleButtonsDictionaryDefiner(out string functionName, out Dictionary<int, ModuleButtonInfo> dictionary);
}
