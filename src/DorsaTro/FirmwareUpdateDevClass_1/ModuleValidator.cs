/*
 * Firmware compatibility checks that return null when an update may go ahead, or a formatted
 * resource message that describes the problem otherwise. ValidateModule first asks
 * FirmwareUpdateChecker whether the module and device match. Only if they match does it look up
 * the firmware's chip id in an XML table embedded in the assembly, to see whether the device
 * application is too old for that chip. ValidateVersion is a separate check that compares model
 * codes and major/minor versions and builds a confirmation text when they differ or the device is
 * older.
 */
using System;
using System.Xml.Linq;
using DorsaTro.Attributes;
using DorsaTro.Comms;
using DorsaTro.FileTransfer;
using DorsaTro.FirmwareUpdateDevClass_1;
using DorsaTro.NetworkUtils;
using System.Reflection;


namespace DorsaTro.FirmwareUpdateDevClass_1
{
    public static class ModuleValidator
    {

        /// <summary>
        /// Returns the incompatible-hardware text when the module is not allowed on the device.
        /// Otherwise it returns the chip check's result, which is null unless the chip table
        /// rejects the device version.
        /// </summary>
        public static string ValidateModule(ModuleDescriptor module, PELRETOFirmwareUpdateInformationAttribute device, uint chipIdFromFirmware)
        {
            string validationMessage = null;

            // The chip check runs only in the compatible branch, so an incompatible module never
            // causes the embedded XML to be loaded.
            if (!IsCompatibleModule(module, device))
            {

                string targetModelDescription = AssemblyInfoCache.ModelCodeDescription(module.ModelCode, module.SoftwareMajorVersionNumber, module.SoftwareMinorVersionNumber);
                string selectedModelDescription = AssemblyInfoCache.ModelCodeDescription(device.ModelCode, device.ApplicationMajorVersion, device.ApplicationMinorVersion);

                validationMessage = string.Format(FirmwareUpdate_Class1_Resources.IncompatibleHardwareDetails
                                      , Environment.NewLine
                                      , targetModelDescription, string.Empty, module.Modelvarient, module.HardwareVarient
                                      , selectedModelDescription, device.ModelVarient, device.HardwareVarient);
            }
            else
            {
                var chipValid = TryIsCompatibleUpdateFeature003Chip(chipIdFromFirmware, device);
                if (chipValid != null)
                    validationMessage = chipValid;
            }

            return validationMessage;
        }

        /// <summary>
        /// Wraps FirmwareUpdateChecker.UpdateAllowed so that ValidateModule reads as a sequence of
        /// named checks.
        /// </summary>
        private static bool IsCompatibleModule(ModuleDescriptor module, PELRETOFirmwareUpdateInformationAttribute device)
        {
            return FirmwareUpdateChecker.UpdateAllowed(module, device);
        }

        /// <summary>
        /// A chip id of zero, or an id that is not in the table, yields null. A match yields a
        /// message only when the device application version is below the minimum listed for the
        /// device's model code.
        /// </summary>
        private static string TryIsCompatibleUpdateFeature003Chip(uint chipIdFromFirmware, PELRETOFirmwareUpdateInformationAttribute device)
        {
            string validityMessage = null;
            //if 0 no chip update support
            if (0 == chipIdFromFirmware)
                return validityMessage;

            const string xmlFilename = "DorsaTro.FirmwareUpdateDevClass_1.Update_DevClass_Features003.xml";
            // The resource is read again on every call that has a non-zero chip id. Load throws if
            // no resource with this name exists.
            XDocument xmlFile = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(xmlFilename));

