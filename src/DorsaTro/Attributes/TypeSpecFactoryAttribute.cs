namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// TypeSpec factory attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class TypeSpecFactoryAttribute : FactoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSpecFactoryAttribute"/> class.
        /// </summary>
        /// <param name="factoryFriendlyName">The factory friendly name.</param>
        public TypeSpecFactoryAttribute(string factoryFriendlyName)
            : base(factoryFriendlyName)
        {
        }
    }
}
