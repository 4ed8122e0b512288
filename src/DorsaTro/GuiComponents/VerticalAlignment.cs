/*
 * Three vertical alignment positions with fixed integer values, from top to bottom.
 */
namespace DorsaTro.GuiComponents
{
    public enum VerticalAlignment
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }
}
