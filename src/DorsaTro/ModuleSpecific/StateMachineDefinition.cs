/*
 * Delegate returning a function name and integer-keyed state machine lookups.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void StateMachineDictionaryDefiner(out string functionName, out Dictionary<int, StateMachineLookup> dictionary);
}
