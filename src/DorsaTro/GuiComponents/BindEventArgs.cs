/*
 * Event data carrying an integer node index and an IBindableNode. Both are read-only fields fixed
 * at construction for handlers to read.
 */
using System;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.LayoutManager;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    public class BindEventArgs : EventArgs
    {
        public readonly int NodeIndex;
        public readonly IBindableNode Node;
        public BindEventArgs(int nodeIndex, IBindableNode node){
            NodeIndex = nodeIndex;
            Node = node;
        }
    }
}
