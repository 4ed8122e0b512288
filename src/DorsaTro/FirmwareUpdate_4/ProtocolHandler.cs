using DorsaTro.Comms;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using System;
using System.Collections.Generic;
using System.IO;

namespace DorsaTro.FirmwareUpdate_4
{
    /// <summary>
    /// Do-everything-in-one-place class 4 protocol handler
    /// </summary>
    public class ProtocolHandler
    {
        /// <summary>
        /// Marker that starts an outgoing message
        /// </summary>
        private const byte StartMarker = 252;

        /// <summary>
        /// Marker that starts an incoming message
        /// </summary>
        private const byte ModeByte = 253;

        /// <summary>
        /// Marker that ends a message
        /// </summary>
        private const byte EndMarker = 254;

        /// <summary>
        /// Escape byte for stuffed data
        /// </summary>
        private const byte MessageEscapeByte = 255;

        /// <summary>
        /// Substitute for an escaped start marker
        /// </summary>
        private const byte FinalByteOffset = 3;

        /// <summary>
        /// Substitute for an escaped mode byte
        /// </summary>
        private const byte ModeByteOffset = 2;

        /// <summary>
        /// Substitute for an escaped end marker
        /// </summary>
        private const byte EndMarkerOffset = 1;

        /// <summary>
        /// Substitute for an escaped escape byte
        /// </summary>
        private const byte MessageEscapeSubstitute = 0;

        /// <summary>
        /// Takes a collection of bytes and returns an array of encoded bytes ready
        /// to pass over the comms line
        /// </summary>
        /// <param name="bytes">Source bytes</param>
        /// <returns>Encoded bytes</returns>
        public static byte[] Encode(IEnumerable<byte> bytes)
        {
            var encoded = new List<byte>();

            // Every frame opens with the raw start marker; all bytes after it go through stuffing,
            // so no reserved value can appear inside the frame and the receiver can resynchronise
            // on the markers alone.
            encoded.Insert(0, StartMarker);

            // Each payload byte equal to one of the reserved values 252 to 255 becomes two bytes,
            // the escape byte and then its substitute. For example, payload 0x01 0xFE 0x02 goes
            // out as 0xFC 0x01 0xFF 0x01 0x02, followed by the stuffed CRC and 0xFE.
            foreach (byte b in bytes) {
                EncodeByte(encoded, b);
            }

            // The CRC is computed over the unstuffed payload and is then stuffed itself, so a CRC
            // byte that equals a marker cannot end the frame early.
            ushort crc = CRCMaker.CalcCRC(new ByteArray(new List<byte>(bytes).ToArray()));
            EncodeByte(encoded, crc);
            // The end marker is added raw and always last, after the CRC.
            encoded.Add(EndMarker);

            return encoded.ToArray();
        }

        /// <summary>
        /// Encodes a two-byte word as byte-stuffed
        /// data
        /// </summary>
        /// <param name="bytes">List of bytes to add to</param>
        /// <param name="b">Two-byte word</param>
        static void EncodeByte(List<byte> bytes, ushort b)
        {
            // The low byte goes on the wire first. The decoder checks the payload and these two
            // bytes together, so this order has to match the layout the module uses.
            EncodeByte(bytes, (byte)(b & 0xFF));
            EncodeByte(bytes, (byte)((b >> 8) & 0xFF));
        }

        /// <summary>
        /// Encodes a one-byte value as stuffed data
        /// </summary>
        /// <param name="bytes">List of bytes to add to</param>
        /// <param name="b">One-byte value to encode</param>
        static void EncodeByte(List<byte> bytes, byte b)
        {
            // The substitutes 3, 2, 1 and 0 all lie below the reserved range, so an escaped pair
            // never contains a marker value.
            switch (b) {
                case StartMarker:
                    bytes.Add(MessageEscapeByte);
                    bytes.Add(FinalByteOffset);
                    break;

                case ModeByte:
                    bytes.Add(MessageEscapeByte);
                    bytes.Add(ModeByteOffset);
                    break;

                case EndMarker:
                    bytes.Add(MessageEscapeByte);
                    bytes.Add(EndMarkerOffset);
                    break;

                case MessageEscapeByte:
                    bytes.Add(MessageEscapeByte);
                    bytes.Add(MessageEscapeSubstitute);
                    break;

                default:
                    bytes.Add(b);
                    break;
            }
        }

