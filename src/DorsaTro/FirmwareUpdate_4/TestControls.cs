namespace DorsaTro.FirmwareUpdate_4 {
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Test panel for a class 4 device: writes or verifies a binary file at a flash address, and
    /// sends the module back to its application.
    /// </summary>
    public class TestControls : UserControl {
        private readonly FirmwareUpdate_DevClass_4 device;

        private readonly TextBox addressBox = new TextBox();
        private readonly OpenFileDialog openFileDialog = new OpenFileDialog();

        public TestControls(FirmwareUpdate_DevClass_4 device) {
            this.device = device;

            Label addressLabel = new Label();
            addressLabel.Text = "Address (hex)";
            addressLabel.Location = new Point(8, 11);
            addressLabel.AutoSize = true;
            addressBox.Location = new Point(100, 8);
            addressBox.Size = new Size(100, 20);
            addressBox.Text = "0";

            Controls.Add(addressLabel);
            Controls.Add(addressBox);
            AddButton("Write file...", 8, WriteFile);
            AddButton("Verify file...", 108, VerifyFile);
            AddButton("Quit to application", 208, delegate { this.device.QuitToApp(); });

            Size = new Size(330, 72);
        }

        private void AddButton(string text, int left, EventHandler click) {
            Button button = new Button();
            button.Text = text;
            button.Location = new Point(left, 38);
            button.Size = new Size(96, 23);
            button.Click += click;
            Controls.Add(button);
        }

        /// <summary>
        /// Reads the chosen file into memory, so the device can rewind it; null when none is
        /// chosen.
        /// </summary>
        private Stream PickFile() {
            return (openFileDialog.ShowDialog() == DialogResult.OK) ? new MemoryStream(File.ReadAllBytes(openFileDialog.FileName)) : null;
        }

        private uint Address {
            get {
                uint address;
                uint.TryParse(addressBox.Text.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address);
                return address;
            }
        }

        private void WriteFile(object sender, EventArgs e) {
            Stream stream = PickFile();
            if (stream != null) {
                device.FlashWrite(Address, stream);
            }
        }

        private void VerifyFile(object sender, EventArgs e) {
            Stream stream = PickFile();
            if (stream != null) {
                device.FlashVerify(Address, stream);
            }
        }
    }
}
