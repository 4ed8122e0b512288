using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of alarm resets.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the alarm reset dictionary of
  /// indexes and descriptions.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOLongInputName_v0.xsd
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class PlcAlarmResetDictionary : DictionaryBase<AlarmResetInfo>
  {
    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcAlarmResetDictionary" /> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcAlarmResetDictionary(XElement xml) : base(xml)
    {
      // Forced on regardless of persistenceLength, so alarm resets are always registered as enum
      // values.
      EnumRegistrationRequired = true;
      // create the collections from the passed XElement object
      foreach (var item in xml.Descendants(XNames.item).Select(i => i))
      {
        AlarmResetInfo info = new AlarmResetInfo();
        info.Canonical = (int)item.Attribute(XNames.canonicalIndex);
        // Without an explicit index the reset is stored under its canonical index.
        info.Index = (int?)item.Attribute(XNames.index) ?? info.Canonical;
        info.DescriptionKey = (string)item.Attribute(XNames.description);
        info.Features = (string)item.Attribute(XNames.features);

        AddToDictionary(info.Index, info);

        // create the collections
        AddToTranslatableEnumDictionary(info.DescriptionKey, info.Index, info.Description, info.Canonical, info.Features);
      }

      // Two resets with the same canonical index are rejected even when their indexes differ.
      ValidateEnumDictionary();
    }
    #endregion
  }
}
