/*
 * Wraps a TAPI modem line as a physical port that dials, answers and hangs up calls and moves data
 * over the modem's com port once a call connects. Callers drive it through Connected, AutoAnswer,
 * OpenOrClose and WriteBytes, while the shared Tapi instance reports call states, asynchronous
 * request replies and line open or close events back into the handlers. Those handlers update the
 * shared flags and call handle, raise PortStateChange and progress events, and open or close the
 * TapiModemPort. Received bytes flow from that port through DataRxd only while the port is marked
 * open.
 */
using DorsaTro.Comms;
using DorsaTro.Comms.Modem;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Extensions;
using System;
using System.Collections.Generic;

class TapiDialPort : ModemDevice, IPhysicalPort, IDisposable
{
    #region Statics

    /// <summary>
    /// Shared by all instances; each constructor assigns Tapi.Instance to it again.
    /// </summary>
    static Tapi tapi;
    /// <summary>
    /// Filled once by the static constructor and exposed read-only through GetModemLineNames.
    /// </summary>
    static List<string> modemDeviceNames;

    static TapiDialPort()
    {
        GetListOfModems();
    }

    #endregion Statics

    #region Fields

    private string _phoneNumber;
    private TapiLine _hModemLine;
    /// <summary>
    /// Handle of the active call; IntPtr.Zero means no call is tracked.
    /// </summary>
    private IntPtr _hCallId;
    /// <summary>
    /// Request ID returned by DialNumber, matched against asynchronous line replies; 0 once a
    /// failed reply has been handled.
    /// </summary>
    private int _ccID;
    /// <summary>
    /// Offered call not yet connected, kept so it can be answered later or hung up.
    /// </summary>
    private TapiCall _incomingCall;
    /// <summary>
    /// Set when a dial is started or a call is accepted or connected, so a later line-open event
    /// reopens the port.
    /// </summary>
    private bool calledOpen;
    private bool _isOpen;
    private bool _connected;
    private bool _autoAnswer;
    private readonly string _comPortName;
    private TapiModemPort _port;
    private ThreadChecker threadChecker;

    #endregion Fields

    #region Events

    #region PortStateChange

    public event EventHandler<PortStateEventArgs> PortStateChange;

    #endregion PortStateChange
    #region PortRxd

    public event EventHandler<PortDataRxdEventArgs> DataRxd;

    #endregion PortRxd
    #region Progress

    EventHandler<DeviceConnectionProgressArgs> m_Progress;

    public void AddConnectionProgressHandler(EventHandler<DeviceConnectionProgressArgs> handler)
    {
        m_Progress += handler;
    }

    public void RemoveConnectionProgressHandler(EventHandler<DeviceConnectionProgressArgs> handler)
    {
        m_Progress -= handler;
    }

    #region Convenience functions

    void ProgressUpdate(string message, DeviceConnectionProgressState state)
    {
        ProgressUpdate(message, state, string.Empty);
    }

    void ProgressUpdate(string message, DeviceConnectionProgressState state, string dataObject)
    {
        if (m_Progress != null)
        {
            // Skipped when no progress handler is attached.
            m_Progress.Trigger<DeviceConnectionProgressArgs>(this, new DeviceConnectionProgressArgs(message, state, dataObject));
        }
    }

    #endregion Convenience functions

    #endregion Progress

    #endregion Events

    #region IDisposable Implementation

    public void Dispose()
    {
        // The new delegates compare equal to the ones added in the constructor because they share
        // target and method, so these removals detach this instance from the shared Tapi events.
        tapi.CallStateEvent -= new Tapi.CallStateEventHandler(OnTapiCallEvent);
        tapi.LineReplyEvent -= new Tapi.LineReplyEventHandler(hm_tapiLineReplyEvent);
        tapi.LineOpenCloseEvent -= new Tapi.LineOpenCloseEventHandler(hm_tapiLineOpenCloseEvent);
        if (_port != null)
        {
            _port.Close();
        }
    }

    #endregion IDisposable Implementation

    #region Constructor/Destructor

    public TapiDialPort(string ComPortName)
    {
        _hCallId = IntPtr.Zero;

        threadChecker = new ThreadChecker();

        // Subscriptions are made here on the shared Tapi instance and removed only in Dispose.
        tapi = Tapi.Instance;
        tapi.CallStateEvent += new Tapi.CallStateEventHandler(OnTapiCallEvent);
        tapi.LineReplyEvent += new Tapi.LineReplyEventHandler(hm_tapiLineReplyEvent);

        tapi.LineOpenCloseEvent += new Tapi.LineOpenCloseEventHandler(hm_tapiLineOpenCloseEvent);

        _port = new TapiModemPort();
        _port.DataRxd += EventSurrogate<PortDataRxdEventArgs>.For(_port_dataRxdEventHandler);

        _comPortName = ComPortName;
        // ConnectModem repeats this lookup when the stored line is null.
        _hModemLine = tapi.GetModemLineByName(ComPortName);
    }

