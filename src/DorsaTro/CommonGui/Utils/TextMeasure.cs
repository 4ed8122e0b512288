using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DorsaTro.CommonGui.Utils
{
    /// <summary>
    /// Holds helper methods for interrogating text.
    /// </summary>
    public static class TextMeasure
    {
        /// <summary>
        /// Cache keyed first by Font.ToString(), then by text. It is never cleared, and access is
        /// not synchronized, so it must be used from the UI thread.
        /// </summary>
        private static Dictionary<string, Dictionary<string, int>> FontTextWidths
            = new Dictionary<string, Dictionary<string, int>>();

        /// <summary>
        /// Gets the width of the specified text in pixels.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="font">The font to apply when measuring the text.</param>
        /// <returns>The width in pixels of the text.</returns>
        public static int TextWidth(string text, Font font)
        {
            // Check for an existing font table of lengths.
            string fontKey = font.ToString();
            Dictionary<string, int> fontTable;
            if (!FontTextWidths.TryGetValue(fontKey, out fontTable))
            {
                fontTable = new Dictionary<string, int>();
                FontTextWidths[fontKey] = fontTable;
            }

            // Check for an existing width measurement for this text and font.
            int width;
            // Each distinct string is measured once per font. For example, measuring "Save" twice
            // in Arial 9 calls TextRenderer once.
            if (!fontTable.TryGetValue(text, out width))
            {
                width = TextRenderer.MeasureText(text, font).Width;
                fontTable[text] = width;
            }

            return width;
        }
    }
}
