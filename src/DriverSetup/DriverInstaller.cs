/*
 * Installs and removes device driver packages from the console and logs each step. The install
 * methods resolve package paths against the application's base directory and pass them to
 * Devcon.Install. The remove methods run a fixed sequence of steps: driver-store removals matched
 * by name substring, uninstaller runs, deletions under the Windows directory, device uninstalls
 * found by interface GUID and description, and recursive folder deletion under the common program
 * files locations. Every text, including the static GUID and description filters, comes from
 * StringTable, and each step catches its own failures so that later steps still run.
 */
using Nefarius.Utilities.DeviceManagement.Drivers;
using Nefarius.Utilities.DeviceManagement.PnP;
using DriverSetup.Resources;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DriverSetup {
    internal static class DriverInstaller {

        /// <summary>
        /// Parsed when the class is first initialized; text not in a GUID format makes the
        /// constructor throw, so the first use of DriverInstaller fails with a
        /// TypeInitializationException.
        /// </summary>
        private static Guid FTDI_Device = new Guid(StringTable.GetText39()); // Define the GUID for the device

        /// <summary>
        /// Lowercased in RemoveDriver(Guid, string) and matched as a substring of each device
        /// description.
        /// </summary>
        private static string UsbDescriptionString = StringTable.GetText40();
        private static string FtdiDescriptionString = StringTable.GetText41();

        public static void InstallFtdi() {
            InstallDriver(StringTable.GetText0());
            InstallDriver(StringTable.GetText1());
        }

        public static void InstallUsb() {
            InstallDriver(StringTable.GetText2());
        }

        public static void RemoveUsb() {

            RemoveDriver(StringTable.GetText3());
            RemoveDriver(StringTable.GetText4());
            RunUninstaller(StringTable.GetText5(), StringTable.GetText6());
            RunUninstaller(StringTable.GetText5(), StringTable.GetText7());
            RunUninstaller(StringTable.GetText5(), StringTable.GetText8());
            RunUninstaller(StringTable.GetText5(), StringTable.GetText9());
            DeleteSystemFile(StringTable.GetText10());
            DeleteSystemFile(StringTable.GetText11());
            DeleteSystemFile(StringTable.GetText12());
            // The same text InstallUsb treats as a package path is reused here as a driver-store
            // name filter.
            RemoveDriver(StringTable.GetText2());
            RemoveDriver(DeviceInterfaceIds.UsbDevice, UsbDescriptionString);
            DeleteCommonFolder(StringTable.GetText13());
            DeleteCommonFolder(StringTable.GetText14());

        }

        public static void RemoveFtdi() {
            RemoveDriver(StringTable.GetText15());
            RemoveDriver(StringTable.GetText16());
            RemoveDriver(StringTable.GetText17());
            RemoveDriver(StringTable.GetText18());
            // The FTDI description filter is tried under both this GUID and the general USB device
            // interface.
            RemoveDriver(FTDI_Device, FtdiDescriptionString);
            RemoveDriver(DeviceInterfaceIds.UsbDevice, FtdiDescriptionString);
            DeleteCommonFolder(StringTable.GetText19());
            DeleteCommonFolder(StringTable.GetText20());
            DeleteCommonFolder(StringTable.GetText21());
        }

        /// <summary>
        /// Tries both the native and the x86 common program files locations; a missing folder is
        /// skipped.
        /// </summary>
        private static void DeleteCommonFolder(string paramFolder) {
            DeleteDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), paramFolder));
            DeleteDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), paramFolder));
        }

        /// <summary>
        /// Deletes depth-first: subdirectories first, then files with attributes reset to Normal so
        /// read-only files can go, then the directory itself. Exceptions are swallowed at each
        /// level, so a subdirectory that fails stays put and the parent's Directory.Delete then
        /// fails silently too.
        /// </summary>
        private static void DeleteDirectory(string paramPath) {
            try {
                if (Directory.Exists(paramPath)) {
                    foreach (string subDirectory in Directory.GetDirectories(paramPath)) {
                        DeleteDirectory(subDirectory);
                    }
                    foreach (string file in Directory.GetFiles(paramPath)) {
                        string fullPath = Path.Combine(paramPath, file);
                        File.SetAttributes(fullPath, FileAttributes.Normal);
                        File.Delete(file);
                    }
                    Directory.Delete(paramPath);
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Only existing files are attempted; the message prints before deletion and a failure
        /// prints a second message rather than stopping.
        /// </summary>
        private static void DeleteSystemFile(string paramFile) {
            string fullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), paramFile);
            if (File.Exists(fullPath)) {
                try {
                    Console.WriteLine(StringTable.GetText22() + paramFile);
                    File.Delete(fullPath);
                }
                catch {
                    Console.WriteLine(StringTable.GetText23() + paramFile);
                }
            }
        }

        /// <summary>
        /// Runs a hidden process from the application directory and waits at most 10000 ms; a
        /// process still running then is left running. A missing executable is skipped after the
        /// first message.
        /// </summary>
        private static void RunUninstaller(string paramFile, string paramArguments) {
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, paramFile);
            Console.WriteLine(StringTable.GetText24());
            if (File.Exists(fullPath)) {
                try {
                    Process.Start(new ProcessStartInfo(fullPath, paramArguments) {
                        WorkingDirectory = Path.GetDirectoryName(fullPath),
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }).WaitForExit(10000);
                }
                catch {
                    Console.WriteLine(StringTable.GetText25());
                }
            }
        }

        /// <summary>
        /// Removes each driver-store entry whose name contains the filter, comparing
        /// case-insensitively by lowercasing both sides; an empty filter matches every entry. A
        /// failed removal is logged and the loop continues.
        /// </summary>
        private static void RemoveDriver(string paramFolder) {
            string folder = paramFolder;
            Console.WriteLine(StringTable.GetText26() + folder + StringTable.GetText27());
            folder = folder.ToLower();

            var drivers = DriverStore.ExistingDrivers.Where(s => s.ToLower().Contains(folder));
            foreach (var driver in drivers) {
                Console.WriteLine(StringTable.GetText28() + driver);
                try {
                    DriverStore.RemoveDriver(driver);
                }
                catch (Exception) {
                    Console.WriteLine(StringTable.GetText29());
                }
            }
            Console.WriteLine();
        }

        public static void ListDrivers() {
            foreach (string driver in DriverStore.ExistingDrivers) {
                Console.WriteLine(driver);
            }
        }

        /// <summary>
        /// Enumerates interfaces by index until FindByInterfaceGuid returns false; i++ sits in the
        /// condition, so calls use 0, 1, 2 and so on. Devices whose description lacks the filter
        /// are skipped, and an uninstall failure is logged without ending the loop.
        /// </summary>
        private static void RemoveDriver(Guid paramInterfaceGuid, string paramDescriptionString) {
            var descriptionString = paramDescriptionString.ToLower();
            Console.WriteLine(string.Format(StringTable.GetText30(), paramInterfaceGuid));
            string path;
            string description;

            for (int i = 0;
                Devcon.FindByInterfaceGuid(paramInterfaceGuid, out path, out description, i++, false);
            ) {
                if (!description.ToLower().Contains(descriptionString)) continue;

                Console.WriteLine(StringTable.GetText31());
                Console.WriteLine(StringTable.GetText32() + path + StringTable.GetText33() + description);

                PnPDevice device = PnPDevice.GetDeviceByInterfaceId(path, DeviceLocationFlags.Phantom);
                try {
                    device.Uninstall();
                }
                catch {
                    Console.WriteLine(StringTable.GetText34());
                }

            }
        }

        /// <summary>
        /// A 32-bit process on 64-bit Windows only gets a warning and the install is still tried;
        /// the result and reboot flag are printed, and any exception becomes a message.
        /// </summary>
        private static void InstallDriver(string paramFile) {
            Console.WriteLine(StringTable.GetText35() + paramFile);

            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, paramFile);

            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess) {
                Console.WriteLine(StringTable.GetText36());
            }

            try {
                bool needsReboot;
                bool success = Devcon.Install(fullPath, out needsReboot);
                Console.WriteLine(string.Format(StringTable.GetText37(), success, needsReboot));
            }
            catch {
                Console.WriteLine(StringTable.GetText38());
            }
        }
    }
}
