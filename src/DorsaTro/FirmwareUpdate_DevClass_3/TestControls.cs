/*
 * A Windows Forms test panel for class 3 devices that adds a coprocessor drop-down to the class 1
 * panel. The selected item does two jobs. It supplies the coprocessor type passed to the device
 * when a transfer starts, and it picks the address given to setCoProcAddress. That address is
 * reapplied when the selection changes and when the base raises updateCoProcessorAddressCombo.
 */
namespace DorsaTro.FirmwareUpdate_DevClass_3
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using FileHandling = DorsaTro.Common.FileHandling;

    public class TestControls : DorsaTro.FirmwareUpdate_DevClass_1.TestControls
    {
        /// <summary>
        /// Set only by the device constructor and left null by the parameterless one. It refers to
        /// the same object as base.device.
        /// </summary>
        private FirmwareUpdate_DevClass_3 device_devClass3;
        private IContainer m_components;
        private ComboBox mComboBoxCoProcSelect;

        public TestControls()
        {
            this.InitializeComponent();
            // The combo must already exist here, so InitializeComponent has to run first.
            base.AddToPanel(this.mComboBoxCoProcSelect, StringDecoder.Decode("ᓙᓗᓕᒬᓘᓙᓛᓘᓌᓎᓜᓜᓘᓛ"));
            this.CreateItemList();
        }

        /// <summary>
        /// Chains to this() so the combo and item list are built before the device is stored.
        /// </summary>
        public TestControls(FirmwareUpdate_DevClass_3 device) : this()
        {
            this.device_devClass3 = device;
            base.device = device;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.m_components != null))
            {
                this.m_components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void BeginCoprocessorTransfer()
        {
            // The DropDownList style and the initial index of 0 keep one CoProcessorItem selected,
            // so the chosen type is always Analogue or Auxiliary.
            CoProcessorItem selectedItem = this.mComboBoxCoProcSelect.SelectedItem as CoProcessorItem;
            this.device_devClass3.BeginCoprocessorTransfer(selectedItem.Value);
        }

        private void CreateItemList()
        {
            this.mComboBoxCoProcSelect.Items.Add(new CoProcessorItem { 
                Name = StringDecoder.Decode("ᒪᓗᓊᓕᓘᓐᓞᓎᒉᒹᓛᓘᓌᓎᓜᓜᓘᓛ"),
                Value = FileHandling.CoProcessorType.Analogue
            });
            this.mComboBoxCoProcSelect.Items.Add(new CoProcessorItem { 
                Name = StringDecoder.Decode("ᒪᓞᓡᓒᓕᓒᓊᓛᓢᒉᒹᓛᓘᓌᓎᓜᓜᓘᓛ"),
                Value = FileHandling.CoProcessorType.Auxiliary
            });
            // This runs before the handler is attached, so the initial Analogue selection does not
            // trigger OnSelectedIndexChanged. The address is first set on a change or on the base
            // event.
            this.mComboBoxCoProcSelect.SelectedIndex = 0;
            this.mComboBoxCoProcSelect.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            // The base event reuses the same handler to push the current selection's address
            // again.
            base.updateCoProcessorAddressCombo += new EventHandler(this.OnSelectedIndexChanged);
        }

        private void InitializeComponent()
        {
            this.mComboBoxCoProcSelect = new ComboBox();
            base.SuspendLayout();
            this.mComboBoxCoProcSelect.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mComboBoxCoProcSelect.FormattingEnabled = true;
            this.mComboBoxCoProcSelect.Location = new Point(0xa6, 8);
            this.mComboBoxCoProcSelect.Name = StringDecoder.Decode("ᓌᓋᒬᓘᓙᓛᓘᓌᒬᓘᓍᓎ");
            this.mComboBoxCoProcSelect.Size = new Size(0x99, 0x15);
            this.mComboBoxCoProcSelect.TabIndex = 0x30;
            base.ResumeLayout(false);
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            CoProcessorItem selectedItem = this.mComboBoxCoProcSelect.SelectedItem as CoProcessorItem;
            // The guard covers an empty selection; the handler then does nothing.
            if (selectedItem != null)
            {
                // Any type other than these two leaves the address unchanged.
                if (selectedItem.Value == FileHandling.CoProcessorType.Analogue)
                {
                    base.setCoProcAddress(coprocessorAnalogueAddress);
                }
                else if (selectedItem.Value == FileHandling.CoProcessorType.Auxiliary)
                {
                    base.setCoProcAddress(coprocessorAuxiliaryAddress);
                }
            }
        }

        private class CoProcessorItem
        {
            private string mName;
            private FileHandling.CoProcessorType mValue;

            /// <summary>
            /// The combo shows ToString, so each entry displays its Name.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }

            public string Name
            {
                get
                {
                    return this.mName;
                }
                set
                {
                    this.mName = value;
                }
            }

            public FileHandling.CoProcessorType Value
            {
                get
                {
                    return this.mValue;
                }
                set
                {
                    this.mValue = value;
                }
            }
        }
    }
}
