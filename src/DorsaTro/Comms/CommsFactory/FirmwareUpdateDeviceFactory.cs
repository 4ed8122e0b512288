/*
 * Singleton factory that maps a bootloader class number to a constructor building an
 * IFirmwareUpdateDevice from a channel and a device address. Building the static instance
 * registers this program's own assembly first. It then registers every DLL found anywhere below a
 * folder located through ProjectRoot.FindUnderRoot, using FactoryBase's RegisterPrivateAssembly.
 * CreateDevice looks the constructor up by the decimal text of the descriptor's BootloaderClass.
 */
using System;
using System.IO;
using System.Reflection;
using DorsaTro.Attributes;
using DorsaTro.Common.Factories;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms.CommsFactory
{
    public class FirmwareUpdateDeviceFactory : FactoryBase<IFirmwareUpdateDevice, FirmwareUpdateDeviceFactoryAttribute, FirmwareUpdateDeviceFactory.FirmwareUpdateDeviceConstructor>
    {
        public delegate IFirmwareUpdateDevice FirmwareUpdateDeviceConstructor(ICommsChannel arg1, int arg2);

        
        private FirmwareUpdateDeviceFactory() : base(null)
        {
            // The device classes built into this program register first, so a plug-in DLL that
            // carries one of the same classes cannot take its name.
            RegisterPrivateAssembly(typeof(FirmwareUpdateDeviceFactory).Assembly);

            FirstChanceLoadPrivateAssemblies();
        }

        
        public static FirmwareUpdateDeviceFactory Instance
        {
            get
            {
                return _Instance;
            }
        }

        void FirstChanceLoadPrivateAssemblies()
        {
            string thisDir = ProjectRoot.FindUnderRoot(StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒉᒾᓙᓍᓊᓝᓎᒉᒯᓒᓕᓎᓜ"), StringDecoder.Decode("ᒸᓞᓝᓙᓞᓝᒉᒫᓒᓗᓊᓛᓒᓎᓜᓅᒪᓙᓙᓜᒉᓊᓗᓍᒉᒹᓊᓌᓔᓊᓐᓎᓜ"));

            try
            {
                if (!string.IsNullOrEmpty(thisDir) && Directory.Exists(thisDir))
                {
                    // Subfolders are searched too. A file that fails to load or register is
                    // skipped on its own, and the outer catch drops errors from the folder walk
                    // itself, so no load failure stops the factory from being built.
                    foreach (string file in Directory.GetFiles(thisDir, StringDecoder.Decode("ᒓᒗᓍᓕᓕ"), SearchOption.AllDirectories))
                    {
                        try
                        {
                            Assembly asm = Assembly.LoadFile(file);
                            RegisterPrivateAssembly(asm);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public IFirmwareUpdateDevice CreateDevice(BootloaderDescriptor descriptor, ICommsChannel channel, int deviceAddress)
        {
            // A BootloaderClass of 5 is looked up under the key "5", and the returned delegate is
            // invoked at once with the channel and address.
            return ConstructorFor(descriptor.BootloaderClass.ToString()).Invoke(channel, deviceAddress);
        }

        public void Access()
        {
            ;
        }

        private static FirmwareUpdateDeviceFactory _Instance = new FirmwareUpdateDeviceFactory();
    }
}