            // Descendants covers every nested level, so a chipId attribute matches wherever it
            // appears under ModuleList. A chipId value that is not a valid unsigned integer makes
            // uint.Parse throw.
            foreach (XElement deviceItem in xmlFile.Element("ModuleList").Descendants())
            {
                var chipIdValue = deviceItem.Attribute("chipId");
                if (chipIdValue == null)
                    continue;

                if (uint.Parse(chipIdValue.Value) == chipIdFromFirmware)
                {
                    // Inner entries are skipped if they lack moduleType, belong to another model
                    // code, or miss any of the three version attributes.
                    foreach (XElement updateDetails in deviceItem.Descendants())
                    //for all the detailed update chip id version combination
                    {
                        //check that the target is supported
                        XAttribute moudleType = updateDetails.Attribute("moduleType");
                        if (moudleType == null)
                            continue;

                        if (device.ModelCode != ushort.Parse(moudleType.Value))
                            continue;

                        //check that the firmware is new enough                         
                        var chipversionMajor = updateDetails.Attribute("chipversionMajor");
                        var chipversionMinor = updateDetails.Attribute("chipversionMinor");
                        var chipversionBuild = updateDetails.Attribute("chipversionBuild");

                        if (chipversionBuild == null || chipversionMajor == null || chipversionMinor == null)
                            continue;

                        var deviceVersion = new Version(device.ApplicationMajorVersion, device.ApplicationMinorVersion, device.ApplicationBuildVersion);
                        var updateVersion = new Version(int.Parse(chipversionMajor.Value), int.Parse(chipversionMinor.Value), int.Parse(chipversionBuild.Value));
                        // Version compares major, then minor, then build. For example, a device at
                        // 2.1.0 against an entry of 2.3.5 gets the message, while a device at
                        // 2.4.0 gets null.
                        if (deviceVersion < updateVersion)
                            //the new firmware is old so dont update
                        {

                            validityMessage = string.Format(FirmwareUpdate_Class1_Resources.IncompatibleChipId
                                                                , Environment.NewLine
                                                                , updateVersion
                                                                , deviceVersion);
                                                                
                                                            
                        }
                        // The method returns at the first entry that matches both chip and model,
                        // whether it produced a message or not, so later matching entries are
                        // never consulted.
                        return validityMessage;
                    }

                }
            }

            //is not a chip to be updated so fine
            return validityMessage;
        }
        
        /// <summary>
        /// Returns null when the model codes match and the device version is all zero or not older.
        /// Otherwise it returns a model-change or version-update confirmation text.
        /// </summary>
        public static string ValidateVersion(ModuleDescriptor module, PELRETOFirmwareUpdateInformationAttribute device)
        {
            string validationMessage = null;

            // A model code mismatch always produces the model confirmation, whatever the version
            // numbers are.
            if (device.ModelCode != module.ModelCode)
            {
                string targetModelDescription = AssemblyInfoCache.ModelCodeDescription(module.ModelCode, module.SoftwareMajorVersionNumber, module.SoftwareMinorVersionNumber);
                string selectedModelDescription = AssemblyInfoCache.ModelCodeDescription(device.ModelCode, device.ApplicationMajorVersion, device.ApplicationMinorVersion);

                validationMessage = string.Format(FirmwareUpdate_Class1_Resources.UpdateFirmwareModelConfirmation
                                      , Environment.NewLine
                                      , targetModelDescription, module.SoftwareMajorVersionNumber, module.SoftwareMinorVersionNumber
                                      , selectedModelDescription, device.ApplicationMajorVersion, device.ApplicationMinorVersion);
            }
            else if ((device.ApplicationMajorVersion != 0) || (device.ApplicationMinorVersion != 0) || (device.ApplicationBuildVersion != 0))
            {
                // device has sensible version data
                if ((device.ApplicationMajorVersion < module.SoftwareMajorVersionNumber)
                    || (((device.ApplicationMinorVersion < module.SoftwareMinorVersionNumber) && (device.ApplicationMajorVersion == module.SoftwareMajorVersionNumber))))
                {
                    // Only major and minor are compared, and build is ignored. A device at 1.2
                    // against a module at 1.5 gets this message, while a device at 2.0 against a
                    // module at 1.9 gets null.
                    validationMessage = string.Format(FirmwareUpdate_Class1_Resources.UpdateFirmwareConfirmation
                                          , Environment.NewLine
                                          , module.SoftwareMajorVersionNumber, module.SoftwareMinorVersionNumber
                                          ,device.ApplicationMajorVersion, device.ApplicationMinorVersion);
                }
            }            
            return validationMessage;
        }
    }
}
