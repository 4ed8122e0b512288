/*
 * Base for binary file models: a subclass supplies SaveBytes and ReadFrom, and the helpers here
 * route files and byte arrays through them and pad a writer's stream to 128-byte blocks.
 */
namespace FontGenerator.Models
{
    using System.IO;

    public abstract class BinaryFile
    {
        public abstract byte[] SaveBytes();

        internal abstract void ReadFrom(BinaryReader br);

        /// <summary>
        /// Creates or overwrites the file with whatever SaveBytes returns.
        /// </summary>
        internal void SaveToFile(string executablePath)
        {
            byte[] data = this.SaveBytes();
            File.WriteAllBytes(executablePath, data);
        }

        internal void LoadFromFile(string file)
        {
            // FileMode.Open fails if the file is missing, and disposing the reader also closes the
            // file stream.
            using (var br = new BinaryReader(File.Open(file, FileMode.Open)))
            {
                this.ReadFrom(br);
            }
        }

        internal void LoadFromBytes(byte[] buf)
        {
            using (var ms = new MemoryStream(buf))
            {
                using (var br = new BinaryReader(ms))
                {
                    this.ReadFrom(br);
                }
            }
        }

        internal void PadToBlock(BinaryWriter bw)
        {
            // Pads so that the stream length plus 2 is a multiple of 128. For a length of 300,
            // (300 + 2) % 128 is 46, so 82 zero bytes bring the length to 382, and 382 + 2 = 384 =
            // 3 × 128. When the sum is already a multiple, padding is 128 and nothing is written.
            long padding =
                128 -
                (bw.BaseStream.Length + 2) % 128;

            if (padding != 128)
            {
                for (int i = 0; i < padding; i++)
                {
                    // Padding is one byte in length 
                    bw.Write((byte)0x00);
                }
            }
        }
    }
}
