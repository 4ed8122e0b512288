using System;
using System.Linq;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Creates a dictionary for alarm names
    /// </summary>
    public class AlarmNameDictionary : DictionaryBase<Int32>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmNameDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public AlarmNameDictionary(XElement element)
            : base(element)
        {
            // Maps each key to its canonical value, for example key 7 with canonical value 12
            // stores 12 under 7.
            var items = from item in element.Descendants(ITEM_ELEMENT_NAME)
                         select item;

            foreach (var item in items)
            {
                Int32 value = (Int32)item.Attribute(CANONICALVALUE_ATTRIBUTE);

                Int32 key = (Int32?)item.Attribute(KEY_ATTRIBUTE) ?? value;

                this.AddToDictionary(key, value);

                // Alarm names have no description here; an empty string is passed in its place.
                AddToEnumDictionary(key, string.Empty, value);
            }

            ValidateEnumDictionary();
        }     
    }
}
