/*
 * Host for aligned elements. It enumerates them, exposes the first as a linked-list node, renames
 * an element by its control, refreshes the minimum size and raises AlignmentRefresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DorsaTro.GuiComponents;

internal interface IAlignmentHost
{
    IEnumerable<AlignedElement> Elements();
    void RenameAlignElement(Control control, string name);
    event EventHandler<EventArgs> AlignmentRefresh;
    void RefreshMinSize();
    LinkedListNode<AlignedElement> FirstElement { get; }
    bool NeedsAlignment { get; }
}
