using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DorsaTro.Comms;

namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    /// <summary>
    /// Base of the transfers that carry one file (a "part") to or from a module over Gencom
    /// registers. The module side of a simulated module implements exactly this protocol.
    /// </summary>
    /// <remarks>
    /// <para><b>Registers</b> (one slave, all on page 0x80)</para>
    /// <list type="table">
    /// <item><term>0x8000-0x8003 STATUS (read, 4 registers)</term>
    /// <description>[0] state: 0 Idle, 1 Busy (preparing or committing), 2 Ready (blocks may be
    /// moved), 3 Done (the part written was committed), 4 Error (the last key or block was
    /// refused or the part was rejected). [1] the block the module expects next while writing.
    /// [2],[3] the part's length in bytes, high word then low word, while reading. Done and Error
    /// stay until the next key.</description></item>
    /// <item><term>0x8004 ACCESS LEVEL (read, 1 register)</term>
    /// <description>Used by <see cref="PasswordChecker"/>, not by file transfers.</description></item>
    /// <item><term>0x8008-0x800B KEY (write, 4 registers)</term>
    /// <description>key, ~key, arg1, arg2 (<see cref="GenCommWriteRequest.FileKeyRequest(ushort, ushort, ushort)"/>).
    /// The module refuses (exception reply) a key whose second word is not the complement of the
    /// first, or one it does not know.</description></item>
    /// <item><term>0x8010-0x8051 BLOCK WINDOW (66 registers)</term>
    /// <description>[0] block number, [1] bytes in the block (1 to 128), [2]-[65] 64 data
    /// registers, each holding two bytes of the file, the first in the high byte. Bytes past the
    /// count are 0.</description></item>
    /// </list>
    /// <para>A part is cut in blocks of 128 bytes: block n holds bytes n*128 to n*128+127, the last
    /// block may be shorter, and a part of L bytes has (L + 127) / 128 blocks (none when L is 0).</para>
    /// <para><b>Keys</b>: the high byte is a command letter, the low byte a part code.
    /// 0x57cc ('W') starts writing part cc, arg1 = a part argument (the memory offset or engine
    /// interface the caller gives, 0 when none), arg2 = number of blocks. 0x52cc ('R') starts
    /// reading part cc, arg1 = the version the module's part must have (0: any), arg2 = 0.
    /// 0x4600 ('F') finishes, arg1/arg2 = the part's length in bytes (high, low). 0x4100 ('A')
    /// aborts: the module drops the transfer and goes back to Idle. A 'W' or 'R' key drops any
    /// unfinished transfer and starts afresh. 0x50ll ('P') keys belong to <see cref="PasswordChecker"/>.</para>
    /// <para><b>Part codes</b> (cc): 0x03 main configuration, 0x04 expansion configuration,
    /// 0x05 display definition, 0x07 language, 0x08 engine file (the codes of
    /// DorsaTro.FileHeaders.PELRETOFlashFileType), 0x09 event log (read only); the firmware
    /// package parts are 0x10 plus their DSEFlashFileType code: 0x11 discrete list, 0x12 modular
    /// list, 0x13 application, 0x14 language, 0x15 protections, 0x16 resources. The FileType
    /// values of <see cref="FileWriter"/> and <see cref="FileReader"/> are the start keys.</para>
    /// <para><b>Writing</b> (<see cref="FileWriter"/>)</para>
    /// <list type="number">
    /// <item>KEY 0x57cc (argument, blocks). The module refuses a part it cannot take; otherwise
    /// STATUS goes Busy, then Ready with [1] = 0. The writer polls STATUS until Ready.</item>
    /// <item>For each block n from 0: write the BLOCK WINDOW [n, count, data]. The module answers
    /// the write only once the block is stored, and STATUS [1] becomes n + 1; a block whose number
    /// is not STATUS [1] is refused. When the answer is missing or a refusal, the writer reads
    /// STATUS: [1] = n + 1 means the block arrived, Error ends the transfer, anything else sends
    /// the block again.</item>
    /// <item>KEY 0x4600 (length high, length low). The module keeps exactly that many bytes; STATUS
    /// goes Busy while it commits the part, then Done, or Error when the length does not match
    /// the blocks received or the part is rejected. The writer polls STATUS until Done.</item>
    /// </list>
    /// <para><b>Reading</b> (<see cref="FileReader"/>)</para>
    /// <list type="number">
    /// <item>KEY 0x52cc (version, 0). The module refuses a part it does not hold, or whose version
    /// is not a non-zero arg1; otherwise STATUS goes Busy, then Ready with [2],[3] = the length.
    /// The reader polls STATUS until Ready.</item>
    /// <item>For each block n from 0: write n to 0x8010 (one register), then read the 66 registers
    /// of the BLOCK WINDOW, which the module fills with block n. An answer carrying another block
    /// number or count is asked for again.</item>
    /// <item>KEY 0x4600 (length high, length low): the module goes back to Idle.</item>
    /// </list>
    /// <para><b>Compression</b>: a main configuration, expansion configuration, display definition
    /// or engine part travels in the form of <see cref="FileCompression"/> (ShrinkFile) when the
    /// module's fileCompressionFlags (0x8DDA) hold all the bits of the part's
    /// <see cref="FileCompressionFlagsBitMask"/> and its fileCompressionVersion (0x8DDB) is 1, in
    /// both directions: the writer shrinks the part before sending, the module hands back the
    /// shrunk form and the reader expands it. Lengths and blocks then count the shrunk bytes.</para>
    /// <para><b>Timing</b>: every register exchange waits FileTransferBlock, key writes wait
    /// KeyWriteTimer, STATUS is polled every 50 ms. A transfer that moves on by no step (a block,
    /// or the state it waits for) for OverallInterblock ends Failed with AbortStatus.Timeout, as
    /// does a key left unanswered by a module that no longer answers STATUS either. A transfer that
    /// fails or is aborted sends KEY 0x4100 without waiting for the outcome.</para>
    /// </remarks>
    public abstract class FileBase : TransmissionBase
    {
        #region Protocol

        protected enum ModuleState : ushort
        {
            Idle = 0,
            Busy = 1,
            Ready = 2,
            Done = 3,
            Error = 4
        }

        protected const ushort StatusAddress = 0x8000;
        protected const int StatusRegisters = 4;
        protected const ushort BlockAddress = 0x8010;
        protected const int BlockRegisters = 66;
        protected const int BlockBytes = 128;
        protected const ushort FinishKey = 0x4600;
        protected const ushort AbortKey = 0x4100;
        protected const int CompressionVersion = 1;
        private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(50);

        #endregion

        private readonly TimeSpan overallTimeout;
        private readonly TimeSpan keyTimeout;
        private readonly bool compressed;
        private DateTime lastStep;

        #region Constructor

        /// <param name="startKey">The FileType value of the part, which is its start key.</param>
        protected FileBase(GenCommModule comms, ushort startKey, ModuleVersionInfo info)
            : base(comms, info, CommsSettings.TimerType.FileTransferBlock)
        {
            overallTimeout = TimeSpan.FromMilliseconds(CommsSettings.GetTimeout(comms.CommsType, CommsSettings.TimerType.OverallInterblock, comms.PELRETONetHybridComms));
            keyTimeout = TimeSpan.FromMilliseconds(CommsSettings.GetTimeout(comms.CommsType, CommsSettings.TimerType.KeyWriteTimer, comms.PELRETONetHybridComms));
            compressed = IsCompressed(info, (byte)startKey);
        }

        #endregion

        #region Transfer

        /// <summary>
        /// Carries the part; false when it failed, timed out or was aborted.
        /// </summary>
        protected abstract bool Transfer();

        protected sealed override void MainAlgorithm()
        {
            bool done;
            try
            {
                Restart();
                done = Transfer();
            }
            catch (Exception)
            {
                // A stream or compression fault; the transfer must still end and release its lock.
                done = false;
            }
            if (!done)
            {
                WriteRegistersImmediate(GenCommWriteRequest.FileKeyRequest(AbortKey), keyTimeout);
                // Left Aborted or already Failed: the setter ignores changes once the status has
                // left Working.
                Status = Status.Failed;
            }
        }

        /// <summary>
        /// Whether this part travels in the shrunk form of FileCompression.
        /// </summary>
        protected bool Compressed { get { return compressed; } }

        #endregion

        #region Helpers

        /// <summary>
        /// Writes a key; true when the module acknowledged it. An unacknowledged key to a module
        /// that no longer answers STATUS either ends the transfer as a timeout.
        /// </summary>
        protected bool SendKey(ushort key, ushort arg1, ushort arg2)
        {
            if (WriteRegistersImmediate(GenCommWriteRequest.FileKeyRequest(key, arg1, arg2), keyTimeout))
            {
                Restart();
                return true;
            }
            if (ReadStatus() == null)
                TimedOut();
            return false;
        }

        /// <summary>
        /// The STATUS registers, or null when the module did not answer.
        /// </summary>
        protected IList<ushort> ReadStatus()
        {
            GenCommReadResult result = ReadRegistersImmediate(new GenCommReadRequest(StatusAddress, StatusRegisters, false));
            return (result != null && result.Values.Count >= StatusRegisters) ? result.Values : null;
        }

        /// <summary>
        /// Polls STATUS until the module reports the state wanted, and gives the registers then.
        /// Null when it reports Error, the transfer is aborted or the overall time runs out.
        /// </summary>
        protected IList<ushort> WaitForState(ModuleState wanted)
        {
            while (Continue)
            {
                IList<ushort> status = ReadStatus();
                if (status != null && status[0] == (ushort)wanted)
                {
                    Restart();
                    return status;
                }
                if (status != null && status[0] == (ushort)ModuleState.Error)
                    return null;
                if (Expired())
                    return null;
                Thread.Sleep(PollInterval);
            }
            return null;
        }

        /// <summary>
        /// Marks a step done, which restarts the overall time.
        /// </summary>
        protected void Restart()
        {
            lastStep = DateTime.UtcNow;
        }

        /// <summary>
        /// True, and the transfer ended as a timeout, once no step has been done for the overall
        /// time.
        /// </summary>
        protected bool Expired()
        {
            if (DateTime.UtcNow - lastStep < overallTimeout)
                return false;
            TimedOut();
            return true;
        }

        private void TimedOut()
        {
            // A user abort that came first keeps its own reason.
            if (Continue)
            {
                abortStatus = AbortStatus.Timeout;
                Status = Status.Failed;
            }
        }

        protected static int BlockCount(long length)
        {
            return (int)((length + BlockBytes - 1) / BlockBytes);
        }

        /// <summary>
        /// Reads up to length bytes from the stream's position.
        /// </summary>
        protected static byte[] ReadAll(Stream stream, long length)
        {
            MemoryStream copy = new MemoryStream();
            byte[] buffer = new byte[16384];
            int read;
            while (copy.Length < length && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length - copy.Length))) > 0)
            {
                copy.Write(buffer, 0, read);
            }
            return copy.ToArray();
        }

        private static bool IsCompressed(ModuleVersionInfo info, byte partCode)
        {
            int mask;
            switch (partCode)
            {
                case 0x03: mask = (int)FileCompressionFlagsBitMask.Configuration; break;
                case 0x04: mask = (int)FileCompressionFlagsBitMask.ExpansionConfiguration; break;
                case 0x05: mask = (int)FileCompressionFlagsBitMask.DisplayDefinitionFile; break;
                case 0x08: mask = (int)FileCompressionFlagsBitMask.EngineFile; break;
                default: return false;
            }
            // A module that does not report the flags (NotValid) sends and takes parts as they are.
            return !ReferenceEquals(info, null) && info.IsValid
                && info.ValueIsValid(VersionType.fileCompressionFlags) && info.ValueIsValid(VersionType.fileCompressionVersion)
                && (info[VersionType.fileCompressionFlags] & mask) == mask
                && info[VersionType.fileCompressionVersion] == CompressionVersion;
        }

        #endregion
    }
}
