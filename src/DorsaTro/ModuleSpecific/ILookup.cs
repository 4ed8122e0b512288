/*
 * Comparable lookup with a canonical integer and a description, both mapped to XML attributes for
 * serialization.
 */
using System;
using System.Xml.Serialization;

namespace DorsaTro.ModuleSpecific
{
    public interface ILookup : IComparable<ILookup>
    {
        [XmlAttribute("Canonical")]
        int Canonical { get; set; }

        [XmlAttribute("Description")]
        string Description { get; set; }
    }
}
