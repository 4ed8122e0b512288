/*
 * Builds a string-valued dictionary from each Summary descendant of the source XML. Each entry is
 * registered as a translatable enum entry whose text comes from the module-specific resources via
 * its DescriptionKey, and the enum set is validated at the end.
 */
using System.Xml.Linq;
using System.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public class PlcSetupConditionDictionary : DictionaryBase<string>
    {
        public PlcSetupConditionDictionary(XElement source)
            : base(source)
        {
            EnumRegistrationRequired = true;

            var documentSummary = from XElement key in source.Descendants("Summary") select key;

            var nextEnumValue = 0;

            foreach (var summary in documentSummary)
            {
                var key = (string) summary.Attribute("DescriptionKey");
                var fullDescription = DorsaTro.Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(key);
                var features = (string)summary.Attribute("Features");

                // Enum value and canonical value are both the running position, so the third
                // Summary gets 2; no plain dictionary entry is added here.
                AddToTranslatableEnumDictionary(key, nextEnumValue, fullDescription, nextEnumValue, features);

                nextEnumValue++;
            }

            ValidateEnumDictionary();
        }
    }
}
