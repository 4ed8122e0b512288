using System.Xml.Linq;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of module engine enumerations.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the standard module engine enumeration dictionary of 
  /// engine enums.  This is standard across all modules.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOEngineEnum_FCP_v0.xsd
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class PlcGencommRegisterDictionary : UnitInfoDictionary
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PlcGencommRegisterDictionary" /> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public PlcGencommRegisterDictionary(XElement xml) : base(xml, true, string.Empty)
    {
    }
  }
}
