namespace DorsaTro.Attributes
{
    using System;
    using DorsaTro.Attributes;

    /// <summary>
    /// Allows tagging of engine implementations to tell the IDE it is eligible for packing.
    /// </summary>
    public sealed class EngineImplementationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineImplementationAttribute"/> class.
        /// </summary>
        public EngineImplementationAttribute()
        {
        }
    }
}
