/*
 * Renders an item to a Bitmap and exposes its name.
 */
using System.Drawing;

namespace DorsaTro.GuiComponents
{
    public interface IBitmapExportable
    {
        Bitmap PrintToBitmap();
        string Name { get; }
    }
}
