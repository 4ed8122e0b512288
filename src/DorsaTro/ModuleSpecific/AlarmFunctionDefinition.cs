/*
 * Delegate that returns a function name and integer-keyed alarm function lookups through out
 * parameters.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTro.ModuleSpecific
{
    public delegate void AlarmFunctionDictionaryDefiner(out string functionName, out Dictionary<int, AlarmFunctionLookup> dictionary);
}
