/*
 * Holds the chosen communications link type, serial or modem, along with that link's settings
 * object and two UI reveal flags. Copying clones only the settings that match the selected type.
 * Validation and serial channel lookup both delegate to the nested settings.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Comms.Serial;
using DorsaTro.Comms.Modem;

namespace DorsaTro.Comms
{
    public class CommsSettings
    {
        public enum CommsType
        {
            Unknown,
            Serial,
            Modem
        }

        public CommsSettings ()
        {
            SelectedCommsType = CommsType.Unknown;
            StandardRevealed = false;
            AdvancedRevealed = false;
            SerialSettings = null;
            ModemSettings = null;
        }

        /// <summary>
        /// Needs a non-null source. Unknown leaves both settings null, and Serial leaves the modem
        /// settings null (and vice versa), even if the source held both.
        /// OverwritePortConfigurationOK is not copied, so it starts false.
        /// </summary>
        public CommsSettings (CommsSettings that)
        {
            SelectedCommsType = that.SelectedCommsType;
            StandardRevealed = that.StandardRevealed;
            AdvancedRevealed = that.AdvancedRevealed;

            switch (that.SelectedCommsType)
            {
                case CommsType.Serial:
                    SerialSettings = new SerialSettings (that.SerialSettings);

                    break;

                case CommsType.Modem:
                    ModemSettings = new ModemSettings (that.ModemSettings);

                    break;
            }
        }

        public bool OverwritePortConfigurationOK;

        public CommsType SelectedCommsType { get; set; }

        public SerialSettings SerialSettings { get; set; }

        public ModemSettings ModemSettings { get; set; }

        public bool StandardRevealed { get; set; }

        public bool AdvancedRevealed { get; set; }

        /// <summary>
        /// Unknown falls through the switch to the exception; for a known type, the matching
        /// settings object must be non-null.
        /// </summary>
        public List<string> GetValidationMessages ()
        {
            switch (SelectedCommsType)
            {
                case CommsType.Modem:
                    return ModemSettings.GetValidationMessages ();

                case CommsType.Serial:
                    return SerialSettings.GetValidationMessages ();
            }

            throw new InvalidOperationException ("Comms type is not selected or is unknown!");
        }

        /// <summary>
        /// Tests only SerialSettings, not SelectedCommsType, so serial settings left over under a
        /// Modem selection still yield a channel.
        /// </summary>
        public ISerialChannel GetSerialChannel ()
        {
            if (SerialSettings == null)
                return null;

            return SerialSettings.GetSerialChannel ();
        }
    }
}
