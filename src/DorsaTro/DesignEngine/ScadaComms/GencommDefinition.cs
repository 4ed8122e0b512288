using System;
using System.Linq;
using DorsaTro.Comms;
using DorsaTro.Utilities;
using DorsaTro.Exceptions;
using DorsaTro.DesignEngine.Units;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Provides a definition of a set of GENCOMM registers
    /// </summary>
    public class GencommDefinition 
    {
        /// <summary>
        /// The size of the register set
        /// </summary>
        public GencommWordSize Size
        {
            get;
            private set;
        }

        /// <summary>
        /// The page number of the register set
        /// </summary>
        public int Page
        {
            get;
            private set;
        }

        /// <summary>
        /// The register number of the register set (starting register for multiple register sets)
        /// </summary>
        public int Register
        {
            get;
            private set;
        }

        /// <summary>
        /// True if the GENCOMM definition represents an output source
        /// </summary>
        public bool IsOutputSource
        {
            get;
            private set;
        }


        /// <summary>
        /// True if a signed format should be assumed
        /// </summary>
        public bool IsSigned
        {
            get;
            private set;
        }

        #region Constructors

        /// <summary>
        /// Constructs a definition from the supplied values
        /// </summary>
        /// <param name="size">The register size</param>
        /// <param name="page">The first page</param>
        /// <param name="register">The first register</param>
        public GencommDefinition(GencommWordSize size, int page, int register)
            : this(size, page, register, false) { }

        /// <summary>
        /// Constructs a definition from the supplied values
        /// </summary>
        /// <param name="size">The register size</param>
        /// <param name="page">The first page</param>
        /// <param name="register">The first register</param>
        /// <param name="isOutputSource">True if the definition represents an output source</param>
        public GencommDefinition(GencommWordSize size, int page, int register, bool isOutputSource)
            : this(size, page, register, isOutputSource, false) { }


        /// <summary>
        /// Constructs a definition from the supplied values
        /// </summary>
        /// <param name="size">The register size</param>
        /// <param name="page">The first page</param>
        /// <param name="register">The first register</param>
        /// <param name="isOutputSource">True if the definition represents an output source</param>
        /// <param name="isSigned">True if a signed format is to be used</param>
        public GencommDefinition(GencommWordSize size, int page, int register, bool isOutputSource, bool isSigned)
        {
            Size = size;
            Page = page;
            Register = register;
            IsOutputSource = isOutputSource;
            IsSigned = isSigned;
        }

        /// <summary>
        /// Constructs a definition that indicates no Gencomm registers
        /// </summary>
        public GencommDefinition()
        {
            // IsOutputSource keeps its default of false; Value for this definition is 0.
            Size = GencommWordSize.None;
            Page = 0;
            Register = 0;
            IsSigned = false;
        }

        /// <summary>
        /// Constructs a GENCOMM definition set using the network packed integer format
        /// </summary>
        /// <param name="genCommDefinition">The packed integer GENCOMM definition</param>
        public GencommDefinition(int genCommDefinition)
        {
            // Decodes the packed value through IntToGencomm and copies each field, so both forms
            // always agree.
            GencommDefinition definition = IntToGencomm(genCommDefinition);
            Size = definition.Size;
            Page = definition.Page;
            Register = definition.Register;
            IsOutputSource = definition.IsOutputSource;
            IsSigned = definition.IsSigned;
        }
        #endregion Constructors

        /// <summary>
        /// Gets the network packed integer format
        /// </summary>
        public int Value
        {
            get
            {
                return GencommToInt(this);
            }
        }

        /// <summary>
        /// Converts the supplied GENCOMM definition to its network packed integer format
        /// </summary>
        /// <param name="gencommDefintion">The GENCOMM definition set</param>
        /// <returns>The network packed integer format</returns>
        private static int GencommToInt(GencommDefinition gencommDefintion)
        {
            // A size other than two or four bytes packs to 0 plus the output flag.
            int retval = 0;
            switch (gencommDefintion.Size)
            {
                case GencommWordSize.TwoBytes:
                    // Bits 16 and up hold the format code: 1 means unsigned 16-bit, 4 means signed
                    // 16-bit. For example page 3, register 10, unsigned gives 0x1030A.
                    retval = (gencommDefintion.IsSigned ? (4 << 16) : (1 << 16)) + (gencommDefintion.Page << 8) + gencommDefintion.Register;
                    break;

                case GencommWordSize.FourBytes:
                    // Code 0 means unsigned 32-bit and 3 means signed 32-bit, so unsigned page 3,
                    // register 10 packs to 0x030A.
                    retval = (gencommDefintion.IsSigned ? (3 << 16) : 0) + (gencommDefintion.Page << 8) + gencommDefintion.Register;
                    break;
            }

            if (gencommDefintion.IsOutputSource)
            {
                // The top bit marks an output source, so the packed value is then negative.
                retval |= Int32.MinValue;
            }

            return retval;
        }

        /// <summary>
        /// Converts the network integer value into a GENCOMM definition object
        /// </summary>
        /// <param name="gencommDefintion">The network packed integer format</param>
        /// <returns>The GENCOMM definition format</returns>
        public static GencommDefinition IntToGencomm(int gencommDefintion)
        {
            GencommDefinition retval = new GencommDefinition();
            // The sign bit carries the output-source flag, independent of the format code.
            retval.IsOutputSource = ((gencommDefintion & 0x80000000) == 0x80000000);

            // The comparison excludes the top bit, so an output source decodes its size and
            // signedness the same way as any other definition.
            retval.Size = ((gencommDefintion & 0x7FFF0000) == 0x10000 || (gencommDefintion & 0x7FFF0000) == 0x40000) ? GencommWordSize.TwoBytes : GencommWordSize.FourBytes;

            retval.IsSigned = ((gencommDefintion & 0x7FFF0000) == 0x30000) || ((gencommDefintion & 0x7FFF0000) == 0x40000);

            gencommDefintion &= 0xFFFF;

            // The page is bits 8 to 15 and the register bits 0 to 7, so 0x030A gives page 3 and
            // register 10.
            retval.Page = gencommDefintion >> 8;

            retval.Register = gencommDefintion & 0xFF;

            return retval;
        }

        /// <summary>
        /// Test if the supplied packed GENCOMM definition value is an output source
        /// </summary>
        /// <param name="testValue">The packed GENCOMM definition value</param>
        /// <returns>True if the definition represents an output source</returns>
        public static bool ValueIsOutputSource(int testValue)
        {
            return IntToGencomm(testValue).IsOutputSource;
        }

        /// <summary>
        /// Short text denoting whether the register format is signed
        /// </summary>
        private string ShortSigned
        {
            get
            {
                return IsSigned ? "Y" : "N";
            }
        }


        /// <summary>
        /// User friendly representation of the GENCOMM Definition
        /// </summary>
        /// <returns>The user friendly representation</returns>
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// User friendly representation of the GENCOMM Definition
        /// </summary>
        /// <param name="isSigned">True if the signed register format should be denoted, false if it should not</param>
        /// <returns>The user friendly representation</returns>
        public string ToString(bool isSigned)
        {
            if (isSigned)
            {
                // The signed form passes four format arguments; the resource string must use
                // indices 0 to 3 in this order.
                return string.Format(DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.PageXRegisterYSizeZSigned, Page, Register, ShortSigned, RegisterType());
            }
            else
            {
                return string.Format(DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.PageXRegisterYSizeZ, Page, Register, RegisterType());
            }
        }


        /// <summary>
        /// User friendly representation of the GENCOMM Definition
        /// </summary>
        /// <returns>The user friendly representation</returns>
        public string ToShortString()
        {
            return ToShortString(false);
        }

        /// <summary>
        /// User friendly representation of the GENCOMM Definition
        /// </summary>
        /// <param name="isSigned">True if the signed register format should be denoted, false if it should not</param>
        /// <returns>The user friendly representation</returns>
        public string ToShortString(bool isSigned)
        {
            if (isSigned)
            {
                return string.Format(DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.ShortPageXRegisterYSizeZSigned, Page, Register, ShortSigned, RegisterType());
            }
            else
            {
                return string.Format(DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.ShortPageXRegisterYSizeZ, Page, Register, RegisterType());
            }
        }

        /// <summary>
        /// Gets the register type description of the definition
        /// </summary>
        /// <returns>The register type</returns>
        private string RegisterType()
        {
            string retval;
            switch (Size)
            {
                case GencommWordSize.TwoBytes:
                    retval = DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.RegisterSize16Bit;
                    break;

                case GencommWordSize.FourBytes:
                    retval = DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.RegisterSize32Bit;
                    break;

                default:
                    // An empty size text is used for definitions with no registers.
                    retval = "";
                    break;
            }
            return retval;
        }
    }
}
