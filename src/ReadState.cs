/*
 * Carries the network stream and receive buffer through an asynchronous read, so the callback can
 * end that read and start the next one on the same buffer.
 */
using System.Net.Sockets;

internal class ReadState
{
    private byte[]			m_ByteBuffer    = null;
    private NetworkStream   m_NetStream     = null;


    public ReadState(NetworkStream netStream, byte[] ByteBuffer)
    {
        m_NetStream     = netStream;
        m_ByteBuffer    = ByteBuffer;
    }

    public NetworkStream NetStream
    {
        get { return m_NetStream; }
    }

    public byte[] ByteBuffer
    {
        get { return m_ByteBuffer; }
        set { m_ByteBuffer	= value; }
    }
}
