using System;

namespace DorsaTro.Attributes
{
    /// <summary>
    /// Assembly Loaded Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class DataTypeAssemblyLoadedAttribute : Attribute
    {
    }
}
