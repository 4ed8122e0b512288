/*
 * Disposable node control that exposes its Binder.
 */
using System;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Scada;
using DorsaTro.GuiComponents;

namespace DorsaTro.GuiComponents
{
    public interface IBindableControl : INode, IDisposable
    {
        Binder Binder { get; }
    }
}
