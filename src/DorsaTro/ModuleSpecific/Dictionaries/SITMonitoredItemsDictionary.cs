/*
 * Builds monitored-item entries keyed by a computed canonical value. Each component gives either
 * an address in its canonical attribute or a byte0/byte1 pair; giving both, or neither a complete
 * pair nor an address, throws DSEException. Addresses go through AddressToCanonical, which shifts
 * 0 to 65535 into the negative range starting at int.MinValue. Byte pairs go through
 * EncodeGencommValue, which packs the two bytes and adds offsets for word size and high byte.
 */
namespace DorsaTro.ModuleSpecific.Dictionaries {
    using DorsaTro.DesignEngine.Units;
    using DorsaTro.Exceptions;
    using DorsaTro.Internationalization.Resources;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    public class SITMonitoredItemsDictionary : DictionaryBase<UnitInfo> {
        private const string ScadaOnOrOffSuffix = "_Scada_OnOrOff";
        private const string NoWordSize = "";

        //**********************
        // Constructors
        //**********************

        public SITMonitoredItemsDictionary(XElement category) : base(category, Strings.MonitoredItemsGroup) {
            var items = from desc in category.Descendants(Strings.ComponentElement) select desc;

            foreach(XElement item in items) {
                // Create the unit info
                UnitInfo info = new UnitInfo();

                // Read the new Gencomm specific data
                int? address = (int?)item.Attribute(Strings.CanonicalAttribute);
                int? unitAddress = (int?)item.Attribute(Strings.IndexAttribute);
                // If the index attribute is present, it replaces the address only when Index is
                // built; in the address form, Canonical always comes from the address.
                int? uniqueCanonical = unitAddress ?? address;

                info.DescriptionKey = (string)item.Attribute(Strings.DescriptionAttribute);
                info.UnitName = (string)item.Attribute(Strings.NameAttribute) ?? Strings.String;
                int? byte0 = (int?)item.Attribute(Strings.Byte0Attribute);
                int? byte1 = (int?)item.Attribute(Strings.Byte1Attribute);
                string wordsizeString = (string)item.Attribute(Strings.AddressIndexByteWordSizeAttribute) ?? NoWordSize;

                GencommWordSize wordsize = GencommWordSize.None;
                if(wordsizeString != NoWordSize)
                {
                    // Tag is set only when the word size attribute is present and parses as a
                    // GencommWordSize.
                    if(System.Enum.TryParse(wordsizeString, out wordsize))
                    {
                        info.Tag = (int)wordsize;
                    };
                }

                bool highByte = false;
                var valueOfAttribute = item.Attribute(Strings.HighByteAttribute);
                if (valueOfAttribute != null)
                {
                    // bool.Parse accepts only true or false, in any letter case, and throws
                    // FormatException for anything else.
                    highByte = bool.Parse(valueOfAttribute.Value);
                }

                if(null != address) {
                    info.Canonical = AddressToCanonical(address);                 /* Map the address to the canonical */
                    // For example, address 100 with no index gives Canonical and Index both equal
                    // to int.MinValue + 100, which is -2147483548.
                    info.Index = AddressToCanonical(uniqueCanonical);

                    if(byte0 != null || byte1 != null) {
                        throw new DSEException(Strings.MonitoredItemMismatch);
                    }
                }
                else if(byte0 != null && byte1 != null) {
                    // Convert.ToByte throws OverflowException for byte values outside 0 to 255.
                    info.Canonical = EncodeGencommValue(wordsize, Convert.ToByte(byte0), Convert.ToByte(byte1), highByte);
                    info.Index = info.Canonical;
                }
                else {
                    throw new DSEException(Strings.MonitoredItemMismatch);
                }

                AddToDictionary(info.Index, info);
                AddToTranslatableEnumDictionary(info.DescriptionKey, info.Index, info.Description, info.Canonical, info.Category, info.Features);
            }

            ValidateEnumDictionary();
        }


        //**********************
        // Methods
        //**********************

        private int AddressToCanonical(int? address) {
            int canonical = 0;

            // A null address yields 0.
            if(address != null) {
                // 0 maps to int.MinValue and 65535 maps to -2147418113; values outside that range,
                // such as 70000 or -5, are returned unchanged.
                if(address >= 0 && address <= ushort.MaxValue) {
                    ushort castAddress = Convert.ToUInt16(address);
                    canonical = int.MinValue + castAddress;
                }
                else {
                    canonical = (int)address;
                }
            }

            return canonical;
        }
        
        private int EncodeGencommValue(GencommWordSize wordsize, byte byte0, byte byte1, bool highByte)
        {
            // byte0 is the high byte: 0x12 and 0x34 give 0x1234, which is 4660.
            int canonical = (byte0 << 8) + byte1;
            switch(wordsize)
            {
                // Two-byte words add 262144 (bit 18) for the high byte or 65536 (bit 16)
                // otherwise, so the example above becomes 266804 or 70196.
                case GencommWordSize.TwoBytes:
                    canonical += highByte ? (1 << 18) : (1 << 16);
                    break;
                // Four-byte words add 196608 (3 << 16) only for the high byte; other word sizes
                // add nothing.
                case GencommWordSize.FourBytes:
                    canonical += highByte ? (3 << 16) : 0;
                    break;
                default:
                    break;            
            }        
            return canonical;
        }
    }
}
