namespace DorsaTro.Attributes
{
    using System;
    
    /// <summary>
    /// Allows naming of controls that implement the OPC stack.
    /// We standardise on the Module/Unit name/version for this raw name (ie if we've got a PowerSuite 257 v2.0.0 then the name would be PowerSuite 257 v2.0.0).
    /// This is displayed in scadas suite devices tab.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ModuleConnectionAttribute : Attribute
    {
        private string connectionName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleConnectionAttribute"/> class.
        /// </summary>
        /// <param name="connectionName">The name to describe the connection.</param>
        public ModuleConnectionAttribute(string connectionName)
        {
            // The name is stored as given. Null and empty are accepted without checks.
            this.connectionName = connectionName;
        }

        /// <summary>
        /// Gets the connection name.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                return this.connectionName;
            }
        }
    }
}
