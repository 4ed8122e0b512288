/*
 * Reads every item element found at any depth below the given XML element and turns each into an
 * AlarmFunctionLookup keyed by an integer. Each lookup is registered twice through the base class:
 * once in the keyed dictionary and once, with its description and features, in the translatable
 * enum dictionary. The enum dictionary is validated once, after the loop, so validation sees the
 * complete item set.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for alarm functions
    /// </summary>
    public class AlarmFunctionDictionary : DictionaryBase<AlarmFunctionLookup>
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AlarmFunctionDictionary"/>
        /// class based on sone xml input.
        /// </summary>
        /// <param name="element">The element.</param>
        public AlarmFunctionDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                AlarmFunctionLookup lookup = new AlarmFunctionLookup();

                // The canonical value is required: a missing attribute makes the Int32 conversion
                // throw, and non-integer text throws a FormatException.
                lookup.CanonicalValue = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                // The key falls back to the canonical value. For example, canonical "7" with no
                // key attribute gives key 7, while key "20" gives key 20 with 7 still kept as the
                // canonical value.
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? lookup.CanonicalValue;

                lookup.DescriptionKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);

                // An absent additional ID becomes 0, while an absent features attribute leaves
                // Features null.
                lookup.AdditionalID = (Int32?)item.Attribute(ADDITIONAL_ID_ATTRIBUTE) ?? 0;
                lookup.Features = (String)item.Attribute(FEATURES_ATTRIBUTE);

                this.AddToDictionary(key, lookup);

                // Description is read here after DescriptionKey was assigned above.
                AddToTranslatableEnumDictionary(lookup.DescriptionKey, key, lookup.Description, lookup.CanonicalValue, lookup.Features);
            }

            ValidateEnumDictionary();
        }
    }
}
