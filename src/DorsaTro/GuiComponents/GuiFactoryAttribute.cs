using System;
using DorsaTro.Attributes;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Factory Attribute for the GUI Factory
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class GuiFactoryAttribute : FactoryAttribute
    {
        private bool b_ContainsEditableAttributes;
        private Type t_AcceptedNodeType;
        private string s_Category;
        private string s_DisplayFilterList;
        private Type t_DropTargetInterface;

        #region Accessors

        public GuiFactoryAttribute(string newKey, string displayFilters)
            : base(newKey)
        {
            b_ContainsEditableAttributes = true;
            s_Category = String.Empty;
            // The list is wrapped in pipes, so "A|B" becomes "|A|B|", letting a caller match a
            // whole entry by searching for "|A|".
            s_DisplayFilterList = "|" + displayFilters + "|";
        }

        public string DisplayFilterList
        {
            get { return s_DisplayFilterList; }
        }

        public bool ContainsEditableAttributes
        {
            get { return b_ContainsEditableAttributes; }
            set { b_ContainsEditableAttributes = value; }
        }

        public Type AcceptedNodeType
        {
            get { return t_AcceptedNodeType; }
            set { t_AcceptedNodeType = value; }
        }

        public string Category
        {
            get { return s_Category; }
            set { s_Category = value; }
        }

        /// <summary>
        /// This is a plain substring test, so "GUI" also matches inside a longer entry such as
        /// "|GUISub|" unless the caller adds the surrounding pipes.
        /// </summary>
        public bool Display(string newFilter)
        {
            return s_DisplayFilterList.Contains(newFilter);
        }

        /// <summary>
        /// Gets or sets the type, interface or class, that must
        /// be implemented in order for something to be dropped onto the GUI
        /// </summary>
        public Type DropTargetInterface
        {
            get { return t_DropTargetInterface; }
            set { t_DropTargetInterface = value; }
        }

        public bool AcceptsType(Type newType)
        {
            // With no accepted node type set, no type is accepted, and subclasses of the accepted
            // type also pass.
            return t_AcceptedNodeType != null && t_AcceptedNodeType.IsAssignableFrom(newType);
        }

        public bool AcceptsNode(Node newNode)
        {
            return AcceptsType(newNode.GetType());
        }

        
        /// <summary>
        /// This class of GUI may be applied to the specified control if the methods from the 
        /// specified interface are present
        /// </summary>
        public bool CanDropOnto(IDSEContainerControl target)
        {
            // With no drop target interface set, a drop onto any container is allowed.
            bool result = true;

            if (t_DropTargetInterface != null)
            {
                result = t_DropTargetInterface.IsAssignableFrom(target.GetType());
            }

            return result;
        }        

        #endregion        
    }
}
