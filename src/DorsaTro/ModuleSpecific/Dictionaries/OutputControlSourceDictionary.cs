/*
 * Builds a dictionary of output source lookups from XML item elements, keyed by each item's index
 * attribute, or by its canonical value when that attribute is absent. Each entry is also added to
 * the enum dictionary when the base class parsed a persistence length. Enum entries are then
 * checked for repeated canonical values.
 */
using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// OutputControlSourceDictionary
  /// </summary>
  public class OutputControlSourceDictionary : DictionaryBase<OutputSourceLookup>
  {

    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputControlSourceDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public OutputControlSourceDictionary(XElement xml)
      : base(xml)
    {
      // create the collections from the passed XElement object
      foreach (var item in xml.Descendants(XNames.item).Select(i => i))
      {
        var entry = new OutputSourceLookup();
        entry.CanonicalValue = (int)item.Attribute(XNames.canonicalValue);
        // With canonicalValue 5 and no index attribute, the entry is keyed 5.
        int index = (int?)item.Attribute(XNames.index) ?? entry.CanonicalValue;
        entry.DescriptionKey = (string)item.Attribute(XNames.description);
        entry.CategoryKey = (string)item.Attribute(XNames.category);
        // Enum.Parse throws when sourceType is missing or names no member.
        entry.LookupType = (OutputSourceLookupType)System.Enum.Parse(typeof(OutputSourceLookupType),(string)item.Attribute(XNames.sourceType));
        entry.AdditionalID = (int?)item.Attribute(XNames.sourceID) ?? 0;
        entry.Features = (string)item.Attribute(XNames.features);

        // A repeated index throws here, before the enum entry is added.
        AddToDictionary(index, entry);

        // create the collections
        AddToTranslatableEnumDictionary(entry.DescriptionKey, index, entry.Description, entry.CanonicalValue, entry.Category, entry.Features);
      }

      // Runs after every item is added, so any two entries sharing a canonical value throw.
      ValidateEnumDictionary();
    }

    #endregion
  }
}
