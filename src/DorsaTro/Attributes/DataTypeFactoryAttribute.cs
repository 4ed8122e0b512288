namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// DataType factory attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class DataTypeFactoryAttribute : FactoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeFactoryAttribute"/> class.
        /// </summary>
        /// <param name="factoryFriendlyName">The factory friendly name.</param>
        public DataTypeFactoryAttribute(string factoryFriendlyName)
            : base(factoryFriendlyName)
        {
        }
    }
}
