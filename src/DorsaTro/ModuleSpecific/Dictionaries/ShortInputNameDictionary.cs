/*
 * Reads each Summary descendant of the source XML into two places: the plain dictionary, keyed by
 * enum value with the resolved description as value, and the translatable enum dictionary. The
 * enum set is then validated.
 */
using System.Xml.Linq;
using System.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public class ShortInputNameDictionary : DictionaryBase<string>
    {
        public ShortInputNameDictionary(XElement source)
            : base(source)
        {
            foreach (var documentDescription in from XElement key in source.Descendants("Summary") select key)
            {
                var value = (int)documentDescription.Attribute("Value");
                // EnumValue falls back to Value, so Value="5" with no EnumValue is keyed and
                // registered as 5; the Value cast above throws if that attribute is missing.
                var enumValue = (int?)documentDescription.Attribute("EnumValue") ?? value;
                var descriptionKey = (string)documentDescription.Attribute("DescriptionKey");
                var fullDescription = DorsaTro.Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
                var features = (string)documentDescription.Attribute("Features");

                AddToDictionary(enumValue, fullDescription);
                
                AddToTranslatableEnumDictionary(descriptionKey, enumValue, fullDescription, value, features);
            }

            ValidateEnumDictionary();
        }
    }
}
