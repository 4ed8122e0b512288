/*
 * Restores an overview control from XML, given an image path and page numbers.
 */
using System.Xml;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.GuiComponents
{
    public interface ISerializableSystemOverviewControl
    {
        void DeSerialize(XmlNode node, string imagePath, int pageNumber, int oldPageNumber);
    }
}
