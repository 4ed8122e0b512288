/*
 * Identifies the resource a translation table belongs to by a module class and a major and minor
 * version. The class stores these values in XML as a Version element with three attributes and can
 * check whether a requested version is covered.
 */
using Chrysalis.ModuleTranslator.Properties;
using DorsaTro.Common.Utils;
using System.Xml;

namespace DorsaTro.ModuleTranslator
{
    public class ResourceVersion
    {
        //XML Attribute Constants
        private const string XMLVersionAttrib = "Version";
        private const string XMLModuleClassAttribute = "ModuleClass";
        private const string XMLMajorVersionAttribute = "MajorVersion";
        private const string XMLMinorVersionAttribute = "MinorVersion";

        /// <summary>
        /// These fields are readonly, so a ResourceVersion cannot change once built; the binary
        /// header writer takes all three values from it.
        /// </summary>
        public readonly ushort ModuleClass;
        public readonly byte MajorVersion;
        public readonly byte MinorVersion;

        public ResourceVersion(ushort moduleClass, byte majorVersion, byte minorVersion)
        {
            ModuleClass = moduleClass;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        public void SaveToXML(XmlElement parent)
        {
            var version = XMLUtils.AppendElement(parent, XMLVersionAttrib);
            XMLUtils.AppendAttribute(version, XMLModuleClassAttribute, ModuleClass.ToString());
            XMLUtils.AppendAttribute(version, XMLMajorVersionAttribute, MajorVersion.ToString());
            XMLUtils.AppendAttribute(version, XMLMinorVersionAttribute, MinorVersion.ToString());
        }

        /// <summary>
        /// This reads the Version child that SaveToXML writes; a missing element or attribute, or a
        /// value outside the ushort or byte range, throws to the caller.
        /// </summary>
        public static ResourceVersion LoadFromXml(XmlNode parent)
        {
            var module = XMLUtils.SubElement(parent, XMLVersionAttrib);
            var moduleClass = ushort.Parse(module.Attributes[XMLModuleClassAttribute].Value);
            var moduleMajorVersion = byte.Parse(module.Attributes[XMLMajorVersionAttribute].Value);
            var moduleMinorVersion = byte.Parse(module.Attributes[XMLMinorVersionAttribute].Value);
            return new ResourceVersion(moduleClass, moduleMajorVersion, moduleMinorVersion);
        }

        /// <summary>
        /// The class and major version must match exactly, while the requested minor may be equal
        /// or lower. Example: (5, 2, 3) supports (5, 2, 1), but not (5, 2, 4) or (5, 3, 0).
        /// </summary>
        public bool Supports(ushort moduleClass, byte majorVersion, byte minorVersion)
        {
            return moduleClass == ModuleClass && majorVersion == MajorVersion && minorVersion <= MinorVersion;
        }

        public override string ToString()
        {
            return string.Format(Resources.ResourceVersion_ToString_String_Format, ModuleClass, MajorVersion, MinorVersion);
        }
    }
}