    private void hm_tapiLineOpenCloseEvent(object sender, Tapi.LineOpenCloseEventArgs e)
    {
        // FriendlyName returns _comPortName, so only events for this port's own line are handled.
        if (e.hLine.LineName.Equals(FriendlyName))
        {
            if (e.hOpen)
            {
                _hModemLine = tapi.GetModemLineByName(_comPortName);
                // _isOpen is cleared first so Open recomputes it from the refreshed line handle
                // and raises PortStateChange.
                if (_isOpen || calledOpen)
                {
                    _isOpen = false;
                    ProgressUpdate(string.Format(Communications_Comms2_Resources.ModemDeviceConnected, FriendlyName), DeviceConnectionProgressState.disconnected);
                    Open();
                }
            }
            else if (_isOpen || _hCallId != IntPtr.Zero || calledOpen)
            {
                _connected = false;
                _isOpen = false;

                ProgressUpdate(string.Format(Communications_Comms2_Resources.ModemDeviceDisconnected, FriendlyName), DeviceConnectionProgressState.disconnected);
                _hModemLine = null;
                _hCallId = IntPtr.Zero;
            }
        }
    }

    #endregion Constructor/Destructor

    #region Event handlers

    private void hm_tapiLineReplyEvent(object sender, Tapi.LineReplyEventArgs e)
    {
        // A nonzero status for the dial request means the asynchronous dial failed; resetting
        // _ccID stops later replies from matching it.
        if (e.IDRequest == _ccID && e.status != 0)
        {
            _ccID = 0;
            ProgressUpdate(Communications_Comms2_Resources.ModemDisconnected, DeviceConnectionProgressState.disconnected);
        }
    }

    private void OnTapiCallEvent(object sender, Tapi.CallStateEventArgs e)
    {
        // Events for other lines, or arriving while no line is held, are ignored.
        if (_hModemLine != null && e.call.hLine == _hModemLine.hLine)
        {
            switch (e.CallState)
            {
                // These states produce no progress update and leave all fields unchanged.
                case Tapi.LineCallState.LINECALLSTATE_IDLE | Tapi.LineCallState.LINECALLSTATE_OFFERING:
                case Tapi.LineCallState.LINECALLSTATE_SPECIALINFO:
                case Tapi.LineCallState.LINECALLSTATE_ONHOLD:
                    break;
                case Tapi.LineCallState.LINECALLSTATE_CONNECTED:
                    HandleConnectedState(e);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_DISCONNECTED:
                    HandleDisconnectedState(e);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_IDLE:
                    ProgressUpdate(Communications_Comms2_Resources.ModemDisconnected, DeviceConnectionProgressState.idle);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_PROCEEDING:
                    ProgressUpdate(Communications_Comms2_Resources.CallInProgress, DeviceConnectionProgressState.dialling);
                    // Storing the handle here lets HangupModem cancel a call that is still being
                    // set up.
                    _hCallId = e.hcall;
                    break;
                case Tapi.LineCallState.LINECALLSTATE_OFFERING:
                    ProgressUpdate(Communications_Comms2_Resources.CallOffering, DeviceConnectionProgressState.ringing);
                    HandleIncomingCall(e);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_ACCEPTED:
                    ProgressUpdate(Communications_Comms2_Resources.CallAccepted, DeviceConnectionProgressState.answering);
                    // Marks the port as wanted so a line reopen calls Open again.
                    calledOpen = true;
                    break;
                case Tapi.LineCallState.LINECALLSTATE_DIALING:
                    ProgressUpdate(Communications_Comms2_Resources.CallDialing, DeviceConnectionProgressState.dialling);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_RINGBACK:
                    ProgressUpdate(Communications_Comms2_Resources.CallRingback, DeviceConnectionProgressState.dialling);
                    break;
                case Tapi.LineCallState.LINECALLSTATE_BUSY:
                    ProgressUpdate(Communications_Comms2_Resources.CallBusy, DeviceConnectionProgressState.dialling);
                    break;

            }
        }
    }

    
    #endregion Event handlers

    #region Helper functions

