/*
 * Delegate returning a function name and integer-keyed alarm reset info.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorsaTro.ModuleSpecific
{
    public delegate void AlarmResetDictionaryDefiner(out string functionName, out Dictionary<int, AlarmResetInfo> dictionary);
}
