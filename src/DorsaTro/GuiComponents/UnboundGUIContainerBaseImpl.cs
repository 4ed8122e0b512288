/*
 * GUI container with no data binder, built through the base constructor that supplies none.
 */
using DorsaTro.DesignEngine;
using DorsaTro.Common;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class UnboundGUIContainerBaseImpl<Derived> : ContainerBaseGUIImpl<Derived>
        where Derived : UnboundGUIContainerBaseImpl<Derived>
    {
        protected UnboundGUIContainerBaseImpl(Core.Network owner, BucketManager manager)
            : base(owner, manager)
        {
        }

        /// <summary>
        /// Without a manager argument, each instance gets its own new BucketManager.
        /// </summary>
        protected UnboundGUIContainerBaseImpl(Core.Network owner)
            : this(owner, new BucketManager())
        {
        }
    }
}
