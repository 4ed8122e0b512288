/*
 * Declares a check of an assembly against an argument of any caller-chosen type.
 */
using System.Reflection;

namespace DorsaTro.Common.FileHandling
{
    public interface IAssemblyValidator<U>
    {
        bool Validate(Assembly reference, U argument);
    }
}
