/*
 * Contract for a page or chapter layout control: a runtime display flag, bound visibility with its
 * change event, a boolean visibility node, and a maximum-width query.
 */
using System;
using System.Windows.Forms;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.GuiComponents
{
    public interface IDisplayablePageOrChapter : IGUILayoutControl
    {
        bool DisplayPageOrChapterAtRuntime { get; }        bool PageOrChapterBoundVisible { get; }
        IBooleanValueNode VisibleNode { get; }
        event EventHandler<PageOrChapterBoundVisibleChangedEventArgs> PageOrChapterBoundVisibleChanged;
        int FindMaxWidth();
    }
	
}
