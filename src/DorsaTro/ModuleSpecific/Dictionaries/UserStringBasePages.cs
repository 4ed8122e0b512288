using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of user string base pages.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the user string page dictionary.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOUserStringBaseDictionary_v1.xsd
  /// -> Sip.DesignEngine\Abstractions\Dictionaries\UserStringBasePages.cs
  /// </purpose>
  public class UserStringBasePages : DictionaryBase<int>
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="UserStringBasePages"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public UserStringBasePages(XElement xml) : base(xml)
    {
      // create the collections from the passed XElement object
      foreach (var item in xml.Descendants(XNames.item).Select(i => i))
      {
        // The explicit int casts throw when index or value is missing, so both attributes are
        // required.
        int index = (int)item.Attribute(XNames.index);
        int value = (int)item.Attribute(DesignEngine.Units.XNames.Value);

        // Index and value go into the enum dictionary too, the value as canonical, so
        // ValidateEnumDictionary rejects two pages with the same value when registration is
        // required.
        AddToDictionary(index, value);
        AddToEnumDictionary(index, "", value);
      }

      ValidateEnumDictionary();
    }
  }
}
