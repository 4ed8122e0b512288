/*
 * Attribute holding a ushort FileTypeCode, which stays zero when built with the parameterless
 * constructor.
 */
using System;
namespace DorsaTro.CommonEngine
{
    public class CanReferenceAttribute : Attribute
    {
        public ushort FileTypeCode;
        public CanReferenceAttribute() { }
        public CanReferenceAttribute(ushort ftCode)
        {
            FileTypeCode = ftCode;
        }
    }
}
