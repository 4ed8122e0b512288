using System;
using System.Collections.Generic;
using System.IO;
using DorsaTro.Comms;

namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    /// <summary>
    /// Reads a part from a module block by block, as FileBase describes, reporting each block
    /// received as progress. The part is written to the output stream, at its position, only once
    /// all of it has arrived.
    /// </summary>
    public class FileReader : FileBase
    {
        /// <summary>
        /// The parts read from a module. Each value is the key that starts the read: 0x52 ('R') in
        /// the high byte, the part code in the low byte.
        /// </summary>
        public enum FileType : ushort
        {
            MODULE_CONFIG = 0x5203,
            EXPANSION_MODULE_CONFIG = 0x5204,
            DISPLAY_DEFINITION_FILE = 0x5205,
            LANGUAGE_FILE = 0x5207,
            ENGINE_FILE = 0x5208,
            EVENT_LOG = 0x5209
        }

        private readonly Stream output;
        private readonly FileType type;
        private readonly ushort versionToCompare;

        #region Constructor

        public FileReader(GenCommModule comms, Stream output, FileType type, ModuleVersionInfo info)
            : this(comms, output, type, 0, info)
        {
        }

        /// <param name="versionToCompare">The version the module's part must have; 0 takes any.</param>
        public FileReader(GenCommModule comms, Stream output, FileType type, ushort versionToCompare, ModuleVersionInfo info)
            : base(comms, (ushort)type, info)
        {
            this.output = output;
            this.type = type;
            this.versionToCompare = versionToCompare;
        }

        #endregion

        protected override bool Transfer()
        {
            if (!SendKey((ushort)type, versionToCompare, 0))
                return false;
            IList<ushort> status = WaitForState(ModuleState.Ready);
            if (status == null)
                return false;

            long length = ((long)status[2] << 16) | status[3];
            int blocks = BlockCount(length);
            if (blocks > ushort.MaxValue)
                return false;
            int total = Math.Max(blocks, 1);

            MemoryStream received = new MemoryStream();
            int block = 0;
            while (block < blocks && Continue)
            {
                int count = (int)Math.Min(BlockBytes, length - (long)block * BlockBytes);
                IList<ushort> words = null;
                if (WriteRegistersImmediate(new GenCommWriteRequest(BlockAddress, new ushort[] { (ushort)block })))
                {
                    GenCommReadResult result = ReadRegistersImmediate(new GenCommReadRequest(BlockAddress, BlockRegisters, false));
                    if (result != null && result.Values.Count >= BlockRegisters && result.Values[0] == block && result.Values[1] == count)
                        words = result.Values;
                }

                if (words != null)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        received.WriteByte((byte)((i % 2 == 0) ? words[2 + i / 2] >> 8 : words[2 + i / 2]));
                    }
                    ++block;
                    Restart();
                    OnProgress(block, total);
                }
                else
                {
                    // Asked again, unless the module gave up on the transfer or time has run out.
                    IList<ushort> now = ReadStatus();
                    if (now != null && now[0] == (ushort)ModuleState.Error)
                        return false;
                    if (Expired())
                        return false;
                }
            }

            if (!Continue)
                return false;
            // Sends the module back to Idle. The part is already here, so the answer does not matter.
            WriteRegistersImmediate(GenCommWriteRequest.FileKeyRequest(FinishKey, (ushort)(length >> 16), (ushort)length));

            byte[] data = received.ToArray();
            if (Compressed)
            {
                Stream expanded;
                if (FileCompression.ExpandFile(received, CompressionVersion, out expanded) == 0)
                    return false;
                data = ((MemoryStream)expanded).ToArray();
            }
            output.Write(data, 0, data.Length);
            if (blocks == 0)
                OnProgress(total, total);
            return true;
        }
    }
}