    private void Open()
    {
        // The com port is opened first only when a call is connected and the line handle is zero.
        if (_connected && _hModemLine.hLine == IntPtr.Zero)
        {
            OpenModemComPort();
        }

        // _isOpen reflects whether the current modem line holds a non-zero line handle.
        _isOpen = _hModemLine.hLine != IntPtr.Zero;
        PortStateChange.Trigger<PortStateEventArgs>(this, new PortStateEventArgs(_isOpen));
    }

    private void OpenModemComPort()
    {
        // The com port is obtained for the current call handle, so _hCallId must be set before
        // this runs.
        _port.Open(_hModemLine.GetCommPort(_hCallId));
    }

    private void Close()
    {
        threadChecker.Check();
        _isOpen = false;

        PortStateChange.Trigger<PortStateEventArgs>(this, new PortStateEventArgs(false));
    }

    private void ConnectModem()
    {
        threadChecker.Check();

        // Set before the early return, so an already connected port still counts as requested.
        calledOpen = true;
        if (_connected)
        {
            ProgressUpdate(Communications_Comms2_Resources.ModemAlreadyConnected, DeviceConnectionProgressState.connected);
            return;
        }

        if (_hModemLine == null)
        {
            _hModemLine = tapi.GetModemLineByName(_comPortName);
        }

        if (_hModemLine != null)
        {
            IntPtr hLineOut;
            _ccID = tapi.DialNumber(_hModemLine, PhoneNumber, out hLineOut);
            // A negative value is a LineErrReturn error code; a non-negative value is the request
            // ID later checked in hm_tapiLineReplyEvent.
            if ( _ccID < 0)
            {
                Tapi.LineErrReturn lineErrReturn = (Tapi.LineErrReturn)_ccID;
                if (lineErrReturn == Tapi.LineErrReturn.LINEERR_INVALLINEHANDLE)
                {
                    // An invalid handle is recovered by closing the line, looking it up again and
                    // republishing the open state through Open.
                    _hModemLine.LineClose();
                    _hModemLine = tapi.GetModemLineByName(_comPortName);

                    _isOpen = false;
                    Open();

                    ProgressUpdate(Communications_Comms2_Resources.ModemError, DeviceConnectionProgressState.disconnected, Communications_Comms2_Resources.CheckConnectionToTheModemAndTryAgain);
                    return;
                }

                ProgressUpdate(Communications_Comms2_Resources.ModemDiallingError, DeviceConnectionProgressState.disconnected, lineErrReturn.ToString());
                return;
            }
            // The connection is not complete here; _connected is set only when TAPI reports the
            // connected call state.
            _hCallId = hLineOut;
            ProgressUpdate(Communications_Comms2_Resources.ModemDialing, DeviceConnectionProgressState.dialling);
        }
    }

    private void HangupModem()
    {
        threadChecker.Check();

        //Cancel any calls
        if (_incomingCall != null)
        {
            // Any pending offered call is cancelled first, without reporting its result.
            tapi.HangUp(_incomingCall.hCall);
        }

        if (_hCallId != IntPtr.Zero)
        {
            // _hCallId stays set here; HandleDisconnectedState clears it when TAPI reports the
            // disconnect.
            Tapi.LineErrReturn result = tapi.HangUp(_hCallId);

            if ((int)result >= 0)
            {
                ProgressUpdate(Communications_Comms2_Resources.HangingUp, DeviceConnectionProgressState.hangingUp);
            }
            else
            {
                ProgressUpdate(Communications_Comms2_Resources.ErrorHangingUp, DeviceConnectionProgressState.error, result.ToString());
            }
        }

    }

    private void AutoAnswerCall(bool isChecked)
    {
        _autoAnswer = isChecked;
        // Turning auto-answer on also answers a call that was offered before it was enabled.
        if (isChecked && _incomingCall != null)
            tapi.Answer(_incomingCall.hCall);
    }

    private void _port_dataRxdEventHandler(object sender, PortDataRxdEventArgs e)
    {
        // Data arriving while the port is closed is dropped.
        if (_isOpen)
        {
            // The bytes are copied into a fresh ByteArray and re-raised with this object as
            // sender.
            ByteArray b = new ByteArray();
            b.AddRange(e.EventParameter);

            DataRxd.Trigger<PortDataRxdEventArgs>(this, new PortDataRxdEventArgs(b));
        }
    }

    private void HandleConnectedState(Tapi.CallStateEventArgs eventArgs)
    {
        if (eventArgs.call == _incomingCall)
            _incomingCall = null;

        _connected = true;

        // Must precede OpenModemComPort, which passes this handle to GetCommPort.
        _hCallId = eventArgs.hcall;

        calledOpen = true;

        ProgressUpdate(Communications_Comms2_Resources.ModemConnected, DeviceConnectionProgressState.connected);
        PortStateChange.Trigger<PortStateEventArgs>(this, new PortStateEventArgs(true));
        OpenModemComPort();
    }

