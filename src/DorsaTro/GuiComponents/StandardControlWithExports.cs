/*
 * Adds attribute exporting and GUI naming to a standard control, but only on the server side. Both
 * helpers are created when isServer is true and stay null otherwise, and every override checks for
 * null before using them. Attribute reads add the name helper's editable attributes and let the
 * export helper add or filter its own, while edits pass through the export helper before and after
 * the base edit. A node's fully qualified name is built from its rendered parents, and once
 * exports are set a change to that name shows a recompile warning.
 */
using System;
using System.Collections.Generic;

using DorsaTro.Attributes;
using DorsaTro.DesignEngine.LayoutManager;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.GuiComponents;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.CommonGui;
using DorsaTro.Common.Persistence;
using DorsaTro.Exceptions;

namespace DorsaTro.GuiComponents
{
    public abstract class StandardControlWithExports<Derived> : StandardControlImpl<Derived>, INode
        where Derived : StandardControlWithExports<Derived>
    {
        /// <summary>
        /// m_Exports and m_NameHelper are created together, so code that has checked m_Exports may
        /// use m_NameHelper.
        /// </summary>
        private ExportedAttributeHelper m_Exports;
        private GUINameHelper m_NameHelper;

        #region Constructors

        protected StandardControlWithExports(Network network, Binder binder, bool isServer)
            : base(network, binder)
        {
            if (isServer)
            {
                m_Exports = new ExportedAttributeHelper();
                m_NameHelper = new GUINameHelper(this);
            }
        }

        protected StandardControlWithExports(Network network, Binder binder, BucketManager bucket, bool isServer)
            : base(network, binder, bucket)
        {
            if (isServer)
            {
                m_Exports = new ExportedAttributeHelper();
                m_NameHelper = new GUINameHelper(this);
            }
        }
        #endregion

        private void NameChanged(object sender, EventArgs eventArgs)
        {
            OnNameChange();
        }

        private void OnNameChange()
        {
            ConfirmDialogue.Show(@"A GUI names have changed. You may need to recompile the module software. Also ensure that any GUI scripts are updated.", @"GUI Names Changed");
        }

        #region Methods

        public IList<AttributeBase> FetchExportedAttributes()
        {
            IList<AttributeBase> editableAttributes = FetchEditableAttributes(OwningNetwork);

            if (m_Exports != null)
                editableAttributes = m_Exports.FetchExportedAttributes(editableAttributes);

            return editableAttributes;
        }

        /// <summary>
        /// Detaching first keeps NameChanged from being attached twice across repeated calls; it is
        /// attached again only when the export helper's SetAttributes returns true.
        /// </summary>
        protected override void SetAttributes(Network network, AttributeList attributes)
        {
            base.SetAttributes(network, attributes);

            if (m_NameHelper != null)
                m_NameHelper.FQNameChanged -= NameChanged;

            if (attributes != null && m_Exports != null)
            {
                if(m_Exports.SetAttributes(attributes))
                    m_NameHelper.FQNameChanged += NameChanged;

                m_NameHelper.SetAttributes(attributes);
            }
        }

        public override AttributeList FetchAttributeList(Network network)
        {
            AttributeList set = base.FetchAttributeList(network);

            if (m_Exports != null)
                m_Exports.FetchEditableAttributes(set);

            return set;
        }

        protected override IList<AttributeBase> FetchEditableAttributes(Network network)
        {
            IList<AttributeBase> editableAttributes = base.FetchEditableAttributes(network);

            if (m_NameHelper != null)
                m_NameHelper.AddEditableAttributes(editableAttributes);

            return editableAttributes;
        }

        protected override IList<AttributeBase> EditAttributes(Network network, IList<AttributeBase> attributes, bool dialogue)
        {
            if (m_Exports != null)
                m_Exports.SortOutAtributeFlags(attributes);

            // The base always receives true for dialogue, whatever the caller passed; the result
            // goes back through the export helper only when the edit returned a list.
            IList<AttributeBase> editedAttributes = base.EditAttributes(network, attributes, true);
            if (editedAttributes != null && m_Exports != null)
                m_Exports.ExtractExportedAttributes(editedAttributes);

            return editedAttributes;
        }

		/// <summary>
		/// Starts from the current editable attributes with one value changed, then applies them
		/// through SetAttributes so that export and name handling also run.
		/// </summary>
		public void SetSingleAttribute(string name, string value)
		{
			AttributeList attributes
				= SingleAttributeHelper.Prepare(
					FetchEditableAttributes(OwningNetwork),
					name, value);

			SetAttributes(OwningNetwork, attributes);
		}

        #endregion

        /// <summary>
        /// Strips a leading stem from the full name: with name A.B.C and stem A, removing one
        /// character gives .B.C, and trimming dots gives B.C. A name that does not start with the
        /// stem throws; an empty stem returns the full name.
        /// </summary>
        public string QualifiedName(string stem)
        {
            string name = FullyQualifiedName;

            if (!string.IsNullOrEmpty(stem))
            {
                if (!name.StartsWith(stem))
                    throw new DSEException(@"The node '{0}' is not connected to the node '{1}'");

                name = name.Remove(0, stem.Length);
                name = name.TrimStart('.');
            }
            return name;
        }

        /// <summary>
        /// Empty when there is no rendered parent; under a parent whose name is empty it is just
        /// ElementName, otherwise the parent's name, a dot and ElementName.
        /// </summary>
        public string FullyQualifiedName
        {
            get
            {
                string fullName = string.Empty;

                IGUILayoutControl renderedParent = GetRenderedParent();

                if (renderedParent != null)
                {
                    string parentFQN = renderedParent.FullyQualifiedName;
                    fullName = string.IsNullOrEmpty(parentFQN) ? ElementName : parentFQN + '.' + ElementName;
                }

                return fullName;
            }
        }

        public virtual string ElementName
        {
            get
            {
                return m_NameHelper == null ? "" : m_NameHelper.Name;
            }
        }

        /// <summary>
        /// Null when the parent link's parent is not an IGUILayoutControl, which makes
        /// FullyQualifiedName empty.
        /// </summary>
        public virtual IGUILayoutControl GetRenderedParent()
        {
            return ParentLink.Parent as IGUILayoutControl;
        }
    }
}
