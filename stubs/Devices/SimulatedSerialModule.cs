// A device stand-in, not an outside library: a plain simulated generator-controller module on a
// serial link. It sits on a pseudo-terminal (Linux), whose other end the program opens as a serial
// port, and answers Modbus RTU as slave 10 from the register map it holds (function 0x03 read
// holding registers, 0x10 write multiple registers; writes change the map; the file transfer and
// PIN registers go to its ModuleFileStore). Once told to update (a class 4 bootloader request
// arrives), it answers the class 4 bootloader protocol instead and keeps what is written to its
// flash, until told to quit to its application.
//
// The program finds the port through FLASHTOOL_SERIAL_PORTS (see PortEnumerator): the paths named
// there are listed as serial ports while they exist. Mono's SerialPort opens a pseudo-terminal
// only with PtyModemLines.so preloaded (see PtyModemLines.c).
//
// Tests start one in their own process (new SimulatedSerialModule(), Start(path), Stop()). To run
// one beside the program, build it on its own and give it the path to make:
//   mcs -out:bin/SerialModule.exe stubs/Devices/SimulatedSerialModule.cs stubs/Devices/ModuleFileStore.cs stubs/Devices/ModuleRegisters.cs
//   mono bin/SerialModule.exe /tmp/flashtool-serial0      (Ctrl+C stops it)

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs.Devices
{
    /// <summary>
    /// One simulated serial module. Its identity is fixed at construction; its registers can be read
    /// and written by the program over the link and by tests through the indexer.
    /// </summary>
    public class SimulatedSerialModule : IDisposable
    {
        public const byte SlaveAddress = 10;
        public const ushort DefaultModelCode = 0x1C98;

        /// <summary>
        /// Size of the flash the bootloader writes; addresses at or past it are refused.
        /// </summary>
        public const uint FlashSize = 0x100000;

        #region Class 4 bootloader protocol

        private const byte RequestStart = 0xFC;
        private const byte ReplyStart = 0xFD;
        private const byte FrameEnd = 0xFE;
        private const byte Escape = 0xFF;

        private const byte FetchStatus = 0;
        private const byte ClearStatus = 1;
        private const byte FetchVersion = 2;
        private const byte FlashWrite = 3;
        private const byte FlashVerify = 4;
        private const byte QuitToApp = 11;

        private const byte StatusIdle = 0;
        private const byte StatusSuccess = 2;
        private const byte StatusInvalidAddress = 3;
        private const byte StatusFailure = 4;

        #endregion

        private readonly object syncRoot = new object();
        private readonly ushort[] registers = new ushort[0x10000];
        private readonly byte[] flash = new byte[FlashSize];
        private readonly List<byte> received = new List<byte>();
        private readonly List<byte> bootFrame = new List<byte>();
        private bool inBootFrame;
        private byte bootStatus = StatusIdle;
        private int master = -1;
        private int slave = -1;
        private string link;
        private Thread reader;
        private volatile bool stopping;

        /// <summary>
        /// A module running firmware major.minor.build, with a register map that agrees with the
        /// version its bootloader reports.
        /// </summary>
        public SimulatedSerialModule(ushort modelCode = DefaultModelCode, ushort major = 1, ushort minor = 2, ushort build = 3, ulong serialNumber = 987654321)
        {
            ModelCode = modelCode;
            HardwareVariant = 1;
            ModelVariant = 0;
            SoftwareMajorVersion = major;
            SoftwareMinorVersion = minor;
            SoftwareBuild = build;
            SerialNumber = serialNumber;
            for (int i = 0; i < flash.Length; i++)
                flash[i] = 0xFF;
            SeedRegisters();
            Files = new ModuleFileStore(address => this[address]);
        }

        /// <summary>
        /// The module's file memory, which takes the file transfer and PIN registers
        /// (0x8000-0x8051).
        /// </summary>
        public ModuleFileStore Files { get; private set; }

        #region Identity

        public ushort ModelCode { get; private set; }
        public byte HardwareVariant { get; private set; }
        public byte ModelVariant { get; private set; }
        public ushort SoftwareMajorVersion { get; private set; }
        public ushort SoftwareMinorVersion { get; private set; }
        public ushort SoftwareBuild { get; private set; }
        public ulong SerialNumber { get; private set; }

        /// <summary>
        /// True while the module runs its bootloader rather than its application.
        /// </summary>
        public bool InBootloader { get; private set; }

        /// <summary>
        /// The path the program opens: the link made at Start, or the pseudo-terminal's own name.
        /// </summary>
        public string PortName { get; private set; }

        #endregion

        #region Starting and stopping

        /// <summary>
        /// Opens the pseudo-terminal and starts answering on it. With a path given, a symbolic link
        /// of that name is made to the terminal (replacing one left over) and is the PortName.
        /// </summary>
        public void Start(string path = null)
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("No pseudo-terminal: " + Marshal.GetLastWin32Error());
            byte[] name = new byte[128];
            ptsname_r(master, name, (IntPtr)name.Length);
            string terminal = System.Text.Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));

            // The module keeps its own end of the terminal open and raw, so that the program can
            // open and close the port at will and no byte is echoed or changed on the way.
            slave = open(terminal, O_RDWR | O_NOCTTY);
            byte[] settings = new byte[256];
            tcgetattr(slave, settings);
            cfmakeraw(settings);
            tcsetattr(slave, 0, settings);

            PortName = terminal;
            if (path != null)
            {
                unlink(path);
                if (symlink(terminal, path) != 0)
                    throw new IOException("Cannot make " + path);
                link = path;
                PortName = path;
            }

            stopping = false;
            reader = new Thread(Run) { IsBackground = true, Name = "Simulated serial module" };
            reader.Start();
        }

        /// <summary>
        /// Stops answering and closes the terminal, which then no longer exists.
        /// </summary>
        public void Stop()
        {
            if (reader == null)
                return;
            stopping = true;
            reader.Join();
            reader = null;
            if (link != null)
                unlink(link);
            link = null;
            close(slave);
            close(master);
            slave = master = -1;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            byte[] buffer = new byte[4096];
            PollFd[] fds = { new PollFd { fd = master, events = POLLIN } };
            while (!stopping)
            {
                // A gap in the traffic ends a Modbus frame: what is left over is dropped.
                if (poll(fds, (IntPtr)1, 50) <= 0)
                {
                    lock (syncRoot)
                        received.Clear();
                    continue;
                }
                int count = read(master, buffer, (IntPtr)buffer.Length).ToInt32();
                for (int i = 0; i < count; i++)
                    Receive(buffer[i]);
            }
        }

        private void Send(List<byte> bytes)
        {
            byte[] data = bytes.ToArray();
            int done = 0;
            while (done < data.Length)
            {
                byte[] rest = new byte[data.Length - done];
                Array.Copy(data, done, rest, 0, rest.Length);
                int sent = write(master, rest, (IntPtr)rest.Length).ToInt32();
                if (sent <= 0)
                    return;
                done += sent;
            }
        }

        #endregion

        #region Register map

        /// <summary>
        /// One holding register.
        /// </summary>
        public ushort this[ushort address]
        {
            get { lock (syncRoot) return registers[address]; }
            set { lock (syncRoot) registers[address] = value; }
        }

        private void SeedRegisters()
        {
            ModuleRegisters.Seed(registers, ModelCode, SoftwareMajorVersion, SoftwareMinorVersion, SerialNumber);
        }

        #endregion

        #region Flash

        /// <summary>
        /// Bytes of the flash the bootloader writes; unwritten bytes read 0xFF.
        /// </summary>
        public byte[] ReadFlash(uint address, int length)
        {
            lock (syncRoot)
            {
                byte[] bytes = new byte[length];
                Array.Copy(flash, address, bytes, 0, length);
                return bytes;
            }
        }

        #endregion

        #region Receiving

        private void Receive(byte b)
        {
            lock (syncRoot)
            {
                // The application takes a bootloader request as the order to update: the module
                // runs its bootloader from then on. 0xFC is no slave address, so it can only start
                // a bootloader request where a Modbus frame would start.
                if (b == RequestStart && (InBootloader || received.Count == 0))
                {
                    InBootloader = true;
                    bootFrame.Clear();
                    inBootFrame = true;
                }
                else if (InBootloader)
                {
                    ReceiveBootloader(b);
                }
                else
                {
                    received.Add(b);
                    ReceiveModbus();
                }
            }
        }

        #endregion

        #region Modbus RTU

        /// <summary>
        /// Answers the frame received once it is whole: slave address, function code, data and the
        /// CRC, low byte first. Frames for another slave and frames with a bad CRC get no answer.
        /// </summary>
        private void ReceiveModbus()
        {
            if (received.Count < 2)
                return;
            int length;
            switch (received[1])
            {
                case 0x03:
                    length = 8;
                    break;
                case 0x10:
                    if (received.Count < 7)
                        return;
                    length = 9 + received[6];
                    break;
                default:
                    length = 4;
                    break;
            }
            if (received.Count < length)
                return;

            byte[] frame = received.GetRange(0, length).ToArray();
            received.RemoveRange(0, length);
            if (Crc(frame, frame.Length) != 0 || frame[0] != SlaveAddress || Files.Silent)
                return;

            List<byte> reply = Answer(frame);
            ushort crc = Crc(reply.ToArray(), reply.Count);
            reply.Add((byte)crc);
            reply.Add((byte)(crc >> 8));
            Send(reply);
        }

        private List<byte> Answer(byte[] frame)
        {
            byte function = frame[1];
            List<byte> reply = new List<byte> { frame[0], function };
            int start = (frame[2] << 8) | frame[3];
            int count = (frame[4] << 8) | frame[5];
            switch (function)
            {
                case 0x03:
                    if (count < 1 || count > 125 || start + count > registers.Length)
                        return Exception(frame, 0x02);
                    ushort[] values = Files.Read((ushort)start, count);
                    reply.Add((byte)(2 * count));
                    for (int i = 0; i < count; i++)
                    {
                        ushort value = values != null ? values[i] : registers[start + i];
                        reply.Add((byte)(value >> 8));
                        reply.Add((byte)value);
                    }
                    return reply;

                case 0x10:
                    if (count < 1 || count > 123 || frame[6] != 2 * count || start + count > registers.Length)
                        return Exception(frame, 0x02);
                    ushort[] words = new ushort[count];
                    for (int i = 0; i < count; i++)
                        words[i] = (ushort)((frame[7 + 2 * i] << 8) | frame[8 + 2 * i]);
                    return Write(frame, start, words);

                default:
                    return Exception(frame, 0x01);
            }
        }

        /// <summary>
        /// The file store takes or refuses the writes to its registers; the others change the map.
        /// The reply echoes the request's address and count.
        /// </summary>
        private List<byte> Write(byte[] frame, int start, ushort[] words)
        {
            bool? taken = Files.Write((ushort)start, words);
            if (taken == false)
                return Exception(frame, 0x03);
            if (taken == null)
                Array.Copy(words, 0, registers, start, words.Length);
            return new List<byte> { frame[0], frame[1], frame[2], frame[3], frame[4], frame[5] };
        }

        private static List<byte> Exception(byte[] frame, byte code)
        {
            return new List<byte> { frame[0], (byte)(frame[1] | 0x80), code };
        }

        /// <summary>
        /// The Modbus CRC of the first count bytes; 0 over a frame that ends in its own CRC.
        /// </summary>
        private static ushort Crc(byte[] bytes, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        #endregion

        #region Class 4 bootloader

        /// <summary>
        /// A request is 0xFC, the byte-stuffed payload and its CRC (low byte first), then 0xFE;
        /// 0xFF escapes the four marker values (0xFF 3 for 0xFC, 2 for 0xFD, 1 for 0xFE, 0 for 0xFF).
        /// </summary>
        private void ReceiveBootloader(byte b)
        {
            if (!inBootFrame)
                return;
            if (b != FrameEnd)
            {
                bootFrame.Add(b);
                return;
            }
            inBootFrame = false;

            List<byte> payload = new List<byte>();
            for (int i = 0; i < bootFrame.Count; i++)
            {
                byte value = bootFrame[i];
                if (value == Escape)
                {
                    if (++i == bootFrame.Count || bootFrame[i] > 3)
                        return;
                    value = (byte)(Escape - bootFrame[i]);
                }
                payload.Add(value);
            }
            if (payload.Count < 3 || Crc(payload.ToArray(), payload.Count) != 0)
                return;
            payload.RemoveRange(payload.Count - 2, 2);

            List<byte> reply = AnswerBootloader(payload);
            if (reply != null)
                SendBootloader(reply);
        }

        /// <summary>
        /// The reply to a request: 24 bytes of version, or 5 bytes led by the status. A request the
        /// bootloader does not know gets none.
        /// </summary>
        private List<byte> AnswerBootloader(List<byte> request)
        {
            switch (request[0])
            {
                case FetchStatus:
                    break;

                case FetchVersion:
                    return VersionReply();

                case ClearStatus:
                    bootStatus = StatusIdle;
                    break;

                case FlashWrite:
                case FlashVerify:
                    bootStatus = Flash(request);
                    break;

                case QuitToApp:
                    // The reply still goes out from the bootloader; the application runs after it.
                    InBootloader = false;
                    bootStatus = StatusIdle;
                    return new List<byte> { StatusIdle, 0, 0, 0, 0 };

                default:
                    return null;
            }
            return new List<byte> { bootStatus, 0, 0, 0, 0 };
        }

        /// <summary>
        /// Write and verify carry the address (4 bytes) and length (2 bytes), low byte first, then
        /// the data.
        /// </summary>
        private byte Flash(List<byte> request)
        {
            if (request.Count < 7)
                return StatusFailure;
            uint address = (uint)(request[1] | request[2] << 8 | request[3] << 16 | request[4] << 24);
            int length = request[5] | request[6] << 8;
            if (request.Count != 7 + length || length > 256)
                return StatusFailure;
            if (address >= FlashSize || address + length > FlashSize)
                return StatusInvalidAddress;

            for (int i = 0; i < length; i++)
            {
                if (request[0] == FlashWrite)
                    flash[address + i] = request[7 + i];
                else if (flash[address + i] != request[7 + i])
                    return StatusFailure;
            }
            return StatusSuccess;
        }

        /// <summary>
        /// 24 bytes, low byte first: model code, hardware variant, model variant, six unused bytes,
        /// firmware major, minor and build (two bytes each), then the 8-byte serial number.
        /// </summary>
        private List<byte> VersionReply()
        {
            List<byte> reply = new List<byte>();
            reply.Add((byte)ModelCode);
            reply.Add((byte)(ModelCode >> 8));
            reply.Add(HardwareVariant);
            reply.Add(ModelVariant);
            reply.AddRange(new byte[6]);
            foreach (ushort word in new[] { SoftwareMajorVersion, SoftwareMinorVersion, SoftwareBuild })
            {
                reply.Add((byte)word);
                reply.Add((byte)(word >> 8));
            }
            for (int i = 0; i < 8; i++)
                reply.Add((byte)(SerialNumber >> (8 * i)));
            return reply;
        }

        private void SendBootloader(List<byte> payload)
        {
            ushort crc = Crc(payload.ToArray(), payload.Count);
            payload.Add((byte)crc);
            payload.Add((byte)(crc >> 8));
            List<byte> frame = new List<byte> { ReplyStart };
            foreach (byte b in payload)
            {
                if (b >= RequestStart)
                {
                    frame.Add(Escape);
                    frame.Add((byte)(Escape - b));
                }
                else
                {
                    frame.Add(b);
                }
            }
            frame.Add(FrameEnd);
            Send(frame);
        }

        #endregion

        #region Running on its own

        /// <summary>
        /// Runs one module on the path given until Ctrl+C.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: SerialModule.exe PATH");
                Environment.Exit(2);
            }
            SimulatedSerialModule module = new SimulatedSerialModule();
            module.Start(args[0]);
            Console.WriteLine("Simulated serial module on " + module.PortName + "; Ctrl+C stops it.");
            ManualResetEvent end = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; end.Set(); };
            end.WaitOne();
            module.Stop();
        }

        #endregion

        #region libc

        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc")]
        private static extern int grantpt(int fd);

        [DllImport("libc")]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern int ptsname_r(int fd, byte[] buffer, IntPtr length);

        [DllImport("libc")]
        private static extern int open(string path, int flags);

        [DllImport("libc")]
        private static extern int close(int fd);

        [DllImport("libc")]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int poll([In, Out] PollFd[] fds, IntPtr count, int timeout);

        [DllImport("libc")]
        private static extern int tcgetattr(int fd, byte[] settings);

        [DllImport("libc")]
        private static extern int tcsetattr(int fd, int when, byte[] settings);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] settings);

        [DllImport("libc")]
        private static extern int symlink(string target, string path);

        [DllImport("libc")]
        private static extern int unlink(string path);

        #endregion
    }
}
