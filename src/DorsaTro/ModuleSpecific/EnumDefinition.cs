/*
 * Two delegate types that return an enum definition through out parameters: its name, binary
 * persistence length, integer-keyed entries and whether it can be extended. The plain form maps to
 * strings and the extended form maps to EnumValue.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DorsaTro.CommonGui;
using System.Windows.Forms;
using DorsaTro.ModuleSpecific.Dictionaries;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.ModuleSpecific
{
    public delegate void EnumDefiner(
		            out string name, out BinaryPersistenceLength persistenceLength, out Dictionary<int, string> dictionary,
                    out bool canExtend);

    public delegate void ExtendedEnumDefiner(
                    out string name, out BinaryPersistenceLength persistenceLength, out Dictionary<int, EnumValue> dictionary,
                    out bool canExtend);
}
