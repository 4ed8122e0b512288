using System.Linq;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of long input names.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the module long input name dictionary of 
  /// indexes and translated names.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOLongInputName_v0.xsd
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class LongInputNameDictionary : DictionaryBase<string>
  {

    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="LongInputNameDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public LongInputNameDictionary(XElement xml)
      : base(xml)
    {
      // Set after the base constructor, overriding whatever ReadCategory derived from
      // persistenceLength, so enum entries are always recorded here.
      EnumRegistrationRequired = true;
      // create the collections from the passed XElement object
      foreach (var item in xml.Descendants(XNames.item).Select(i => i))
      {
        // The canonical index is required; the explicit cast throws when it is absent.
        int canonicalIndex = (int)item.Attribute(DesignEngine.Units.XNames.CanonicalIndex);
        int index = (int?)item.Attribute(XNames.index) ?? canonicalIndex;

        string nameId = (string)item.Attribute(DesignEngine.Units.XNames.Description);
        // The description attribute is a resource key; the translated text is what gets stored.
        string translateString = PELRETOResources.ModuleSpecificResources.GetString(nameId);
        string descriptionContext = (string)item.Attribute(XNames.descriptionContext);

        // A duplicate index throws here before its enum entry is attempted.
        AddToDictionary(index, translateString);

        // create the collections
        AddToTranslatableEnumDictionary(nameId, index, translateString, canonicalIndex, descriptionContext);
      }

      ValidateEnumDictionary();
    }

    #endregion
  }
}
