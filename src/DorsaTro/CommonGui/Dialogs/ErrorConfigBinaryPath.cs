/*
 * Logs an error to a text file in the temporary folder and shows a modal dialog that lists that
 * file and whichever binary configuration read files exist there. ShowMessage checks for the two
 * read files first and returns without logging or showing anything when neither exists. Otherwise
 * it adds a label, an OK button and an information icon to the layout built by
 * InitializeComponent, appends the log entry, fills the path list, shows the dialog and disposes
 * it. Paths derives every file name from the temporary folder.
 */
namespace DorsaTro.CommonGui.Dialogs {
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using DorsaTro.CommonGui.Properties;
    using DorsaTro.PELRETOInfragisticsControls;
    using DorsaTro.Internationalization.Resources;
    using Infragistics.Win;

    /// <summary>
    /// Dialog that lists the error file and the binary configuration files the user should send.
    /// </summary>
    public partial class ErrorConfigBinaryPath : PELRETOFormBase {

        //**********************
        // Constructor
        //**********************

        protected ErrorConfigBinaryPath() {
            // This must run first, because it creates tbPaths and the layout panels that the
            // following lines and ShowMessage fill.
            InitializeComponent();

            // The path box is borderless and read-only, and it takes the form's color so its text
            // reads as part of the dialog rather than as an input field.
            this.BackColor = Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
            tbPaths.BackColor = this.BackColor;
        }

        //**********************
        // Public Methods
        //**********************

        public static void ShowMessage(string error) {
            bool configExists = File.Exists(Paths.BinaryConfigReadPath);
            bool expansionExists = File.Exists(Paths.BinaryExpansionReadPath);

            if(!(configExists || expansionExists)) {
                return;
            }

            ErrorConfigBinaryPath dialog = new ErrorConfigBinaryPath();

            PELRETOUltraLabel label = new PELRETOUltraLabel();
            label.Text = Network_CommonGUI_Resources.PleaseSendFile;
            label.Anchor = AnchorStyles.Left;
            label.AutoSize = true;
            // This label sits in row 0 of tlpText, above tbPaths in row 1 and the button panel in
            // row 2.
            dialog.tlpText.Controls.Add(label, 0, 0);

            dialog.AcceptButton = null;
            dialog.tbPaths.Font = label.Font;
            dialog.tbPaths.ForeColor = Color.DarkBlue;

            PELRETOUltraButton okButton = new PELRETOUltraButton();
            okButton.Text = Network_CommonGUI_Resources.OK;
            okButton.DialogResult = DialogResult.OK;
            // The button is at least 90 pixels wide: a preferred width of 60 gives 90, and one of
            // 120 stays 120.
            okButton.Width = Math.Max(okButton.PreferredSize.Width, 90);

            int left = (dialog.Width - okButton.Width) / 2;

            okButton.Top = dialog.Height - okButton.Height - 60;
            okButton.Left = left + (okButton.Width + 15);
            okButton.Anchor = AnchorStyles.None;
            dialog.tlpButtons.Controls.Add(okButton, 1, 0);

            Bitmap icon = new Bitmap(SystemIcons.Information.ToBitmap());
            dialog.pbIcon.Visible = true;
            dialog.pbIcon.BackColor = dialog.BackColor;
            dialog.pbIcon.Image = icon;

            // The file is opened for appending, so earlier entries are kept; each entry is a dash
            // separator, a culture-invariant timestamp and the error text.
            using(StreamWriter writer = new StreamWriter(Paths.ErrorFilePath, true)) {
                writer.WriteLine("--------------------------------------------------");
                writer.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(error);
            }

            // The log file is always listed first, then each existing read file, one path per
            // line.
            dialog.tbPaths.Text = dialog.tbPaths.Text + Paths.ErrorFilePath + Environment.NewLine;

            if(configExists) {
                dialog.tbPaths.Text = dialog.tbPaths.Text + Paths.BinaryConfigReadPath + Environment.NewLine;
            }

            if(expansionExists) {
                dialog.tbPaths.Text = dialog.tbPaths.Text + Paths.BinaryExpansionReadPath + Environment.NewLine;
            }

            dialog.ShowDialog();
            dialog.Dispose();
            icon.Dispose();
        }

        //**********************
        // Event Handlers
        //**********************

        private void ErrorConfigBinaryPathHasLoaded(object sender, EventArgs e) {
            BringToFront();
        }

        //**********************
        // Nested Types
        //**********************

        public static class Paths {
            private const string ConfigFileName = "DSE_Config";
            private const string ExpansionConfigFileName = "DSE_ExpansionConfig";
            private const string ReadSuffix = "Read.bin";
            private const string WriteSuffix = "Write.bin";
            private const string ErrorFileName = "DSE_Error.txt";

            /// <summary>
            /// Each path is the temporary folder, which ends in a directory separator, followed
            /// directly by a name and suffix; for example, the config read path ends in
            /// DSE_ConfigRead.bin.
            /// </summary>
            public static string BinaryConfigWritePath = string.Format("{0}{1}{2}", Path.GetTempPath(), ConfigFileName, WriteSuffix);
            public static string BinaryExpansionWritePath = string.Format("{0}{1}{2}", Path.GetTempPath(), ExpansionConfigFileName, WriteSuffix);
            public static string BinaryConfigReadPath = string.Format("{0}{1}{2}", Path.GetTempPath(), ConfigFileName, ReadSuffix);
            public static string BinaryExpansionReadPath = string.Format("{0}{1}{2}", Path.GetTempPath(), ExpansionConfigFileName, ReadSuffix);
            public static string ErrorFilePath = string.Format("{0}{1}", Path.GetTempPath(), ErrorFileName);
        }
    }
}
