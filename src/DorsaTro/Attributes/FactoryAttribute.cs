namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// The base for all factory attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public abstract class FactoryAttribute : Attribute
    {
        /// <summary>
        /// This is readonly and set once, so the name cannot change after the attribute is built.
        /// </summary>
        private readonly string factoryFriendlyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryAttribute"/> class.
        /// </summary>
        /// <param name="factoryFriendlyName">The factory friendly name.</param>
        protected FactoryAttribute(string factoryFriendlyName)
        {
            this.factoryFriendlyName = factoryFriendlyName;
        }

        /// <summary>
        /// Gets the factory friendly name.
        /// </summary>
        public string FactoryFriendlyName
        {
            get
            {
                return this.factoryFriendlyName;
            }
        }
    }
}
