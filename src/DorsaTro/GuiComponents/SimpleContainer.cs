/*
 * Wraps one WinForms control of type BasedUpon and accepts at most one child, which must be a
 * layout control. The minimum size is the child's minimum plus the inner control's border, taken
 * as the difference between its size and its display rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.DesignEngine;
using DorsaTro.Common;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Common.Persistence;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract partial class SimpleContainer<BasedUpon, Derived> : ContainerBaseGUIImpl<Derived>
        where BasedUpon : Control, new()
        where Derived : SimpleContainer<BasedUpon, Derived>
    {
        readonly BasedUpon innerControl;

        protected BasedUpon InnerControl
        {
            get
            {
                return innerControl;
            }
        }

        protected SimpleContainer(Core.Network owner)
            : this(owner, null)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                innerControl.Dispose();
            }
        }

        public override bool CanAcceptChild(Type sub, INode node)
        {
            bool canBeChild = typeof(IGUILayoutControl).IsAssignableFrom(sub);
            // A second child is refused, and so is any type that is not an IGUILayoutControl.
            return base.CanAcceptChild(sub, node) && ContainedCount == 0 && canBeChild;
        }

        protected override Size CalcMinSize()
        {
            IGUILayoutControl child = ContainedChild;
            if (child == null)
            {
                // With no child, a fixed 50x50 placeholder size is used.
                return new Size(50, 50);
            }

            Size size = child.MinSize;
            Rectangle displayRect = InnerControl.DisplayRectangle;
            Size displaySize = displayRect.Size;
            // Border sizes are floored at 1. A child of 100x30 inside a 110x40 control whose
            // display area is 104x34 gives 106x36.
            int deltaW = Math.Max(1, InnerControl.Width - displaySize.Width);
            int deltaH = Math.Max(1, InnerControl.Height - displaySize.Height);

            int width = size.Width + deltaW;
            int height = size.Height + deltaH;

            Size minSize = new Size(width, height);

            return minSize;
        }

        protected override void SetAttributes(Core.Network owner, AttributeList list)
        {
            base.SetAttributes(owner, list);
            // Raising OnChanged after attributes are applied marks the cached minimum size dirty.
            OnChanged();
        }

        protected IGUILayoutControl ContainedChild
        {
            get
            {
                // Null when the container is empty; otherwise the first child.
                IGUILayoutControl child = null;
                if (ContainedCount > 0)
                {
                    child = (IGUILayoutControl)Get(0);
                }

                return child;
            }
        }
    }
}