    private void HandleDisconnectedState(Tapi.CallStateEventArgs eventArgs)
    {
        //Release this call since we will no longer be able to access the values inside
        if (eventArgs.call == _incomingCall)
            _incomingCall = null;

        //If this call's ID is the same as the modem connection call id,
        //...end the call and disconnect from the modem
        if (eventArgs.call.hCall == _hCallId)
        {
            _connected = false;
            _isOpen = false;
            if (_port != null)
            {
                // The com port is closed before the call is hung up.
                _port.Close();
            }
            tapi.HangUp(_hCallId);

            ProgressUpdate(Communications_Comms2_Resources.CallDisconnected, DeviceConnectionProgressState.disconnected, Tapi.DiscModeToString(eventArgs.CallStateDetail));
            _hCallId = IntPtr.Zero;
            PortStateChange.Trigger<PortStateEventArgs>(this, new PortStateEventArgs(false));
        }
    }

    private void HandleIncomingCall(Tapi.CallStateEventArgs eventArgs)
    {
        // Offered calls are ignored while connected, so at most the latest offer before connecting
        // is kept.
        if (!_connected)
        {
            if (_autoAnswer)
            {
                Tapi.LineErrReturn result = tapi.Answer(eventArgs.hcall);
                // Non-negative results mean TAPI accepted the answer request; negative ones are
                // error codes.
                if ((int)result >= 0)
                {
                    ProgressUpdate(Communications_Comms2_Resources.AnsweringCall, DeviceConnectionProgressState.answering);
                }
                else
                {
                    ProgressUpdate(Communications_Comms2_Resources.ErrorAnsweringCall, DeviceConnectionProgressState.error, result.ToString()); 
                }
            }
            _incomingCall = eventArgs.call;
        }
    }

    /// <summary>
    /// Used by the static constructor to gather the modem names
    /// </summary>
    private static void GetListOfModems()
    {
        // Guards against rebuilding the list; it is called only from the static constructor.
        if (modemDeviceNames == null)
        {
            modemDeviceNames = new List<string>();

            TapiLine[] lines = Tapi.Instance.GetModemLines();
            foreach (TapiLine l in lines)
            {
                modemDeviceNames.Add(l.LineName);
            }
        }
    }

    #endregion Helper functions

    #region Properties, operators, indexers


    public string PhoneNumber
    {
        get { return _phoneNumber; }
        set { _phoneNumber = value; }
    }

    public bool IsOpen
    {
        get
        {
            // Runs threadChecker.Check before reading, as Connected and WriteBytes also do.
            threadChecker.Check();

            return _isOpen;
        }
    }

    public string OpenOrClose(bool open)
    {
        // Opening can report false when the line handle is zero; closing always reports false.
        if (open) 
            Open();
        else 
            Close();

        // Always returns an empty string.
        return string.Empty;
    }

    public bool Connected
    {
        get
        {
            threadChecker.Check();

            return _connected;
        }

        set
        {
            threadChecker.Check();

            // Setting true dials and false hangs up; the getter changes only when later call state
            // events arrive.
            if (value)
            {
                ConnectModem();
            }
            else
            {
                HangupModem();
            }
        }
    }

    public string FriendlyName
    {
        get { return _comPortName; }
    }

    public string DisplayName
    {
        get { return _comPortName; }
    }

    public string ShortName
    {
        get { return "Modem Comm port"; }
    }

    public bool AutoAnswer
    {
        get { return _autoAnswer; }
        set { AutoAnswerCall(value); }
    }

    #endregion Properties, operators, indexers

    #region Methods

    public static IList<string> GetModemLineNames()
    {
        // Returns a read-only view of the shared list built once by the static constructor.
        return modemDeviceNames.AsReadOnly();
    }

    #endregion Methods

    #region IPhysicalPort Members


    public bool WriteBytes(ByteArray reqData, bool dontCareIfTXBufferIsFull)
    {
        bool txdOperationTriggered = false;

        threadChecker.Check();

        // Writes only when open, connected and a port exists; otherwise returns false without
        // sending.
        if (_isOpen && _connected && _port != null)
        {
            _port.Write(reqData);
            txdOperationTriggered = true;
        }

        return txdOperationTriggered;

    }

    public bool ConnectAndCheckOpen()
    {
        // Dialing completes asynchronously, so the returned _isOpen changes here only on the
        // invalid-line-handle path of ConnectModem.
        ConnectModem();

        return _isOpen;
    }
    #endregion
}
