// A device stand-in, not an outside library: the identity and version registers that the
// simulated USB and serial modules both hold, as the program's ModuleInfoFetcher (013) reads them.

namespace Stubs.Devices
{
    internal static class ModuleRegisters
    {
        /// <summary>
        /// Sets the identity and version registers of a module running firmware major.minor.
        /// Versions are packed major in the high byte, minor in the low byte; registers not set
        /// here read 0.
        /// </summary>
        internal static void Seed(ushort[] registers, ushort modelCode, ushort major, ushort minor, ulong deviceId)
        {
            ushort firmware = Packed(major, minor);

            registers[0x0300] = 0x0001;                     // manufacturer code
            registers[0x0301] = modelCode;                  // model number

            registers[0x8C00] = firmware;                   // required configuration
            registers[0x8C01] = firmware;                   // required SCADA
            registers[0x8C02] = 0x0100;                     // required engine interface
            registers[0x8C03] = 0x0100;                     // required language
            registers[0x8C04] = 0x0100;                     // required expansion configuration
            registers[0x8C05] = 0x0001;                     // required language file type
            registers[0x8C06] = 0x0001;                     // required language module class
            registers[0x8C07] = firmware;                   // required SCADA suite
            registers[0x8C08] = 0x0100;                     // minimum configuration
            registers[0x8C09] = 0x0100;                     // minimum SCADA
            registers[0x8C0A] = 0x0100;                     // minimum SCADA suite
            registers[0x8C0D] = 0x0100;                     // required flash tool version

            registers[0x8D00] = firmware;                   // current software
            registers[0x8D01] = firmware;                   // current configuration
            registers[0x8D02] = 0x0100;                     // current engine interface
            registers[0x8D07] = 0x0409;                     // 1st language code
            registers[0x8D08] = 0x0100;                     // 1st language version
            registers[0x8D0B] = firmware;                   // current SCADA
            registers[0x8D0D] = (ushort)(deviceId >> 48);   // device ID, highest word first
            registers[0x8D0E] = (ushort)(deviceId >> 32);
            registers[0x8D0F] = (ushort)(deviceId >> 16);
            registers[0x8D10] = (ushort)deviceId;
            registers[0x8D11] = 0x0100;                     // current expansion configuration
        }

        internal static ushort Packed(ushort major, ushort minor)
        {
            return (ushort)(((major & 0xFF) << 8) | (minor & 0xFF));
        }
    }
}
