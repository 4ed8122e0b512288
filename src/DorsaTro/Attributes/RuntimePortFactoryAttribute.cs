namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Runtime port factory attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class RuntimePortFactoryAttribute : FactoryAttribute
    {
        private string name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimePortFactoryAttribute"/> class.
        /// </summary>
        /// <param name="friendlyName">The friendly name.</param>
        public RuntimePortFactoryAttribute(string friendlyName)
            : base(friendlyName)
        {
            // This copy is never read here, and FactoryFriendlyName returns the same string from
            // the base class.
            this.name = friendlyName;
        }
    }
}