        /// <summary>
        /// Breaks a stream into little chunks
        /// </summary>
        /// <param name="action">Request to pass to module</param>
        /// <param name="stream">File stream</param>
        /// <param name="startAddress">Start address to tell module to begin at</param>
        /// <returns>List of chunked file (each byte array is the request)</returns>
        public static List<FileChunk> FileToChunks(byte action, Stream stream, uint startAddress)
        {
            var chunks = new List<FileChunk>();

            // The stream is cut into pieces of at most 0x100 bytes, and the last piece is shorter.
            // For example, 600 bytes starting at 0x8000 give chunks at 0x8000 (256 bytes), 0x8100
            // (256 bytes) and 0x8200 (88 bytes). An empty stream gives an empty list.
            long streamLeft = stream.Length;
            uint currentAddress = startAddress;

            while (streamLeft > 0) {
                var dataLen = (ushort)Math.Min(0x100, streamLeft);

                // Each request is laid out as the action byte, a 4-byte little-endian address, a
                // 2-byte little-endian length, then the data. The header is 7 bytes, so a full
                // chunk is 263 bytes before encoding.
                var content = new List<byte>();
                content.Add(action);
                content.Add((byte)(currentAddress & 0xFF));
                content.Add((byte)((currentAddress >> 8) & 0xFF));
                content.Add((byte)((currentAddress >> 16) & 0xFF));
                content.Add((byte)((currentAddress >> 24) & 0xFF));
                content.Add((byte)(dataLen & 0xFF));
                content.Add((byte)((dataLen >> 8) & 0xFF));

                // Bytes are read from the current position, while the count comes from Length.
                // Callers therefore set Position to 0 before calling.
                for (int pos = 0; pos < dataLen; pos++) {
                    content.Add((byte)stream.ReadByte());
                }

                var pair = new FileChunk(currentAddress, content.ToArray());

                chunks.Add(pair);

                streamLeft -= dataLen;
                // The address advances by the bytes just taken, so the chunks are contiguous in
                // the module's address space.
                currentAddress += dataLen;
            }

            return chunks;
        }

        /// <summary>
        /// Tuple of start position and data
        /// </summary>
        public class FileChunk : Tuple<uint, byte[]>
        {
            /// <summary>
            /// Simple constructor
            /// </summary>
            /// <param name="startAddress">Start address</param>
            /// <param name="dataset">Data to send</param>
            public FileChunk(uint startAddress, byte[] dataset)
                : base(startAddress, dataset)
            {
            }
        }

        /// <summary>
        /// MessageDecode event argument
        /// </summary>
        public class MessageDecodeEventArgs : EventArgs
        {
            /// <summary>
            /// Decoded message payload
            /// </summary>
            public readonly IList<byte> Payload;

            /// <summary>
            /// Constructor for MessageDecode event arg
            /// </summary>
            /// <param name="payload">Decoded message</param>
            public MessageDecodeEventArgs(IList<byte> payload)
            {
                Payload = payload;
            }
        }

        #region Requests

        /// <summary>
        /// Static class for keeping track of requests codes
        /// </summary>
        public static class Requests
        {
            /// <summary>
            /// Sends request for device to respond with status byte
            /// </summary>
            public static byte FetchStatus = 0;

            /// <summary>
            /// Sends request for device to clear pipe and be ready for next transaction
            /// </summary>
            public static byte ClearStatus = 1;

            /// <summary>
            /// Sends request for device information (serial number, version protocol description, etc)
            /// </summary>
            public static byte FetchVersion = 2;

