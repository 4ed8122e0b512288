/*
 * Validator that accepts every file without inspecting it.
 */
using System.IO;
using DorsaTro.Exceptions;

namespace DorsaTro.Common.File_Handling
{
    public class DefaultFileTypeValidator : IFileTypeValidator
    {
        public bool Run(FileInfo fs)
        {
            return true;
        }
    }
}
