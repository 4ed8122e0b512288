using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DorsaTro.Common.Utils;
using DorsaTro.Comms;
using DorsaTro.Comms.USB;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.PELRETOThreading;
using Firmware_Update.Properties;

namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// Updates a module running its application by writing the update file's part to it as the
    /// application part of a file transfer. The module is reached through its Gencom device,
    /// which stays owned by the comms manager: this device only borrows it.
    /// </summary>
    public class FileTransferUpdateDevice : IFirmwareUpdateDevice
    {
        /// <summary>
        /// The Gencom slave a USB module answers as.
        /// </summary>
        private const byte SlaveId = 10;

        private readonly IGencomDevice gencomDevice;
        private readonly IFileTransferUpdateFile updateFile;
        private FileWriter writer;

        public FileTransferUpdateDevice(IGencomDevice gencomDevice, IFileTransferUpdateFile updateFile)
        {
            this.gencomDevice = gencomDevice;
            this.updateFile = updateFile;
        }

        #region Properties

        /// <summary>
        /// When set, the update ends only once the module has restarted with the new part.
        /// </summary>
        public bool WaitForReboot { get; set; }

        /// <summary>
        /// The device whose part is sent when the file holds more than one; otherwise unused.
        /// </summary>
        public MultipleModuleInfo SelectedProduct { get; set; }

        #endregion

        #region Active products

        /// <summary>
        /// The devices of a multiple-device file; null or empty when none could be found.
        /// </summary>
        public class FetchActiveProductArgs : EventArgs
        {
            public FetchActiveProductArgs(List<MultipleModuleInfo> activeProducts)
            {
                ActiveProducts = activeProducts;
            }

            public List<MultipleModuleInfo> ActiveProducts { get; private set; }
        }

        public event EventHandler<FetchActiveProductArgs> FetchActiveProductCompleted;

        /// <summary>
        /// Lists the devices the update file holds parts for, raising FetchActiveProductCompleted
        /// on the event worker thread.
        /// </summary>
        public void FetchActiveProducts()
        {
            List<MultipleModuleInfo> products = new List<MultipleModuleInfo>();
            foreach (var part in updateFile.Parts)
            {
                products.Add(new MultipleModuleInfo(part));
            }
            EventSource.Trigger(FetchActiveProductCompleted, this, new FetchActiveProductArgs(products));
        }

        #endregion

        #region Update steps

        public Queue<FirmwareUpdateStep> FetchUpdateSteps()
        {
            Queue<FirmwareUpdateStep> steps = new Queue<FirmwareUpdateStep>();
            steps.Enqueue(new FirmwareUpdateStep(CS_Resources.TransferringFile, CS_Resources.TransferringFile, WritePart));
            if (WaitForReboot)
            {
                steps.Enqueue(new FirmwareUpdateStep(CS_Resources.WaitingForModuleRestart, WaitForModule));
            }
            return steps;
        }

        /// <summary>
        /// Writes the chosen part, or the only one, as the module's application part.
        /// </summary>
        private void WritePart()
        {
            byte[] binary = ((SelectedProduct != null) ? SelectedProduct.Part : updateFile.Parts[0]).Binary;
            MemoryStream stream = new MemoryStream(binary);

            writer = new FileWriter(GenCommModule.FindOrCreateModule(gencomDevice, SlaveId), stream,
                FileWriter.FileType.DSEApplication, stream.Length, new ModuleVersionInfo());
            writer.Progress += delegate(object sender, FileProgressArgs e) { OnStepProgress(e.Current, e.Max); };
            writer.Completed += delegate(object sender, FileStatusArgs e)
            {
                writer.Dispose();
                writer = null;
                if (e.Status == Status.Completed)
                {
                    OnStepCompleted();
                }
                else
                {
                    OnStepFailed();
                }
            };
            writer.Start();
        }

        /// <summary>
        /// Completes once the module's link has dropped for its restart and come back.
        /// </summary>
        private void WaitForModule()
        {
            WorkerThread thread = new WorkerThread("FileTransferUpdateDevice_WaitForReboot", true);
            thread.Start(delegate
            {
                DateTime end = DateTime.Now + TimeSpan.FromMinutes(2);
                bool dropped = false;
                while (DateTime.Now < end && !(dropped && gencomDevice.Connected))
                {
                    dropped |= !gencomDevice.Connected;
                    System.Threading.Thread.Sleep(250);
                }

                if (dropped && gencomDevice.Connected)
                {
                    OnStepCompleted();
                }
                else
                {
                    OnStepFailed();
                }
                thread.Quit();
            });
        }

        #endregion

        #region IFirmwareUpdateDevice

        public event EventHandler<EventArgs> LinkUp;

        public event EventHandler<EventArgs> LinkDown;

        public event EventHandler<EventArgs> StepCompleted;

        public event EventHandler<EventArgs> StepFailed;

        public event EventHandler<StepProgressArgs> StepProgress;

        private void OnStepCompleted()
        {
            EventSource.Trigger(StepCompleted, this, EventArgs.Empty);
        }

        private void OnStepFailed()
        {
            EventSource.Trigger(StepFailed, this, EventArgs.Empty);
        }

        private void OnStepProgress(int current, int max)
        {
            EventSource.Trigger(StepProgress, this, new StepProgressArgs(current, max));
        }

        /// <summary>
        /// The module is in its application, so the link is up while the Gencom device is
        /// connected.
        /// </summary>
        public bool LinkIsUp
        {
            get { return gencomDevice.Connected; }
        }

        public Control CreateTestControl()
        {
            return null;
        }

        /// <summary>
        /// The file was loaded when the device was made, so there is nothing left to prepare.
        /// </summary>
        public string PrepareUpdateFile(string fileName)
        {
            return string.Empty;
        }

        public string ValidateModule(ModuleDescriptor firmwareFileModuleDescriptor = null)
        {
            ModuleDescriptor module = firmwareFileModuleDescriptor ?? ((IUSBChannel)gencomDevice.Channel).GetModuleDescriptor;
            bool allowed = updateFile.CheckModuleAllowed(new ModuleVersion(module.ModelCode,
                (byte)module.SoftwareMajorVersionNumber, (byte)module.SoftwareMinorVersionNumber));
            return allowed ? string.Empty : CS_Resources.InvalidModule;
        }

        public string ValidateModule(out ModuleDescriptor firmwareFileModuleDescriptor)
        {
            firmwareFileModuleDescriptor = ((IUSBChannel)gencomDevice.Channel).GetModuleDescriptor;
            return ValidateModule(firmwareFileModuleDescriptor);
        }

        /// <summary>
        /// Any version may be sent over file transfer.
        /// </summary>
        public string ValidateVersion()
        {
            return string.Empty;
        }

        #endregion

        #region IDSEDevice

        public ICommsChannel Channel { get { return gencomDevice.Channel; } }

        public bool Connected { get { return gencomDevice.Connected; } }

        public bool IsOpen { get { return gencomDevice.IsOpen; } }

        public OpenToken Open() { return gencomDevice.Open(); }

        public OpenToken Open(out string message) { return gencomDevice.Open(out message); }

        public void Close(OpenToken token) { gencomDevice.Close(token); }

        public void Close(OpenToken token, bool isDisposing) { gencomDevice.Close(token, isDisposing); }

        /// <summary>
        /// Stops a transfer in progress; the borrowed Gencom device is left open for its owner.
        /// </summary>
        public void ForceClose()
        {
            if (writer != null)
            {
                writer.UserAbort(AbortStatus.UserCancelled);
            }
        }

        public void DisposeWhenClosed()
        {
            Dispose();
        }

        public void Dispose()
        {
            ForceClose();
            EventSource.TriggerSync(Disposed, this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> DeviceClosed
        {
            add { gencomDevice.DeviceClosed += value; }
            remove { gencomDevice.DeviceClosed -= value; }
        }

        public event EventHandler<EventArgs> DeviceOpened
        {
            add { gencomDevice.DeviceOpened += value; }
            remove { gencomDevice.DeviceOpened -= value; }
        }

        public event EventHandler<EventArgs> Disposed;

        public event EventHandler<PDUEventArgs> MessageTimeout
        {
            add { gencomDevice.MessageTimeout += value; }
            remove { gencomDevice.MessageTimeout -= value; }
        }

        public event EventHandler<PDUEventArgs> PDURxd
        {
            add { gencomDevice.PDURxd += value; }
            remove { gencomDevice.PDURxd -= value; }
        }

        public event EventHandler<EventArgs> UnsolicitedDataRxd
        {
            add { gencomDevice.UnsolicitedDataRxd += value; }
            remove { gencomDevice.UnsolicitedDataRxd -= value; }
        }

        #endregion

        public override string ToString()
        {
            return gencomDevice.FriendlyName;
        }
    }
}
