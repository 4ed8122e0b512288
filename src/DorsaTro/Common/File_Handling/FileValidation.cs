using System.IO;

namespace DorsaTro.Common.File_Handling
{
    // Types of PELRETO file that we can check.
    public enum PelretoFileTypes
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member renumbers the later ones.
        /// </summary>
        RDTProjectFile,
        RDTNetworkFile,
    }

    /// <summary>
    /// Interface to files that get validated.
    /// The idea is to check the extension and the content of a file.
    /// </summary>
    public interface IFileTypeValidator
    {
        /// <summary>
        /// True if the file is of the type that we will accept.
        /// </summary>
        /// <param name="fileInfo">A FileInfo object containing full path to the file.</param>
        /// <returns>True if the checks pass. Otherwise false.</returns>
        bool Run(FileInfo fileInfo);
    }
}
