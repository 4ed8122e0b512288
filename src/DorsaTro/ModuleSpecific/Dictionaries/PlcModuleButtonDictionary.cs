using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of module buttons.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the module button dictionary of
  /// indexes and descriptions that create the buttons displayed on the device.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOModuleButtonDictionary_v0.xsd
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class PlcModuleButtonDictionary : DictionaryBase<ModuleButtonInfo>
  {

    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcModuleButtonDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcModuleButtonDictionary(XElement xml) : base(xml)
    {
      // create the collections from the passed XElement object
      foreach (var item in xml.Descendants(XNames.item).Select(i => i))
      {
        ModuleButtonInfo info = new ModuleButtonInfo();

        // canonicalIndex is required; the cast throws when it is absent.
        info.CanonicalIndex = (int) item.Attribute(XNames.canonicalIndex);
        // Without an explicit index the button is stored under its canonical index.
        info.Index = (int?) item.Attribute(XNames.index) ?? info.CanonicalIndex;
        info.DescriptionKey = (string) item.Attribute(XNames.description);

        string descriptionContext = (string) item.Attribute(XNames.descriptionContext);

        // Added before the enum entry, so a duplicate index throws here before any enum entry
        // exists for it.
        AddToDictionary(info.Index, info);

        // create the collections
        AddToTranslatableEnumDictionary(info.DescriptionKey, info.Index, info.Description, info.CanonicalIndex, descriptionContext);
      }

      // Runs after all items so that two buttons sharing a canonical index are caught even when
      // their indexes differ.
      ValidateEnumDictionary();
    }

    #endregion

  }
}
