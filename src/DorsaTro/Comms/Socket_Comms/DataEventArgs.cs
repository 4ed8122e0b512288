/*
 * Event arguments that carry a socket and a byte array, both set once in the constructor and
 * exposed as read-only fields.
 */
using System;
using System.Net.Sockets;

namespace DorsaTro.Comms.Socket_Comms
{
    public class DataEventArgs : EventArgs
    {
        public readonly Socket Socket;
        public readonly byte[] Data;

        public DataEventArgs(Socket socket, byte[] data)
        {
            Data = data;
            Socket = socket;
        }
    }
}
