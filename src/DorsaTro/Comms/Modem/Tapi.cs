// Stand-in for the Windows telephony (TAPI) host that TapiDialPort dials modems through: a modem
// line host is not available here, so this one lists no modem lines, refuses to dial and raises
// no call events. It keeps the shape TapiDialPort calls.
using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms.Modem
{
    public class Tapi
    {
        private static readonly Tapi instance = new Tapi();

        public static Tapi Instance { get { return instance; } }

        [Flags]
        public enum LineCallState
        {
            LINECALLSTATE_IDLE = 0x1,
            LINECALLSTATE_OFFERING = 0x2,
            LINECALLSTATE_ACCEPTED = 0x4,
            LINECALLSTATE_DIALING = 0x20,
            LINECALLSTATE_RINGBACK = 0x40,
            LINECALLSTATE_BUSY = 0x80,
            LINECALLSTATE_SPECIALINFO = 0x100,
            LINECALLSTATE_CONNECTED = 0x200,
            LINECALLSTATE_PROCEEDING = 0x400,
            LINECALLSTATE_ONHOLD = 0x800,
            LINECALLSTATE_DISCONNECTED = 0x4000
        }

        public enum LineErrReturn
        {
            LINEERR_OK = 0,
            LINEERR_INVALLINEHANDLE = -0x7FFFFFD5,
            LINEERR_OPERATIONUNAVAIL = -0x7FFFFFB8
        }

        public class CallStateEventArgs : EventArgs
        {
            public TapiCall call;
            public IntPtr hcall;
            public LineCallState CallState;
            public int CallStateDetail;
        }

        public class LineReplyEventArgs : EventArgs
        {
            public int IDRequest;
            public int status;
        }

        public class LineOpenCloseEventArgs : EventArgs
        {
            public TapiLine hLine;
            public bool hOpen;
        }

        public delegate void CallStateEventHandler(object sender, CallStateEventArgs e);
        public delegate void LineReplyEventHandler(object sender, LineReplyEventArgs e);
        public delegate void LineOpenCloseEventHandler(object sender, LineOpenCloseEventArgs e);

        public event CallStateEventHandler CallStateEvent;
        public event LineReplyEventHandler LineReplyEvent;
        public event LineOpenCloseEventHandler LineOpenCloseEvent;

        public TapiLine[] GetModemLines()
        {
            return new TapiLine[0];
        }

        public TapiLine GetModemLineByName(string name)
        {
            return null;
        }

        /// <summary>
        /// No line can be dialled here: the line handle is refused.
        /// </summary>
        public int DialNumber(TapiLine line, string number, out IntPtr hCall)
        {
            hCall = IntPtr.Zero;
            return (int)LineErrReturn.LINEERR_INVALLINEHANDLE;
        }

        public LineErrReturn HangUp(IntPtr hCall)
        {
            return LineErrReturn.LINEERR_OPERATIONUNAVAIL;
        }

        public LineErrReturn Answer(IntPtr hCall)
        {
            return LineErrReturn.LINEERR_OPERATIONUNAVAIL;
        }

        public static string DiscModeToString(int discMode)
        {
            return discMode.ToString();
        }
    }

    public class TapiLine
    {
        public string LineName;
        public IntPtr hLine;

        public string GetCommPort(IntPtr hCall)
        {
            return null;
        }

        public void LineClose()
        {
            hLine = IntPtr.Zero;
        }
    }

    public class TapiCall
    {
        public IntPtr hLine;
        public IntPtr hCall;
    }

    /// <summary>
    /// The data side of a connected call; with no calls here it never receives.
    /// </summary>
    public class TapiModemPort
    {
        public event EventHandler<PortDataRxdEventArgs> DataRxd;

        public bool Open(string commPort)
        {
            return false;
        }

        public bool Write(ByteArray data)
        {
            return false;
        }

        public void Close()
        {
        }
    }
}
