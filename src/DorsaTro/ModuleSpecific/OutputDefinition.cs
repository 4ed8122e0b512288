/*
 * Output lookup delegate that returns its results through out parameters, plus the three output
 * source lookup kinds, numbered 0 to 2.
 */
using System.Collections.Generic;

namespace DorsaTro.ModuleSpecific
{
    public delegate void OutputDictionaryDefiner(out string functionName, out Dictionary<int, OutputSourceLookup> dictionary);

    public enum OutputSourceLookupType
    {
        FixedString = 0,
        AlarmLookup = 1,
        CustomOutput = 2
    }
}
