/*
 * Runs request/response exchanges over a serial port. A payload is framed by
 * ProtocolHandler.Encode, then written and flushed. Incoming bytes are then polled into a fresh
 * ProtocolHandler.Decoder until it yields a message or the timeout passes. Open, Close and the
 * exchange path each call _threadChecker.Check first. Errors are swallowed, so open, close and
 * write failures are silent and a failed exchange returns null.
 */
namespace DorsaTro.FirmwareUpdate_4 {
    using DorsaTro.PELRETOThreading;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Threading;

    public class FirmwareUpdatePort {
        private readonly SerialPort _serialPort;
        /// <summary>
        /// Replaced on every exchange, and ReadInternal feeds whichever decoder the current call
        /// created.
        /// </summary>
        private ProtocolHandler.Decoder _decoder;
        /// <summary>
        /// Deadline for one exchange in milliseconds, fixed at 1000 here.
        /// </summary>
        private int _timeoutMs = 1000;

        public class ReadWriteEventArgs : EventArgs {
            public readonly byte[] Bytes;

            public ReadWriteEventArgs(byte[] bytes) {
                Bytes = bytes;
            }
        }

        /// <summary>
        /// Static, so subscribers receive traffic from every port instance, and the sender argument
        /// tells the ports apart.
        /// </summary>
        public static event EventHandler<ReadWriteEventArgs> BytesRead;

        public static event EventHandler<ReadWriteEventArgs> BytesWritten;

        ThreadChecker _threadChecker = new ThreadChecker();

        /// <summary>
        /// Only configures the port as 115200 baud, 8 data bits, no parity, one stop bit; nothing
        /// is opened until Open.
        /// </summary>
        public FirmwareUpdatePort(string name) {
            _serialPort = new SerialPort(name);
            _serialPort.BaudRate = 115200;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.RtsEnable = true;
        }

        public bool IsOpen { get { return _serialPort.IsOpen; } }

        public void Open() {
            _threadChecker.Check();
            try {
                _serialPort.Open();
            } catch {
            }
        }

        public void Close() {
            _threadChecker.Check();
            try {
                _serialPort.Close();
            } catch {
            }
        }

        public IList<byte> WriteAndGetRespose(byte b) {
            return WriteAndGetRespose(new byte[] { b });
        }

        public IList<byte> WriteAndGetRespose(IEnumerable<byte> src) {
            _threadChecker.Check();
            IList<byte> response = null;
            try {
                var packetBytes = ProtocolHandler.Encode(src);

                // A new decoder per call means a partial frame left from an earlier exchange is
                // not joined to this reply.
                _decoder = new ProtocolHandler.Decoder();
                // If one read pass decodes several messages, the last one's payload is kept.
                _decoder.MessageDecoded += (_, m) => response = m.Payload;

                Write(packetBytes, packetBytes.Length);
                _serialPort.BaseStream.Flush();

                // With the 1000 ms timeout, polling stops one second after the write when no
                // message has been decoded.
                var end = DateTime.Now + TimeSpan.FromMilliseconds(_timeoutMs);

                while (response == null && DateTime.Now < end) {
                    ReadInternal();
                    // Yields the time slice between polls; the loop does not block waiting for
                    // data.
                    Thread.Sleep(0);
                }
            } catch {
                // An exception and a timeout both give null, so callers cannot tell them apart.
                response = null;
            }
            return response;
        }

        private void Write(byte[] buffer, int length) {
            _threadChecker.Check();
            try {
                _serialPort.Write(buffer, 0, length);
                // Raised only after the write returns without throwing, and it carries the whole
                // buffer.
                EventSource.TriggerSync(BytesWritten, this, new ReadWriteEventArgs(buffer));
            } catch {
            }
        }

        private void ReadInternal() {
            _threadChecker.Check();

            try {
                while (_serialPort.BytesToRead > 0) {
                    var l = _serialPort.BytesToRead;
                    var buffer = new byte[l];

                    // Trims the buffer to the count Read actually returned. For example, 10 bytes
                    // waiting but 6 read leaves a 6-byte buffer, so the decoder and BytesRead see
                    // only real data.
                    Array.Resize(ref buffer, _serialPort.Read(buffer, 0, l));

                    foreach (var b in buffer) {
                        _decoder.AddByte(b);
                    }
                    EventSource.TriggerSync(BytesRead, this, new ReadWriteEventArgs(buffer));
                }
            } catch {
            }
        }
    }
}
