/*
 * Defines three contracts for firmware updating. The first is the device itself, which reports
 * link state, prepares an update file, hands out a queue of update steps, validates module and
 * version, and raises step events. The second is a set of GUI methods for downloading and writing
 * SPI flash, which reuse the step event names as plain methods. The third is a set of GUI address
 * and length properties.
 */
using DorsaTro.Common.FileHandling;
using System.Collections.Generic;
using System.Windows.Forms;
using System;

namespace DorsaTro.Comms
{
    public interface IFirmwareUpdateDevice: IDSEDevice
    {
        event System.EventHandler<System.EventArgs> LinkUp;
        event System.EventHandler<System.EventArgs> LinkDown;
        bool LinkIsUp { get; }
        System.Windows.Forms.Control CreateTestControl ();
        string PrepareUpdateFile(string fileName);
        /// <summary>
        /// Being a Queue, the steps come out in the order they were enqueued.
        /// </summary>
        Queue<FirmwareUpdateStep> FetchUpdateSteps();
        /// <summary>
        /// Calling ValidateModule with no argument binds to this overload, since the out overload
        /// requires one.
        /// </summary>
        string ValidateModule(ModuleDescriptor firmwareFileModuleDescriptor = null);
        string ValidateModule(out ModuleDescriptor firmwareFileModuleDescriptor);
        string ValidateVersion();
        event System.EventHandler<System.EventArgs> StepCompleted;
        event System.EventHandler<System.EventArgs> StepFailed;
        event System.EventHandler<StepProgressArgs> StepProgress;
    }

    public interface IFirmwareUpdateDeviceGUIMethods
    {
        void SoftwareDownload(Processor processor, uint address, System.IO.Stream stream);
        void WriteSPIFlash(Processor processor, uint address, System.IO.Stream stream);
        void AddSPIFile(string filePath, uint address, FirmwareFileType fileType);

        void StepCompleted();
        void StepFailed();

        void StepProgress(StepProgressArgs e);

    }

    public interface IFirmwareUpdateDeviceGUIProperties
    {
        uint LockAddress { get; set; }
        uint LockLength { get; set; }

        uint MainApplicationAddress { get; set; }

        uint ControlProcessorApplicationAddress { get; set; }

        uint SPIAddress { get; set; }

        uint CoprocessorAddress { get; set; }

        uint CoprocessorLength { get; set; }

        uint CoprocessorAnalogue { get; set; }

        uint CoprocessorAuxiliary { get; set; }
    }
}
