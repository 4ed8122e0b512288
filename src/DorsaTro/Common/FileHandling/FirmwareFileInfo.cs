/*
 * Describes one firmware image to load onto a processor: its raw bytes, target start address, file
 * type, coprocessor packet size and target coprocessor, plus two write-behaviour flags. Because
 * the class is serializable, whole instances can be stored as resources inside generated firmware
 * assemblies. The string-typed properties expose the numeric fields for editing in a property
 * grid. Setting FileType resets the start address to a default for that type, so a custom address
 * must be set after the type. The image bytes can only be replaced through LoadBytes, which copies
 * its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Resources;

using DorsaTro.Attributes;
using DorsaTro.Common.Utils;

namespace DorsaTro.Common.FileHandling
{
    [Serializable]
    public class FirmwareFileInfo
    {
        /// <summary>
        /// Default Constructor - Used By the Property Grid
        /// </summary>
        public FirmwareFileInfo()
        {
            // Starts with an empty array so Binary is never null for grid-created instances before
            // LoadBytes runs.
            this.binary = new byte[0];
        }

        public FirmwareFileInfo(string originalFilename,
            uint startAddress,
            FirmwareFileType fileType,
            uint coprocessorPacketSize,
            CoProcessorType coProcessorType)
        {
            this.coProcessorType = CoProcessorType.Unknown;
            this.startAddress = startAddress;
            this.fileType = fileType;
            this.coprocessorPacketSize = coprocessorPacketSize;
            // The constructors assign the type field directly, so the per-type default addresses
            // in SetFileType are not applied here.
            this.originalFilename = originalFilename;
            this.binary = new byte[0];
            this.coProcessorType = coProcessorType;
        }

        public FirmwareFileInfo(string originalFilename,
            uint startAddress,
            FirmwareFileType fileType,
            uint coprocessorPacketSize)
            : this(originalFilename,
                    startAddress,
                    fileType,
                    coprocessorPacketSize, CoProcessorType.Unknown)
        {

        }

        /// <summary>
        /// Method to Copy bytes into the class
        /// </summary>
        /// <param name="binary"></param>
        public void LoadBytes(byte[] binary)
        {
            // Takes a private copy, so later changes to the caller's array don't alter the stored
            // image. A null argument throws at binary.Length.
            this.binary = new byte[binary.Length];
            binary.CopyTo(this.binary, 0);
        }


        uint startAddress;
        uint coprocessorPacketSize;
        string originalFilename;
        FirmwareFileType fileType;
        CoProcessorType coProcessorType = CoProcessorType.Unknown;
        byte[] binary;

        /// <summary>
        /// Start Address of file in Memory Map - Used for loading to the processor
        /// </summary>
        [Browsable(false)]
        public uint IntStartAddress
        {
            get { return startAddress; }
            set { startAddress = value; }
        }


        [Browsable(false)]
        public uint IntCoprocessorPacketSize
        {
            get { return coprocessorPacketSize; }
            set { coprocessorPacketSize = value; }
        }

        /// <summary>
        /// For CoProcessor Files - what CoProcessors this is being loaded to
        /// </summary>
        [Browsable(false)]
        public CoProcessorType CoProType
        {
            get { return coProcessorType; }
            set { coProcessorType = value; }
        }



        public string OriginalFilename
        {
            get { return originalFilename; }
            set { this.originalFilename = value; }
        }




        [Category("Binary Properties")]
        public string StartAddress
        {
            // Shown as uppercase hex with a 0x prefix, e.g. 1056768 reads "0x102000".
            get { return string.Format("0x{0:X}", startAddress); }
            set { SetStartAddress(value); }
        }

        public string CoprocessorPacketSize
        {
            get { return coprocessorPacketSize.ToString(); }
            // Parsed as decimal. Unlike StartAddress, invalid or overflowing text throws out of
            // this setter.
            set { coprocessorPacketSize = Convert.ToUInt32(value); }
        }

        private bool ignoreValidateAfterWrite;
        private bool writeToFlashAfterWrite;


        public bool IgnoreValidateAfterWrite
        {
            get { return ignoreValidateAfterWrite; }
            set { ignoreValidateAfterWrite = value; }
        }

        public bool WriteToFlashAfterWrite
        {
            get { return writeToFlashAfterWrite; }
            set { writeToFlashAfterWrite = value; }
        }

        /// <summary>
        /// private part of converting from string start to set of bytes
        /// </summary>
        /// <param name="startAddress"></param>
        void SetStartAddress(string startAddress)
        {
            try
            {
                // Parses base 16 and accepts an optional 0x prefix, so "0x102000" and "102000"
                // both give 1056768. Text that fails to parse or overflows a uint is dropped
                // silently, and the previous address is kept.
                uint loadTime = Convert.ToUInt32(startAddress, 16);
                this.startAddress = loadTime;
            }
            catch
            {
            }
        }


        /// <summary>
        /// Set File Type - Determines if it'll be loaded on the Co-Processor or not
        /// </summary>
        /// <param name="type"></param>
        void SetFileType(FirmwareFileType type)
        {
            // Defaults apply only on an actual change, so reassigning the same type keeps a custom
            // address. Types not listed in the switch keep the current address.
            if (type != this.fileType)
            {
                this.fileType = type;

                switch (this.fileType)
                {
                    case FirmwareFileType.Application:
                        // The application default lies 0x2000 bytes above the boot loader default;
                        // coprocessor files start at zero.
                        this.IntStartAddress = 0x102000;
                        break;
                    case FirmwareFileType.BootLoader:
                        this.IntStartAddress = 0x100000;
                        break;
                    case FirmwareFileType.CoProcessor:
                        this.IntStartAddress = 0x0;
                        break;
                }
            }
        }



        [Category("Binary Properties")]
        public FirmwareFileType FileType
        {
            get { return fileType; }
            set { SetFileType(value); }
        }


        [Browsable(false)]
        public byte[] Binary
        {
            // Returns the stored array itself, not a copy. WrapAssemblyBuilder.Save swaps its
            // contents through LoadBytes and restores them afterwards.
            get { return this.binary; }
        }


    }






}
