// A device stand-in, not an outside library: a plain simulated generator-controller module on USB,
// found and opened through the Nefarius.Drivers.WinUSB stand-in. It enumerates under the modules'
// device interface GUID (vendor 0x1B90, product 1), hands out its module and bootloader
// descriptors over the control pipe, and answers Gencomm (Modbus function 0x03 read holding
// registers, 0x10 write multiple registers) on its bulk pipes from the register map it holds.
// Writes change the map. The file transfer and PIN registers go to its ModuleFileStore.
//
// Plugged in or not: no module is plugged in by default. FLASHTOOL_SIM_USB=1 in the environment
// plugs one in when the USB stand-ins are first used; FLASHTOOL_SIM_USB=<file path> keeps one
// plugged in while that file exists (create or delete it to plug or unplug); either holds a
// configuration (Configured). SimulatedUsbModule.Plug()/Unplug() plug one
// in or out at any time, and each raises the device arrival/removal notification that the
// Nefarius.Utilities.DeviceManagement stand-in's DeviceNotificationListener passes on.

using System;
using System.Collections.Generic;
using System.Threading;
using Nefarius.Drivers.WinUSB;

namespace Stubs.Devices
{
    /// <summary>
    /// One simulated USB module. Its identity is fixed at construction; its registers can be read
    /// and written by the program over USB and by tests through the indexer.
    /// </summary>
    public partial class SimulatedUsbModule
    {
        public const string EnvironmentVariable = "FLASHTOOL_SIM_USB";

        public const ushort VendorId = 0x1B90;
        public const ushort ProductId = 0x0001;

        /// <summary>
        /// The device interface GUID the module's driver registers, in application and bootloader
        /// mode alike.
        /// </summary>
        public static readonly Guid InterfaceGuid = new Guid("{0019C1AD-75F8-47E1-B210-7FD77808A1C8}");

        public const ushort DefaultModelCode = 0x1C98;
        public const ulong DefaultUsbIdentifier = 123456789;

        /// <summary>
        /// Value of <see cref="Mode"/> while the module runs its application and speaks Gencomm.
        /// </summary>
        public const ushort GencomMode = 0;

        /// <summary>
        /// Largest packet on the bulk pipes. A reply is sent in packets of this size, ended by a
        /// shorter packet (an empty one if the reply fills its last packet).
        /// </summary>
        public const int MaxPacketSize = 64;

        private const byte VendorRequestIn = 0xC0;
        private const byte ModuleDescriptorRequest = 0;
        private const byte BootloaderDescriptorRequest = 1;

        private static readonly object busLock = new object();
        private static readonly List<SimulatedUsbModule> plugged = new List<SimulatedUsbModule>();
        private static int plugCount;

        /// <summary>
        /// Raised after a module is plugged in (true) or out (false), with the device it was listed
        /// as.
        /// </summary>
        internal static event Action<USBDeviceInfo, bool> PlugChanged;

        private readonly object syncRoot = new object();
        private readonly ushort[] registers = new ushort[0x10000];
        private readonly Queue<byte[]> inPackets = new Queue<byte[]>();
        private USBDeviceInfo info;

        /// <summary>
        /// The module's file memory, which takes the file transfer and PIN registers
        /// (0x8000-0x8051). Hooks marked "ModuleFileStore hook" hand it those registers.
        /// </summary>
        public ModuleFileStore Files { get; private set; }

        private static Timer followTimer;

        static SimulatedUsbModule()
        {
            string setting = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (setting == "1")
            {
                Plug(Configured(new SimulatedUsbModule()));
            }
            else if (!string.IsNullOrEmpty(setting))
            {
                Follow(setting);
            }
        }

        /// <summary>
        /// A module plugged in by the setting holds a configuration, as a module in use does, so
        /// that a fetch reads one: each part 256 bytes, erased (zero).
        /// </summary>
        private static SimulatedUsbModule Configured(SimulatedUsbModule module)
        {
            foreach (byte part in new[] { ModuleFileStore.MainConfiguration, ModuleFileStore.ExpansionConfiguration, ModuleFileStore.DisplayDefinition, ModuleFileStore.Language, ModuleFileStore.EngineFile })
                module.Files.PutPart(part, new byte[256]);
            return module;
        }

