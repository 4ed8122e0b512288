using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// PlcCalculatedItemDictionary is a structured dictionary/enum of mappings of indexes and descriptions along with metadata
  /// for the PLC Calculated Item enumeration provided by the spec provided names.
  /// </summary>
  /// <purpose type="document">
  /// This dictionary was created to provide a Enum type with a dictionary structure, and
  /// to provide hooks to provide localization to the resulting output.
  /// In this template, it is designed to iterate over the xml element passed, find entries
  /// not displayed (columns indicating (item)) and use those description fields to the EnumValue
  /// dictionary with internalization on the description element.  For names defined in the name column
  /// they are just added to the type.
  /// For details see
  /// -> design specs\99 DSP Dictionaries\PLC_CalculatedItem_definitions_v0.xlsx/Refer to Embedded code
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class PlcCalculatedItemDictionary : UnitInfoDictionary
  {
    /// <summary>
    /// Resolved once per process when the type is first used, so a later change of UI culture does
    /// not change this text.
    /// </summary>
    private static readonly string NoneDescription = PELRETOResources.ModuleSpecificResources.GetString("NoneCalcTerms");

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcCalculatedItemDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcCalculatedItemDictionary(XElement xml) : base(xml, false, NoneDescription)
    {
    }
  }
}
