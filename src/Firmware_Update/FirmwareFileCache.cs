/*
 * Scans once, on first use of the class, for .dfu files under a debug folder found from the
 * project root. It reads each file's firmware-update attribute into a FirmwareDFUFile and exposes
 * the result read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTro.Common.FileHandling;
using DorsaTro.Attributes;

namespace Firmware_Update
{
    [Serializable]
    public class FirmwareDFUFile : AssemblyInformation<PELRETOFirmwareUpdateInformationAttribute>
    {
        public FirmwareDFUFile()
        {
        }
    }

    public static class FirmwareFileCache
    {
        private static List<FirmwareDFUFile> _assemblies;

        public static IList<FirmwareDFUFile> AssemblyList
        {
            get
            {
                // Callers get a read-only wrapper, so the list cannot be changed from outside.
                return _assemblies.AsReadOnly();
            }
        }

        static FirmwareFileCache()
        {
            _assemblies = new List<FirmwareDFUFile>();
            // Any exception is swallowed and the cache stays empty, because files are added only
            // after the inspection finishes.
            try
            {
                string directory = DorsaTro.Common.Utils.ProjectRoot.FindUnderRoot(new string[] { @"PELRETO 3610 MRS/bin/Debug", @"PELRETO 3610 MRS\bin\Debug" });
                // The scan is skipped if no directory was found, if it does not exist, or if the
                // search just returned the root itself.
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory) && directory != DorsaTro.Common.Utils.ProjectRoot.RootDirectory)
                {
                    List<FirmwareDFUFile> files = new List<FirmwareDFUFile>();
                    // Subfolders are searched too, and only *.dfu files are inspected.
                    AssemblyInspector<PELRETOFirmwareUpdateInformationAttribute, FirmwareDFUFile, NullValidator<FirmwareDFUFile>>.InspectAssemblies(directory, ref files, false, SearchOption.AllDirectories, "*.dfu");
                    _assemblies.AddRange(files);

                }
            }
            catch { }
        }
    }
}
