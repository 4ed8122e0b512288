/*
 * Decides whether firmware may be loaded onto a module. It builds a list of patterns of the form
 * model.hardware-variant.model-variant from the firmware's allowed models plus its own model code.
 * It returns true as soon as one pattern matches the module descriptor's three values compared as
 * text, and false otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.Attributes;

namespace DorsaTro.NetworkUtils
{
    public static class FirmwareUpdateChecker
    {
        public static bool UpdateAllowed(DorsaTro.Comms.ModuleDescriptor moduleDescriptor, PELRETOFirmwareUpdateInformationAttribute fwInformation)
        {
            var result = false;

            var models = new List<String>();

            if (!String.IsNullOrEmpty(fwInformation.AllowedModels))
            {
                models.AddRange(fwInformation.AllowedModels.Split(new Char[] {','}));
            }

            models.Add(fwInformation.ModelCode.ToString());

            foreach (var entry in models)
            {
                var modCode = entry.Trim();

                // Bare model codes take the firmware's own variants, so "42" with hardware variant
                // 1 and model variant 3 becomes "42.1.3".
                if (!modCode.Contains('.'))
                {
                    modCode = String.Format("{0}.{1}.{2}", modCode, fwInformation.HardwareVarient, fwInformation.ModelVarient);
                }

                var bits = modCode.Split('.');

                // Patterns that do not split into exactly three parts, such as "42.1", never
                // match.
                if (bits.Length == 3)
                {
                    if (bits[0].Equals(moduleDescriptor.ModelCode.ToString()))
                    {
                        if (bits[1] == moduleDescriptor.HardwareVarient.ToString())
                        {
                            if (bits[2] == moduleDescriptor.Modelvarient.ToString())
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
