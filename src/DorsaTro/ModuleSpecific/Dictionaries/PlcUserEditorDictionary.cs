/*
 * Stores each item's translated description under its integer key and registers the item, with its
 * translated category and features, in the translatable enum dictionary. This follows the same
 * steps as ConfigurableEditorDictionary, and validation runs once after every item has been added.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for PLC user editors
    /// </summary>
    public class PlcUserEditorDictionary : DictionaryBase<String>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcUserEditorDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public PlcUserEditorDictionary(XElement element)
            : base(element)
        {
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                Int32 value = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                // For example, canonical 4 with no key attribute stores the item under key 4.
                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? value;

                String descKey = (String)item.Attribute(DESCRIPTIONKEY_ATTRIBUTE);

                String descInt = PELRETOResources.ModuleSpecificResources.GetString(descKey);

                // categoryKey holds the resolved category text, or an empty string when none is
                // found; descInt gets no such fallback.
                String categoryKey = PELRETOResources.ModuleSpecificResources.GetString((String)item.Attribute(CATEGORYKEY_ATTRIBUTE)) ?? string.Empty;

                String features = (String)item.Attribute(FEATURES_ATTRIBUTE);

                // The stored value is the translated text itself; the canonical value reaches only
                // the enum registration.
                this.AddToDictionary(key, descInt);

                AddToTranslatableEnumDictionary(descKey, key, descInt, value, categoryKey, features);
            }

            ValidateEnumDictionary();
        }
    }
}
