/*
 * Maps each item element below the given element to its translated description text, which is
 * stored under the item's integer key. The same item is also registered in the translatable enum
 * dictionary together with its canonical value, translated category and features. Validation runs
 * once, after all items are added.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for configurable editors
    /// </summary>
    public class ConfigurableEditorDictionary : DictionaryBase<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurableEditorDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public ConfigurableEditorDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                Int32 value = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                // An item without a key attribute is stored under its canonical value, so
                // canonical 3 with no key gives key 3.
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? value;

                String descKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);

                String descInt = PELRETOResources.ModuleSpecificResources.GetString(descKey);
                
                // Despite its name, categoryKey holds the translated category text rather than the
                // attribute value. Only this text gets an empty-string fallback; descInt has none.
                String categoryKey = PELRETOResources.ModuleSpecificResources.GetString((String)item.Attribute(CATEGORYKEY_ATTRIBUTE)) ?? string.Empty;

                String features = (String)item.Attribute(FEATURES_ATTRIBUTE);

                // The dictionary value is the translated string itself, not a lookup object, while
                // the canonical value goes only to the enum registration.
                this.AddToDictionary(key, descInt);

                AddToTranslatableEnumDictionary(descKey, key, descInt, value, categoryKey, features);
            }

            ValidateEnumDictionary();
        }
    }
}
