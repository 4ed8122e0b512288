/*
 * Root chapter contract over IChapter: first-page lookup, linking to a displayable parent, a
 * settable scope and exported sub-attributes.
 */
using System.Collections.Generic;
using DorsaTro.CommonGui;

namespace DorsaTro.GuiComponents
{
    public interface IGUIRootChapter : IChapter
    {
        IPage FindFirstPage();
        void SetLinkedParent(IDisplayablePageOrChapter parent);
        string Scope { get; set; }
        List<ExportedGUIAttribute> ExportedSubAttributes(bool parentProductSpecific);
    }
}
