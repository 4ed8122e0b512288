/*
 * Builds an LED dictionary keyed by index from the component elements of a category, registers
 * each item as a translatable enum value, and validates the set at the end.
 */
using DorsaTro.Internationalization.Resources;
using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries {
    /// <summary>
    /// Create a LED dictionary from the passed category.
    /// </summary>
    public class RAPModuleLEDsDictionary : DictionaryBase<RAPModuleLEDItem> {
        //**********************
        // Constructors
        //**********************

        public RAPModuleLEDsDictionary(XElement category) : base(category) {
            var items = from desc in category.Descendants(Strings.ComponentElement) select desc;

            foreach(XElement item in items) {
                // Create the LED item
                RAPModuleLEDItem info = new RAPModuleLEDItem();

                info.CanonicalValue = (int)item.Attribute(Strings.CanonicalAttribute);
                info.Index = (int?)item.Attribute(Strings.IndexAttribute) ?? info.CanonicalValue;
                // Setting the key also fills the item's Description from the module-specific
                // resources, and the enum registration below reads that Description.
                info.DescriptionKey = (string)item.Attribute(Strings.DescriptionAttribute);

                AddToDictionary(info.Index, info);
                // LED entries carry an empty category and no features argument.
                AddToTranslatableEnumDictionary(info.DescriptionKey, info.Index, info.Description, info.CanonicalValue, string.Empty);
            }

            ValidateEnumDictionary();
        }
    }
}
