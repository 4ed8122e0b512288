/*
 * Serializable holders pair an assembly file path and a free-text comment with one custom
 * attribute of a chosen attribute type. The engine variant formats its attribute's description and
 * version parts as a display string.
 */
using System;
using DorsaTro.Common.FileHandling;
using DorsaTro.Attributes;
using DorsaTro.Common.Utils;

namespace DorsaTro.Common.FileHandling
{
    [Serializable]
    public class AssemblyInformation<T> where T : Attribute
    {
        string assemblyFile;
        T customAttribute;

        string assemblyComment;

        public string AssemblyFile
        {
            get { return assemblyFile; }
            set { this.assemblyFile = value; }
        }

        public string AssemblyComment
        {
            get { return assemblyComment; }
            set { assemblyComment = value; }
        }


        public T CustomAttribute
        {
            get { return customAttribute; }
            set { this.customAttribute = value; }
        }
    }

    [Serializable]
    public class EngineAssemblyInformation : AssemblyInformation<EngineFileAttribute>
    {
        /// <summary>
        /// Builds "Description vMajor.Minor.Build" from the attribute, e.g. description "Engine"
        /// with versions 2, 1 and 7 gives "Engine v2.1.7". Throws NullReferenceException if
        /// CustomAttribute was never set.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} v{1}.{2}.{3}", 
                    CustomAttribute.Description,
                    CustomAttribute.EngineMajorVersion,
                    CustomAttribute.EngineMinorVersion,
                    CustomAttribute.EngineBuildVersion);
        }
    }
}
