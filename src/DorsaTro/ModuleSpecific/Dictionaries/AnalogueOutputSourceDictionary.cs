/*
 * Builds the analogue output source dictionary from item elements at any depth below the given
 * element. Each item becomes an OutputSourceLookup whose DescriptionKey and CategoryKey setters
 * resolve display texts from the module-specific resources. The lookup is stored under its integer
 * key and also registered, with those resolved texts, in the translatable enum dictionary. That
 * dictionary is validated once after every item has been added.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for analogue output sources
    /// </summary>
    public class AnalogueOutputSourceDictionary : DictionaryBase<OutputSourceLookup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogueOutputSourceDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public AnalogueOutputSourceDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                        select item;

            foreach (var item in items)
            {
                OutputSourceLookup lookup = new OutputSourceLookup();

                lookup.CanonicalValue = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                // The key falls back to the canonical value, so an item without a key attribute is
                // stored under its canonical number.
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? lookup.CanonicalValue;

                lookup.DescriptionKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);
                // Both key assignments must come before the registration below, because only these
                // setters fill Description and Category. Category falls back to an empty string
                // when no resource text is found; Description has no such fallback.
                lookup.CategoryKey = (String)item.Attribute(CATEGORYKEY_ATTRIBUTE);

                // The lookup type attribute is required. Enum.Parse throws when the attribute is
                // missing or names no OutputSourceLookupType member, and the name match is
                // case-sensitive.
                lookup.LookupType = (OutputSourceLookupType)Enum.Parse(typeof(OutputSourceLookupType), (String)item.Attribute(LOOKUPTYPE_ATTRIBUTE));

                lookup.AdditionalID = (Int32?)item.Attribute(ADDITIONAL_ID_ATTRIBUTE) ?? 0;
                lookup.Features = (String)item.Attribute(FEATURES_ATTRIBUTE);
                // Without this attribute, AdditionalData keeps its initial null rather than
                // becoming an empty string.
                if (item.Attribute(ADDITIONAL_DATA_ATTRIBUTE) != null)
                {
                    lookup.AdditionalData = item.Attribute(ADDITIONAL_DATA_ATTRIBUTE).Value;
                }

                this.AddToDictionary(key, lookup);

                AddToTranslatableEnumDictionary(lookup.DescriptionKey, key, lookup.Description, lookup.CanonicalValue, lookup.Category, lookup.Features);
            }

            ValidateEnumDictionary();
        }
    }
}
