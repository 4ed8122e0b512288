// A device stand-in, not an outside library: the file memory of a simulated module and the module
// side of its file transfer and PIN registers (0x8000-0x8051), as the program's FileBase.cs and
// PasswordChecker.cs (013, DorsaTro.DesignEngine.ScadaComms) describe them. A simulated module
// hands the reads and writes of those registers to Read and Write; it reads its own compression
// registers (0x8DDA flags, 0x8DDB version) for the store. Parts are held by part code, in their
// plain form; a compressed transfer carries them in the shrunk form of the program's
// FileCompression (version 1). A module with a PIN opens at level 0 and takes parts only from
// access level 2; one without a PIN is at level 3.

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Stubs.Devices
{
    public class ModuleFileStore
    {
        public const ushort FirstRegister = 0x8000;
        public const ushort LastRegister = 0x8051;

        public const byte MainConfiguration = 0x03;
        public const byte ExpansionConfiguration = 0x04;
        public const byte DisplayDefinition = 0x05;
        public const byte Language = 0x07;
        public const byte EngineFile = 0x08;

        private enum State : ushort { Idle, Busy, Ready, Done, Error }

        private const ushort AccessLevelRegister = 0x8004;
        private const ushort KeyRegister = 0x8008;
        private const ushort BlockRegister = 0x8010;
        private const int BlockRegisters = 66;
        private const int BlockBytes = 128;

        // Part codes the module takes (written by FileWriter), and the compression bit mask of
        // each part that may travel shrunk.
        private static readonly byte[] writable = { MainConfiguration, ExpansionConfiguration, DisplayDefinition, Language, EngineFile, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16 };
        private static readonly Dictionary<byte, ushort> compressionMasks = new Dictionary<byte, ushort>
        {
            { MainConfiguration, 0x8001 }, { ExpansionConfiguration, 0x8002 }, { DisplayDefinition, 0x8010 }, { EngineFile, 0x8004 }
        };

        private readonly object syncRoot = new object();
        private readonly Func<ushort, ushort> register;
        private readonly Dictionary<byte, byte[]> parts = new Dictionary<byte, byte[]>();
        private int? pin;
        private ushort accessLevel = 3;

        // The transfer under way: 'W', 'R' or none (0), its part, and its blocks.
        private State state;
        private State afterBusy;
        private char command;
        private byte part;
        private int blocks;
        private int nextBlock;
        private MemoryStream incoming;
        private byte[] outgoing;
        private readonly ushort[] window = new ushort[BlockRegisters];

        /// <param name="register">Reads one of the module's own registers.</param>
        public ModuleFileStore(Func<ushort, ushort> register)
        {
            this.register = register;
        }

        /// <summary>
        /// When set, the module answers nothing at all; the simulated module checks it for every
        /// request.
        /// </summary>
        public bool Silent { get; set; }

        /// <summary>
        /// Puts a part into the module's memory (plain form), or removes it when data is null.
        /// </summary>
        public void PutPart(byte code, byte[] data)
        {
            lock (syncRoot)
            {
                if (data == null)
                    parts.Remove(code);
                else
                    parts[code] = (byte[])data.Clone();
            }
        }

        /// <summary>
        /// The part the module holds, or null.
        /// </summary>
        public byte[] GetPart(byte code)
        {
            lock (syncRoot)
            {
                byte[] data;
                return parts.TryGetValue(code, out data) ? (byte[])data.Clone() : null;
            }
        }

        /// <summary>
        /// Gives the module a PIN, or takes it away with null; the access level starts again.
        /// </summary>
        public void SetPin(int? value)
        {
            lock (syncRoot)
            {
                pin = value;
                accessLevel = (ushort)(value == null ? 3 : 0);
            }
        }

        #region Registers

        /// <summary>
        /// The registers from start on, or null when start is not one of the store's registers.
        /// </summary>
        public ushort[] Read(ushort start, int count)
        {
            if (start < FirstRegister || start > LastRegister)
                return null;
            lock (syncRoot)
            {
                ushort[] values = new ushort[count];
                for (int i = 0; i < count; i++)
                    values[i] = Register(start + i);
                // The module is busy (preparing or committing) until STATUS has been read once.
                if (start == FirstRegister && state == State.Busy)
                    state = afterBusy;
                return values;
            }
        }

        /// <summary>
        /// Takes a write from start on: null when start is not one of the store's registers, false
        /// when the module refuses it.
        /// </summary>
        public bool? Write(ushort start, ushort[] values)
        {
            if (start < FirstRegister || start > LastRegister)
                return null;
            lock (syncRoot)
            {
                if (start == KeyRegister && values.Length == 4)
                    return Key(values[0], values[1], values[2], values[3]);
                if (start == BlockRegister && command == 'W' && values.Length == BlockRegisters)
                    return StoreBlock(values);
                if (start == BlockRegister && command == 'R' && values.Length == 1)
                    return FillBlock(values[0]);
                return false;
            }
        }

        private ushort Register(int address)
        {
            long length = outgoing == null ? 0 : outgoing.Length;
            switch (address)
            {
                case FirstRegister: return (ushort)state;
                case FirstRegister + 1: return (ushort)nextBlock;
                case FirstRegister + 2: return (ushort)(length >> 16);
                case FirstRegister + 3: return (ushort)length;
                case AccessLevelRegister: return accessLevel;
            }
            if (address >= BlockRegister && address < BlockRegister + BlockRegisters)
                return window[address - BlockRegister];
            return 0;
        }

        #endregion

        #region Keys and blocks

        private bool Key(ushort key, ushort check, ushort arg1, ushort arg2)
        {
            byte code = (byte)key;
            if (check != (ushort)~key)
                return Refuse();
            switch ((char)(key >> 8))
            {
                case 'P':
                    if (code > 3)
                        return Refuse();
                    if (pin != null && ((arg1 << 16) | arg2) == pin.Value)
                        accessLevel = Math.Max(accessLevel, code);
                    return true;
                case 'W':
                    if (Array.IndexOf(writable, code) < 0 || accessLevel < 2)
                        return Refuse();
                    Start('W', code);
                    blocks = arg2;
                    incoming = new MemoryStream();
                    return true;
                case 'R':
                    byte[] data;
                    if (!parts.TryGetValue(code, out data) || (arg1 != 0 && Version(data) != arg1))
                        return Refuse();
                    Start('R', code);
                    outgoing = Compressed(code) ? Shrink(data) : data;
                    return true;
                case 'F':
                    if (code != 0 || command == 0)
                        return Refuse();
                    if (command == 'R')
                    {
                        Stop(State.Idle);
                        return true;
                    }
                    Stop(State.Busy);
                    afterBusy = Commit((arg1 << 16) | arg2) ? State.Done : State.Error;
                    return true;
                case 'A':
                    if (code != 0)
                        return Refuse();
                    Stop(State.Idle);
                    return true;
                default:
                    return Refuse();
            }
        }

        private void Start(char newCommand, byte code)
        {
            command = newCommand;
            part = code;
            nextBlock = 0;
            outgoing = null;
            state = State.Busy;
            afterBusy = State.Ready;
        }

        private void Stop(State newState)
        {
            command = (char)0;
            state = newState;
        }

        private bool Refuse()
        {
            Stop(State.Error);
            return false;
        }

        /// <summary>
        /// Keeps the part written when its length agrees with the blocks received.
        /// </summary>
        private bool Commit(int length)
        {
            byte[] data = incoming.ToArray();
            if (nextBlock != blocks || (length + BlockBytes - 1) / BlockBytes != blocks || length > data.Length)
                return false;
            Array.Resize(ref data, length);
            if (Compressed(part))
                data = Expand(data);
            if (data == null)
                return false;
            parts[part] = data;
            return true;
        }

        private bool StoreBlock(ushort[] values)
        {
            int count = values[1];
            if (state != State.Ready || values[0] != nextBlock || nextBlock >= blocks
                || count < 1 || count > BlockBytes || (nextBlock < blocks - 1 && count != BlockBytes))
                return false;
            for (int i = 0; i < count; i++)
                incoming.WriteByte((byte)(i % 2 == 0 ? values[2 + i / 2] >> 8 : values[2 + i / 2]));
            nextBlock++;
            return true;
        }

        private bool FillBlock(int block)
        {
            int offset = block * BlockBytes;
            if (state != State.Ready || offset >= outgoing.Length)
                return false;
            int count = Math.Min(BlockBytes, outgoing.Length - offset);
            Array.Clear(window, 0, window.Length);
            window[0] = (ushort)block;
            window[1] = (ushort)count;
            for (int i = 0; i < count; i++)
                window[2 + i / 2] |= (ushort)(i % 2 == 0 ? outgoing[offset + i] << 8 : outgoing[offset + i]);
            return true;
        }

        /// <summary>
        /// The version of a part that starts with a generic file header ("DSEB", type, major,
        /// minor): major in the high byte, minor in the low; 0 for any other part.
        /// </summary>
        private static ushort Version(byte[] data)
        {
            if (data.Length < 8 || Encoding.ASCII.GetString(data, 0, 4) != "DSEB")
                return 0;
            return (ushort)((data[6] << 8) | data[7]);
        }

        #endregion

        #region Compression

        private static readonly byte[][] phrases =
        {
            new byte[] { 32, 0 }, new byte[] { 0, 1 }, new byte[] { 0, 2 }, new byte[] { 0, 3 },
            new byte[] { 0 }, new byte[] { 32 }, new byte[] { 255 }, new byte[] { 1, 0 },
            Encoding.Unicode.GetBytes("Digital Input"), Encoding.Unicode.GetBytes("Flexible Sensor "),
            Encoding.Unicode.GetBytes("High"), Encoding.Unicode.GetBytes("Low"),
            Encoding.Unicode.GetBytes("Maintenance alarm"), Encoding.Unicode.GetBytes("2130 ID")
        };

        private bool Compressed(byte code)
        {
            ushort mask;
            return compressionMasks.TryGetValue(code, out mask) && (register(0x8DDA) & mask) == mask && register(0x8DDB) == 1;
        }

        /// <summary>
        /// The shrunk form: packed length (4 bytes), version 1 (2 bytes), a 30-byte symbol table
        /// and the packed nibbles, the CRC of all that, then zeros to a multiple of 128 bytes. The
        /// module packs plainly: runs of up to 128 literal bytes ended by 255, each byte sent as
        /// the escape nibbles 15, 15 and its own two nibbles.
        /// </summary>
        private static byte[] Shrink(byte[] data)
        {
            List<byte> runs = new List<byte>();
            for (int i = 0; i < data.Length; i += BlockBytes)
            {
                int n = Math.Min(BlockBytes, data.Length - i);
                runs.Add((byte)(n - 1));
                for (int j = 0; j < n; j++)
                    runs.Add(data[i + j]);
            }
            runs.Add(255);

            MemoryStream file = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write((uint)(30 + 2 * runs.Count));
            writer.Write((ushort)1);
            writer.Write(new byte[30]);
            foreach (byte b in runs)
            {
                writer.Write((byte)0xFF);
                writer.Write(b);
            }
            writer.Write(Crc(file.ToArray(), (int)file.Length));
            while (file.Length % BlockBytes != 0)
                writer.Write((byte)0);
            return file.ToArray();
        }

        /// <summary>
        /// The plain form of a shrunk part, or null when it is damaged.
        /// </summary>
        private static byte[] Expand(byte[] file)
        {
            try
            {
                return ExpandChecked(file);
            }
            catch (Exception)
            {
                // A phrase or run that points past the data.
                return null;
            }
        }

        private static byte[] ExpandChecked(byte[] file)
        {
            if (file.Length < 8)
                return null;
            int end = 6 + (int)BitConverter.ToUInt32(file, 0);
            if (end < 36 || end + 2 > file.Length || BitConverter.ToUInt16(file, 4) != 1 || Crc(file, end) != BitConverter.ToUInt16(file, end))
                return null;

            // Nibbles, low one first: below 15 a symbol of the table's first half, 15 then below
            // 15 one of its second half, 15 and 15 then the byte itself, low nibble first.
            List<byte> packed = new List<byte>();
            int nibble = 2 * 36;
            Func<int> next = () => { int b = file[nibble / 2]; return (nibble++ % 2 == 0) ? b & 0x0F : b >> 4; };
            while (nibble / 2 < end)
            {
                int c = next();
                if (c < 15)
                    packed.Add(file[6 + c]);
                else if (nibble / 2 < end && (c = next()) < 15)
                    packed.Add(file[6 + 15 + c]);
                else if (nibble / 2 < end)
                    packed.Add((byte)(next() | (next() << 4)));
            }

            // Runs: 0-127 gives that many plus one literal bytes; 128 and up repeats a phrase,
            // ended by 255.
            List<byte> plain = new List<byte>();
            int pos = 0;
            while (pos < packed.Count - 1)
            {
                int ch = packed[pos++];
                if (ch < 128)
                {
                    plain.AddRange(packed.GetRange(pos, ch + 1));
                    pos += ch + 1;
                    continue;
                }
                int phrase = (ch & 64) == 0 ? ch & 7 : ch & 63;
                int repeats = (ch & 64) == 0 ? ((ch >> 3) & 7) + 1 : packed[pos++] + 1;
                for (int i = 0; i < repeats; i++)
                    plain.AddRange(phrases[phrase]);
            }
            return pos < packed.Count && packed[pos] == 255 ? plain.ToArray() : null;
        }

        /// <summary>
        /// The Modbus CRC-16 of the first length bytes.
        /// </summary>
        private static ushort Crc(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        #endregion
    }
}
