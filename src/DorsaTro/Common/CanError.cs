/*
 * Holds one CAN error entry as three values fixed at construction: a 32-bit trouble code, a 16-bit
 * engine type code and a 16-bit reserved field.
 */
using System;
namespace DorsaTro.Common
{
        public class CanError
        {
                public readonly UInt32 TroubleCode;
                public readonly UInt16 EngineTypeCode;
                public readonly UInt16 Reserved;
                public CanError(UInt32 troubleCode, UInt16 engineTypeCode, UInt16 reserved)
                {
                        this.TroubleCode = troubleCode;
                        this.EngineTypeCode = engineTypeCode;
                        this.Reserved = reserved;
                }
        }
}
