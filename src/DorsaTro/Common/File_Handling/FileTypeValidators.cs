/*
 * Chooses and runs a check that a file is of an expected kind. FileTypeValidatorFactory maps a
 * PelretoFileTypes code to a validator. The network and project validators first parse the file as
 * XML through the protected XmlFileValidator.Run, which hands back the parsed document, and then
 * compare its root element name with a decoded string.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace DorsaTro.Common.File_Handling
    {
    public class FileTypeValidatorFactory
        {
        public static IFileTypeValidator Create(PelretoFileTypes code)
            {
            // Codes other than the two RDT kinds fall through to DefaultFileTypeValidator.
            switch( code )
                {
                case PelretoFileTypes.RDTNetworkFile:
                    return new RdtNetworkFileValidator();

                case PelretoFileTypes.RDTProjectFile:
                    return new RdtProjectFileValidator();

                default:
                    return new DefaultFileTypeValidator();
                }
            }
        }

    public class RdtNetworkFileValidator : XmlFileValidator, IFileTypeValidator
        {
        /// <summary>
        /// Because this class lists IFileTypeValidator again, calls through that interface reach
        /// this Run rather than the base class Run it hides.
        /// </summary>
        public bool Run(FileInfo file)
            {
            bool results;
            try
                {
                XDocument doc;
                results = this.Run(file, out doc);
                // The root is read only when parsing succeeded, so doc is not null here.
                if ( results )
                    results = doc.Root.Name == StringDecoder.Decode("ᒷᓘᓍᓎᒷᓎᓝᓠᓘᓛᓔ");
                }
            catch ( Exception ) // Just in case, but the run method already has a try/catch block
                {
                results = false;
                }

            return results;
            }
        }

    public class XmlFileValidator : IFileTypeValidator
        {
        public bool Run(FileInfo file)
            {
            XDocument doc;
            return this.Run(file, out doc);
            }

        /// <summary>
        /// Returns false and a null doc for any load failure, such as a missing file or malformed
        /// XML.
        /// </summary>
        protected bool Run(FileInfo file, out XDocument doc)
            {
            bool results;
            try
                {
                doc = XDocument.Load(file.FullName);
                results = true;
                }
            catch ( Exception )
                {
                doc = null;
                results = false;
                }

            return results;
            }
        }

    public class RdtProjectFileValidator : XmlFileValidator, IFileTypeValidator
        {
        public bool Run(FileInfo file)
            {
            XDocument doc;
            bool results = this.Run(file, out doc);
            try
                {
                if ( results )
                    results = doc.Root.Name == StringDecoder.Decode("ᒹᓛᓘᓓᓎᓌᓝ");
                }
            catch ( Exception ) // Just in case, but the run method already has a try/catch block
                {
                results = false;
                }

            return results;
            }
        }
    }
