using System;
using System.Collections.Generic;
using System.IO;
using DorsaTro.Comms;

namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    /// <summary>
    /// Writes a part to a module block by block, as FileBase describes, reporting each block
    /// stored as progress.
    /// </summary>
    public class FileWriter : FileBase
    {
        /// <summary>
        /// The parts written to a module. Each value is the key that starts the write: 0x57 ('W')
        /// in the high byte, the part code in the low byte.
        /// </summary>
        public enum FileType : ushort
        {
            EXPANSION_MODULE_CONFIG = 0x5704,

            DSEDiscreteList = 0x5711,
            DSEModularList = 0x5712,
            DSEApplication = 0x5713,
            DSELanguage = 0x5714,
            DSEProtections = 0x5715,
            DSEResources = 0x5716
        }

        private readonly Stream stream;
        private readonly FileType type;
        private readonly long length;
        private readonly ushort argument;

        #region Constructor

        public FileWriter(GenCommModule comms, Stream stream, FileType type, long length, ModuleVersionInfo info)
            : this(comms, stream, type, length, 0, info)
        {
        }

        /// <param name="stream">Read from its current position.</param>
        /// <param name="length">How many bytes of the stream make the part.</param>
        /// <param name="argument">Handed to the module with the start key: the memory offset of
        /// the part, or the engine interface it was made for; 0 when none.</param>
        public FileWriter(GenCommModule comms, Stream stream, FileType type, long length, ushort argument, ModuleVersionInfo info)
            : base(comms, (ushort)type, info)
        {
            this.stream = stream;
            this.type = type;
            this.length = length;
            this.argument = argument;
        }

        #endregion

        protected override bool Transfer()
        {
            byte[] data = ReadAll(stream, length);
            if (Compressed)
            {
                Stream shrunk;
                if (FileCompression.ShrinkFile(new MemoryStream(data), CompressionVersion, out shrunk) == 0)
                    return false;
                data = ((MemoryStream)shrunk).ToArray();
            }

            int blocks = BlockCount(data.Length);
            if (blocks > ushort.MaxValue)
                return false;
            int total = Math.Max(blocks, 1);

            if (!SendKey((ushort)type, argument, (ushort)blocks) || WaitForState(ModuleState.Ready) == null)
                return false;

            int block = 0;
            while (block < blocks && Continue)
            {
                int offset = block * BlockBytes;
                bool stored = WriteRegistersImmediate(new GenCommWriteRequest(BlockAddress, Pack(block, data, offset, Math.Min(BlockBytes, data.Length - offset))));
                if (!stored)
                {
                    // The answer went missing or the block was refused: STATUS tells whether the
                    // block was stored after all.
                    IList<ushort> status = ReadStatus();
                    if (status != null && status[0] == (ushort)ModuleState.Error)
                        return false;
                    stored = status != null && status[0] == (ushort)ModuleState.Ready && status[1] == block + 1;
                }

                if (stored)
                {
                    ++block;
                    Restart();
                    OnProgress(block, total);
                }
                else if (Expired())
                {
                    return false;
                }
            }

            if (!Continue)
                return false;
            if (!SendKey(FinishKey, (ushort)(data.Length >> 16), (ushort)data.Length) || WaitForState(ModuleState.Done) == null)
                return false;
            if (blocks == 0)
                OnProgress(total, total);
            return true;
        }

        /// <summary>
        /// The BLOCK WINDOW registers for one block: number, byte count, then the bytes two to a
        /// register, the first in the high byte.
        /// </summary>
        private static ushort[] Pack(int block, byte[] data, int offset, int count)
        {
            ushort[] words = new ushort[BlockRegisters];
            words[0] = (ushort)block;
            words[1] = (ushort)count;
            for (int i = 0; i < count; ++i)
            {
                words[2 + i / 2] |= (ushort)((i % 2 == 0) ? data[offset + i] << 8 : data[offset + i]);
            }
            return words;
        }
    }
}
