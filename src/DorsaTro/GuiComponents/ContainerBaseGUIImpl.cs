/*
 * Container base that owns a BaseControl as its WinForms surface and places that surface where the
 * layout pass puts it. MinSize caches the result of the abstract CalcMinSize until OnChanged marks
 * it dirty. An editable export tree path groups the children's exports: Export wraps them in an
 * element named by that path and removes the element if nothing was written into it. Import reads
 * from the child element with the same name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.DesignEngine;
using DorsaTro.Common;
using DorsaTro.CommonGui;
using System.Xml.Linq;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.LayoutManager.Utils;

namespace DorsaTro.GuiComponents
{
    using Core = DorsaTro.DesignEngine.NodeNetwork.Core;

    public abstract class ContainerBaseGUIImpl<Derived> : ContainerBaseImpl<Derived>, IGUILayoutControl, IPrintable, IExportableGUI
        where Derived : ContainerBaseGUIImpl<Derived>
    {
        /// <summary>
        /// An empty path means that children export straight into the element they are given.
        /// </summary>
        String exportPath;
        BaseControl baseControl;

        protected UserControl MyControl
        {
            get
            {
                return baseControl;
            }
        }

        internal ContainerBaseGUIImpl(Core.Network owner, BucketManager manager)
            : base(owner, manager, true)
        {
            this.exportPath = String.Empty;

            baseControl = new BaseControl();
            // Starting dirty makes the first MinSize read compute the size.
            dirty = true;
        }

        protected ContainerBaseGUIImpl(Core.Network owner, Binder binder, BucketManager manager)
            : base(owner, binder, manager, true)
        {
            this.exportPath = String.Empty;

            baseControl = new BaseControl();
            dirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                MyControl.Dispose();
            }
        }

        /// <summary>
        /// Cached result of CalcMinSize, valid while dirty is false.
        /// </summary>
        Size bounds;
        bool dirty;

        public Size MinSize
        {
            get
            {
                if (dirty)
                {
                    bounds = CalcMinSize();
                    dirty = false;
                }
                return bounds;
            }
        }

        protected abstract Size CalcMinSize();

        public bool Enabled
        {
            get
            {
                return MyControl.Enabled;
            }
            set
            {
                MyControl.Enabled = value;
            }
        }

        /// <summary>
        /// The flag is set before base.OnChanged raises Changed, so handlers that read MinSize get
        /// a recomputed size.
        /// </summary>
        protected override void OnChanged()
        {
            dirty = true;
            base.OnChanged();
        }


        /// <summary>
        /// Parent and bounds are assigned only when they differ, so an unchanged layout does not
        /// reparent or move the surface.
        /// </summary>
        public virtual void SetCalculatedBounds(Control parent, Rectangle bounds)
        {
            if (MyControl.Parent != parent)
                MyControl.Parent = parent;

            if (MyControl.Bounds != bounds)
                MyControl.Bounds = bounds;
        }


        /// <summary>
        /// Hides the base Get and returns null for a child that is not a layout control.
        /// </summary>
        protected IGUILayoutControl Get(int index)
        {
            return base.Get(index) as IGUILayoutControl;
        }

        protected override IList<AttributeBase> FetchEditableAttributes(Core.Network owner)
        {
            IList<AttributeBase> attrs = base.FetchEditableAttributes(owner);

            attrs.Add(new StringAttribute("Export tree path", "ExportTreePath", this.exportPath));

            return attrs;
        }

        protected override void SetAttributes(Core.Network owner, AttributeList list)
        {
            base.SetAttributes(owner, list);
            // An absent attribute keeps the current path as the default.
            this.exportPath = list.GetAttributeValueDefault("ExportTreePath", this.exportPath);
        }

        #region IExportableGUI Members

        public virtual void Export(XElement element)
        {
            XElement parent = element;
            bool addedXml = false;
            if (!String.IsNullOrEmpty(exportPath))
            {
                parent = new XElement(exportPath);
                element.Add(parent);
                addedXml = true;
            }

            foreach (INode node in Contained)
            {
                IExportableGUI export = node as IExportableGUI;
                if (export != null)
                {
                    export.Export(parent);
                }
            }

            // The wrapper is removed only if this method created it and nothing was written into
            // it.
            if ((addedXml) && (parent.IsEmpty) && (!parent.HasElements) && (!parent.HasAttributes))
                parent.Remove();
        }

        public virtual void Import(XElement element)
        {
            XElement parent = element;
            if (!String.IsNullOrEmpty(exportPath))
            {
                // When the named child element is missing, parent becomes null and nothing is
                // imported.
                parent = element.Element(exportPath);
            }

            if (parent != null)
            {
                foreach (INode node in Contained)
                {
                    IExportableGUI import = node as IExportableGUI;
                    if (import != null)
                    {
                        import.Import(parent);
                    }
                }
            }
        }

        public bool ExportLocked
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