            /// <summary>
            /// Sends request for device to receive data and write to flash
            /// </summary>
            public static byte FlashWrite = 3;

            /// <summary>
            /// Sends request for device to receive data and verify the data to flash
            /// </summary>
            public static byte FlashVerify = 4;

            /// <summary>
            /// Sends request for device to exit into the application
            /// </summary>
            public static byte QuitToApp = 11;
        }

        #endregion

        #region Responses

        /// <summary>
        /// Enumeration of device statuses
        /// </summary>
        public enum DeviceStatus : byte
        {
            /// <summary>
            /// Device ready to receive message
            /// </summary>
            Idle = 0,

            /// <summary>
            /// Device receiving or writing data
            /// </summary>
            Busy = 1,

            /// <summary>
            /// Device successfully wrote data
            /// </summary>
            Success = 2,

            /// <summary>
            /// Device address out of range
            /// </summary>
            InvalidAddress = 3,

            /// <summary>
            /// Device error of some sort
            /// </summary>
            Failure = 4,

            /// <summary>
            /// Timeout or comms got munged beyond all hope of repair
            /// </summary>
            TimeoutOrError = 0xFF
        }

        /// <summary>
        /// Response handlers
        /// </summary>
        public static class Responses
        {
            /// <summary>
            /// Decodes a device status response message
            /// </summary>
            /// <param name="payload">Payload of the message</param>
            /// <returns>DeviceStatus</returns>
            public static DeviceStatus DecodeStatus(IList<byte> payload)
            {
                var response = DeviceStatus.TimeoutOrError;

                // A null payload, a payload that is not exactly 5 bytes, or a first byte that is
                // not a defined status all yield TimeoutOrError. Callers treat a malformed reply
                // the same way as no reply.
                if (payload != null && payload.Count == 5) {
                    byte status = payload[0];

                    if (Enum.IsDefined(typeof (DeviceStatus), status)) {
                        response = (DeviceStatus) status;
                    }
                }

                return response;
            }

            /// <summary>
            /// Decodes a version response
            /// </summary>
            /// <param name="payload">Payload of the message</param>
            /// <returns>Device descriptor</returns>
            public static ModuleDescriptor DecodeVersion(IList<byte> payload)
            {
                ModuleDescriptor descriptor = null;

                // Only a payload of exactly 24 bytes is accepted; otherwise the result is null.
                // All multi-byte fields are little-endian, and bytes 4 to 9 are not read.
                if (payload != null && payload.Count == 24) {
                    // For example, payload[0] = 0x34 and payload[1] = 0x12 give model code 0x1234.
                    var modelCode =   (ushort)((payload[0] << 0) + (payload[1] << 8));
                    var ioCounts = payload[2];
                    var abilityBits = payload[3];

                    var hardwareMajor =   (ushort)((payload[10] << 0) + (payload[11] << 8));
                    var hardwareMinor =   (ushort)((payload[12] << 0) + (payload[13] << 8));
                    var clientFlags =   (ushort)((payload[14] << 0) + (payload[15] << 8));

                    // Assets version
                    UInt64 assetsVersion =
                        (ulong)payload[16] + ((ulong)payload[17] << 8) + ((ulong)payload[18] << 16) +
                        ((ulong)payload[19] << 24) + ((ulong)payload[20] << 32) + ((ulong)payload[21] << 40) +
                        ((ulong)payload[22] << 48) + ((ulong)payload[23] << 56);

                    // Every descriptor built here reports OperatingMode.FirmwareUpdate.
                    descriptor = new ModuleDescriptor(
                        modelCode, ioCounts, abilityBits,
                        hardwareMajor, hardwareMinor, clientFlags,
                        OperatingMode.FirmwareUpdate, assetsVersion);
                }

                return descriptor;
            }
        }

        #endregion

        #region Decoder

        /// <summary>
        /// Simple decoder of byte-streams from DevClass 4 modules
        /// </summary>
        public class Decoder
        {
            /// <summary>
            /// Bytes received since the start of the current message
            /// </summary>
            List<byte> _buffer;

