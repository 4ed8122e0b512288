// A device stand-in, not an outside library: the bootloader of the simulated USB module
// (SimulatedUsbModule.cs). The module's firmware has a reset key: writing 35786, 29749 to the
// registers at 4104 (0x1008) makes it drop off the bus without answering and come back, after
// RestartDelay, as its bootloader: the same USB identifier, descriptor mode BootloaderMode
// (firmware update), bootloader class 1. The bootloader speaks the class 1 protocol on the bulk
// pipes: a request is [0x02, code, data...], a reply [1, reply code, data...]. 'L', 'Q' and 'R'
// are answered 'l', 'q' and 'r', the other commands ACK (6) or NAK (0x15). 'U' opens a flash
// region (address, length, big-endian) and 'K' closes it; 'F' writes and 'V' compares a fragment
// (address, then up to 1024 bytes) inside the open region, refused outside it; 'G', 'g', 'Z', 'z'
// are acknowledged at once. 'Q' and 'R' restart the module, again after RestartDelay, into its
// application: after 'Q' with an image written and closed, it runs that image, reporting as its
// firmware version the image's first three 16-bit little-endian words (major, minor, build).

using System;
using System.Threading;

namespace Stubs.Devices
{
    public partial class SimulatedUsbModule
    {
        /// <summary>
        /// Value of <see cref="Mode"/> while the bootloader runs and takes firmware.
        /// </summary>
        public const ushort BootloaderMode = 1;

        /// <summary>
        /// The first of the two registers that take the reset key, and the key.
        /// </summary>
        public const ushort ResetKeyRegister = 4104;
        private static readonly ushort[] ResetKey = { 35786, 29749 };

        private const byte FirmwarePacket = 0x02;
        private const byte ReplyFlag = 1;
        private const byte Ack = 6;
        private const byte Nak = 0x15;
        private const int MaxRegionLength = 16 * 1024 * 1024;

        private uint regionAddress;
        private byte[] region;
        private bool regionOpen;

        /// <summary>
        /// How long the module stays off the bus when it restarts, in milliseconds.
        /// </summary>
        public int RestartDelay { get; set; } = 2000;

        /// <summary>
        /// The last firmware image written and closed by the bootloader, or null.
        /// </summary>
        public byte[] FirmwareImage { get; private set; }

        /// <summary>
        /// True, and the module restarting into its bootloader, when a Gencom write multiple
        /// registers request carries the reset key.
        /// </summary>
        private bool ResetKeyWritten(byte[] request)
        {
            if (request.Length < 11 || ((request[2] << 8) | request[3]) != ResetKeyRegister || ((request[4] << 8) | request[5]) != ResetKey.Length)
                return false;
            for (int i = 0; i < ResetKey.Length; i++)
            {
                if (((request[7 + 2 * i] << 8) | request[8 + 2 * i]) != ResetKey[i])
                    return false;
            }
            Restart(BootloaderMode);
            return true;
        }

        /// <summary>
        /// The reply of the bootloader to one request, or null for none.
        /// </summary>
        private byte[] AnswerBootloader(byte[] request)
        {
            if (request.Length < 2 || request[0] != FirmwarePacket)
                return null;

            byte code = request[1];
            bool done;
            switch ((char)code)
            {
                case 'L':
                    return Reply((byte)'l');
                case 'Q':
                case 'R':
                    Restart(GencomMode);
                    return Reply((byte)char.ToLower((char)code));
                case 'U':
                    done = OpenRegion(Word32(request, 2), Word32(request, 6));
                    break;
                case 'K':
                    done = CloseRegion(Word32(request, 2), Word32(request, 6));
                    break;
                case 'F':
                    done = Fragment(request, true);
                    break;
                case 'V':
                    done = Fragment(request, false);
                    break;
                case 'G':
                case 'g':
                case 'Z':
                case 'z':
                    done = true;
                    break;
                default:
                    done = false;
                    break;
            }
            return Reply(done ? Ack : Nak);
        }

        private bool OpenRegion(long address, long length)
        {
            if (address < 0 || length <= 0 || length > MaxRegionLength)
                return false;
            lock (syncRoot)
            {
                regionAddress = (uint)address;
                region = new byte[length];
                regionOpen = true;
            }
            return true;
        }

        private bool CloseRegion(long address, long length)
        {
            lock (syncRoot)
            {
                if (!regionOpen || address != regionAddress || length != region.Length)
                    return false;
                regionOpen = false;
                FirmwareImage = region;
            }
            return true;
        }

        /// <summary>
        /// Writes a fragment into the open region, or compares it with what the region holds.
        /// </summary>
        private bool Fragment(byte[] request, bool write)
        {
            long address = Word32(request, 2);
            int count = request.Length - 6;
            lock (syncRoot)
            {
                long offset = address - regionAddress;
                if (!regionOpen || address < 0 || count < 1 || count > 1024 || offset < 0 || offset + count > region.Length)
                    return false;
                for (int i = 0; i < count; i++)
                {
                    if (write)
                        region[offset + i] = request[6 + i];
                    else if (region[offset + i] != request[6 + i])
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Drops off the bus, and comes back after RestartDelay running in the given mode; back in
        /// Gencom mode it runs the firmware image the bootloader took, if any.
        /// </summary>
        private void Restart(ushort mode)
        {
            Thread restart = new Thread(() =>
            {
                // The reply to the request that restarts the module goes out first.
                Thread.Sleep(100);
                Unplug(this);
                Thread.Sleep(RestartDelay);
                lock (syncRoot)
                {
                    regionOpen = false;
                    if (mode == GencomMode && FirmwareImage != null && FirmwareImage.Length >= 6)
                    {
                        SoftwareMajorVersion = BitConverter.ToUInt16(FirmwareImage, 0);
                        SoftwareMinorVersion = BitConverter.ToUInt16(FirmwareImage, 2);
                        SoftwareBuild = BitConverter.ToUInt16(FirmwareImage, 4);
                        registers[0x8D00] = ModuleRegisters.Packed(SoftwareMajorVersion, SoftwareMinorVersion);
                    }
                    Mode = mode;
                }
                Plug(this);
            });
            restart.IsBackground = true;
            restart.Start();
        }

        private static long Word32(byte[] request, int offset)
        {
            if (request.Length < offset + 4)
                return -1;
            return ((long)request[offset] << 24) | ((long)request[offset + 1] << 16) | ((long)request[offset + 2] << 8) | request[offset + 3];
        }

        private static byte[] Reply(byte code)
        {
            return new byte[] { ReplyFlag, code };
        }
    }
}
