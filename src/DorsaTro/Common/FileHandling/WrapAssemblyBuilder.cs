/*
 * Packs firmware images and optional XML safety configurations into a generated .NET assembly file
 * and reads them back. Save defines a dynamic assembly whose version and custom attribute carry
 * the firmware update information. It then writes each FirmwareFileInfo, with its bytes encrypted,
 * and each safety config as named manifest resources. The LoadFrom overloads load such a file and
 * recover the attribute, the decrypted images or the parsed configs. Deriving from
 * MarshalByRefObject lets an instance be used by reference from another AppDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.IO;
using System.Resources;
using System.Collections;
using System.Xml.Linq;

using DorsaTro.Attributes;
using DorsaTro.Common.Utils;
using DorsaTro.Common.IO;

namespace DorsaTro.Common.FileHandling
{
    public class WrapAssemblyBuilder : MarshalByRefObject
    {
        public WrapAssemblyBuilder()
        {
        }


        /// <summary>
        /// Fills both ref parameters. The attribute is set if present and left unchanged otherwise.
        /// One FirmwareFileInfo is added per manifest resource that holds one, so loadedFips must
        /// be non-null.
        /// </summary>
        public void LoadFrom(string SLBOPFile, ref PELRETOFirmwareUpdateInformationAttribute customAttributes, ref List<FirmwareFileInfo> loadedFips)
        {
            Assembly a = Assembly.LoadFile(SLBOPFile);

            object[] attributes = a.GetCustomAttributes(typeof(PELRETOFirmwareUpdateInformationAttribute), false);
            if (attributes.Length > 0)
            {
                customAttributes = attributes[0] as PELRETOFirmwareUpdateInformationAttribute;
            }


            foreach (string gatheredResourceNames in a.GetManifestResourceNames())
            {
                ResourceReader reader = new ResourceReader(a.GetManifestResourceStream(gatheredResourceNames));

                // Only the last FirmwareFileInfo in each resource is kept. Save writes one per
                // resource, named after its original filename.
                FirmwareFileInfo info = null;
                foreach (DictionaryEntry entry in reader)
                {
                    if (!(entry.Value is FirmwareFileInfo))
                        continue;
                    info = (FirmwareFileInfo)(entry.Value);
                    // Uses the same key and flag as the Encrypt call in Save. LoadBytes then
                    // replaces the stored encrypted bytes with a copy of the decrypted ones.
                    byte[] decrypted = Encryption.Decrypt(info.Binary, Encryption.EncryptionKey, true);
                    info.LoadBytes(decrypted);
                }
                if (info != null)
                    loadedFips.Add(info);
            }
        }


        public void LoadFrom(string file, ref List<XElement> loadedSafety)
        {
            Assembly a = Assembly.LoadFile(file);
            // Save names safety configs c0.bin, c1.bin and so on, and the "c" prefix filter
            // selects them. Each string entry is parsed back into an XElement.
            foreach (string gatheredResourceNames in a.GetManifestResourceNames().Where<String>(x=>x.StartsWith("c")))
            {

                ResourceReader reader = new ResourceReader(a.GetManifestResourceStream(gatheredResourceNames));

                foreach (DictionaryEntry entry in reader)
                {
                    if (!(entry.Value is string))
                        continue;
                    XElement currentXElement = XElement.Parse((string)entry.Value);
                    loadedSafety.Add(currentXElement);
                }
            }
        }


        /// <summary>
        /// Reads only the attribute and returns null when the assembly lacks it.
        /// </summary>
        public PELRETOFirmwareUpdateInformationAttribute LoadFrom(string SLBOPFile)
        {
            PELRETOFirmwareUpdateInformationAttribute result = null;
            Assembly a = Assembly.LoadFile(SLBOPFile);

            object[] attributes = a.GetCustomAttributes(typeof(PELRETOFirmwareUpdateInformationAttribute), false);
            if (attributes.Length > 0)
            {
                result = attributes[0] as PELRETOFirmwareUpdateInformationAttribute;
            }

            return result;
        }

        public void Save(string fileName, PELRETOFirmwareUpdateInformationAttribute customAttributes, List<FirmwareFileInfo> fileList)
        {
            // Uses a fixed title and description and writes no safety configs.
            Save(fileName,
                "DorsaTro Electronics Plc",
                "Firmware Storage Assembly",
                customAttributes,
                fileList,
                null);
        }

        public void Save(string fileName,
                string title,
                string description,
                PELRETOFirmwareUpdateInformationAttribute customAttributes,
                List<FirmwareFileInfo> fileList,
                List<XElement> safetyConfigs = null)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string directory = Path.GetDirectoryName(fileName);
            string justFileName = Path.GetFileName(fileName);

            // The assembly version takes the DLL major, minor and build numbers, e.g. 2, 5 and 14
            // give 2.5.14.0.
            AssemblyName assemblyName = new AssemblyName(name);
            // Add in version info into the assembly name
            assemblyName.Version = new Version(customAttributes.DLLMajorVersionNumber, 
                customAttributes.DLLMinorVersionNumber, 
                customAttributes.DLLBuildNumber);

            // Passing the target's directory makes assemblyBuilder.Save write the file into that
            // folder.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(
                assemblyName, AssemblyBuilderAccess.RunAndSave, directory);




            // Must match a PELRETOFirmwareUpdateInformationAttribute constructor's parameters in
            // order. Otherwise GetConstructor returns null and the builder throws. The value array
            // below follows the same order.
            Type[] constructorTypes = new Type[]
            {
                typeof(ushort), typeof(string), typeof(string), typeof(byte), typeof(ushort),
                typeof(ushort),typeof(ushort),typeof(ushort),typeof(ushort),typeof(ushort), typeof(string)
            };

            CustomAttributeBuilder customAttributeBuilder =
                new CustomAttributeBuilder(typeof(PELRETOFirmwareUpdateInformationAttribute).GetConstructor(constructorTypes), new object[]{
                   customAttributes.ModelCode, customAttributes.AllowedModels,customAttributes.HardwareVarient,customAttributes.ModelVarient,
                    customAttributes.DLLMajorVersionNumber,customAttributes.DLLMinorVersionNumber,customAttributes.DLLBuildNumber,
                    customAttributes.ApplicationMajorVersion,customAttributes.ApplicationMinorVersion,customAttributes.ApplicationBuildVersion,
                    customAttributes.OriginalProject});

            assemblyBuilder.SetCustomAttribute(customAttributeBuilder);

            String PELRETOCopyright = "Copyright © DorsaTro Electronics ";
            string copyrightWithYear = PELRETOCopyright + DateTime.Now.ToString("yyyy");
            assemblyBuilder.DefineVersionInfoResource(title, string.Format("{0}.{1}.{2}",
                customAttributes.DLLMajorVersionNumber,
                customAttributes.DLLMinorVersionNumber,
                customAttributes.DLLBuildNumber), "DorsaTro Electronics", copyrightWithYear, "");

            CustomAttributeBuilder titleAttributeBuilder = new CustomAttributeBuilder(
                typeof(AssemblyTitleAttribute).GetConstructor(new Type[] { typeof(string) }),
                new object[] { title });

            assemblyBuilder.SetCustomAttribute(titleAttributeBuilder);
            CustomAttributeBuilder descriptionAttributeBuilder = new CustomAttributeBuilder(
                typeof(AssemblyDescriptionAttribute).GetConstructor(new Type[] { typeof(string) }),
                new object[] { description });
            assemblyBuilder.SetCustomAttribute(descriptionAttributeBuilder);

            // The module file name equals the saved file name, so everything is written into that
            // single file.
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule(name, justFileName);

            List<byte[]> originalBinaries = new List<byte[]>();
            // The original byte arrays are kept so the caller's objects can be restored after
            // saving. Each image is encrypted in place and then serialized into a resource named
            // after its original filename.
            foreach (FirmwareFileInfo fi in fileList)
            {
                IResourceWriter resourceWriter = moduleBuilder.DefineResource(fi.OriginalFilename, string.Empty, ResourceAttributes.Public);
                originalBinaries.Add(fi.Binary);
                fi.LoadBytes(Encryption.Encrypt(fi.Binary, Encryption.EncryptionKey, true));

                resourceWriter.AddResource(fi.OriginalFilename, fi);
            }
            if (safetyConfigs != null)
            {
                int counter = 0;
                foreach(XElement xe in safetyConfigs)
                {
                    // Names run c0.bin, c1.bin and so on in list order; LoadFrom finds them by the
                    // "c" prefix.
                    string name2 = GetSafetyConfigName(counter);
                    IResourceWriter resourceWriter = moduleBuilder.DefineResource(name2, string.Empty, ResourceAttributes.Public);
                    resourceWriter.AddResource(name2, xe.ToString());
                    counter++;
                }
            }

            try
            {
                assemblyBuilder.Save(justFileName);
            }
            finally
            {
                // Runs even if saving fails. It puts back each FirmwareFileInfo's unencrypted
                // bytes by list index, which matches the order they were collected in.
                for (int i = 0; i < originalBinaries.Count; i++)
                {
                    fileList[i].LoadBytes(originalBinaries[i]);
                }
            }
        }

        /// <summary>
        /// E.g. 3 gives "c3.bin".
        /// </summary>
        private string GetSafetyConfigName(int safetyConfigNo)
        {
            return string.Format("c{0}.bin",safetyConfigNo);
        }
    }
}
