/*
 * Progress contract on a bindable node: a current value measured against a maximum, with a
 * ProgressChanged event.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.CommonGui;
using DorsaTro.DesignEngine;
using System.Windows.Forms;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Node;

namespace DorsaTro.GuiComponents
{
    public interface IProgress : IBindableNode
    {
        int Current { get; }
        int Max { get; }
        event EventHandler<EventArgs> ProgressChanged;
    }
}
