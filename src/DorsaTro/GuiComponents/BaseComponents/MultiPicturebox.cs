/*
 * A PictureBox that holds a list of images and shows one at a time by index. Clicking it raises
 * ImageClick with the index of the shown image. It also applies a chosen interpolation mode when
 * painting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DorsaTro.GuiComponents.BaseComponents {
	public class MultiPicturebox : PictureBox {
		public event EventHandler<PictureBoxEventArgs> ImageClick;

		private List<Image> myImageList = new List<Image>();

		public void AddImage(Image img) {
			myImageList.Add(img);
		}

		public Image this[int index] {
			get {
				if ( !this.ImageExists(index) ) {
					return null;
				}
				return myImageList[index];
			}
		}

		public void ShowImage(int index) {
			// The index is clamped into range. With 3 images, 7 becomes 2 and -4 becomes 0.
			index = Math.Min(myImageList.Count - 1, index);
			index = Math.Max(0, index);
			if ( index >= 0 ) {
				this.ImageIndex = index;
			}
		}

		public void ShowImage(Image img) {
			// Images are matched by reference. An image that isn't found gives -1, which the
			// setter ignores.
			this.ImageIndex = myImageList.FindIndex(image => image == img);
		}

		public bool ImageExists(int index) {
			return index >= 0 && index < myImageList.Count && null != myImageList[index];
		}

		private int curImageIndex = 0;

		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			if ( this.ImageClick != null ) {
				// Reports the last valid index that was set, which is 0 if none has been set.
				this.ImageClick(this, new PictureBoxEventArgs(curImageIndex));
			}
		}

		public int ImageIndex {
			get {
				return curImageIndex;
			}
			set {
				// Indexes out of range, or pointing at a null entry, are ignored and leave the
				// current image unchanged.
				if ( this.ImageExists(value) ) {
					curImageIndex = value;
					this.Image = myImageList[value];
				}
			}
		}

		private InterpolationMode interpolationMode;

		public InterpolationMode StretchMode {
			get {
				return interpolationMode;
			}
			set {
				interpolationMode = value;
			}
		}

		protected override void OnPaint(PaintEventArgs pe) {
			pe.Graphics.InterpolationMode = interpolationMode;
			base.OnPaint(pe);
		}

		public void ClearImages() {
			// The displayed Image and the current index are not reset here.
			myImageList.Clear();
		}
	}
}
