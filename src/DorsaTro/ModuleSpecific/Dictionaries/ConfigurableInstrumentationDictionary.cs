/*
 * Maps each component index to its translated description text, registers every entry as a
 * translatable enum value, and then validates the set.
 */
namespace DorsaTro.ModuleSpecific.Dictionaries {
    using DorsaTro.Exceptions;
    using DorsaTro.Internationalization.Resources;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    public class ConfigurableInstrumentationDictionary : DictionaryBase<string> {

        //**********************
        // Constructors
        //**********************

        public ConfigurableInstrumentationDictionary(XElement category) : base(category) {
            var items = from desc in category.Descendants(Strings.ComponentElement) select desc;

            foreach(XElement item in items) {
                // Create the unit info
                var canonicalItem = (int)item.Attribute(Strings.CanonicalAttribute);
                // The canonical attribute is required, since the int cast throws when it is
                // missing; the index falls back to it, so canonical 12 with no index is stored
                // under 12.
                var itemIndex = (int?)item.Attribute(Strings.IndexAttribute) ?? canonicalItem;
                var description = (string)item.Attribute(Strings.DescriptionAttribute);

                var translatedItem = PELRETOResources.ModuleSpecificResources.GetString(description);
                var categoryKey = (string)item.Attribute(Strings.CategoryAttribute);
                // A category key with no translation becomes an empty string, but the translated
                // description is not defaulted.
                var category_ = PELRETOResources.ModuleSpecificResources.GetString(categoryKey) ?? string.Empty;
                var specialFeatures = (string)item.Attribute(Strings.SpecialFeaturesAttribute);

                AddToDictionary(itemIndex, translatedItem);
                AddToTranslatableEnumDictionary(description, itemIndex, translatedItem, canonicalItem, category_, specialFeatures);
            }

            // Validation runs once, after all items have been added.
            ValidateEnumDictionary();
        }
    }
}
