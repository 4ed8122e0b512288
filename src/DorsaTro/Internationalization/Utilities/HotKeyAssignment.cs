namespace DorsaTro.Internationalization.Utilities {
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Gives the buttons of a form or user control that have no hot key one of their own letters,
	/// one not taken by another hot key there.
	/// </summary>
	public static class HotKeyAssignment {

		/// <summary>
		/// Raised for each control with a text; by default only buttons, check boxes and radio
		/// buttons get a hot key.
		/// </summary>
		public static event ControlCanHaveHotKeyEventHandler ControlCanHaveHotKey;

		public static void AssignHotKeys(Control root) {
			List<Control> controls = new List<Control>();
			CollectControls(root, controls);

			// Letters already taken anywhere below the root.
			HashSet<char> used = new HashSet<char>();
			foreach(Control control in controls) {
				char hotKey = HotKeyOf(control.Text);
				if(hotKey != '\0') {
					used.Add(char.ToUpperInvariant(hotKey));
				}
			}

			foreach(Control control in controls) {
				if(HotKeyOf(control.Text) != '\0' || !CanHaveHotKey(control)) {
					continue;
				}

				string text = control.Text;
				for(int i = 0; i < text.Length; i++) {
					char c = char.ToUpperInvariant(text[i]);
					if(char.IsLetterOrDigit(c) && !used.Contains(c)) {
						used.Add(c);
						control.Text = text.Insert(i, "&");
						break;
					}
				}
			}
		}

		private static void CollectControls(Control parent, List<Control> controls) {
			foreach(Control control in parent.Controls) {
				if(!string.IsNullOrEmpty(control.Text)) {
					controls.Add(control);
				}
				CollectControls(control, controls);
			}
		}

		private static bool CanHaveHotKey(Control control) {
			ControlCanHaveHotKeyEventArgs e = new ControlCanHaveHotKeyEventArgs(control, control is ButtonBase);
			ControlCanHaveHotKeyEventHandler handler = ControlCanHaveHotKey;
			if(handler != null) {
				handler(null, e);
			}
			return e.CanHaveHotKey;
		}

		/// <summary>
		/// The character after a single '&amp;', or '\0' when there is none ("&amp;&amp;" stands
		/// for an ampersand).
		/// </summary>
		private static char HotKeyOf(string text) {
			for(int i = 0; i < text.Length - 1; i++) {
				if(text[i] == '&') {
					if(text[i + 1] != '&') {
						return text[i + 1];
					}
					i++;
				}
			}
			return '\0';
		}
	}
}
