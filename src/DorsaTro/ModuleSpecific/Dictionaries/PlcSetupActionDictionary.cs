using System.Linq;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of setup actions.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the setup action dictionary of
  /// sequential indexes and translated descriptions.
  /// For details see
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class PlcSetupActionDictionary : DictionaryBase<string>
  {
    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcSetupActionDictionary" /> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcSetupActionDictionary(XElement xml) : base(xml)
    {
      // Forced on, since this dictionary stores nothing in the main dictionary and is useful only
      // through its enum entries.
      EnumRegistrationRequired = true;
      // create the collections from the passed XElement object
      var items = xml.Descendants(XNames.item).Select(i => i);
      // Indexes are sequential from 0 in document order and also serve as canonical values, so
      // duplicates cannot arise from XML.
      int index = 0;

      foreach (var item in items)
      {
        string description = (string)item.Attribute(XNames.description);
        string keyDescription = PELRETOResources.ModuleSpecificResources.GetString(description);

        string context = (string)item.Attribute(XNames.descriptionContext);

        // Nothing is added to the main Dictionary, so Dictionary and LookupDictionary stay empty
        // for setup actions.
        AddToTranslatableEnumDictionary(description, index, keyDescription, index, context);
        index++;
      }

      ValidateEnumDictionary();
    }
    #endregion
  }
}
