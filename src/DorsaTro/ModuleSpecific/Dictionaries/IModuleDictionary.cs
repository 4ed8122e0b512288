/*
 * Module dictionary contract: a name, an extensibility flag, a binary persistence length, whether
 * enum registration is required, and the integer-keyed enum values.
 */
using System.Collections.Generic;
using DorsaTro.DesignEngine.Units;
using DorsaTro.ModuleSpecific;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public interface IModuleDictionary
    {
        string Name { get; set; }
        bool CanExtend { get; set; }
        BinaryPersistenceLength PersistenceLength { get; set; }
        bool EnumRegistrationRequired { get; }
        Dictionary<int, EnumValue> EnumDictionary { get; }
    }
}
