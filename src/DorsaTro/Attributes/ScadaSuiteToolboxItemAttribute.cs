namespace DorsaTro.Attributes
{
    using System;
    
    /// <summary>
    /// Allows naming of controls that will be added to the ScadaSuite toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ScadaSuiteToolboxItemAttribute : Attribute
    {
        private string toolboxText;
        private string resourceName;
        private string controlName;
        private string target;
        /// <summary>
        /// Exclusive can only be set through a named argument; it defaults to false.
        /// </summary>
        private bool exclusive;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScadaSuiteToolboxItemAttribute"/> class.
        /// </summary>
        /// <param name="controlName">The type name of the control to add to the toolbox</param>
        /// <param name="target">The target look that the item belongs too.</param>
        /// <param name="toolboxText">The title that will be displayed in the toolbox item.</param>
        /// <param name="resourceName">The resource name to look for the header graphic in order to display.</param>
        public ScadaSuiteToolboxItemAttribute(string controlName, string target, string toolboxText, string resourceName)
        {
            // The parameter order is control, target, text, resource. It differs from the order of
            // these assignments, so positional arguments must follow the parameter list.
            this.toolboxText = toolboxText;
            this.resourceName = resourceName;
            this.controlName = controlName;
            this.target = target;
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

        /// <summary>
        /// Gets the target that the item belongs too.
        /// </summary>
        public string Target
        {
            get
            {
                return this.target;
            }
        }
       
        /// <summary>
        /// Gets or sets a value indicating whether the object has has an exclusive lock on it's parent.
        /// </summary>
        public bool Exclusive
        {
            get
            {
                return exclusive;
            }
            set
            {
                exclusive = value;
            }
        }
    }
}
