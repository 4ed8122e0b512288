using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// The resources of one base name and culture read from a file beside the program named
    /// "baseName.culture.extension" ("baseName.extension" for the invariant culture), where the
    /// extension is "resources" for a compiled file or "resx" for an XML one. A missing file
    /// gives an empty set.
    /// </summary>
    [ComVisible(true)]
    public class ResourcesResourceSet : CustomResourceSet
    {
        public ResourcesResourceSet(string baseName, System.Globalization.CultureInfo culture, string extension)
            : base(CreateReader(FileName(baseName, culture, extension), extension))
        {
            this.extension = extension;
        }

        public override Type GetDefaultReader()
        {
            return IsResX(extension) ? typeof(ResXResourceReader) : typeof(ResourceReader);
        }

        public override Type GetDefaultWriter()
        {
            return IsResX(extension) ? typeof(ResXResourceWriter) : typeof(ResourceWriter);
        }

        private static string FileName(string baseName, System.Globalization.CultureInfo culture, string extension)
        {
            string name = string.IsNullOrEmpty(culture.Name)
                ? string.Format("{0}.{1}", baseName, extension)
                : string.Format("{0}.{1}.{2}", baseName, culture.Name, extension);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        private static IResourceReader CreateReader(string fileName, string extension)
        {
            if (!File.Exists(fileName))
            {
                return new EmptyResourceReader();
            }
            return IsResX(extension) ? (IResourceReader)new ResXResourceReader(fileName) : new ResourceReader(fileName);
        }

        private static bool IsResX(string extension)
        {
            return string.Equals(extension, "resx", StringComparison.OrdinalIgnoreCase);
        }

        private sealed class EmptyResourceReader : IResourceReader
        {
            public IDictionaryEnumerator GetEnumerator()
            {
                return new Hashtable().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void Close()
            {
            }

            public void Dispose()
            {
            }
        }

        private string extension;
    }
}
