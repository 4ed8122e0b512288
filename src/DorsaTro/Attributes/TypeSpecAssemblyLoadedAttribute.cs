namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Assembly loaded attribute - When placed on a method that has the ExecutionMK3 method attribute, will be run after the dll containing that method has been loaded (usually at startup).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class TypeSpecAssemblyLoadedAttribute : Attribute
    {
    }
}
