/*
 * Static helpers for Infragistics controls. They find the first direct child UI element of a given
 * type, and read a style-set name from an attribute list, falling back to the default style set.
 * They also measure the text height a control gets from its resolved font and vertical alignment.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using System.Drawing;
using DorsaTro.Common.Persistence;

namespace DorsaTro.Common.Utils {
	public static class InfragisticsUtils {
		/// <summary>
		/// Only immediate children are searched, not deeper ones. The result is null when the
		/// element is null or no child matches.
		/// </summary>
		public static T Find<T>(UIElement element) where T : UIElement {
			T found = default(T);
			if ( element != null ) {
				foreach ( UIElement child in element.ChildElements ) {
					if ( child is T ) {
						found = (T)child;
						break;
					}
				}
			}
			return found;
		}

		public static string GetStyle(string value, AttributeList attributeList) {
			string style = string.Empty;
			// The inner lookup's result becomes the outer lookup's default, so a missing attribute
			// yields the default style set name.
			style = attributeList.GetAttributeValueDefault(value, attributeList.GetAttributeValueDefault(value, StyleManager.DefaultStyleSetName));
			// An attribute stored as an empty string also falls back to the default style set.
			if ( string.IsNullOrEmpty(style) ) {
				style = StyleManager.DefaultStyleSetName;
			}
			return style;
		}

		public static int TextHeightToBaseLine(ControlBase control) {
			int height = 0;
			AppearanceData appearanceData = default(AppearanceData);
			AppearancePropFlags flags = (AppearancePropFlags)0L;
			// This flag mask tells ResolveAppearance which appearance properties to fill in.
			flags = (AppearancePropFlags)65011752L;
			control.ResolveAppearance(ref appearanceData, ref flags);
			Font font = appearanceData.CreateFont(control.Font);
			VAlign textVAlign = appearanceData.TextVAlign;
			ContentAlignment alignment;
			// Only vertical placement matters here, so every case uses a left alignment. Values
			// that are neither Bottom nor Middle are treated as Top.
			switch ( textVAlign ) {
				case VAlign.Bottom:
					alignment = ContentAlignment.BottomLeft;
					break;
				case VAlign.Middle:
					alignment = ContentAlignment.MiddleLeft;
					break;
				case VAlign.Top:
				default:
					alignment = ContentAlignment.TopLeft;
					break;
			}
			// A null font gives a height of 0. The created font is disposed right after measuring.
			if ( font != null ) {
				height = Utilities.GetTextHeight(control, alignment, font);
				font.Dispose();
			}
			return height;
		}
	}
}
