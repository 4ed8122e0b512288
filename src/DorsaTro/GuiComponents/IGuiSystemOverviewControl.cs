/*
 * System overview control contract that adds XML serialization by page number and two bus groups,
 * a comms module, WinForms placement (parent, size, location), a caption, disposal and a dual-bus
 * flag.
 */
using DorsaTro.DesignEngine.ScadaComms;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace DorsaTro.GuiComponents
{
    public interface IGuiSystemOverviewControl : ISerializableSystemOverviewControl
    {
        void Serialize(XmlNode rootNode, int pageNumber, int bus1, int bus2);

        GenCommModule GetGenCommModule();

        int PageNumber { get; }

        Control Parent { get; set; }

        void Dispose();

        Size Size { get; }
        Point Location { get; set; }
        string Caption { get; }

        int BusGroup1 { get; set; }
        int BusGroup2 { get; set; }

        bool DualBus { get; set; }
    }
}
