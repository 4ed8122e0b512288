using System.IO;
using System.Xml;
namespace DorsaTro.GuiComponents
{
  /// <summary>
  /// Container which supports the validation of non-bound config elements
  /// </summary>
  public interface IValidateNoneBoundContainer
  {
    /// <summary>
    /// Documents not bound elements using Xml
    /// </summary>
    string ValidateNonBoundConfigElementsXml(XmlNode root, bool mergeIntoParent);
    /// <summary>
    /// Documents not bound elements using binary
    /// </summary>
    string ValidateNonBoundConfigElementsBinary(BinaryReader reader, int indexOfFile);
  }
}
