using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;
using RalviMex;
using DorsaTro.Exceptions;
using System.IO;
using DorsaTro.Common.FileHandling;
using DorsaTro.Attributes;
using DorsaTro.FirmwareUpdateDevClass_1;

namespace DorsaTro.FirmwareUpdate_5
{
    /// <summary>
    /// Updater for device class 5. Open() connects to the bootloader over CAN and caches the
    /// descriptor, app base address, config base address and versions. PrepareUpdateFile then
    /// builds the step queue against those cached addresses, so Open() must succeed before the
    /// update file is prepared.
    /// </summary>
    public class FirmwareUpdate_DevClass_5 : FirmwareUpdateStub,
                                          ISTM32FirmwareUpdateDevice,
                                          IFirmwareUpdateDeviceReadable,
                                          IFirmwareUpdateDeviceWithDescriptor
    {
        #region Private Data Members

        private ICommsChannel _channel;
        private ThreadBinder _threadBinder;
        private bool _linkIsUp;
        private Queue<FirmwareUpdateStep> mUpdateSteps;
        private ModuleDescriptor mModuleDescriptor;
        private PELRETOFirmwareUpdateInformationAttribute mUpdateAttribute;
        private MxxxBootloaderWrapper.MXXHandle _deviceDataLink;
        private MxxxBootloaderWrapper.DeviceHandle _deviceHandle;
        private List<OpenToken> _openTokens;
        private Version _configVersion;
        private Version _appVersion;
        private uint _configBaseAddress;
        private uint _appBaseAddress;

        #endregion

        #region Constructors

        public FirmwareUpdate_DevClass_5(ICommsChannel channel)
        {
            _openTokens = new List<OpenToken>();
            _channel = channel;
            _threadBinder = new ThreadBinder();
        }

        #endregion

        #region FirmwareUpdateStub

        public override Control CreateTestControl()
        {
            return new TestControls(this);
        }

        public override ICommsChannel Channel
        {
            get { return _channel; }
        }

        #endregion

        #region ISTM32FirmwareUpdateDevice Implementation

        public Version ConfigVersion
        {
            get { return _configVersion; }
        }

        public Version AppVersion
        {
            get { return _appVersion; }
        }

        public uint ConfigAddress
        {
            get { return _configBaseAddress; }
        }

        public uint AppAddress
        {
            get { return _appBaseAddress; }
        }

        #endregion

        #region IFirmwareUpdateDevice

        public override bool IsOpen
        {
            get { return false; }
        }

        /// <summary>
        /// 
        /// Closes the link from a specified opener.
        /// 
        /// </summary>
        /// 
        /// <param name="token">
        /// 
        /// The token provided by an opening agent, when it attempted to connected
        /// to the interface using the Open() method. This token grants them permission
        /// to subsequently close the link using this method.
        /// 
        /// </param>
        /// 
        /// <param name="forceClose">
        /// 
        /// Whether to forcibly close the device, regardless of the state of the
        /// token.
        /// 
        /// </param>
        /// 
        /// <exception cref="DorsaTro.Exceptions.DSEException">
        /// 
        /// This is raised if the token provided does not grant permission to close
        /// the interface.
        /// 
        /// </exception>
        /// 
        public override void Close(OpenToken token, bool forceClose)
        {
            // Closing with an unknown token throws unless forceClose is set. A forced close with
            // an unknown token still only tears down the link when no other tokens remain.
            if (_openTokens.Contains(token))
            {
                _openTokens.Remove(token);
            }
            else if (!forceClose)
            {
                // We cannot close, because the given opener does not have the
                // token to do so!
                throw new DSEException("The token provided does not grant permission to close the interface!");
            }

            // The physical link is shared by every token holder, so it is released only when the
            // last token goes.
            if (_openTokens.Count == 0)
            {
                ForceClose();
            }
        }

        /// <summary>
        /// 
        /// Closes the link by force, disregarding opener tokens.
        /// 
        /// </summary>
        public override void ForceClose()
        {
            // DeInit runs even when Open never initialised the link, in which case _deviceDataLink
            // still holds its default value.
            MxxxBootloaderWrapper.DeInit(_deviceDataLink);
            _openTokens.Clear();
        }

        public override bool Connected
        {
            get { return _linkIsUp; }
        }

        /// <summary>
        /// Closes the link by force and stops the binder thread.
        /// </summary>
        public override void Dispose()
        {
            ForceClose();
            _threadBinder.Dispose();
        }

        public override void DisposeWhenClosed()
        {
            Dispose();
        }

        public void Abort()
        {
            MxxxBootloaderWrapper.Abort(_deviceDataLink);
        }

        /// <summary>
        /// 
        /// Does the same as the Open method, but waits for the bootloader to startup.
        /// You do not need to call this function from the GUI thread, the 'Wait' portion
        /// has an inline wait loop.
        ///
        /// </summary>
        /// 
        /// <returns>
        /// 
        /// An open token if the device links up. Null otherwise.
        /// 
        /// </returns>
        public OpenToken OpenAndWait()
        {
            // The prompt runs on its own worker thread, so its message loop stays responsive while
            // this thread busy-polls Open().
            OpenToken token = null;
            bool cancelFlag = false;
            WorkerThread thread = new WorkerThread();
            thread.Start(delegate()
                         {
                             // Show the dialog telling the user to power up the device, and allow for cancel.
                             EFTPowerUpForm EFTPrompt = new EFTPowerUpForm();
                             EFTPrompt.Cancelled += delegate(object sender, EventArgs e)
                                                    {
                                                        cancelFlag = true;
                                                    };
                             EFTPrompt.Show();
                         });

            // There is no delay and no timeout. Open() is retried back to back until the device
            // answers or the user cancels.
            while (!cancelFlag && token == null)
            {
                token = Open();
            }

            thread.QuitAndWait();

            // A device may link up in the same moment the user cancels. Cancel wins, but the token
            // returned by Open() stays registered in _openTokens.
            if (cancelFlag)
            {
                token = null;
            }

            return token;
        }

        /// <summary>
        /// 
        /// Open the connection to the firmware update device.
        /// 
        /// </summary>
        /// 
        /// <returns>
        /// 
        /// A status token. If the returned token is not null, then the link
        /// was successfully opened. If it is null, the opening failed.
        /// 
        /// </returns>
        public override OpenToken Open()
        {
            RalviMex.MxxxBootloaderWrapper.MXXX_Error error;
            OpenToken openToken = null;

            // The bootloader wrapper is set up to have multiple links open to a
            // single device. However, this updater only supports one device at a
            // time. Therefore, just because the link is already open, does not
            // mean we shouldn't close and re-open the link now. Hence, we treat
            // each opened token separately.
            if (_openTokens.Count > 0)
            {
                // While any token is held, a new token is issued without touching the hardware.
                openToken = new OpenToken();
                _openTokens.Add(openToken);
            }
            else
            {
                // Initialize and find the device:
                error = MxxxBootloaderWrapper.InitCAN(out _deviceDataLink,
                                                           RalviMex.MxxxBootloaderWrapper.DeviceType.PELRETO8610,
                                                           RalviMex.MxxxBootloaderWrapper.CANHardware.CANHW_PCAN_USB0);

                // WARNING_ALREADY_INIT is treated as success, so a link left initialised by an
                // earlier session can be reused.
                if ((error == MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK) ||
                    (error == MxxxBootloaderWrapper.MXXX_Error.WARNING_ALREADY_INIT))
                {
                    error = MxxxBootloaderWrapper.FindDevice(_deviceDataLink, out _deviceHandle);
                }

                if (error == MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
                {
                    // The result is ignored, so a token is issued even if the descriptor read
                    // fails. In that case the cached descriptor and addresses stay at their
                    // previous values, or null and zero on the first open.
                    Direct_ReadDescriptorInfo();

                    // Register interest in the progress callback messages:
                    MxxxBootloaderWrapper.RegisterProgress(_deviceDataLink, Progress, 0);

                    openToken = new OpenToken();
                    _openTokens.Add(openToken);
                }
            }

            return openToken;
        }

        #endregion

        #region Internal Methods

        public void Threaded_ReadDescriptorInfo()
        {
            if (Direct_ReadDescriptorInfo())
            {
                // Each threaded step must end in exactly one completed or failed notification, so
                // the step queue can advance.
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }
        }

        public bool Direct_ReadDescriptorInfo()
        {
            bool status = false;
            byte[] inBuffer = new byte[19];
            byte[] newBuffer = new byte[14];

            // Descriptor blocks 0xfe and 0xff are read as 19 and 14 bytes. Byte 0 of each is
            // skipped. Both reads must succeed or nothing cached is changed.
            if ((MxxxBootloaderWrapper.Read(_deviceDataLink, 0xfe, inBuffer, 19) == MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK) &&
                (MxxxBootloaderWrapper.Read(_deviceDataLink, 0xff, newBuffer, 14) == MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK))
            {
                // Multi-byte fields are big-endian. For example, bytes 0x12, 0x34 give a model
                // code of 0x1234.
                ushort modelCode = (ushort)((inBuffer[1] << 8) + inBuffer[2]);
                byte appVersionMajor = inBuffer[3];
                // Bytes 4 to 7 form a big-endian address, so 08 00 40 00 gives 0x08004000.
                uint appBaseAddress = (uint)(inBuffer[4] << 24) + (uint)(inBuffer[5] << 16) + (uint)(inBuffer[6] << 8) + inBuffer[7];
                // Bytes 8 to 15 form a 64-bit big-endian serial number, shifting 8 bits per byte.
                ulong serialNumber = (ulong)inBuffer[8];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[9];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[10];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[11];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[12];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[13];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[14];
                serialNumber <<= 8;
                serialNumber += (ulong)inBuffer[15];
                byte appVersionMinor = (byte)inBuffer[16];
                byte appVersionRevision = (byte)inBuffer[17];
                byte flags = (byte)inBuffer[18];

                byte versionMajor = newBuffer[1];
                byte versionMinor = newBuffer[2];
                byte versionRevisionDay = newBuffer[3];
                // Bytes 8 to 11 of the second block form a big-endian config address, built by
                // shifting left eight bits at each step. Bytes 4 to 7 are not used.
                uint configBaseAddress = ((((uint)newBuffer[8] << 8) + newBuffer[9] << 8) + newBuffer[10] << 8) + newBuffer[11];
                byte apiVersionMajor = (byte)newBuffer[12];
                byte apiVersionMinor = (byte)newBuffer[13];

                mModuleDescriptor = new ModuleDescriptor(modelCode, appVersionMajor, 0,
                                                         appVersionMinor, appVersionRevision, flags,
                                                         OperatingMode.FirmwareUpdate, serialNumber);
                _appBaseAddress = appBaseAddress;

                _configBaseAddress = configBaseAddress;

                // The config version comes from the API version fields, while the app version
                // comes from the second block's version bytes rather than the app fields of the
                // first block.
                _configVersion = new Version(apiVersionMajor, apiVersionMinor);
                _appVersion = new Version(versionMajor, versionMinor, versionRevisionDay);

                status = true;
            }

            return status;
        }

        #endregion

        #region Response Handling

        private void Progress(MxxxBootloaderWrapper.ProgressType type, uint consumed, int total)
        {
            // Progress is always reported against a fixed total of 1000, and the wrapper's own
            // total argument is ignored. The consumed value is therefore assumed to be on a 0 to
            // 1000 scale.
            OnStepProgress((int)consumed, 1000);
        }

        #endregion

        #region ISTM32FirmwareUpdateDevice Implementation

        /// <summary>
        /// 
        ///  This function starts an asynchronous flash operation, writing the 
        ///  data contained in the Stream to the given memory address on the
        ///  device being programmed.
        ///  
        /// </summary>
        /// 
        /// <param name="address">
        /// 
        /// The memory address on the connected device to write to.
        /// 
        /// </param>
        /// 
        /// <param name="stream">
        /// 
        /// A stream reader pointing to the data to write.
        /// 
        /// </param>
        /// 
        /// <param name="acceptChangeOfData">
        /// 
        /// Whether the stream may be closed once the write has been carried out.
        /// 
        /// </param>
        ///
        public void FlashWrite(uint address, Stream stream, bool acceptChangeOfData)
        {
            // This returns at once. The result arrives through OnStepCompleted or OnStepFailed
            // from the bound worker thread.
            _threadBinder.Start(FlashWrite_Threaded, address, stream, acceptChangeOfData);
        }

        /// <summary>
        /// 
        ///  This function verifies the provided data against the data programmed
        ///  to the requested memory location on the connected device.
        /// 
        /// </summary>
        /// 
        /// <param name="address">
        /// 
        /// The memory location on the device to verify against.
        /// 
        /// </param>
        /// 
        /// <param name="stream">
        /// 
        /// The stream reader providing the stream to verify.
        /// 
        /// </param>
        /// 
        public void FlashVerify(uint address, Stream stream)
        {
            _threadBinder.Start(FlashVerify_Threaded, address, stream);
        }

        public void FlashWriteConfig(Stream config)
        {
            uint addr = _configBaseAddress;
            _threadBinder.Start(FlashWrite_Threaded, addr, config, true);
        }

        public void FlashVerifyConfig(Stream config)
        {
            // Config data is written with a 4-byte length prefix at the base address. The verify
            // therefore skips that prefix and checks only the payload that follows it.
            uint addr = _configBaseAddress + 4;
            _threadBinder.Start(FlashVerify_Threaded, addr, config);
        }

        public void FlashRead(uint address, Stream stream)
        {
            _threadBinder.Start(FlashRead_Threaded, address, stream);
        }

        public void EraseFlash(uint address, uint sizeInBytes)
        {
            _threadBinder.Start(EraseFlash_Threaded, address, sizeInBytes);
        }

        public void ReadDescriptorInfo()
        {
            _threadBinder.Start(Threaded_ReadDescriptorInfo);
        }

        #endregion

        #region Internal Methods

        private void FlashWrite_Threaded(uint address, Stream stream, bool acceptChangeOfData)
        {
            // Each threaded step asserts that it is running on the binder's thread.
            _threadBinder.CheckThread();

            RalviMex.MxxxBootloaderWrapper.MXXX_Error error =
                RalviMex.MxxxBootloaderWrapper.Write(_deviceDataLink, address, stream);

            // When false, the caller keeps the stream open. The app image is verified from this
            // same stream after the write.
            if (acceptChangeOfData)
                stream.Close();

            if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
            {
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }
        }

        private void FlashVerify_Threaded(uint address, Stream stream)
        {
            _threadBinder.CheckThread();

            RalviMex.MxxxBootloaderWrapper.MXXX_Error error =
                RalviMex.MxxxBootloaderWrapper.Verify(_deviceDataLink, address, stream);

            // The stream is always closed, so it cannot be reused after a verify.
            stream.Close();

            if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
            {
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }
        }

        private void FlashRead_Threaded(uint address, Stream stream)
        {
            _threadBinder.CheckThread();

            // First we need to read the DWORD at the start of the block...
            byte[] lenBlock = new byte[4];

            RalviMex.MxxxBootloaderWrapper.MXXX_Error error =
                RalviMex.MxxxBootloaderWrapper.Read(_deviceDataLink, address, lenBlock, 4);

            if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
            {
                // The block starts with a little-endian length. Erased flash reads back as FF FF
                // FF FF, which gives -1 and is reported as no data. Other negative values are not
                // checked here.
                int length = lenBlock[0] + (lenBlock[1] << 8) + (lenBlock[2] << 16) + (lenBlock[3] << 24);
                if (length != -1)
                {
                    byte[] blkBytes = new byte[length];

                    error = RalviMex.MxxxBootloaderWrapper.Read(_deviceDataLink, address + 4, blkBytes, (uint)length);
                    if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
                    {
                        stream.Write(blkBytes, 0, length);
                    }
                }
                else
                {
                    error = RalviMex.MxxxBootloaderWrapper.MXXX_Error.ERROR_NO_DATA;
                }
            }

            if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
            {
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }
        }

        /// <summary>
        /// Unlike the other threaded steps, this one does not call CheckThread.
        /// </summary>
        private void EraseFlash_Threaded(uint address, uint sizeInBytes)
        {
            RalviMex.MxxxBootloaderWrapper.MXXX_Error error =
                RalviMex.MxxxBootloaderWrapper.EraseMemory(_deviceDataLink, address, sizeInBytes);

            if (error == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK)
            {
                OnStepCompleted();
            }
            else
            {
                OnStepFailed();
            }
        }

        #endregion

        #region Link Activity

        public override bool LinkIsUp
        {
            get
            {
                return false;
            }
        }

        private void SetLink(bool connected)
        {
            if (connected != _linkIsUp)
            {
                _linkIsUp = connected;

                if (connected)
                {
                    OnLinkUp();
                }
                else
                {
                    OnLinkDown();
                }
            }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return _channel.FriendlyName;
        }

        #endregion
        #region IFirmwareUpdateDevice Implementation
        /// <summary>
        /// This factory is registered for device class "5". The version argument is not used.
        /// </summary>
        [FirmwareUpdateDeviceFactoryAttribute("5")]
        public static DorsaTro.Comms.IFirmwareUpdateDevice Construct(ICommsChannel channel, int version)
        {
            return new FirmwareUpdate_DevClass_5(channel);
        }

        public ModuleDescriptor Descriptor
        {
            get { return mModuleDescriptor; }
        }
        /// <summary>
        /// 
        /// This method allows you to reconfigure the updater with the given update file.
        /// 
        /// </summary>
        /// 
        /// <param name="updateFileName"></param>
        /// 
        /// <returns>
        /// 
        /// String.Empty if the file was processed successfully,
        /// otherwise an appropriate message explaining the failure.        
        /// 
        /// This method throws no exceptions.
        /// 
        /// </returns>
        /// 
        public override string PrepareUpdateFile(string updateFileName)
        {
            bool readError = true;
            string message = string.Empty;

            try
            {
                List<FirmwareFileInfo> files = new List<FirmwareFileInfo>();
                mUpdateAttribute = new PELRETOFirmwareUpdateInformationAttribute();

                WrapAssemblyBuilder builder = new WrapAssemblyBuilder();
                builder.LoadFrom(updateFileName, ref mUpdateAttribute, ref files);

                // The queue is replaced on every call, so steps from an earlier file are discarded
                // even if this file turns out to be invalid.
                mUpdateSteps = new Queue<FirmwareUpdateStep>();

                FirmwareFileInfo fileInfo = files.Find(delegate(FirmwareFileInfo arg)
                                                       {
                                                           return (arg.FileType == FirmwareFileType.Application);
                                                       });
                // Without an application image, readError stays true and the file is rejected,
                // even if it holds a config image.
                if (fileInfo != null)
                {
                    // The address is captured now, from the descriptor read at Open, not when the
                    // step runs.
                    uint startAddress = _appBaseAddress;
                    MemoryStream appFileStream = new MemoryStream(fileInfo.Binary);
                    mUpdateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class5_Resources.TransferringUpdateFileToDevice,
                                                                FirmwareUpdate_Class5_Resources.TransferProgress,
                                                                delegate()
                                                                {
                                                                    // The stream is left open and is not rewound here,
                                                                    // so the following verify step reads the same
                                                                    // stream.
                                                                    FlashWrite(startAddress, appFileStream, false);
                                                                }));

                    mUpdateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class5_Resources.VerifyingFile,
                                                                FirmwareUpdate_Class5_Resources.TransferProgress,
                                                                delegate()
                                                                {
                                                                    FlashVerify(startAddress, appFileStream);
                                                                }));

                    // Enqueue the config file:
                    fileInfo = files.Find(delegate(FirmwareFileInfo arg)
                                          {
                                              return (arg.FileType == FirmwareFileType.Configuration);
                                          });

                    if (fileInfo != null)
                    {
                        mUpdateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class5_Resources.TransferringUpdateFileToDevice,
                                                                    FirmwareUpdate_Class5_Resources.TransferProgress,
                                                                    delegate()
                                                                    {
                                                                        // The descriptor is re-read before the config write.
                                                                        // FlashWriteConfig and FlashVerifyConfig read
                                                                        // _configBaseAddress when their steps run, so they
                                                                        // use the refreshed value.
                                                                        ReadDescriptorInfo();
                                                                    }));

