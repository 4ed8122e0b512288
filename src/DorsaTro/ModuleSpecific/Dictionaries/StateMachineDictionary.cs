/*
 * Turns each Summary descendant of the source XML into a StateMachineLookup, stores it in the
 * dictionary under its enum value and registers it as a translatable enum entry. The enum set is
 * validated once all entries are added.
 */
using System.Xml.Linq;
using System.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public class StateMachineDictionary : DictionaryBase<StateMachineLookup>
    {
        public StateMachineDictionary(XElement source)
            : base(source)
        {
            foreach (var documentDescription in from XElement key in source.Descendants("Summary") select key)
            {
                var stateMachineInfo = new StateMachineLookup();
                    
                stateMachineInfo.CanonicalValue = (int)documentDescription.Attribute("Value");
                // Without an EnumValue attribute the key is the canonical Value, so Value="12"
                // gives key 12.
                var enumValue = (int?)documentDescription.Attribute("EnumValue") ?? stateMachineInfo.CanonicalValue;
                stateMachineInfo.DescriptionKey = (string)documentDescription.Attribute("DescriptionKey");
                // A missing AdditionalID becomes 0.
                stateMachineInfo.AdditionalID = (int?)documentDescription.Attribute("AdditionalID") ?? 0;
                stateMachineInfo.Features = (string)documentDescription.Attribute("Features");

                AddToDictionary(enumValue, stateMachineInfo);

                // The text comes from the lookup's Description property rather than from a
                // resource lookup here, and the canonical value stays the XML Value even when
                // EnumValue differs.
                AddToTranslatableEnumDictionary(stateMachineInfo.DescriptionKey, enumValue, stateMachineInfo.Description,
                                   stateMachineInfo.CanonicalValue, stateMachineInfo.Features);
            }

            ValidateEnumDictionary();
        }
    }
}
