/*
 * Enums for left, both or right affinity, design or run display mode, and how a GUI element is
 * constructed.
 */
using System.Windows.Forms;
using Infragistics.Win;


namespace DorsaTro.GuiComponents
{
    public enum Affinity
    {
        Left,
        Both,
        Right
    }

    public enum DisplayMode
    {
        Design,
        Run
    }

    public enum GuiConstructionMethod
    {
        NewInstance,
        FromAttributes,
        FromNode
    }

}
