/*
 * Keeps a process-wide cache, keyed by file type code, of upload files found by scanning a folder
 * under the project root and reading each file's generic header. SearchAndCacheFiles must run for
 * a code before GetLatestFileForMajorVersion queries it. Both methods take the same lock around
 * the shared dictionary. A code is scanned at most once per process, and files whose header can't
 * be read or carries another code are left out. GetFileBytes then reads a chosen file's full
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using DorsaTro.Common.File_Handling;
using DorsaTro.Exceptions;

namespace DorsaTro.Common.FileHandling
{
    /// <summary>
    /// Class to provide files to perform an upload - this scans the complete infrastructure and gathers all valid files
    /// that can be uploaded - allowing the user to select the files they wish to upload.
    /// </summary>
    public static class GenericUploadFileInfoCache
    {
        #region private Static vars
        private static Dictionary<int, List<GenericUploadFile>> m_AllUploadFileCache = new Dictionary<int, List<GenericUploadFile>>();
        private static object me = new object();
        #endregion // private Static Vars

        public static void SearchAndCacheFiles(int fileCode, string fileFilter, params string[] searchFolders)
        {
            lock (GenericUploadFileInfoCache.me)
            {
                // The entry is stored before scanning. A later call for the same code, even with
                // other folders or another filter, therefore does nothing, and an empty list stays
                // cached when no folder is found.
                if (!m_AllUploadFileCache.ContainsKey(fileCode))
                {
                    List<GenericUploadFile> thisCache = new List<GenericUploadFile>();

                    m_AllUploadFileCache[fileCode] = thisCache;
                    string FolderToSearch = ProjectRoot.FindUnderRoot(searchFolders);
                    if (!string.IsNullOrEmpty(FolderToSearch))
                    {
                        // Skips searching when the match is the root itself, which would otherwise
                        // search the whole project tree recursively.
                        if (Directory.Exists(FolderToSearch) && FolderToSearch != ProjectRoot.RootDirectory && FolderToSearch != ProjectRoot.RootDirectory)
                        {
                            foreach (string fName in Directory.GetFiles(FolderToSearch, fileFilter, SearchOption.AllDirectories))
                            {
                                // Only files whose header parses and whose type code equals
                                // fileCode are added.
                                if (GetFileDetails(fileCode, fName) != null)
                                {
                                    thisCache.Add(GetFileDetails(fileCode, fName));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileCode">Filecode that is required - to drop all files that don't match</param>
        /// <param name="fileName">The filename to inspect</param>
        private static GenericUploadFile GetFileDetails(int fileCode, string fileName)
        {
            // A null result covers both a mismatched type code and any failure to open the file or
            // parse its header, since both catch blocks discard the exception.
            GenericUploadFile returnFile = null; // return back a null, meaning not inspected
            try
            {
            using (BinaryReader br = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                try
                {
                    GenericFileHeader header = new GenericFileHeader(br);
                    if (header.FileTypeCode == fileCode)
                    {
                        returnFile = new GenericUploadFile(fileName, header);
                    }
                }
                catch (Exception)
                {

                }
            }
            }
            catch (Exception)
            {
            }
            return returnFile;
        }

        /// <summary>
        /// Get Latest Version of File for Major Version of File - The file types are mapped to
        /// the FILE_AVAILABLE PCTMessage Types.
        /// </summary>
        public static GenericUploadFile GetLatestFileForMajorVersion(int fileCode, int majorVersion)
        {
            lock (GenericUploadFileInfoCache.me)
            {
                // Throws KeyNotFoundException if SearchAndCacheFiles hasn't run for fileCode.
                // Ordering by FullVersion and taking the last gives the highest version among
                // files with the given major version. Returns null when none match.
                return (from x in m_AllUploadFileCache[fileCode]
                        where x.FileTypeCode == fileCode && x.MajorVersion == majorVersion
                        orderby x.FullVersion
                        select x).LastOrDefault();
            }
        }

        public static byte[] GetFileBytes(GenericUploadFile file)
        {
            try
            {
                return File.ReadAllBytes(file.FileName);
            }
            catch(Exception)
            {
                // Any read failure is rethrown as DSEException naming the file; the original
                // exception is not attached.
                throw new DSEException("File load failed - File: {0} might not exist - or the Software lacks the rights to read this file", file.FileName);
            }
        }
    }
}