        /// <summary>
        /// Keeps one module plugged in while the file exists: creating it plugs the module in,
        /// deleting it unplugs the module. Checked twice a second.
        /// </summary>
        private static void Follow(string path)
        {
            SimulatedUsbModule module = Configured(new SimulatedUsbModule());
            followTimer = new Timer(delegate
            {
                if (System.IO.File.Exists(path))
                    Plug(module);
                else
                    Unplug(module);
            }, null, 0, 500);
        }

        /// <summary>
        /// A module running firmware major.minor.build, with a register map that agrees with its
        /// descriptor.
        /// </summary>
        public SimulatedUsbModule(ushort modelCode = DefaultModelCode, ushort major = 1, ushort minor = 2, ushort build = 3, ulong usbIdentifier = DefaultUsbIdentifier)
        {
            ModelCode = modelCode;
            HardwareVariant = 1;
            ModelVariant = 0;
            SoftwareMajorVersion = major;
            SoftwareMinorVersion = minor;
            SoftwareBuild = build;
            UsbIdentifier = usbIdentifier;
            BootloaderMajorVersion = 2;
            BootloaderMinorVersion = 0;
            BootloaderBuild = 5;
            BootloaderClass = 1;
            ChipId = 0x10016413;
            ChipIdExtension = 0;
            Mode = GencomMode;
            SeedRegisters();
            Files = new ModuleFileStore(address => this[address]); // ModuleFileStore hook
        }

        #region Plugging in and out

        /// <summary>
        /// The first module plugged in, or null if none is.
        /// </summary>
        public static SimulatedUsbModule Current
        {
            get
            {
                lock (busLock)
                {
                    return plugged.Count > 0 ? plugged[0] : null;
                }
            }
        }

        public static IList<SimulatedUsbModule> Plugged
        {
            get
            {
                lock (busLock)
                {
                    return plugged.ToArray();
                }
            }
        }

        /// <summary>
        /// Plugs in a new module with the default identity and returns it.
        /// </summary>
        public static SimulatedUsbModule Plug()
        {
            SimulatedUsbModule module = new SimulatedUsbModule();
            Plug(module);
            return module;
        }

        /// <summary>
        /// Plugs the module in; it shows up as a new device each time. Does nothing if it is
        /// plugged in already.
        /// </summary>
        public static void Plug(SimulatedUsbModule module)
        {
            USBDeviceInfo device;
            lock (busLock)
            {
                if (plugged.Contains(module))
                    return;
                plugCount++;
                lock (module.syncRoot)
                {
                    module.inPackets.Clear();
                    module.info = new USBDeviceInfo(module, string.Format(
                        @"\\?\usb#vid_{0:x4}&pid_{1:x4}#{2}&{3}#{4:B}", VendorId, ProductId, module.UsbIdentifier, plugCount, InterfaceGuid));
                    device = module.info;
                }
                plugged.Add(module);
            }
            PlugChanged?.Invoke(device, true);
        }

        /// <summary>
        /// Unplugs every module.
        /// </summary>
        public static void Unplug()
        {
            foreach (SimulatedUsbModule module in Plugged)
                Unplug(module);
        }

        public static void Unplug(SimulatedUsbModule module)
        {
            USBDeviceInfo device;
            lock (busLock)
            {
                if (!plugged.Remove(module))
                    return;
                lock (module.syncRoot)
                {
                    device = module.info;
                    module.info = null;
                    module.inPackets.Clear();
                    Monitor.PulseAll(module.syncRoot);
                }
            }
            PlugChanged?.Invoke(device, false);
        }

        /// <summary>
        /// The devices plugged in under a device interface.
        /// </summary>
        internal static USBDeviceInfo[] Devices(Guid interfaceGuid)
        {
            List<USBDeviceInfo> infos = new List<USBDeviceInfo>();
            if (interfaceGuid == InterfaceGuid)
            {
                lock (busLock)
                {
                    foreach (SimulatedUsbModule module in plugged)
                        infos.Add(module.info);
                }
            }
            return infos.ToArray();
        }

        public bool IsPlugged
        {
            get
            {
                lock (syncRoot)
                {
                    return info != null;
                }
            }
        }

        /// <summary>
        /// True while the module is plugged in as the device the info was listed for.
        /// </summary>
        internal bool IsPresentAs(USBDeviceInfo deviceInfo)
        {
            lock (syncRoot)
            {
                return info != null && info == deviceInfo;
            }
        }

        #endregion

        #region Identity

        public string DeviceDescription
        {
            get { return "Simulated USB module " + UsbIdentifier; }
        }

