using System;
using System.IO;
using System.Linq;

namespace DorsaTro.Common
{
    /// <summary>
    /// File system helpers.
    /// </summary>
    public static class Lib
    {
        /// <summary>
        /// The folder itself when the path names an existing folder, otherwise the folder the path
        /// sits in.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            return Directory.Exists(path) ? Path.GetFullPath(path) : Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Finds a file at or below rootPath whose name contains the given text and none of the
        /// excluded texts. Shallower files come first, then shorter names, so "Name.xml" is found
        /// before "Name.de-DE.xml". Returns null when there is none.
        /// </summary>
        public static string FindFileContaining(string rootPath, string containing, string[] excluding)
        {
            if (string.IsNullOrEmpty(rootPath) || !Directory.Exists(rootPath))
            {
                return null;
            }

            return Directory.EnumerateFiles(rootPath, "*" + containing + "*", SearchOption.AllDirectories)
                .Where(f => excluding == null || !excluding.Any(x => Path.GetFileName(f).IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderBy(f => f.Count(c => c == Path.DirectorySeparatorChar))
                .ThenBy(f => Path.GetFileName(f).Length)
                .ThenBy(f => f, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault();
        }
    }
}
