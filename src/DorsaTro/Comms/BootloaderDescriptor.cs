/*
 * Holds the fields of a bootloader descriptor, decoded from a 16-byte block either by the array
 * constructor or by a later AssignValues call on an instance made with the empty constructor. Four
 * 16-bit words at offsets 0, 2, 4 and 6 give the software major, minor and build numbers and the
 * bootloader class. Two 32-bit words at 8 and 12 give the chip ID registers. Any other length
 * throws a DSEException before any field is written, so the fields and DescriptorRead keep their
 * values.
 */
using System;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Decodes the fixed 16-byte bootloader descriptor. All multi-byte fields are little-endian,
    /// which ByteHandling reads when given Endianness.BigEndian.
    /// </summary>
    public class BootloaderDescriptor : IDescriptor
    {
        /// <summary>
        /// Leaves every field zero and DescriptorRead false until AssignValues is called.
        /// </summary>
        public BootloaderDescriptor()
        {
        }

        public BootloaderDescriptor(byte[] abdata)
        {
            AssignValues(abdata);
        }

        public void AssignValues(byte[] abdata)
        {
            // Only exactly 16 bytes are decoded. A 15- or 17-byte block goes to the throw below,
            // so a partly filled descriptor is never stored.
            if (abdata.Length == 16)
            {
                _SoftwareMajorVersionNumber = ByteHandling.GetWord(abdata, 0, Endianness.BigEndian);
                _SoftwareMinorVersionNumber = ByteHandling.GetWord(abdata, 2, Endianness.BigEndian);
                _SoftwareBuildNumber = ByteHandling.GetWord(abdata, 4, Endianness.BigEndian);
                // FirmwareUpdateDeviceFactory.CreateDevice turns this word into its decimal text
                // to pick the device constructor.
                _BootloaderClass = ByteHandling.GetWord(abdata, 6, Endianness.BigEndian);
                m_ChipIdRegister = ByteHandling.GetDWord(abdata, 8, Endianness.BigEndian);
                m_ChipIdExtensionRegister = ByteHandling.GetDWord(abdata, 12, Endianness.BigEndian);
                // Set last, after all six fields are written, so true means they all came from one
                // block.
                m_DescriptorRead = true;
            }
            else
            {
                // The message carries the length actually received, placed between two fixed texts
                // from StringDecoder.
                throw new DSEException(StringDecoder.Decode("ᒫᓘᓘᓝᓕᓘᓊᓍᓎᓛᒉᓍᓎᓜᓌᓛᓒᓙᓝᓘᓛᒉᓕᓎᓗᓐᓝᓑᒉᓒᓜᒉᓒᓗᓌᓘᓛᓛᓎᓌᓝᒣᒉᒚᒟᒉᓋᓢᓝᓎᓜᒉᓎᓡᓙᓎᓌᓝᓎᓍᒕᒉ") + abdata.Length.ToString()
                    + StringDecoder.Decode("ᒉᓋᓢᓝᓎᓜᒉᓛᓎᓌᓎᓒᓟᓎᓍᒗ"));
            }
        }

        public UInt16 DescriptorLength
        {
            get
            {
            	// Returns 16 whether or not a block has been read, the only length AssignValues
            	// accepts.
            	return 16;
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

        public UInt16 BootloaderClass
        {
            get
            {
                return _BootloaderClass;
            }
        }

        public UInt32 ChipIdRegister
        {
            get
            {
                return m_ChipIdRegister;
            }
        }

        public UInt32 ChipIdExtensionRegister
        {
            get
            {
                return m_ChipIdExtensionRegister;
            }
        }

        public bool DescriptorRead
        {
            get
            {
                return m_DescriptorRead;
            }
        }

        private UInt16 _SoftwareMajorVersionNumber;
        private UInt16 _SoftwareMinorVersionNumber;
        private UInt16 _SoftwareBuildNumber;
        private UInt16 _BootloaderClass;
        private UInt32 m_ChipIdRegister;
        private UInt32 m_ChipIdExtensionRegister;
        bool m_DescriptorRead = false;
    }
}
