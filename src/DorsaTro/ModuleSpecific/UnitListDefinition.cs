/*
 * Delegate returning a function name and integer-keyed unit info.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void UnitListDictionaryDefiner(out string functionName, out Dictionary<int, UnitInfo> dictionary);
}
