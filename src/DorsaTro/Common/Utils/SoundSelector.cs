/*
 * A user control for choosing a WAV file, by typing a path or browsing, and then playing or
 * stopping it. The text editor holds the path. Changing it stops playback and enables Play only
 * when the file exists. Play creates a SoundPlayerEx and swaps the Play button for Stop, and
 * StopPlaying swaps them back. The static SoundPlayerEx.StartedPlaying event is subscribed in the
 * constructor and removed on dispose, so another player starting stops this one. SetBoundsCore
 * fixes the height and lays the child controls out from the right edge.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Media;
using System.ComponentModel;
using Infragistics.Win.Misc;
using Infragistics.Win;
using DorsaTro.Internationalization.Resources;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.CommonGui.Properties;

namespace DorsaTro.Common.Utils {
	public class SoundSelector : PELRETOUserControlBase, IDisposable {
		/// <summary>
		/// Non-null only while this control is playing, which blocks a second Play from starting
		/// another player.
		/// </summary>
		private SoundPlayerEx playSoundStream;
		private IContainer components;
		private PELRETOUltraButton ultraButtonBrowse;
		private PELRETOUltraButton ultraButtonPlay;
		private PELRETOUltraTextEditor ultraTextEditorFileName;
		private PELRETOUltraButton ultraButtonStop;
		private OpenFileDialog openWavFileDialog;

		public SoundSelector() {
			this.InitializeComponent();
			((Control)ultraButtonPlay).Visible = true;
			((Control)ultraButtonPlay).Enabled = false;
			((Control)ultraButtonStop).Visible = false;
			// The filter is made of "description|pattern" pairs: WAV files first, then all files.
			string _ = Network_CommonGUI_Resources.FileFilter_Wav + "|*.wav|" + Network_CommonGUI_Resources.FileFilter_All + "|*.*";
			((FileDialog)openWavFileDialog).Filter = _;
			// The static event keeps this instance referenced until Dispose unsubscribes it.
			SoundPlayerEx.StartedPlaying += new EventHandler<EventArgs>(this.OnStartedPlaying);
		}

		private void OnStartedPlaying(object sender, EventArgs e) {
			// The control's own player raising the event is ignored, so starting playback does not
			// stop itself.
			if ( sender != (object)playSoundStream ) {
				this.StopPlaying();
			}
		}

		protected override void Dispose(bool disposing) {
			if ( disposing ) {
				SoundPlayerEx.StartedPlaying -= new EventHandler<EventArgs>(this.OnStartedPlaying);
				this.StopPlaying();
				if ( null != this.components ) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void ultraButtonBrowse_Click(object sender, EventArgs e) {
			openWavFileDialog.FileName = ((Control)ultraTextEditorFileName).Text;
			// The dialog opens on the path currently typed in.
			if ( openWavFileDialog.ShowDialog() == DialogResult.OK ) {
				((Control)ultraTextEditorFileName).Text = openWavFileDialog.FileName;
			}
		}

		private void ultraButtonStop_Click(object sender, EventArgs e) {
			this.StopPlaying();
		}

		private void ultraButtonPlay_Click(object sender, EventArgs e) {
			// Play does nothing while already playing, or when the path is empty or the file is
			// missing.
			if ( null == playSoundStream && !string.IsNullOrEmpty(((Control)ultraTextEditorFileName).Text) && File.Exists(((Control)ultraTextEditorFileName).Text) ) {
				try {
					playSoundStream = new SoundPlayerEx(((Control)ultraTextEditorFileName).Text);
					playSoundStream.PlayWith();
					((Control)ultraButtonPlay).Visible = false;
					((Control)ultraButtonStop).Visible = true;
				}
				catch ( Exception ) {
					// On failure, the player is dropped and the Play button is shown again.
					this.StopPlaying();
				}
			}
		}

		private void ultraTextEditorFileName_ValueChanged(object sender, EventArgs e) {
			this.StopPlaying();
			((Control)ultraButtonPlay).Enabled = (!string.IsNullOrEmpty(((Control)ultraTextEditorFileName).Text) && File.Exists(((Control)ultraTextEditorFileName).Text));
		}

		private void StopPlaying() {
			if ( playSoundStream != null ) {
				// Clearing the field lets the next Play create a new player.
				playSoundStream.Stop();
				playSoundStream = null;
			}
			((Control)ultraButtonPlay).Visible = true;
			((Control)ultraButtonStop).Visible = false;
		}

		public string Filename {
			get {
				return ((Control)ultraTextEditorFileName).Text;
			}
			set {
				((Control)ultraTextEditorFileName).Text = value;
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if ( (object)ultraButtonPlay != null ) {
				// The height is forced to the Play button's height plus 6, and the width is at
				// least 200. For example, a requested width of 150 becomes 200.
				height = ((Control)ultraButtonPlay).Height + 6;
				width = Math.Max(width, 200);
			}
			base.SetBoundsCore(x, y, width, height, specified);
			// Play and Stop share the same spot 3 px from the right edge, Browse sits 3 px left of
			// Play, and the editor fills from x=3 up to 3 px before Browse. With width 200 and
			// both buttons 24 wide, Play is at 173, Browse at 146, and the editor is 140 wide.
			if ( (object)ultraButtonPlay != null ) {
				((Control)ultraButtonPlay).Left = width - 3 - ((Control)ultraButtonPlay).Width;
				((Control)ultraButtonStop).Left = width - 3 - ((Control)ultraButtonStop).Width;
				((Control)ultraButtonBrowse).Left = ((Control)ultraButtonPlay).Left - 3 - ((Control)ultraButtonBrowse).Width;
				((Control)ultraTextEditorFileName).Left = 3;
				((Control)ultraTextEditorFileName).Width = ((Control)ultraButtonBrowse).Left - 3 - ((Control)ultraTextEditorFileName).Left;
			}
		}

		private void InitializeComponent() {
			ComponentResourceManager value = PELRETOResources.Resources(typeof(global::DorsaTro.Common.Utils.SoundSelector), "DorsaTro.Common.Utils.SoundSelector").Manager;
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			this.ultraButtonBrowse = new global::DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
			this.ultraButtonPlay = new global::DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
			this.ultraTextEditorFileName = new global::DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor();
			this.ultraButtonStop = new global::DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
			this.openWavFileDialog = new global::System.Windows.Forms.OpenFileDialog();
			((global::System.ComponentModel.ISupportInitialize)this.ultraTextEditorFileName).BeginInit();
			this.SuspendLayout();
			value.ApplyResources(this.ultraButtonBrowse, "ultraButtonBrowse");
			((global::System.Windows.Forms.Control)this.ultraButtonBrowse).Name = "ultraButtonBrowse";
			((global::System.Windows.Forms.Control)this.ultraButtonBrowse).Click += new System.EventHandler(this.ultraButtonBrowse_Click);
			appearance1.Image = value.GetObject("ultraButtonPlay.Appearance");
			appearance1.ImageHAlign = HAlign.Right;
			value.ApplyResources(appearance1.FontData, "ultraButtonPlay.Appearance.FontData");
			value.ApplyResources(appearance1, "ultraButtonPlay.Appearance");
			appearance1.ForceApplyResources = "ForceApplyResources2";
			this.ultraButtonPlay.Appearance = appearance1;
			this.ultraButtonPlay.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			value.ApplyResources(this.ultraButtonPlay, "ultraButtonPlay");
			((System.Windows.Forms.Control)this.ultraButtonPlay).Name = "ultraButtonPlay";
			((System.Windows.Forms.Control)this.ultraButtonPlay).Click += new System.EventHandler(this.ultraButtonPlay_Click);
			appearance2.TextTrimming = global::Infragistics.Win.TextTrimming.EllipsisCharacter;
			value.ApplyResources(appearance2.FontData, "ultraTextEditorFileName.Appearance.FontData");
			value.ApplyResources(appearance2, "ultraTextEditorFileName.Appearance");
			appearance2.ForceApplyResources = "ForceApplyResources2";
			((Infragistics.Win.UltraWinEditors.TextEditorControlBase)this.ultraTextEditorFileName).Appearance = appearance2;
			value.ApplyResources(this.ultraTextEditorFileName, "ultraTextEditorFileName");
			((System.Windows.Forms.Control)this.ultraTextEditorFileName).Name = "ultraTextEditorFileName";
			((Infragistics.Win.UltraWinEditors.TextEditorControlBase)this.ultraTextEditorFileName).ValueChanged += new System.EventHandler(this.ultraTextEditorFileName_ValueChanged);
			appearance3.Image = value.GetObject("ultraButtonStop.Appearance");
			appearance3.ImageHAlign = HAlign.Right;
			value.ApplyResources(appearance3.FontData, "ultraButtonStop.Appearance.FontData");
			value.ApplyResources(appearance3, "ultraButtonStop.Appearance");
			appearance3.ForceApplyResources = "ForceApplyResources2";
			this.ultraButtonStop.Appearance = appearance3;
			this.ultraButtonStop.ImageTransparentColor = global::System.Drawing.Color.Magenta;
			value.ApplyResources(this.ultraButtonStop, "ultraButtonStop");
			((System.Windows.Forms.Control)this.ultraButtonStop).Name = "ultraButtonStop";
			((System.Windows.Forms.Control)this.ultraButtonStop).Click += new System.EventHandler(this.ultraButtonStop_Click);
			this.openWavFileDialog.DefaultExt = "";
			value.ApplyResources(this.openWavFileDialog, "openWavFileDialog");
			value.ApplyResources(this, "$this");
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ultraTextEditorFileName);
			this.Controls.Add(this.ultraButtonStop);
			this.Controls.Add(this.ultraButtonPlay);
			this.Controls.Add(this.ultraButtonBrowse);
			this.Name = "SoundSelector";
			this.ResourceSetName = "DorsaTro.Common.Utils.SoundSelector";
			((global::System.ComponentModel.ISupportInitialize)this.ultraTextEditorFileName).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