        public ushort ModelCode { get; private set; }
        public byte HardwareVariant { get; private set; }
        public byte ModelVariant { get; private set; }
        public ushort SoftwareMajorVersion { get; private set; }
        public ushort SoftwareMinorVersion { get; private set; }
        public ushort SoftwareBuild { get; private set; }
        public ulong UsbIdentifier { get; private set; }
        public ushort BootloaderMajorVersion { get; private set; }
        public ushort BootloaderMinorVersion { get; private set; }
        public ushort BootloaderBuild { get; private set; }
        public ushort BootloaderClass { get; private set; }
        public uint ChipId { get; private set; }
        public uint ChipIdExtension { get; private set; }

        /// <summary>
        /// The operating mode the module descriptor reports: <see cref="GencomMode"/> while the
        /// application runs. Only Gencom mode answers on the bulk pipes.
        /// </summary>
        public ushort Mode { get; set; }

        #endregion

        #region Register map

        /// <summary>
        /// One holding register.
        /// </summary>
        public ushort this[ushort address]
        {
            get
            {
                lock (syncRoot)
                {
                    return registers[address];
                }
            }
            set
            {
                lock (syncRoot)
                {
                    registers[address] = value;
                }
            }
        }

        public ushort[] ReadRegisters(ushort start, int count)
        {
            lock (syncRoot)
            {
                ushort[] values = new ushort[count];
                Array.Copy(registers, start, values, 0, count);
                return values;
            }
        }

        public void WriteRegisters(ushort start, params ushort[] values)
        {
            lock (syncRoot)
            {
                Array.Copy(values, 0, registers, start, values.Length);
            }
        }

        /// <summary>
        /// Identity and version registers as the module info fetcher reads them. Versions are
        /// packed major in the high byte, minor in the low byte; registers not set here read 0.
        /// </summary>
        private void SeedRegisters()
        {
            ModuleRegisters.Seed(registers, ModelCode, SoftwareMajorVersion, SoftwareMinorVersion, UsbIdentifier);
            registers[0x1002] = 0x0200;                     // control function flags 2: the reset key at 4104 is taken
            registers[0x8D0C] = ModuleRegisters.Packed(BootloaderMajorVersion, BootloaderMinorVersion); // current bootloader
        }

        #endregion

        #region USB side

        /// <summary>
        /// A vendor read on the control pipe: request 0 gives the module descriptor (16 bytes in
        /// the legacy form, 24 otherwise), request 1 the 16-byte bootloader descriptor. Returns null
        /// (a stall) for anything else.
        /// </summary>
        internal byte[] ControlIn(byte requestType, byte request, int value, int index, int length)
        {
            byte[] descriptor = null;
            if (requestType == VendorRequestIn && request == ModuleDescriptorRequest)
            {
                descriptor = ModuleDescriptor(length < 24 ? 16 : 24);
            }
            else if (requestType == VendorRequestIn && request == BootloaderDescriptorRequest)
            {
                descriptor = BootloaderDescriptor();
            }
            if (descriptor != null && descriptor.Length > length)
            {
                Array.Resize(ref descriptor, length);
            }
            return descriptor;
        }

        private byte[] ModuleDescriptor(int length)
        {
            byte[] d = new byte[length];
            PutWord(d, 0, ModelCode);
            d[2] = HardwareVariant;
            d[3] = ModelVariant;
            PutWord(d, 4, (ushort)UsbIdentifier);
            PutWord(d, 6, (ushort)(UsbIdentifier >> 16));
            PutWord(d, 8, SoftwareMajorVersion);
            PutWord(d, 10, SoftwareMinorVersion);
            PutWord(d, 12, SoftwareBuild);
            PutWord(d, 14, Mode);
            if (length == 24)
            {
                for (int i = 0; i < 4; i++)
                    PutWord(d, 16 + 2 * i, (ushort)(UsbIdentifier >> (16 * i)));
            }
            return d;
        }

        private byte[] BootloaderDescriptor()
        {
            byte[] d = new byte[16];
            PutWord(d, 0, BootloaderMajorVersion);
            PutWord(d, 2, BootloaderMinorVersion);
            PutWord(d, 4, BootloaderBuild);
            PutWord(d, 6, BootloaderClass);
            PutWord(d, 8, (ushort)ChipId);
            PutWord(d, 10, (ushort)(ChipId >> 16));
            PutWord(d, 12, (ushort)ChipIdExtension);
            PutWord(d, 14, (ushort)(ChipIdExtension >> 16));
            return d;
        }

