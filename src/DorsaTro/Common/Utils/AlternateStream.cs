/*
 * Tells whether a file carries a Zone.Identifier alternate data stream, the NTFS stream Windows
 * attaches to files that came from another security zone, such as downloads. IsUnsafeFile builds
 * the stream path with GetAlternateStreamName and probes it through the Win32 GetFileAttributes
 * call, where a not-found result means the file has no such stream.
 */
using DorsaTro.Exceptions;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace DorsaTro.Common.Utils
{
    public static class AlternateStream
    {
        #region [Public API]

        public static bool IsUnsafeFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            if (!File.Exists(filePath))
                throw new FileNotFoundException("File not found", filePath);

            // GetFileAttributes returns -1 only when the stream is absent, because any other
            // failure has already thrown, so true means the stream exists.
            return (GetFileAttributes(GetAlternateStreamName(filePath, "Zone.Identifier")) != -1);
        }

        #endregion

        #region [Private implementation]

        private static string GetAlternateStreamName(string fileName, string streamID)
        {
            string altStreamFileName = fileName;

            if (!String.IsNullOrEmpty(fileName))
            {
                // A one-letter name followed by a colon would be read as a drive letter, so a .\
                // prefix keeps it a file name.
                if (altStreamFileName.Length == 1)
                    altStreamFileName = @".\" + altStreamFileName; // \ as a file name is not supported

                altStreamFileName += ":" + streamID + ":$DATA";
                if (altStreamFileName.Length >= 256) // MAX_PATH
                    altStreamFileName = @"\\?\" + altStreamFileName; // enable long file name
            }

            return altStreamFileName;
        }

        #region Native methods

        private const int ERROR_FILE_NOT_FOUND = 2;

        /// <summary>
        /// SetLastError is required for Marshal.GetLastWin32Error to report this call's error code.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetFileAttributes", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int Native_GetFileAttributes(string fileName);

        private static int GetFileAttributes(string fileName)
        {
            var attributes = Native_GetFileAttributes(fileName);

            // -1 is the all-ones invalid-attributes value; only file-not-found comes back as -1,
            // and every other error throws.
            if (attributes == -1 && Marshal.GetLastWin32Error() != ERROR_FILE_NOT_FOUND)
            {
                throw new DSEException("GetFileAttributes - UnmanagedMethodsException");
            }

            return attributes;
        }

        #endregion
        #endregion
    }
}
