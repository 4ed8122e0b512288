/*
 * Device contract for reading registers by unit id, start address and count, or writing encoded
 * words, each with a timeout and a poll flag. It also carries names, a settable default password
 * and a startup-failure event.
 */
using DorsaTro.Comms;
using System;

namespace DorsaTro.Comms
{
    public interface IGencomDevice : IDSEDevice
    {
        string FriendlyName { get; }

        string DisplayName { get; }

        string ShortName { get; }

        ///<summary>
        ///default password to enable read/write.
        ///</summary>
        string DefaultPassword { get; set; }

        void ReadGenComRegisters(byte unitId, ushort controlAddress, ushort count, int timeout, bool pollAnyway);

        void WriteGenComRegisters(byte unitId, ushort controlAddress, WordArray encodedWords, int timeout, bool pollAnyway);

        event EventHandler<EventArgs> CommsStartupFailed;
    }
}
