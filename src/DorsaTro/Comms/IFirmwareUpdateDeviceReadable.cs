/*
 * Adds stream-based flash write, verify and read at an address, a configuration address and
 * version, and an abort to the descriptor-carrying update device.
 */
using System;
using DorsaTro.Common;
using System.IO;

namespace DorsaTro.Comms
{
    public interface IFirmwareUpdateDeviceReadable : IFirmwareUpdateDeviceWithDescriptor
    {
        uint ConfigAddress { get; }

        Version ConfigVersion { get; }

        void FlashWrite (uint address, Stream stream, bool addressIncrementing);

        void FlashVerify (uint address, Stream stream);

        void FlashRead (uint address, Stream stream);

        void Abort ();

    }
}
