using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// PlcInstrumentationDictionary is a structured dictionary/enum of mappings of indexes and descriptions used by the FCP hardware
  /// to perform the names and descriptions provided in the spec.
  /// </summary>
  /// <purpose type="document">
  /// This dictionary was created to provide a Enum type with a known name and dictionary structure for the FCP instrumentation enumeration, and
  /// to provide hooks to provide localization to the resulting output.
  /// In this template, it is designed to iterate over the xml element passed, add entries to the integer dictionary
  /// for the mapping table with the index, and add the entries to the EnumValue
  /// dictionary with internalization on the description element.
  /// For details see
  /// -> design specs\99 DSP Dictionaries\PLC_CalculatedItem_definitions_v1.xlsx
  /// -> Sharedsource/SourceCode/DesignEngine/Dictionaries/Template/DictionaryBase.cs
  /// -> Sharedsource/SourceCode/DesignEngine/Dictionaries/Template/InstrumentationDictionary.cs
  /// </purpose>
  public class PlcInstrumentationDictionary : UnitInfoDictionary
  {
    /// <summary>
    /// Resolved once when the type is first used; later culture changes do not affect it.
    /// </summary>
    private static readonly string NoneDescription = PELRETOResources.ModuleSpecificResources.GetString("NoneInstrItem");

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcInstrumentationDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcInstrumentationDictionary(XElement xml) : base(xml, true, NoneDescription)
    {
    }  
  }
}
