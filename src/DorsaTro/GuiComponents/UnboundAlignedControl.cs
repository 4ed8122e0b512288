/*
 * Aligned control with no binder: its only constructor passes null to AlignedControl.
 */
using DorsaTro.DesignEngine;
using DorsaTro.Common;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class UnboundAlignedControl<Derived> : AlignedControl<Derived>
        where Derived : UnboundAlignedControl<Derived>
    {
        protected UnboundAlignedControl(Core.Network owner)
            : base(owner, null)
        {
        }
    }
}
