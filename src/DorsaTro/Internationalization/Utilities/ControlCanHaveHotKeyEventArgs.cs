namespace DorsaTro.Internationalization.Utilities {
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Asks whether a control may be given a hot key; handlers may change the answer.
	/// </summary>
	public class ControlCanHaveHotKeyEventArgs : EventArgs {
		public ControlCanHaveHotKeyEventArgs(Control control, bool canHaveHotKey) {
			Control = control;
			CanHaveHotKey = canHaveHotKey;
		}

		public Control Control { get; private set; }

		public bool CanHaveHotKey { get; set; }
	}
}
