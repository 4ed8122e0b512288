using DorsaTro.Attributes;
using DorsaTro.Comms;
using DorsaTro.Common.FileHandling;
using DorsaTro.PELRETOThreading;
using DorsaTro.FirmwareUpdateDevClass_1;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DorsaTro.FirmwareUpdate_4
{
    /// <summary>
    /// Class for handling Class 4 firmware update mechanism
    /// </summary>
    public class FirmwareUpdate_DevClass_4 : FirmwareUpdateStub, IFirmwareUpdateDeviceWithDescriptor
    {
        #region Fields
        /// <summary>
        /// Current link state
        /// </summary>
        private bool _connected = false;

        /// <summary>
        /// ThreadBinder for this class
        /// </summary>
		private ThreadBinder _threadBinder;

        #region Internal state fields
        /// <summary>
        /// Underlying communications channel
        /// </summary>
        private ICommsChannel _commsChannel;

        /// <summary>
        /// Wrapper attribute for desired module
        /// </summary>
        PELRETOFirmwareUpdateInformationAttribute _wrapper;

        /// <summary>
        /// Queue of steps
        /// </summary>
        private Queue<FirmwareUpdateStep> _updateSteps;

        /// <summary>
        /// Flag to check link every 2 seconds
        /// </summary>
        private bool _autoLinkCheck;

        /// <summary>
        /// Timer for regular checks
        /// </summary>
        private CommsTimer _checkTimer;

        /// <summary>
        /// Port wrapper class
        /// </summary>
        private FirmwareUpdatePort _port;

        /// <summary>
        /// Base descriptor of attached module
        /// </summary>
        ModuleDescriptor _descriptor;
        #endregion
        #endregion
        #region Properties
        /// <summary>
        /// Gets/Sets the AutoLinkCheck with 2s timer
        /// </summary>
        public bool AutoLinkCheck
        {
            get { return _autoLinkCheck; }
            set { _autoLinkCheck = value; }
        }
        #endregion
        /// <summary>
        /// Basic constructor, takes a comms channel
        /// </summary>
        /// <param name="channel">Base communications channel</param>
        public FirmwareUpdate_DevClass_4(ICommsChannel channel)
        {
            _commsChannel = channel;

            _threadBinder = new ThreadBinder();

            _port = new FirmwareUpdatePort(channel.ShortName);

            // The timer fires every 2000 ms. It stays disabled until Open, so no status polls run
            // against an unopened port.
            _checkTimer = new CommsTimer(2000);
            _checkTimer.ResponseTimerExpired += PELRETOThreading.EventSurrogate<EventArgs>.For(_checkTimer_ResponseTimerExpired);

            _checkTimer.Enabled = false;

            AutoLinkCheck = true;
        }

        /// <summary>
        /// Returns a generic Winforms control to replace the native module-flash wizard
        /// </summary>
        /// <returns>Panel</returns>
        public override Control CreateTestControl()
        {
            return new TestControls(this);
        }

        /// <summary>
        /// Returns the comms channel being used
        /// </summary>
        public override ICommsChannel Channel
        {
            get {
                return _commsChannel;
            }
        }

        /// <summary>
        /// Gets whether the port is open
        /// </summary>
        public override bool IsOpen
        {
            get {
                return _port.IsOpen;
            }
        }

        /// <summary>
        /// Forcibly closes the open port
        /// </summary>
        public override void ForceClose()
        {
            // The timer is stopped before closing, so no poll is queued against a port that is
            // shutting down.
            _checkTimer.Enabled = false;

            _threadBinder.Call(PortClose, true);
        }

        /// <summary>
        /// Gets whether the link to the module is up
        /// </summary>
        public override bool Connected
        {
            get {
                return _connected;
            }
        }

        /// <summary>
        /// Closes the port and releases the timer and the binder thread
        /// </summary>
        public override void Dispose()
        {
            ForceClose();

            _checkTimer.Dispose();

            _threadBinder.Dispose();
        }

        /// <summary>
        /// Disposes at once, since closing the port is part of disposing
        /// </summary>
        public override void DisposeWhenClosed()
        {
            Dispose();
        }

        /// <summary>
        /// Invokes a blocking open operation
        /// </summary>
        /// <returns>Open token for this device</returns>
        public override OpenToken Open()
        {
            // The open is blocking on the binder thread. The status probe and descriptor fetch
            // come after it, so LinkIsUp and Descriptor reflect the device by the time Open
            // returns.
            _threadBinder.Call(PortOpen, true);

            _checkTimer.Enabled = true;

            CheckStatus(); 

            FetchDescriptor();

            return new OpenToken();
        }

        /// <summary>
        /// Gets whether the link to the module is up
        /// </summary>
        public override bool LinkIsUp
        {
            get
            {
                return _connected;
            }
        }

        /// <summary>
        /// Relays link change events
        /// </summary>
        /// <param name="Up">True if new link status is up</param>
        void OnLinkChanged(bool Up)
        {
            // Events are raised only on real transitions; a repeated state does nothing. Link-up
            // also fetches the descriptor, but FetchDescriptor queries the device only when no
            // descriptor is cached.
            if (Up != _connected)
            {
                _connected = Up;

                if (Up)
                {
                    OnLinkUp();

                    FetchDescriptor();
                }
                else
                {
                    _descriptor = null;

                    OnLinkDown();
                }
            }
        }

        /// <summary>
        /// Gets a general string describing the relationship between object and channel
        /// </summary>
        /// <returns>String describing formation</returns>
        public override string ToString()
        {
            return _commsChannel.FriendlyName;
        }

        #region Timer events
        /// <summary>
        /// Trigger check on the link on response timer expired
        /// </summary>
        private void _checkTimer_ResponseTimerExpired(object sender, EventArgs e)
        {
			_threadBinder.CheckThread();

            // Polls are skipped while auto-check is off or the port is closed.
            if (AutoLinkCheck && _port != null && _port.IsOpen) {
                CheckStatus();
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// This function takes a module file as specified by the user and queues
        /// the steps necessary to upgrade a module to the new firmware.
        /// </summary>
        /// <param name="sourceFilename">Source file as specified by the user</param>
        /// <returns>"" if OK, Err msg if bad</returns>
        public override string PrepareUpdateFile(string sourceFilename)
        {
            var failureFound = false;
            var failureMessage = string.Empty;

            try {
                var steps = new List<FirmwareFileInfo>();

                _wrapper = new PELRETOFirmwareUpdateInformationAttribute();

                var wrapLoader = new WrapAssemblyBuilder();

                // The loader fills both the wrapper and the list of file entries. The wrapper is
                // kept for the later module and version validation.
                wrapLoader.LoadFrom(sourceFilename, ref _wrapper, ref steps);

                _updateSteps = new Queue<FirmwareUpdateStep>();

                // Each binary entry yields a write step and then a verify step over the same
                // stream. Both steps rewind the stream before reading it.
                foreach (var step in steps) {
                    var type = step.FileType;

                    switch (type) {
                        case FirmwareFileType.Application:

                            var flashStart = step.IntStartAddress;
                            var sections = step.Binary;

                            var stream = new MemoryStream(sections);

                            // This per-iteration copy is what the lambdas capture, so each step
                            // keeps the address of its own entry.
                            var startAddress = flashStart;

                            _updateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class4_Resources.TransferringUpdateFileToDevice, FirmwareUpdate_Class4_Resources.TransferProgress,
                                                         () => FlashWrite(startAddress, stream)));
                            _updateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class4_Resources.VerifyingFile, FirmwareUpdate_Class4_Resources.TransferProgress,
                                                         () => FlashVerify(startAddress, stream)));

                            failureMessage = "";

                            break;

                        default:
                            // Any entry that is not a binary file makes the whole file be reported
                            // as invalid.
                            failureFound = true;
                            break;
                    }
                }

				// The restart step is always queued last, after every write and verify.
				_updateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class4_Resources.RestartingModule, QuitToApp2));



            }
            catch {
                // Any exception while loading or queuing is reported as the invalid-file message,
                // so no exception leaves this method.
                failureFound = true;
            }

            if (failureFound)
            {
                failureMessage = FirmwareUpdate_Class4_Resources.TheUpdateFileProvidedIsInvalid;
            }

            // An empty string means the file was accepted.
            return failureMessage;
        }

        /// <summary>
        /// Queues up a flash operation
        /// </summary>
        /// <param name="startAddress">Start address of burn</param>
        /// <param name="stream">Data to write</param>
        public void FlashWrite(uint startAddress, Stream stream)
        {
            // This returns at once; the work runs on the binder thread, and completion is reported
            // through OnStepCompleted or OnStepFailed in FlashStuff.
            _threadBinder.Start<FlashAction>(FlashStuff, new FlashAction(stream, ProtocolHandler.Requests.FlashWrite, startAddress));
        }

        /// <summary>
        /// Queues up a verify operation
        /// </summary>
        /// <param name="startAddress">Start address of verify</param>
        /// <param name="stream">Data to verify with</param>
        public void FlashVerify(uint startAddress, Stream stream)
        {
            _threadBinder.Start<FlashAction>(FlashStuff, new FlashAction(stream, ProtocolHandler.Requests.FlashVerify, startAddress));
        }

        /// <summary>
        /// Exits into application
        /// </summary>
        public void QuitToApp()
        {
            _threadBinder.Start(QuitAction);
        }
        #endregion

        void CheckStatus()
        {
            _threadBinder.Start(StatusAction);
        }

        #region IFirmwareUpdateDeviceWithDescriptor Members

        /// <summary>
        /// Gets current descriptor, returns null if none
        /// </summary>
        public ModuleDescriptor Descriptor
        {
            get
            {
                return _descriptor;
            }
        }

        /// <summary>
        /// Gets descriptor from device, or null if nothing can be fetched
        /// </summary>
        /// <returns>Descriptor or null</returns>
        public ModuleDescriptor FetchDescriptor()
        {
            // A cached descriptor is returned without contacting the device. When none is cached,
            // the link state is set from whether the version reply decoded.
            if (null == _descriptor) {
                _threadBinder.Call(VersionAction, true);
            
                OnLinkChanged(_descriptor != null);
            }

            return _descriptor;
        }

        #endregion

        /// <summary>
        /// Invokes open
        /// </summary>
        void PortOpen()
        {
            _port.Open();
        }

        /// <summary>
        /// Invokes close
        /// </summary>
        void PortClose()
        {
            _port.Close();
        }

        /// <summary>
        /// Attempts to fetch status, brings link up or down
        /// </summary>
        void StatusAction()
        {
            _threadBinder.CheckThread();

            var response = _port.WriteAndGetRespose(ProtocolHandler.Requests.FetchStatus);

            // Any reply at all counts as link up; its content is not examined.
            OnLinkChanged(response != null);
        }

        /// <summary>
        /// Fetches descriptor from port
        /// </summary>
        void VersionAction()
        {
            _threadBinder.CheckThread();

            var response = _port.WriteAndGetRespose(ProtocolHandler.Requests.FetchVersion);

            // A missing or wrongly sized reply leaves the descriptor null, which ValidateModule
            // then reports as an unrecognised module.
            _descriptor = ProtocolHandler.Responses.DecodeVersion(response);
        }

        /// <summary>
        /// Exits to app
        /// </summary>
        void QuitAction()
        {
            _threadBinder.CheckThread();

            // The quit request is sent twice, 100 ms apart, and the replies are not checked. The
            // step completes either way.
            _port.WriteAndGetRespose(ProtocolHandler.Requests.QuitToApp);

            Thread.Sleep(100);

            _port.WriteAndGetRespose(ProtocolHandler.Requests.QuitToApp);

            OnStepCompleted();
        }

        /// <summary>
        /// Parameter for write/verify operations
        /// </summary>
        class FlashAction
        {
			public readonly Stream Source;
			public readonly byte Action;
			public readonly uint Offset;

			public FlashAction(Stream source, byte action, uint offset)
            {
                Source = source;
                Action = action;
                Offset = offset;
            }
        }

        /// <summary>
        /// Writes or verifies
        /// </summary>
        void FlashStuff(object param)
        {
            _threadBinder.CheckThread();

			var success = true;

            var flashParam = param as FlashAction;

            // Periodic status polls are paused during the transfer so they cannot interleave with
            // chunk requests. The finally block re-enables them even when an exception is thrown.
            _checkTimer.Enabled = false;

            try {

                // The write and verify steps share one stream, so each pass has to start from the
                // beginning.
                flashParam.Source.Position = 0;

                var chunks = ProtocolHandler.FileToChunks(flashParam.Action, flashParam.Source, flashParam.Offset);

                OnStepProgress(0, chunks.Count);

                var chunksDone = 0;

				// Up to three ClearStatus attempts are made, and the short-circuit stops at the
				// first one that returns Idle.
				success = SetModuleStatus() || SetModuleStatus() || SetModuleStatus();
				if (success) {
                    foreach (var chunk in chunks) {
                        var retry = true;
                        var chunkSendSuccess = false;

                        var serialResponse = _port.WriteAndGetRespose(chunk.Item2);

                        // The direct reply to the chunk decides first. Only when no valid reply
                        // arrives is the module asked for its status.
                        switch (ProtocolHandler.Responses.DecodeStatus(serialResponse)) {
                            case ProtocolHandler.DeviceStatus.Success:
                                retry = false;
                                chunkSendSuccess = true;
                                break;

                            case ProtocolHandler.DeviceStatus.TimeoutOrError:
                                var moduleStatus = GetModuleStatus();
                                
                                switch (moduleStatus)
                                {
                                    //Busy: Let the flasher keep flashing
                                    case ProtocolHandler.DeviceStatus.Busy:
                                    //Success: The previous attempt was successful but class 1 sends out two packets. Just ignore this one
                                    case ProtocolHandler.DeviceStatus.Success:
                                    //Failure: Let the flasher keep flashing
                                    case ProtocolHandler.DeviceStatus.Failure:
                                        break;
                                    //Timeout: Resend
                                    case ProtocolHandler.DeviceStatus.TimeoutOrError:
                                    //Idle: Resend
                                    case ProtocolHandler.DeviceStatus.Idle:
                                    //InvalidAddress: Resend
                                    case ProtocolHandler.DeviceStatus.InvalidAddress:
                                        _port.WriteAndGetRespose(chunk.Item2);
                                        break;
                                }
                                break;
                        }

                        //  This protects against transient comm problems, some messages don't seem to get ack'd to the 
                        //  PC, so lets give it a pop and let the unit be the judge! i.e after the firmware bit, the
                        //  last data chunk doesn't get acknowledged as far as I can tell! If we hit fail, try again...
                        var serrForZeroBytes = false;
                        var count = 0;
                        // Polling continues until an outcome is decided. Success accepts the
                        // chunk. The first Failure resends the chunk once, and a second Failure
                        // gives up. Idle or InvalidAddress gives up, and so does the sixth
                        // TimeoutOrError.
                        while (retry)
                        {
                            switch (GetModuleStatus())
                            {
                                case ProtocolHandler.DeviceStatus.Failure:
                                    if (!serrForZeroBytes)
                                    {
                                        _port.WriteAndGetRespose(chunk.Item2);
                                        serrForZeroBytes = true;
                                    }
                                    else
                                    {
                                        retry = false;
                                    }
                                    break;

                                case  ProtocolHandler.DeviceStatus.Success:
                                    retry = false;
                                    chunkSendSuccess = true;
                                    break;

                                case ProtocolHandler.DeviceStatus.TimeoutOrError:
                                    count++;
                                    if (count > 5) retry = false;
                                    break;

                                case ProtocolHandler.DeviceStatus.Idle:
                                case ProtocolHandler.DeviceStatus.InvalidAddress:
                                    retry = false;
                                    break;
                            }
                        }

                        // The first chunk that is not confirmed stops the remaining chunks and
                        // fails the whole step.
                        if (chunkSendSuccess == false) {
                            success = false;
                            break;
                        }
                        
                        chunksDone++;
                        // Progress is reported as chunks done out of the total. For example, 3
                        // chunks report 0/3, then 1/3, 2/3 and 3/3.
                        OnStepProgress(chunksDone, chunks.Count);
                    }
                }

            }
            finally {
                _checkTimer.Enabled = true;
            }

            if (success )
            {
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }

        }

        /// <summary>
        /// Retrieves module status
        /// </summary>
        ProtocolHandler.DeviceStatus GetModuleStatus()
        {
            _threadBinder.CheckThread();
            return ProtocolHandler.Responses.DecodeStatus(_port.WriteAndGetRespose(ProtocolHandler.Requests.FetchStatus));
        }

        /// <summary>
        /// Clears module status
        /// </summary>
        bool SetModuleStatus()
        {
            _threadBinder.CheckThread();
            // This returns true only when the reply decodes as Idle; no reply or any other status
            // gives false.
            return ProtocolHandler.Responses.DecodeStatus(_port.WriteAndGetRespose(ProtocolHandler.Requests.ClearStatus)) == ProtocolHandler.DeviceStatus.Idle;
        }

        /// <summary>
        /// Checks that this module is the right one for the file
        /// </summary>
        /// <param name="fetchedHardwareInfo">Optional module information</param>
        /// <returns>"" if module is OK, error message if not</returns>
        public override string ValidateModule(ModuleDescriptor fetchedHardwareInfo = null)
        {
            var failureMessage = string.Empty;

            // A descriptor must already have been fetched, through Open or on link-up, before the
            // module can be matched against the file.
            if (null == _descriptor) {
                failureMessage = FirmwareUpdate_Class4_Resources.TheConnectedModuleIsNotRecognised;
            }
            else {
                failureMessage = ModuleValidator.ValidateModule(_descriptor, _wrapper, 0u);
            }

            return failureMessage;
        }

        /// <summary>
        /// Checks the module against the file, handing back the descriptor that was checked
        /// </summary>
        /// <param name="fetchedHardwareInfo">Descriptor of the module, or null if none</param>
        /// <returns>"" if module is OK, error message if not</returns>
        public override string ValidateModule(out ModuleDescriptor fetchedHardwareInfo)
        {
            fetchedHardwareInfo = _descriptor;

            return ValidateModule(fetchedHardwareInfo);
        }

        /// <summary>
        /// Checks if the module can be updated with this firmware
        /// </summary>
        /// <returns>"" if OK, error message if not</returns>
        public override string ValidateVersion()
        {
            var failureMessage = string.Empty;

            // With no descriptor, or with model code 0xFFFF, the version check is skipped and an
            // empty string is returned.
            if (null != _descriptor && _descriptor.ModelCode != 0xFFFF) {
                failureMessage = ModuleValidator.ValidateVersion(_descriptor, _wrapper);
            }

            return failureMessage;
        }

        /// <summary>
        /// Gets all steps queued to perform a firmware update
        /// </summary>
        /// <returns>Queue of remaining steps to perform, or null if there are no steps remaining</returns>
        public override Queue<FirmwareUpdateStep> FetchUpdateSteps()
        {
            // This is the queue built by PrepareUpdateFile, and it is null before that method has
            // run.
            return _updateSteps;
        }

        #region Static constructor
        /// <summary>
        /// Construction method for the DevClass4 class
        /// </summary>
        /// <param name="channel">Free comms channel</param>
        /// <param name="baud">Desired initial baud rate</param>
        /// <returns>Firmware update device</returns>
        [FirmwareUpdateDeviceFactory("4")]
        public static IFirmwareUpdateDevice Construct(ICommsChannel channel, int baud)
        {
            return new FirmwareUpdate_DevClass_4(channel);
        }
        #endregion
		
        /// <summary>
        /// Update step that restarts the module
        /// </summary>
		void QuitToApp2()
        {
            QuitToApp();
        }

    }
}
