/*
 * Node container that lists, adds, inserts, removes and indexes child nodes, and can refuse a
 * child by type and instance. It also loads and unloads sub-controls, reports visibility and
 * raises ContentsChanged.
 */
using System;
using System.Collections.Generic;

namespace DorsaTro.GuiComponents
{
    public interface IDSEContainerControl : INode, IDisposable
    {
        IEnumerable<INode> Contained { get; }
        bool CanAcceptChild(Type childType, INode child);
        void AddChild(INode child);
        void RemoveControl(INode child);
        int IndexOfControl(INode child);
        int InsertChild(INode child, int index);
        int ContainedCount { get; }
        bool PersistChildren { get; }
        bool DisplayChildrenInTree(DisplayMode mode);
        bool LoadSubControls();
        void UnloadSubControls();
        bool IsVisible { get; }
        event EventHandler<EventArgs> ContentsChanged;
    }
}
