/*
 * Holds one TCP connection's client and stream, plus the receive buffer that ClientServerBase
 * fills: Reset starts a message, Resize grows the buffer while keeping the bytes already received,
 * and Close releases the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using G801Database;

namespace DorsaTro.Comms.Socket_Comms
{
    public class ConnectionState
    {
        private TcpClient client_;
        
        public Stream Stream { get; private set;}

        public readonly string IPAddress;
        public byte[] buffer;
        public int lengthReceived;
        public int msgLength;
        public const int minMsgLength = 6;
        public const int initialBufferSize = 1024;

        public Authentication auth = new Authentication();
        
        public ConnectionState(TcpClient client, Stream stream, string ipAddress)
        {
            client_ = client;
            Stream = stream;
            IPAddress = ipAddress;
        }

        public void Reset()
        {
            buffer = new byte[initialBufferSize];
            lengthReceived = 0;
            // 1024 is only a provisional length, replaced once the 6-byte header has been read.
            msgLength = initialBufferSize;
        }

        public void Resize(int newLength)
        {
            // The buffer only ever grows; a smaller newLength leaves it as is, and only the first
            // lengthReceived bytes are carried over.
            if (buffer.Length < newLength)
            {
                byte[] tempBuffer = new byte[newLength];
                Array.Copy(buffer, tempBuffer, lengthReceived);
                buffer = tempBuffer;
            }
        }

        public bool Connected
        {
            get { return client_ != null && client_.Connected; }
        }

        public void Close()
        {
            client_.Close();
            Stream.Close();
            Stream.Dispose();
            client_ = null;
            // With both references nulled, Connected reports false afterwards.
            Stream = null;
        }
    }
}