            /// <summary>
            /// True once a message start has been seen
            /// </summary>
            bool _started;

            #region Event support

            /// <summary>
            /// Event fired when a full packet has been received
            /// </summary>
            public event EventHandler<MessageDecodeEventArgs> MessageDecoded;
            #endregion

            /// <summary>
            /// Constructor
            /// </summary>
            public Decoder()
            {
                ClearBuffer();
            }

            /// <summary>
            /// Clears contents of buffer
            /// </summary>
            public void ClearBuffer()
            {
                _buffer = new List<byte>();
                _started = false;
            }

            /// <summary>
            /// Adds a byte to the decoder buffer
            /// </summary>
            /// <param name="b">Received byte</param>
            public void AddByte(byte b)
            {
                // The outgoing start marker aborts any partial frame and leaves the decoder
                // unarmed. Only the mode byte, which begins incoming messages, arms it, so frames
                // that open with the start marker are never decoded.
                switch (b) {
                    case StartMarker:
                        ClearBuffer();
                        break;

                    case ModeByte:
                        ClearBuffer();
                        _started = true;
                        break;

                    case EndMarker:
                        // An end marker that arrives before any mode byte is dropped. In both
                        // cases the buffer is reset, ready for the next frame.
                        if (_started) TryDecode();

                        ClearBuffer();
                        break;

                    default:
                        // Bytes received outside a frame are discarded.
                        if (!_started) break;

                        _buffer.Add(b);
                        break;
                }
            }

            /// <summary>
            /// Attempts to decode the message (CRC/framing check)
            /// </summary>
            void TryDecode()
            {
                var decoded = Decode(_buffer);

                // The frame is accepted only if it holds more than 3 bytes (the two CRC bytes plus
                // payload) and the CRC taken over payload and trailing CRC together comes to zero.
                if (decoded != null && decoded.Count > 3 && CRCMaker.CalcCRC(new ByteArray(decoded.ToArray())) == 0) {
                    // Chomp CRC
                    decoded.RemoveAt(decoded.Count - 1);
                    // After both removals the list holds only the payload, and this is what
                    // subscribers receive.
                    decoded.RemoveAt(decoded.Count - 1);

                    // Invoke event
                    EventSource.TriggerSync(MessageDecoded, this, new MessageDecodeEventArgs(decoded));
                }
            }

            /// <summary>
            /// Decodes a packet, removing all of the marks, etc
            /// </summary>
            /// <param name="bytes">Packet to decode</param>
            /// <returns>Decoded packet</returns>
            List<byte> Decode(List<byte> bytes)
            {
                var decoded = new List<byte>();

                int length = bytes.Count;

                for (int pos = 0; pos < length; pos++) {
                    var b = bytes[pos];

                    // An escape byte in the last position, or followed by an unknown substitute,
                    // rejects the whole frame with null. Setting pos to length ends the loop.
                    if (b == MessageEscapeByte) {
                        if (pos == (length - 1)) {
                            // Escaped marker should never be the last character
                            decoded = null;
                            pos = length;
                        }
                        else {
                            // The escape and its substitute are consumed as one pair.
                            pos++;
                            b = bytes[pos];

                            switch (b) {
                                case FinalByteOffset:
                                    decoded.Add(StartMarker);
                                    break;

                                case ModeByteOffset:
                                    decoded.Add(ModeByte);
                                    break;

                                case EndMarkerOffset:
                                    decoded.Add(EndMarker);
                                    break;

                                case MessageEscapeSubstitute:
                                    decoded.Add(MessageEscapeByte);
                                    break;

                                default:
                                    // No substitution value
                                    decoded = null;
                                    pos = length;
                                    break;
                            }
                        }
                    }
                    else {
                        // Standard
                        decoded.Add(bytes[pos]);
                    }
                }

                return decoded;
            }
        }

        #endregion
    }
}
