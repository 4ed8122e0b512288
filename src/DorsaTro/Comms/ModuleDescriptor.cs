/*
 * Holds a module descriptor, either read from a 16- or 24-byte block or given field by field. Both
 * lengths share the layout decoded by AssignCommonValues. They differ only in where the USB
 * identifier comes from: a 32-bit word at offset 4 in the short form, or a 64-bit word at offset
 * 16 in the long form. Any other length throws a DSEException carrying the received length, and no
 * field changes because the length is checked before anything is written.
 */
using System;
using DorsaTro.Exceptions;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class ModuleDescriptor : IDescriptor
    {
        /// <summary>
        /// Model code is the word at 0, the variants are the bytes at 2 and 3, version words are at
        /// 8, 10 and 12, and the mode word is at 14, all little-endian. Offsets 4..7 are left to
        /// the caller because their use depends on the length. ByteHandling reads the first byte
        /// as the least significant when given Endianness.BigEndian.
        /// </summary>
        private void AssignCommonValues(byte[] abdata)
        {
            _ModelCode                 = ByteHandling.GetWord(abdata, 0, Endianness.BigEndian);
            _HardwareVarient           = abdata[2];
            m_ModelVarient             = abdata[3];
            _SoftwareMajorVersionNumber = ByteHandling.GetWord(abdata, 8, Endianness.BigEndian);
            _SoftwareMinorVersionNumber = ByteHandling.GetWord(abdata, 10, Endianness.BigEndian);
            _SoftwareBuildNumber       = ByteHandling.GetWord(abdata, 12, Endianness.BigEndian);
            // The word is cast to OperatingMode without a range check, so a value with no named
            // member is kept as that number.
            _Mode                     = (OperatingMode)ByteHandling.GetWord(abdata, 14, Endianness.BigEndian);
        }

        /// <summary>
        /// Leaves every field zero and DescriptorRead false until AssignValues is called.
        /// </summary>
        public ModuleDescriptor()
        {
        }

        public ModuleDescriptor(byte[] abdata)
        {
            AssignValues(abdata);
        }

        /// <summary>
        /// Builds a descriptor from known values with no byte block. DescriptorRead stays false
        /// here, because only AssignValues sets it.
        /// </summary>
        public ModuleDescriptor(UInt16 aModelCode, byte bHardwareVarient, byte bModelvarient, UInt16 SoftwareMajorVersionNumber, 
                                UInt16 SoftwareMinorVersionNumber, UInt16 SoftwareBuildNumber, OperatingMode aOperatingMode, UInt64 usbIdentifier)
        {
            _ModelCode = aModelCode;
            _HardwareVarient = bHardwareVarient;
            m_ModelVarient = bModelvarient;
            _SoftwareMajorVersionNumber = SoftwareMajorVersionNumber;
            _SoftwareMinorVersionNumber = SoftwareMinorVersionNumber;
            _SoftwareBuildNumber = SoftwareBuildNumber;
            _Mode = aOperatingMode;
            m_USBIdentifier = usbIdentifier;
        }

        public void AssignValues(byte[] abdata)
        {
            if (abdata.Length == 16)
            {
                AssignCommonValues(abdata);
                // In the 16-byte form the 32-bit word at offsets 4..7 is widened into the 64-bit
                // identifier, so its upper 32 bits are zero.
                m_USBIdentifier = ByteHandling.GetDWord(abdata, 4, Endianness.BigEndian);
                m_DescriptorRead = true;
            }
            else if (abdata.Length == 24)
            {
                AssignCommonValues(abdata);
                // The 24-byte form reads all eight bytes at 16..23 and leaves offsets 4..7 unread.
                m_USBIdentifier = ByteHandling.GetQWord(abdata, 16, Endianness.BigEndian);
                m_DescriptorRead = true;
            }
            else
            {
                // An 18-byte block, for example, lands here and the message includes 18.
                throw new DSEException(StringDecoder.Decode("ᒼᓑᓘᓛᓝᒉᓖᓘᓍᓞᓕᓎᒉᓍᓎᓜᓌᓛᓒᓙᓝᓘᓛᒉᓕᓎᓗᓐᓝᓑᒉᓒᓜᒉᓒᓗᓌᓘᓛᓛᓎᓌᓝᒣᒉᒚᒟᒉᓋᓢᓝᓎᓜᒉᓎᓡᓙᓎᓌᓝᓎᓍᒕᒉ") + abdata.Length.ToString() + StringDecoder.Decode("ᒉᓋᓢᓝᓎᓜᒉᓛᓎᓌᓎᓒᓟᓎᓍᒗ"));
            }
        }

        public UInt16 ModelCode
        {
            get
            {
                return _ModelCode;
            }
        }

        public byte HardwareVarient
        {
            get
            {
                return _HardwareVarient;
            }
        }

        public byte Modelvarient
        {
            get
            {
                return m_ModelVarient;
            }
        }

        public UInt16 SoftwareMajorVersionNumber
        {
            get
            {
                return _SoftwareMajorVersionNumber;
            }
        }

        public UInt16 SoftwareMinorVersionNumber
        {
            get
            {
                return _SoftwareMinorVersionNumber;
            }
        }

        public UInt16 SoftwareBuildNumber
        {
            get
            {
                return _SoftwareBuildNumber;
            }
        }

        public OperatingMode Mode
        {
            get
            {
                return _Mode;
            }
        }

        public UInt64 USBIdentifier
        {
            get
            {
                return m_USBIdentifier;
            }
        }

        public bool DescriptorRead
        {
            get
            {
                return m_DescriptorRead;
            }
        }

        private UInt16 _ModelCode;
        private byte _HardwareVarient;
        private byte m_ModelVarient;
        private UInt16 _SoftwareMajorVersionNumber;
        private UInt16 _SoftwareMinorVersionNumber;
        private UInt16 _SoftwareBuildNumber;
        private OperatingMode _Mode;
        private UInt64 m_USBIdentifier;
        bool m_DescriptorRead = false;
    }
}
