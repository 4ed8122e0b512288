/*
 * Builds a keyed set of FPEConfigurationItem entries from item elements below the given element.
 * Each entry carries a canonical value, an integer category, raw hidden text, a description key
 * and a display order. Every entry is registered both in the keyed dictionary and in the
 * translatable enum dictionary, and validation runs once after all items are in.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for FPE configuration items
    /// </summary>
    public class FPEConfigurationDictionary : DictionaryBase<FPEConfigurationItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FPEConfigurationDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public FPEConfigurationDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                FPEConfigurationItem lookup = new FPEConfigurationItem();

                lookup.CanonicalValue = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? lookup.CanonicalValue;

                // Here the category attribute is read as a required integer, not as a resource
                // key; a missing or non-numeric value throws.
                lookup.Category = (Int32)item.Attribute(CATEGORYKEY_ATTRIBUTE);
                // The hidden attribute is kept as raw text and may be null, unlike
                // FPECategoryDictionary, which parses it as a boolean.
                lookup.HiddenText = (String)item.Attribute(HIDDEN_ATTRIBUTE);
                lookup.DescriptionKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);
                // DisplayOrder is required, just as the canonical value and category are.
                lookup.DisplayOrder = (Int32)item.Attribute(DISPLAYORDER_ATTRIBUTE);

                this.AddToDictionary(key, lookup);

                // An empty string is passed in place of features.
                AddToTranslatableEnumDictionary(lookup.DescriptionKey, key, lookup.Description, lookup.CanonicalValue, string.Empty);
            }

            ValidateEnumDictionary();
        }        
    }
}
