/*
 * Builds a GUI control out of child WinForms controls, each wrapped in an AlignedElement that
 * carries a bucket name, a minimum size, a horizontal affinity and a vertical alignment. The
 * constructor registers the control with the Aligner singleton and subscribes to parent moves.
 * Adding an element, or changing its minimum size, affinity or bucket, raises AlignmentRefresh.
 * RefreshMinSize derives the control's own minimum size from each element's CalculatedLeft and
 * CalculatedWidth. SetCalculatedBounds then places each child inside the granted bounds, shifting
 * or stretching it by the spare width. Buckets renamed away from their defaults are saved as an
 * "AlignMap" attribute and reapplied when attributes are set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    [System.ComponentModel.ToolboxItem(false)]
    public abstract class AlignedControl<Derived> : GUIControl<Derived>, IAlignable, IGUILayoutControl
        where Derived : AlignedControl<Derived>
    {
        /// <summary>
        /// Elements in insertion order, which is the order that Elements, FirstElement and the
        /// placement and persistence loops see them.
        /// </summary>
        LinkedList<AlignedElement> elements;
        /// <summary>
        /// Cached minimum size, written only by RefreshMinSize; it stays empty until that method
        /// first runs.
        /// </summary>
        Size size;

        public event EventHandler<EventArgs> AlignmentRefresh;

        protected AlignedControl(Core.Network owner, Binder binder)
            : base(owner, binder)
        {
            this.elements = new LinkedList<AlignedElement>();
            // A move of the parent raises AlignmentRefresh, so the new position is realigned.
            ParentLink.Moved += new EventHandler<EventArgs>(ParentLink_Moved);
            // Registration with the shared Aligner; Dispose undoes it when disposing.
            Aligner.Instance.RegisterControl(this);
        }

        void ParentLink_Moved(object sender, EventArgs e)
        {
            this.OnAlignmentRefresh();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Aligner.Instance.UnregisterControl(this);
                MyControl.Dispose();
            }
            base.Dispose(disposing);
        }

        void OnAlignmentRefresh()
        {
            // Handlers receive null instead of EventArgs.Empty, so they must not read the event
            // argument.
            if (AlignmentRefresh != null)
                AlignmentRefresh(this, null);
        }
        
        public LinkedListNode<AlignedElement> FirstElement
        {
            get
            {
                return elements.First;
            }
        }

        public IEnumerable<AlignedElement> Elements()
        {
            return elements;
        }

        protected void Add(Control controlToAddToBucket, Size minSize, Affinity fillType, String bucket, String defaultBucket, VerticalAlignment vAlignment)
        {
            // The constructor puts the element in its default bucket; the chosen bucket is set
            // after it.
            AlignedElement adjust = new AlignedElement(minSize, controlToAddToBucket, fillType, defaultBucket, bucket, this, vAlignment);
            adjust.Bucket = bucket;

            elements.AddLast(adjust);

            // Parenting the child to MyControl makes the coordinates that SetCalculatedBounds
            // assigns relative to this control's surface.
            controlToAddToBucket.Parent = MyControl;

            this.OnAlignmentRefresh();
        }

        protected void Add(Control controlToAddToBucket, Size minSize, Affinity fillType, String bucket, String defaultBucket)
        {
            Add(controlToAddToBucket, minSize, fillType, bucket, defaultBucket, VerticalAlignment.Top);
        }
        
        /// <summary>
        /// Updates only the first element that wraps the control, and does nothing if the control
        /// is absent or the size is unchanged; unlike SetAffinity, it also raises Changed.
        /// </summary>
        protected void SetMinSize(Control control, Size minSize)
        {
            foreach (AlignedElement adjust in elements)
            {
                if (adjust.Control == control)
                {
                    if (adjust.MinSize == minSize)
                        return;

                    adjust.MinSize = minSize;

                    this.OnAlignmentRefresh();
                    this.OnChanged();
                    return;                
                }
            }
        }
        
        protected void SetAffinity(Control control, Affinity affinity)
        {
            foreach (AlignedElement adjust in elements)
            {
                if (adjust.Control == control)
                {
                    if (adjust.Affinity == affinity)
                        return;

                    adjust.Affinity = affinity;

                    this.OnAlignmentRefresh();
                    return;
                }
            }
        }

        /// <summary>
        /// Keyed by default bucket and used only when reapplying AlignMap; only the first element
        /// with that default bucket is renamed.
        /// </summary>
        void RenameAlignElement(String original, String newName)
        {
            foreach (AlignedElement adjust in elements)
            {
                if (adjust.DefaultBucket == original)
                {
                    if (adjust.Bucket == newName)
                        return;

                    adjust.Bucket = newName;

                    this.OnAlignmentRefresh();

                    return;
                }
            }
        }

        /// <summary>
        /// Same rename, keyed by the wrapped control; it is a no-op when the control is absent or
        /// already in that bucket.
        /// </summary>
        public void RenameAlignElement(Control element, String newName)
        {
            foreach (AlignedElement adjust in elements)
            {
                if (adjust.Control == element)
                {
                    if (adjust.Bucket == newName)
                        return;

                    adjust.Bucket = newName;

                    this.OnAlignmentRefresh();

                    return;
                }
            }
        }

        /// <summary>
        /// Width is the rightmost element edge and height is the tallest element minimum. For
        /// example, elements at left 0 width 40 and left 50 width 30 with heights 20 and 24 give
        /// 80x24, and Changed fires only when that differs from the cache.
        /// </summary>
        public void RefreshMinSize()
        {
            int width = 0;
            int height = 0;

            foreach (AlignedElement aligned in elements)
            {
                width = Math.Max(width, aligned.CalculatedLeft + aligned.CalculatedWidth);
                height = Math.Max(height, aligned.MinSize.Height);
            }

            Size newSize = new Size(width, height);

            if (this.size != newSize)
            {
                this.size = newSize;
                this.OnChanged();
            }
        }

        public bool NeedsAlignment
        {
            get
            {
                return ParentLink.Parent == null || ParentLink.Parent.IsVisible;
            }
        }

        public Size MinSize
        {
            get
            {
                return this.size;
            }
        }
        

        /// <summary>
        /// Spare width is the granted width minus the cached minimum. With MinSize width 80 and
        /// bounds width 100, deltaW is 20, so a Right element at left 50 moves to 70, and a Both
        /// element of width 30 grows to 50.
        /// </summary>
        public void SetCalculatedBounds(Control parent, Rectangle bounds)
        {
            MyControl.Parent = parent;
            int deltaW = bounds.Width - this.MinSize.Width;

            MyControl.Bounds = bounds;


            foreach (AlignedElement aligned in elements)
            {
                int left = aligned.CalculatedLeft;
                int width = aligned.CalculatedWidth;

                switch (aligned.Affinity)
                {
                    case Affinity.Right:
                        left += deltaW;
                        break;

                    case Affinity.Both:
                        width += deltaW;
                        break;

                    case Affinity.Left:
                        break;
                    default:
                        break;
                }

                // Spare height is per element. With bounds height 30 and element minimum 20,
                // deltaH is 10, so Middle gives top 5 and height 25, Bottom gives top 10 and
                // height 20, and Top keeps top 0 and height 30.
                int deltaH = bounds.Height - aligned.MinSize.Height;
                int height = bounds.Height;
                int top = 0;

                switch (aligned.VerticalAlignment)
                {
                    case VerticalAlignment.Middle:
                        top = deltaH / 2;
                        height -= top;
                        break;

                    case VerticalAlignment.Bottom:
                        top = deltaH;
                        height -= top;
                        break;

                    case VerticalAlignment.Top:
                        break;
                    default:
                        break;
                }

                Rectangle adjustBounds = new Rectangle(left, top, width, height);
                aligned.Control.Bounds = adjustBounds;
            }

            // Derived classes get this call after every child has been placed.
            this.UpdateInnerControls();
        }

        public String FriendlyName()
        {
            return GuiFactory.Instance(OwningNetwork).FriendlyNameFor(this);
        }

        protected virtual void UpdateInnerControls()
        {

        }

        /// <summary>
        /// Writes "default=bucket" pairs, comma separated, only for elements whose bucket differs
        /// from the default, for example "A=B,C=D". If no element differs, AlignMap is left out.
        /// </summary>
        public override AttributeList FetchAttributeList(Core.Network owner)
        {
            AttributeList output = base.FetchAttributeList(owner);

            bool useDefaultAll = true;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (AlignedElement e in this.elements)
            {
                if (e.Bucket != e.DefaultBucket)
                {
                    // Placeholder {2} is the separator, empty before the first pair.
                    sb.AppendFormat("{2}{0}={1}", e.DefaultBucket, e.Bucket, (useDefaultAll ? String.Empty : ","));
                    useDefaultAll = false;
                }
            }

            if (!useDefaultAll)
                output.Add("AlignMap", sb.ToString());

            return output;
        }

        protected override void SetAttributes(Core.Network owner, AttributeList list)
        {
            base.SetAttributes(owner, list);

            if (list != null)
            {
                String mapping = list.GetAttributeValueDefault("AlignMap", String.Empty);

                if (!String.IsNullOrEmpty(mapping))
                {
                    // Empty groups are dropped, and any group that does not split into exactly two
                    // parts on '=' is skipped.
                    String[] groups = mapping.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String group in groups)
                    {
                        // This local array hides the elements field; the field changes only
                        // through RenameAlignElement.
                        String[] elements = group.Split(new char[] { '=' });
                        if (elements.Length == 2)
                        {
                            String original = elements[0];
                            String bucket = elements[1];
                            RenameAlignElement(original, bucket);
                        }
                    }
                }
            }
        }

        public override String DesignTimeDescription
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