                        MemoryStream cfgFileStream = new MemoryStream(fileInfo.Binary);
                        MemoryStream toWrite = new MemoryStream();
                        int length = (int)cfgFileStream.Length;

                        // This is a 4-byte little-endian length prefix. For example, a 300-byte
                        // config becomes 2C 01 00 00 followed by the 300 bytes, the layout
                        // FlashRead_Threaded expects.
                        toWrite.WriteByte((byte)(length & 0xff));
                        toWrite.WriteByte((byte)((length >> 8) & 0xff));
                        toWrite.WriteByte((byte)((length >> 16) & 0xff));
                        toWrite.WriteByte((byte)((length >> 24) & 0xff));

                        // toWrite is left positioned at its end after this copy, and nothing
                        // rewinds it before the write step runs.
                        cfgFileStream.CopyTo(toWrite);

                        mUpdateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class5_Resources.TransferringUpdateFileToDevice,
                                                                    FirmwareUpdate_Class5_Resources.TransferProgress,
                                                                    delegate()
                                                                    {
                                                                        FlashWriteConfig(toWrite);

                                                                    }));

                        // cfgFileStream was consumed by the copy, so it is rewound for the verify
                        // step, which checks the raw config without the prefix.
                        cfgFileStream.Position = 0;

                        mUpdateSteps.Enqueue(new FirmwareUpdateStep(FirmwareUpdate_Class5_Resources.VerifyingFile,
                                                                    FirmwareUpdate_Class5_Resources.TransferProgress,
                                                                    delegate()
                                                                    {
                                                                        FlashVerifyConfig(cfgFileStream);
                                                                    }));
                    }
                    readError = false;

                    message = string.Empty;
                }
            }
            catch
            {
                readError = true;
            }

            if (readError)
            {
                message = FirmwareUpdate_Class5_Resources.TheUpdateFileProvidedIsInvalid;
            }

            return message;
        }


        /// 
        /// <summary>
        /// 
        /// Allows an interested party to ensure that the module the device is connected
        /// to is in fact the requisite module for the update file.
        /// 
        /// </summary>
        /// 
        /// <returns>
        /// 
        /// String.Empty if the module is valid for downloading the prepared update
        /// file.        
        /// 
        /// Otherwise, a message describing the problem is provided.
        /// 
        /// </returns>
        /// 
        public override string ValidateModule(ModuleDescriptor descriptor = null)
        {
            string message = string.Empty;
            // Null until a descriptor read has succeeded. The descriptor argument is ignored, and
            // the cached descriptor is always used.
            if (mModuleDescriptor == null)
                message = FirmwareUpdate_Class5_Resources.TheConnectedModuleIsNotRecognised;
            else
                message = ModuleValidator.ValidateModule(mModuleDescriptor, mUpdateAttribute, 0);

            return message;
        }

        public override string ValidateModule(out ModuleDescriptor descriptor)
        {
            // Hands back the cached descriptor, which is the one validated.
            descriptor = mModuleDescriptor;
            return ValidateModule(descriptor);
        }

        public override string ValidateVersion()
        {
            string result = string.Empty;

            // A model code of 0xffff is treated as unprogrammed, and version checking is skipped
            // for it.
            if ((mModuleDescriptor != null) && (mModuleDescriptor.ModelCode != 0xffff))
            {
                result = ModuleValidator.ValidateVersion(mModuleDescriptor, mUpdateAttribute);
            }

            return result;        
        }

        /// <summary>
        /// 
        /// Returns the sequences that must be followed in order to conduct a
        /// firmware update.
        /// 
        /// </summary>
        /// 
        /// <returns>
        /// 
        /// A queue of update steps to perform.
        /// 
        /// </returns>
        /// 
        public override Queue<FirmwareUpdateStep> FetchUpdateSteps()
        {
            // This is null until PrepareUpdateFile has been called.
            return mUpdateSteps;
        }
        #endregion
    }
}
