/*
 * Contract shared by GUI layout controls on top of INode: exported attributes, a minimum size,
 * placement in a parent with computed bounds, name qualification, the rendered parent, and setting
 * one attribute by name and string value.
 */
using System.Collections.Generic;
using DorsaTro.CommonGui;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    public interface IGUILayoutControl : INode
    {
        IList<AttributeBase> FetchExportedAttributes();

        Size MinSize { get; }

        void SetCalculatedBounds(Control parent, Rectangle bounds);
        string QualifiedName(string controlName);
        string FullyQualifiedName { get; }
        IGUILayoutControl GetRenderedParent();
        string ElementName { get; }

        void SetSingleAttribute(string name, string value);
    }
}
