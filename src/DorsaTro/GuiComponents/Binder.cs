/*
 * Binder is a single-slot MultipleBinder: it passes a count of 1 to the base, and SetNode always
 * fills slot 0. ExportedGUIAttribute is an immutable record pairing an attribute with the layout
 * control that exposes it and the name it had before export.
 */
using System;

using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    public sealed class Binder<BindTo> : MultipleBinder<BindTo> where BindTo : class, IBindableNode
    {
        #region Constructors

        /// <summary>
        /// Internal shortcut that always makes the binding required.
        /// </summary>
        internal Binder(bool isserver) : this(true, isserver) { }

        public Binder(bool isrequired, bool isserver)
            : base(@"Binder", 1, isrequired, isserver)
        {
        }

        #endregion

        #region Methods

        public void SetNode(BindTo node)
        {
            SetNode(0, node);
        }


        #endregion
    }

    public class ExportedGUIAttribute
    {
        public readonly DorsaTro.CommonGui.AttributeBase Attribute;
        public readonly DorsaTro.GuiComponents.IGUILayoutControl Control;

        public readonly string OriginalName;

        public ExportedGUIAttribute(IGUILayoutControl control, string originalName, DorsaTro.CommonGui.AttributeBase attribute)
        {
            Attribute = attribute;
            Control = control;
            OriginalName = originalName;
        }
	}
}
