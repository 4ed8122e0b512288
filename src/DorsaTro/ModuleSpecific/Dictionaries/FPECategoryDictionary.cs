/*
 * Builds a keyed set of FPECategoryItem entries from item elements below the given element, each
 * with a canonical value, hidden flag, description key and display order. Every entry is also
 * registered in the translatable enum dictionary, and that dictionary is validated after the loop.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Keyed collection of FPE category items, with integer keys that default to each item's
    /// canonical value.
    /// </summary>
    public class FPECategoryDictionary : DictionaryBase<FPECategoryItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FPECategoryDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public FPECategoryDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                FPECategoryItem lookup = new FPECategoryItem();

                lookup.CanonicalValue = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);
                
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? lookup.CanonicalValue;

                // When the hidden attribute is absent, the item keeps its own initial Hidden
                // value. XML boolean text such as "true" or "1" is accepted.
                lookup.Hidden = (Boolean?)item.Attribute(HIDDEN_ATTRIBUTE) ?? lookup.Hidden;

                lookup.DescriptionKey = (String) item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);
                // DisplayOrder is required, and a missing attribute throws.
                lookup.DisplayOrder = (Int32) item.Attribute(DISPLAYORDER_ATTRIBUTE);

                this.AddToDictionary(key, lookup);

                // An empty string is passed where the other five-argument calls pass features.
                AddToTranslatableEnumDictionary(lookup.DescriptionKey, key, lookup.Description, lookup.CanonicalValue, string.Empty);
            }

            ValidateEnumDictionary();
        }       
    }
}
