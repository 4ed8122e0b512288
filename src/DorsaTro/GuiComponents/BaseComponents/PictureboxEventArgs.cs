/*
 * Event data carrying the index of the clicked image.
 */
using System;


namespace DorsaTro.GuiComponents.BaseComponents {
	public class PictureBoxEventArgs : EventArgs {

        public readonly int pictureIndex;

		public PictureBoxEventArgs(int img) {
			pictureIndex = img;
		}
	}
}
