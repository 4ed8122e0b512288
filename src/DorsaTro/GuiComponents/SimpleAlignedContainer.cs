/*
 * Single-child container that joins alignment as one AlignedElement wrapping its inner control,
 * with Both affinity and a shared bucket. Initialize sets that element's minimum size to the
 * larger of the container's computed minimum and PreferredSize in each dimension, and raises
 * AlignmentRefresh when the size changes. OnChanged passes a change on only when Initialize found
 * no new size. CalcMinSize then reports the width that was calculated for the element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.Common.Persistence;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class SimpleAlignedContainer<BasedUpon, Derived> : SimpleContainer<BasedUpon, Derived>, IAlignable
        where BasedUpon : Control, new()
        where Derived : SimpleAlignedContainer<BasedUpon, Derived>
    {
        AlignedElement alignedElement;

        public event EventHandler<EventArgs> AlignmentRefresh;

        public SimpleAlignedContainer(Core.Network owner)
            : base(owner)
        {
            // The element starts with an empty minimum size until Initialize fills it in.
            alignedElement = new AlignedElement(new Size(), InnerControl, Affinity.Both, "Alignment.AllBuckets", "Alignment.AllBuckets", this, VerticalAlignment.Top);

            ParentLink.Moved += new EventHandler<EventArgs>(ParentLink_Moved);
            Aligner.Instance.RegisterControl(this);
        }
 
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                Aligner.Instance.UnregisterControl(this);
        }

        void ParentLink_Moved(object sender, EventArgs e)
        {
            this.Initialize();
        }

        /// <summary>
        /// With a computed minimum of 60x40 and a preferred size of 80x30, the element minimum
        /// becomes 80x40. The method returns true only when the minimum size changed.
        /// </summary>
        bool Initialize()
        {
            bool result = false;
            // This calls SimpleContainer's CalcMinSize, which bypasses the sealed override below.
            Size minSize = base.CalcMinSize();
            Size prefSize = PreferredSize();

            int width = Math.Max(minSize.Width, prefSize.Width);
            int height = Math.Max(minSize.Height, prefSize.Height);

            Size adjSize = new Size(width, height);

            if (adjSize != alignedElement.MinSize)
            {
                alignedElement.MinSize = adjSize;
                result = true;

                this.OnAlignmentRefresh();
            }

            return result;
        }

        /// <summary>
        /// Width comes from the element's calculated extent rather than its minimum, so the
        /// container reports the space alignment gave it.
        /// </summary>
        protected sealed override Size CalcMinSize()
        {
            return new Size(alignedElement.CalculatedWidth + alignedElement.CalculatedLeft, alignedElement.MinSize.Height);
        }
        
        protected string AlignmentBucket
        {
            get
            {
                return alignedElement.Bucket;
            }
            set
            {
                alignedElement.Bucket = value;
            }
        }

        void OnAlignmentRefresh()
        {
            EventSource.TriggerSync<EventArgs>(AlignmentRefresh, this, EventArgs.Empty);
        }
   
        protected abstract Size PreferredSize();

        protected override void SetAttributes(Core.Network owner, AttributeList list)
        {
            base.SetAttributes(owner, list);
            Initialize();
        }

        public IEnumerable<AlignedElement> Elements()
        {
            yield return alignedElement;

            yield break;
        }

        /// <summary>
        /// Each call returns a new node that belongs to no list, so its Next and Previous are null.
        /// </summary>
        public LinkedListNode<AlignedElement> FirstElement
        {
            get
            {
                return new LinkedListNode<AlignedElement>(alignedElement);
            }
        }

        /// <summary>
        /// The control argument is ignored, and the container's only element is renamed.
        /// </summary>
        public void RenameAlignElement(Control element, string newName)
        {
            alignedElement.Bucket = newName;
        }

        /// <summary>
        /// When Initialize changes the size, Changed is held back and only AlignmentRefresh fires;
        /// RefreshMinSize later raises Changed.
        /// </summary>
        protected override void OnChanged()
        {
            if (!this.Initialize())
                base.OnChanged();
        }

        public void RefreshMinSize()
        {
            // Skips Initialize and goes straight to the base, which marks the cached minimum size
            // dirty.
            base.OnChanged();
        }

        public bool NeedsAlignment
        {
            get
            {
                return ParentLink.Parent == null || ParentLink.Parent.IsVisible;
            }
        }
    }
}
