/*
 * Static helpers that detect design-time execution, turn text into an identifier-style name, test
 * identifier validity, encode an image as Base64 PNG text, and find a form's main-menu
 * Infragistics tools. The toolbar lookup reads the form's private components field by reflection,
 * so it only finds managers held in that container, and GetInfragisticsTools builds on it.
 */
namespace DorsaTro.Internationalization.Utilities {
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Text.RegularExpressions;

	using DorsaTro.PELRETOInfragisticsControls;

	using Infragistics.Win;
	using Infragistics.Win.UltraWinToolbars;

	public static class UtilityFunctions {

		public static bool AtDesignTime() {

			// True when the process is named devenv or the license manager reports design-time
			// use.
			return "devenv" == Process.GetCurrentProcess().ProcessName || LicenseManager.UsageMode == LicenseUsageMode.Designtime;
		}

		/// <summary>Removes characters in <param name="varibleName" /> that would disqualify it as a valid 
		/// identifier in lamguages like C#.
		/// </summary>
		public static string CreateValidDictionaryEntryName(string varibleName) {

			StringBuilder cleanedUpName = new StringBuilder(varibleName.Length);

			bool upperCase = true;
			bool stariningto = true;
			foreach (char c in varibleName) {
				// Characters before the first letter are dropped; after that, letters and digits
				// are kept, and any other character is removed but uppercases the next kept one,
				// e.g. "2 my-name x" becomes "MyNameX".
				if (!(stariningto && !char.IsLetter(c))) {
					stariningto = false;
					if (char.IsLetterOrDigit(c)) {
						if (upperCase) {
							cleanedUpName.Append(char.ToUpper(c, System.Globalization.CultureInfo.InvariantCulture));
						} else {
							cleanedUpName.Append(c);
						}
						upperCase = false;
					} else {
						upperCase = true;
					}
				}
			}

			return cleanedUpName.ToString();
		}

		public static bool IsValidIdentifier(string varibleName) {

			// Accepts a \w run not starting with a digit, or a letter-or-underscore start followed
			// by Unicode letter, mark, digit, connector or format characters; Normalize() first
			// converts the input to form C.
			Regex validNamePattern = new Regex(string.Format(@"^(?!\d)\w+$|^(([a-zA-Z_]|{0})({1}|{0})*)$", @"[\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}]", @"[\p{Mn}\p{Mc}\p{Nd}\p{Pc}\p{Cf}]+"));
			varibleName = varibleName.Normalize();
			return (validNamePattern.Match(varibleName).Success);
		}

		public static string ImageToString(Image I) {
			using (MemoryStream ms = new MemoryStream()) {

				I.Save(ms, ImageFormat.Png);
				// InsertLineBreaks splits the Base64 text into lines of 76 characters.
				return Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.InsertLineBreaks);
			}
		}

		/// <summary>Finds the Infragistics ultra windows manager that is part of <param name=" F" />.</summary>
		public static PELRETOUltraToolbarsManager GetUltraToolbarsManager(System.Windows.Forms.Form f) {
			PELRETOUltraToolbarsManager ultraToolbarMgr = null;
			// A form without this field, or whose field holds no Container, yields null.
			FieldInfo fieldInfo = f.GetType().GetField("components", BindingFlags.NonPublic | BindingFlags.Instance);
			if (fieldInfo != null) {
				var container = fieldInfo.GetValue(f) as System.ComponentModel.Container;
				if (container != null) {
					foreach (var c in container.Components) {
						if (c is PELRETOUltraToolbarsManager) {
							// If several managers are present, the last one enumerated is
							// returned.
							ultraToolbarMgr = c as PELRETOUltraToolbarsManager;
						}
					}
				}
			}
			return ultraToolbarMgr;
		}

		public static ToolsCollection GetInfragisticsTools(System.Windows.Forms.Form f) {

			ToolsCollection tc = null;
			PELRETOUltraToolbarsManager utm = GetUltraToolbarsManager(f);
			if (utm != null) {
				foreach (UltraToolbar tb in utm.Toolbars) {
					// The last toolbar flagged as main menu bar supplies the tools; the result is
					// null when there is no manager or no such toolbar.
					if (tb.IsMainMenuBar) {
						tc = tb.Tools;
					}
				}
			}

			return tc;
		}
	}
}
