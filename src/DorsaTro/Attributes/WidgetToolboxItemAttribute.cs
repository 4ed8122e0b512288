namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Allows naming of controls that will be added to the DorsaTro toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class WidgetToolboxItemAttribute : Attribute
    {
        private string toolboxText;
        private string resourceName;
        private string controlName;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetToolboxItemAttribute"/> class.
        /// </summary>
        /// <param name="controlName">The type name of the control to add to the toolbox</param>
        /// <param name="toolboxText">The title that will be displayed in the toolbox item.</param>
        /// <param name="resourceName">The resource name to look for the header graphic in order to display.</param>
        public WidgetToolboxItemAttribute(string controlName, string toolboxText, string resourceName)
        {
            // The parameter order is control, text, resource. Swapping positional arguments would
            // silently swap the displayed title and the resource name.
            this.toolboxText = toolboxText;
            this.resourceName = resourceName;
            this.controlName = controlName;
        }

        /// <summary>
        /// Gets the title of the toolbox item.
        /// </summary>
        public string ToolboxText
        {
            get
            {
                return this.toolboxText;
            }
        }

        /// <summary>
        /// Gets the name of the resource that the toolbox item resides in.
        /// </summary>
        public string ToolboxResourceName
        {
            get
            {
                return this.resourceName;
            }
        }

        /// <summary>
        /// Gets the name of the control that items should be added to.
        /// </summary>
        public string ControlName
        {
            get
            {
                return this.controlName;
            }
        }
    }
}
