/*
 * Exposes DriverInstaller's four install and remove operations publicly, each forwarding directly
 * with no added logic or error handling.
 */
using DriverSetup;

namespace Driver_Utilities {
    public static class DriverUtilities {
        public static void InstallFTDI() {
            DriverInstaller.InstallFtdi();
        }
        public static void InstallUSB() {
            DriverInstaller.InstallUsb();
        }

        public static void RemoveUSB() {
            DriverInstaller.RemoveUsb();
        }

        public static void RemoveFTDI() {
            DriverInstaller.RemoveFtdi();
        }

    }
}
