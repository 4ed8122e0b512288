/*
 * Contract for items written out to XML for printing under a tag.
 */
using System.Xml;

namespace DorsaTro.GuiComponents
{
    public interface IPrintable
    {
        bool ForPrint { get; }
        void Print(XmlWriter writer);
        string PrintTag { get; }
    }
}
