/*
 * Picks the firmware DFU file to flash onto a USB-connected module. Candidates are first matched
 * on application major and minor version and model code, taken from the target network attribute
 * when one is given and otherwise from the module's reported version. Survivors must then pass the
 * module's update-allowed check and have their assembly file on disk, and the highest DLL version
 * among them wins. The allowed check is retried with an altered descriptor when the model can
 * carry an NV lock but the module's config write status shows it unlocked.
 */
using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.Comms;
using DorsaTro.Comms.USB;
using DorsaTro.Attributes;
using System.IO;
using DorsaTro.Common.Utils;

namespace DorsaTro.FirmwareUpdate
{
    public static class Utils
    {
        public static Firmware_Update.FirmwareDFUFile FindADFUFor(DorsaTro.DesignEngine.ScadaComms.ModuleVersionInfo moduleInfo, IUSBChannel device, IList<Firmware_Update.FirmwareDFUFile> toSearch)
        {
            // Passing null for the network makes the overload below match against the module's own
            // reported version instead.
            return FindADFUFor(moduleInfo, null, device, toSearch);
        }

        public static Firmware_Update.FirmwareDFUFile FindADFUFor(DorsaTro.DesignEngine.ScadaComms.ModuleVersionInfo moduleInfo, PELRETONetworkInformationAttribute networkToUpload, IUSBChannel device, IList<Firmware_Update.FirmwareDFUFile> toSearch)
        {
            Firmware_Update.FirmwareDFUFile best = null;
            DorsaTro.Comms.ModuleDescriptor descriptor = device.GetModuleDescriptor;
            // Starts as 0.0 but is never compared before the first pick, because the null check on
            // best decides that case.
            Version bestFirmwareVersion = new Version();
            // An empty list returns null. A later candidate replaces best only when strictly
            // newer, so among equal versions the earliest in the list is kept.
            foreach (Firmware_Update.FirmwareDFUFile candidate in toSearch)
            {
                try
                {
                    bool thisAllowed = true;

                    // Any exception in this iteration is caught below and skips just this
                    // candidate.
                    PELRETOFirmwareUpdateInformationAttribute attribute = candidate.CustomAttribute;

                    if (networkToUpload != null)
                    {
                        thisAllowed &= (networkToUpload.ModuleMajorVersion == attribute.ApplicationMajorVersion);
                        thisAllowed &= (networkToUpload.ModuleMinorVersion == attribute.ApplicationMinorVersion);
                        thisAllowed &= (networkToUpload.ModuleTypeCode == attribute.ModelCode);
                    }
                    else
                    {
                        ModuleVersion fileModuleInfo = moduleInfo.AsVersion();
                        thisAllowed &= (fileModuleInfo.Major == attribute.ApplicationMajorVersion);
                        thisAllowed &= (fileModuleInfo.Minor == attribute.ApplicationMinorVersion);
                        thisAllowed &= (fileModuleInfo.ModuleTypeCode == attribute.ModelCode);
                    }

                    // File.Exists comes last, so the disk is only touched for candidates that
                    // already match on version, model and allowance.
                    if (thisAllowed
                        && FirmwareUpdateIsAppropriate(moduleInfo, descriptor, attribute)
                        && File.Exists(candidate.AssemblyFile))
                    {
                        if (best == null)
                        {
                            best = candidate;
                            bestFirmwareVersion = new Version(best.CustomAttribute.DLLMajorVersionNumber, best.CustomAttribute.DLLMinorVersionNumber, best.CustomAttribute.DLLBuildNumber);
                        }
                        else
                        {
                            //Just pick the newest, but keep track of it.
                            Version newFirmwareVersion = new Version(candidate.CustomAttribute.DLLMajorVersionNumber, candidate.CustomAttribute.DLLMinorVersionNumber, candidate.CustomAttribute.DLLBuildNumber);
                            // Version compares major, then minor, then build; for example, 2.1.5
                            // beats 2.1.3, and 3.0.0 beats 2.9.9.
                            if (newFirmwareVersion > bestFirmwareVersion)
                            {
                                best = candidate;
                                bestFirmwareVersion = newFirmwareVersion;
                            }
                        }
                    }
                }
                catch { /* Just ignore bad files (where our metadata does not make sense), we just won't list them! :-) */}
            }

            return best;
        }
        /// <summary>
        /// If the real descriptor is rejected, the NV-lock model has software major version 6 or
        /// higher, and the module reports unlocked, the check is repeated. The retry uses a copy
        /// with the third constructor argument set to 0 and every other field kept, and that second
        /// answer is returned.
        /// </summary>
        private static bool FirmwareUpdateIsAppropriate(ModuleVersionInfo moduleInfo, ModuleDescriptor descriptor, PELRETOFirmwareUpdateInformationAttribute attribute)
        {
            //See if its an allowed update for the module
            bool canUpdate = NetworkUtils.FirmwareUpdateChecker.UpdateAllowed(descriptor, attribute);


            //If not, and we are a brand new enc then we could still be a module that can be NV-locked
            if (!canUpdate
                && ModuleHasNVLock(descriptor) && !ModuleIsLocked(moduleInfo))
            {
                //Fake the descriptor to pretend that the non-locked ECWless version had been the one in the module to date
                descriptor = new DorsaTro.Comms.ModuleDescriptor(descriptor.ModelCode, descriptor.HardwareVarient, 0, descriptor.SoftwareMajorVersionNumber, descriptor.SoftwareMinorVersionNumber, descriptor.SoftwareBuildNumber, descriptor.Mode, descriptor.USBIdentifier);
                canUpdate= NetworkUtils.FirmwareUpdateChecker.UpdateAllowed(descriptor, attribute);
            }

            return canUpdate;
        }

        public static bool ModuleHasNVLock(ModuleDescriptor descriptor)
        {
            bool hasNVLock = false;

            // Both conditions are needed; for example, software major version 5 with model 32840
            // returns false.
            if (descriptor.SoftwareMajorVersionNumber >= 6)
            {
                //As to date all modules that were, or later, that have NV-Locks are in the 8xxx range :-(
                ushort modelCode = descriptor.ModelCode;
                // Only these four model codes count.
                if (modelCode == 32840 || modelCode == 32841
                    || modelCode == 32845 || modelCode == 32846)
                {
                    hasNVLock = true;
                }
            }

            return hasNVLock;
        }

        /// <summary>
        /// Return true if the module is locked, false if its unlocked.
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        public static bool ModuleIsLocked(ModuleVersionInfo moduleInfo)
        {
            // Defaults to locked, so an invalid ModuleVersionInfo counts as locked, which blocks
            // the descriptor retry in FirmwareUpdateIsAppropriate.
            bool isLocked = true;
            if (moduleInfo.IsValid)
            {
                // The cast keeps only the low byte of the indexer value. Bit 0x04 set means
                // locked; for example, status 0x06 is locked and 0x03 is unlocked.
                byte statusRegister = (byte)moduleInfo[VersionType.configWriteStatus];
                if ((statusRegister & 0x04) == 0)
                {
                    isLocked = false;
                }
            }

            return isLocked;
        }
    }
}
