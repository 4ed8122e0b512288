/*
 * Reads item elements at any depth below the given element and stores, under each integer key, a
 * ConfigurableStatusLookup holding the canonical value, translated description and alias group.
 * Each item is also registered with its features, but no category, in the translatable enum
 * dictionary, which is validated once after the loop.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for configurable statuses
    /// </summary>
    public class ConfigurableStatusDictionary : DictionaryBase<ConfigurableStatusLookup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurableStatusDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public ConfigurableStatusDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                Int32 value = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                // The key defaults to the canonical value when the key attribute is absent.
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? value;

                String descKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);                

                // The description text is resolved once here and shared by both registrations
                // below.
                String descInt = PELRETOResources.ModuleSpecificResources.GetString(descKey);

                String features = (String)item.Attribute(FEATURES_ATTRIBUTE);
                // A missing alias group attribute yields a null group.
                String group = (String) item.Attribute(ALIASGROUP_ATTRIBUTE);

                this.AddToDictionary(key, new ConfigurableStatusLookup(value, descInt, group));

                // The alias group is kept only in the keyed dictionary and is not passed to the
                // enum registration.
                AddToTranslatableEnumDictionary(descKey, key, descInt, value, features);
            }

            ValidateEnumDictionary();
        }
    }
}
