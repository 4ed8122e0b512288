/*
 * Declares a marker attribute that carries no data and may be applied once per method, without
 * being inherited by overrides.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyRegisterAttribute : Attribute
    {
        public AssemblyRegisterAttribute()
        {
        }
    }
}
