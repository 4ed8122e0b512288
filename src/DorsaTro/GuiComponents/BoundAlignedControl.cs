/*
 * Aligned control tied to data through a Binder: its constructors build a MultipleBinder from a
 * bind list, or from a region, length and read type, passing the network's LoadedJITDependencies
 * flag, or they accept a ready binder.
 */
using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine;
using DorsaTro.Common;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class BoundAlignedControl<Derived> : AlignedControl<Derived>, IBindableControl
        where Derived : BoundAlignedControl<Derived>
    {
        protected BoundAlignedControl(Core.Network owner, List<BindInfo> binds)
            : this(owner, new MultipleBinder(binds, owner.LoadedJITDependencies))
        {
        }

        protected BoundAlignedControl(Core.Network owner, String region, int length, Type readAs)
            : base(owner, new MultipleBinder(region, length, readAs, owner.LoadedJITDependencies))
        {
        }

        protected BoundAlignedControl(Core.Network owner, Binder binder)
            : base(owner, binder)
        {
        }

        /// <summary>
        /// Exposes the base class's BinderIfBound under the interface name.
        /// </summary>
        public Binder Binder
        {
            get
            {
                return this.BinderIfBound;
            }
        }
    }
}
