using System;
using System.IO;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// The folder the program runs from, and the folders below it where its files are kept.
    /// </summary>
    public static class ProjectRoot
    {
        /// <summary>
        /// The program's folder, without a trailing separator.
        /// </summary>
        public static string RootDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        /// <summary>
        /// The first of the given relative folders that exists below the root; the root itself
        /// when none does. Folders may be written with '\' separators.
        /// </summary>
        public static string FindUnderRoot(params string[] folders)
        {
            string root = RootDirectory;
            foreach (string folder in folders)
            {
                string path = Path.Combine(root, folder.Replace('\\', Path.DirectorySeparatorChar));
                if (Directory.Exists(path))
                {
                    return path;
                }
            }
            return root;
        }
    }
}
