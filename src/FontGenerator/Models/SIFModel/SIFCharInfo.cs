/*
 * Per-character metrics of a SIF font: five 16-bit size, offset and distance fields and a 32-bit
 * OffsetData value.
 */
namespace FontGenerator.Models.SIFModel
{
    public class SIFCharInfo
    {
        public ushort XSize { get; set; }
        public ushort YSize { get; set; }
        public ushort XOffset { get; set; }
        public ushort YOffset { get; set; }
        public ushort XDistance { get; set; }
        public int OffsetData { get; set; }
    }
}