        private static void PutWord(byte[] buffer, int offset, ushort value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
        }

        /// <summary>
        /// A request arrives on the bulk out pipe; its reply, if any, is queued for the bulk in
        /// pipe at once.
        /// </summary>
        internal void BulkOut(byte[] buffer, int offset, int length)
        {
            byte[] request = new byte[length];
            Array.Copy(buffer, offset, request, 0, length);
            byte[] reply = Files.Silent ? null : Answer(request); // ModuleFileStore hook: a silent module answers nothing
            if (reply == null)
                return;

            lock (syncRoot)
            {
                for (int start = 0; start <= reply.Length; start += MaxPacketSize)
                {
                    int size = Math.Min(MaxPacketSize, reply.Length - start);
                    byte[] packet = new byte[size];
                    Array.Copy(reply, start, packet, 0, size);
                    inPackets.Enqueue(packet);
                }
                Monitor.PulseAll(syncRoot);
            }
        }

        /// <summary>
        /// Reads the next packet from the bulk in pipe, waiting up to timeout milliseconds for one.
        /// Returns -1 if none came or the module was unplugged meanwhile.
        /// </summary>
        internal int BulkIn(byte[] buffer, int offset, int length, int timeout)
        {
            lock (syncRoot)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                while (inPackets.Count == 0 && info != null)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !Monitor.Wait(syncRoot, left))
                        return -1;
                }
                if (info == null)
                    return -1;
                byte[] packet = inPackets.Dequeue();
                int size = Math.Min(length, packet.Length);
                Array.Copy(packet, 0, buffer, offset, size);
                return size;
            }
        }

        /// <summary>
        /// The reply to one request from the host, or null for none. In Gencom mode a request is a
        /// Modbus frame without checksum: address (or USB packet ID), function code, data; the
        /// reply echoes the address.
        /// </summary>
        protected virtual byte[] Answer(byte[] request)
        {
            if (Mode == BootloaderMode)
                return AnswerBootloader(request);
            if (Mode != GencomMode || request.Length < 2)
                return null;

            byte address = request[0];
            byte function = request[1];
            switch (function)
            {
                case 0x03:
                    return ReadHoldingRegisters(request, address);
                case 0x10:
                    return ResetKeyWritten(request) ? null : WriteMultipleRegisters(request, address);
                default:
                    return ModbusException(address, function, 0x01);
            }
        }

        private byte[] ReadHoldingRegisters(byte[] request, byte address)
        {
            if (request.Length < 6)
                return ModbusException(address, 0x03, 0x03);

            int start = (request[2] << 8) | request[3];
            int count = (request[4] << 8) | request[5];
            if (count < 1 || count > 125)
                return ModbusException(address, 0x03, 0x03);
            if (start + count > registers.Length)
                return ModbusException(address, 0x03, 0x02);

            byte[] reply = new byte[3 + 2 * count];
            reply[0] = address;
            reply[1] = 0x03;
            reply[2] = (byte)(2 * count);
            ushort[] values = Files.Read((ushort)start, count) ?? ReadRegisters((ushort)start, count); // ModuleFileStore hook
            for (int i = 0; i < count; i++)
            {
                reply[3 + 2 * i] = (byte)(values[i] >> 8);
                reply[4 + 2 * i] = (byte)values[i];
            }
            return reply;
        }

        private byte[] WriteMultipleRegisters(byte[] request, byte address)
        {
            if (request.Length < 7)
                return ModbusException(address, 0x10, 0x03);

            int start = (request[2] << 8) | request[3];
            int count = (request[4] << 8) | request[5];
            int byteCount = request[6];
            if (count < 1 || count > 123 || byteCount != 2 * count || request.Length < 7 + byteCount)
                return ModbusException(address, 0x10, 0x03);
            if (start + count > registers.Length)
                return ModbusException(address, 0x10, 0x02);

            ushort[] values = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = (ushort)((request[7 + 2 * i] << 8) | request[8 + 2 * i]);
            }
            bool? taken = Files.Write((ushort)start, values); // ModuleFileStore hook: refused, taken, or not its registers
            if (taken == false)
                return ModbusException(address, 0x10, 0x03);
            if (taken == null)
                WriteRegisters((ushort)start, values);
            return new byte[] { address, 0x10, request[2], request[3], request[4], request[5] };
        }

        private static byte[] ModbusException(byte address, byte function, byte code)
        {
            return new byte[] { address, (byte)(function | 0x80), code };
        }

        #endregion
    }
}
