/*
 * Provides the shared framing, send, receive and reconnect logic for socket client and server
 * classes, leaving Connect, Connected and ProcessReceivedMessage to derived classes. Each outgoing
 * message gets a 4-byte big-endian length and a 2-byte sequence id in front and is written
 * asynchronously while its stream is marked busy in streamList. Incoming data is read per
 * connection into a ConnectionState buffer that grows until the length field is satisfied; the
 * sequence id and body then go to ProcessReceivedMessage, and the next read starts. A 3-second
 * watchdog, switched on by StartConnecting and off by StopConnecting, keeps running
 * CheckConnection, which reconnects and raises ConnectedStateChanged when the state flips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Threading;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DorsaTro.Comms.Socket_Comms
{
    public abstract class ClientServerBase
    {
        #region Connection/Server Monitor Region
        /// <summary>
        /// Last state reported through ConnectedStateChanged; CheckConnection raises the event only
        /// when Connected differs from it.
        /// </summary>
        private bool hasConnected;
        /// <summary>
        /// Set while CheckConnection runs, so a timer tick or queued check that arrives meanwhile
        /// skips the body instead of calling Connect a second time.
        /// </summary>
        private volatile bool inConnectionCheck;

        public event EventHandler<EventArgs> ConnectedStateChanged;

        /// <summary>
        /// Its Enabled flag does two jobs: it drives the periodic checks and tells CheckConnection
        /// whether reconnecting is wanted.
        /// </summary>
        private Timer watchdog;

        private const int watchDogTimeout = 3000;

        /// <summary>
        /// Streams with a write in flight; LockStream waits while a stream is listed here, and the
        /// list object itself is the monitor that guards it.
        /// </summary>
        private readonly List<Stream> streamList = new List<Stream>();

        protected ClientServerBase()
        {
            watchdog = new Timer(watchDogTimeout) { AutoReset = true, Enabled = false };
            watchdog.Elapsed += WatchdogOnElapsed;
        }

        /// <summary>
        /// Attempt to reconnect with the dashboard
        /// </summary>
        protected abstract void Connect();

        public abstract bool Connected { get; }

        #endregion        

        #region Byte array and string conversions

        protected string DataToString(ByteArray data)
        {
            return Encoding.ASCII.GetString(data.ToArray());
        }

        protected string DataToString(byte[] data, int startIndex)
        {
            return Encoding.ASCII.GetString(data, startIndex, data.Length - startIndex);
        }

        protected ByteArray StringToData(string msg)
        {
            return new ByteArray(Encoding.ASCII.GetBytes(msg));
        }

        //A message is encoded as follows:
        //  4 byte message length (not including itself)
        //  2 byte SequenceID
        //  n byte message

        public static int UnpackI(byte[] array, int index)
        {
            // Reads a big-endian 32-bit integer at index, so bytes 00 00 01 02 give 258; a first
            // byte of 0x80 or more gives a negative value, which EndReceive rejects as too short.
            return (array[index] << 24) + (array[index + 1] << 16) + (array[index + 2] << 8) + (array[index + 3]);
        }

        #endregion

        #region Traffic Region
        protected void SetSSLTimeouts(SslStream stream)
        {
            stream.ReadTimeout = 1000;
            stream.WriteTimeout = 1000;
        }

        protected void SetTrafficTimeouts(SslStream stream)
        {
            //set the timeouts to short values so the connection 
            //is torn down upon loss of data.
            stream.ReadTimeout = 3000;
            stream.WriteTimeout = 3000;

        }

        protected void Send(Stream stream, ushort sequenceId, ByteArray message)
        {
            // The length counts the whole frame, its own 4 bytes and the sequence id included, so
            // a 10-byte body gives 16; this is the value the receiver's UnpackI reads as
            // msgLength.
            int length = message.Count + 4 + 2;
            message.InsertI(0, length);
            message.InsertW(4, sequenceId);

            try
            {
                // Released in EndSend, or in the catch below if BeginWrite throws, so a failed
                // start does not leave the stream blocked.
                LockStream(stream);
                //we are essentially garunteeing that the entire buffer is sent.
                stream.BeginWrite(message.ToArray(), 0, length, EndSend, stream);
            }
            catch
            {
                UnlockStream(stream);
            }
        }

        protected void Send(Stream stream, ushort sequenceId, string message)
        {
            Send(stream, sequenceId, StringToData(message));
        }

        /// <summary>
        /// The stream arrives as AsyncState; the finally releases its busy mark even if EndWrite
        /// throws, and any error is then swallowed.
        /// </summary>
        private void EndSend(IAsyncResult asyncResult)
        {
            try
            {
                Stream stream = (Stream)asyncResult.AsyncState;
                try
                {
                    stream.EndWrite(asyncResult);
                }
                finally
                {
                    UnlockStream(stream);
                }
            }
            catch
            {
            }
        }
        #region Thread Lock helpers
        //We can only have one thread access a particlular connection's stream at a time.
        //this is so that we can complete a BeginWrite command, and a read does not get in
        //mid flight, mixing up our transaction.

        private void LockStream(Stream stream)
        {
            // Checks and claims the stream under one lock, so two callers cannot both take it, and
            // sleeps 1 ms between failed attempts.
            bool success = false;
            while (!success)
            {
                lock (streamList)
                {
                    if (!streamList.Contains(stream))
                    {
                        //Stream lock is acquired!
                        streamList.Add(stream);
                        success = true;
                    }
                }

                if (!success)
                {
                    //only relinquish control if we fail to lock.
                    Thread.Sleep(1);
                }
            }
        }

        private void UnlockStream(Stream stream)
        {
            lock (streamList)
            {
                if (streamList.Contains(stream))
                {
                    streamList.Remove(stream);
                    //Stream lock is released!
                }
            }
        }
        #endregion
        #region Receive Handlers
        protected void Receive(ConnectionState state)
        {
            // Reset gives a new 1024-byte buffer and a provisional msgLength of 1024, which stands
            // until the real length field arrives.
            state.Reset();
            BeginReceive(state);
        }

        private void BeginReceive(ConnectionState state)
        {
            // Requests only the room left before the expected length or the buffer end; with
            // msgLength 300 and 120 bytes in, it asks for 180 bytes at offset 120.
            int NumBytes = (Math.Min(state.msgLength, state.buffer.Length) - state.lengthReceived);
            try
            {
                state.Stream.BeginRead(state.buffer, state.lengthReceived, NumBytes, EndReceive, state);
            }
            catch
            {

            }
        }

        private void EndReceive(IAsyncResult result)
        {
            try
            {
                ConnectionState state = (ConnectionState)result.AsyncState;
                int numrecieved = state.Stream.EndRead(result);
                state.lengthReceived += numrecieved;

                bool moreToRead = true;
                if (state.lengthReceived >= ConnectionState.minMsgLength)
                {
                    state.msgLength = UnpackI(state.buffer, 0);

                    // A length below 6 cannot hold the length and sequence id; this also catches
                    // the negative values UnpackI gives for a high first byte.
                    if (state.msgLength < ConnectionState.minMsgLength)
                    {
                        //the length field cannot describe a valid message, terminate the connection.
                        state.Close();
                        return;
                    }

                    moreToRead = (state.lengthReceived < state.msgLength);
                    //grow the buffer as data arrives rather than all at once from the length field.
                    state.Resize((int)Math.Min(state.msgLength, state.buffer.Length * 2L));
                }

                // Zero bytes means the remote end closed, so the connection is closed even if part
                // of a message is buffered.
                if (0 == numrecieved)
                {
                    //the remote side has hung up, terminating the connection.
                    state.Close();
                }
                else if (moreToRead) // More to Read.
                {
                    BeginReceive(state);
                }
                else
                {
                    ReceiveMsgComplete(state);
                }
            }
            catch
            {
                //the read failed, terminate the connection.
                try { (result.AsyncState as ConnectionState)?.Close(); } catch { }
            }
        }

        private void ReceiveMsgComplete(ConnectionState state)
        {
            ByteArray msg = new ByteArray(new ByteArray(state.buffer), 0, state.lengthReceived);
            //toss out the first 4 bytes...just length
            msg.ExtractI();
            // With the length dropped, the next 2 bytes are the sequence id Send wrote at offset
            // 4, and msg now holds only the body.
            ushort sequenceId = msg.ExtractW();
            try
            {
                // Handler exceptions are swallowed, so one bad message does not end this
                // connection's receive loop.
                ProcessReceivedMessage(state, sequenceId, msg);
            }
            catch
            {
            }


            // Re-arms reading, which makes reception a continuous chain of asynchronous reads per
            // connection.
            Receive(state);
        }
        #endregion
        #endregion

        #region Processing Incoming Messages
        /// <summary>
        /// Derived classes will implement prdocessing to handle this message.
        /// </summary>
        protected abstract void ProcessReceivedMessage(ConnectionState state, ushort sequenceID, ByteArray msg);
        #endregion        
               
        #region IPC management
        protected void StartConnecting()
        {
            watchdog.Enabled = true;

            //jump start a connection attempt.
            ThreadPool.QueueUserWorkItem(ConnectionTask);
        }

        protected void StopConnecting()
        {
            hasConnected = false;
            watchdog.Enabled = false;
            // The watchdog is already off when this queued check runs, so it never reconnects; it
            // only raises ConnectedStateChanged if Connected is still true against the cleared
            // hasConnected.
            ThreadPool.QueueUserWorkItem(attemptCleanup);
        }

        protected void CheckConnection()
        {
            bool connectChangedState = false;
            if (!inConnectionCheck)
            {
                inConnectionCheck = true;
                try
                {
                    //Ensure connectivity; if not connected, attempt a reconnection.
                    bool isConnected = Connected;
                    // Reconnecting is attempted only while the watchdog is on, which is what keeps
                    // StopConnecting's check from reconnecting.
                    if (!isConnected && watchdog.Enabled)
                    {
                        Connect();
                    }

                    isConnected = Connected;
                    //Tell client that we connected or disconnected.

                    if (isConnected != hasConnected)
                    {
                        hasConnected = isConnected;
                        connectChangedState = true;
                    }
                }
                finally
                {
                    inConnectionCheck = false;
                }
            }

            if (connectChangedState)
            {
                // Raised after the guard is cleared, so a handler that starts another check is not
                // skipped.
                ConnectedStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Delegated ICommsChannel Interface, default implementation
        private void WatchdogOnElapsed(object sender, ElapsedEventArgs e)
        {
            ConnectionWatchdogElapsed();
        }

        protected virtual void ConnectionWatchdogElapsed()
        {
            CheckConnection();
        }

        private void ConnectionTask(object state)
        {
            CheckConnection();
        }

        private void attemptCleanup(object state)
        {
            CheckConnection();
        }
        #endregion
    }
}
