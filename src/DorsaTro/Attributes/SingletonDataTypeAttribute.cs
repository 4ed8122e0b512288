namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Singleton datatype.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SingletonDataTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingletonDataTypeAttribute"/> class.
        /// </summary>
        public SingletonDataTypeAttribute()
        {
        }
    }
}
