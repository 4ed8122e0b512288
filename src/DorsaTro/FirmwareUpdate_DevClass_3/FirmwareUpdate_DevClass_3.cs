/*
 * Adds class 3 devices to the class 1 firmware updater. A factory tagged with the key "3" builds
 * each instance. BeginCoprocessorTransfer records the chosen coprocessor type, and every PDU built
 * for a coprocessor transfer then carries that type as an extra uint. The transfer must be started
 * first; otherwise the appended value is the field's default of zero.
 */
namespace DorsaTro.FirmwareUpdate_DevClass_3
{
    using DorsaTro.Attributes;
    using DorsaTro.Comms;
    using DorsaTro.FirmwareUpdate_DevClass_1;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using FileHandling = DorsaTro.Common.FileHandling;

    public class FirmwareUpdate_DevClass_3 : DorsaTro.FirmwareUpdate_DevClass_1.FirmwareUpdate_DevClass_1
    {
        /// <summary>
        /// Holds the coprocessor type last passed to BeginCoprocessorTransfer;
        /// CreatePDUForCoProTransfer appends it to each PDU.
        /// </summary>
        private uint _coprocType;

        [FirmwareUpdateDeviceFactory("3")]
        public static FirmwareUpdateDeviceBase Construct(ICommsChannel comms, int address)
        {
            return new FirmwareUpdate_DevClass_3(comms, address);
        }

        public override void BeginCoprocessorTransfer(FileHandling.CoProcessorType coprocType = (FileHandling.CoProcessorType)(-1))
        {
            // The -1 default means the caller named no coprocessor. For example,
            // BeginCoprocessorTransfer() with no argument falls back to Analogue.
            if (coprocType == (FileHandling.CoProcessorType)(-1))
            {
                coprocType = FileHandling.CoProcessorType.Analogue;
            }
            // Stored before the base call, so the value is already in place if that call builds
            // coprocessor PDUs.
            this._coprocType = (uint) coprocType;
            base.BeginCoprocessorTransfer(coprocType);
        }

        protected override ProtocolDataUnit CreatePDUForCoProTransfer(DorsaTro.FirmwareUpdate_DevClass_1.FirmwareUpdate_DevClass_1.MessageType cmd)
        {
            ProtocolDataUnit unit = base.CreatePDUForCoProTransfer(cmd);
            // The type goes after whatever data the base PDU already holds.
            unit.AddData(this._coprocType);
            return unit;
        }

        public override Control CreateTestControl()
        {
            return new TestControls(this);
        }

        protected FirmwareUpdate_DevClass_3(ICommsChannel comms, int busAddress) : base(comms, busAddress, true)
        {
        }
    }
}
