/*
 * SIF header values: an Id set from the localized signature string when each instance is created,
 * and five 16-bit size and height fields.
 */
namespace FontGenerator.Models.SIFModel
{
    public class SIFHeader
    {
        public string Id = LocalizedStrings.sig();
        public ushort YSize { get; set; }

        public ushort YDist { get; set; }

        public ushort Baseline { get; set; }

        public ushort LowerCaseHeight { get; set; }

        public ushort UpperCaseHeight { get; set; }
    }
}
