/*
 * Pairs one character with its raw byte data, both set once in the constructor.
 */
namespace FontGenerator.Models.SIFModel
{
    public class PixelData
    {
        public byte[] Data { get; set; }
        public char Character { get; set; }
        public PixelData(char character, byte[] data)
        {
            Data = data;
            Character = character;
        }
    }
}
