using System.Linq;
using System;
using System.Collections.Generic;
using Infragistics.Win;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using System.Globalization;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// General PELRETO purpose utility class
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Returns true if the culture that relates to the criteria language string
        /// is one that display its texts from right to left, false otherwise
        /// </summary>
        public static bool IsRightToLeft(string searchCriteriaLanguage)
        {
            // Throws CultureNotFoundException for a name that is not recognised, and
            // ArgumentNullException for null.
            CultureInfo ci = new CultureInfo(searchCriteriaLanguage);

            return ci.TextInfo.IsRightToLeft;
        }

        /// <summary>
        /// PELRETO 06.09.2012 V1.4.0.1 Insert control characters to correctly set the direction of Hebrew strings that mix usage of Hyphens "-" within the string
        /// e.g. "מדד ת"א 100 - ALLSHR" -> "מדד ת"א 100 RLE - ALLSHR PDF"
        /// </summary>
        /// <param name="pStr"></param>
        /// <returns></returns>
        public static string CorrectForBiDirectionalCharacters(string pStr)
        {
            // Strings with no RLE, or whose only RLE is at index 0, are returned unchanged.
            if ((string.IsNullOrEmpty(pStr)) ||
                (pStr.LastIndexOf('\u202B') < 1)) return pStr;
            // Splitting keeps empty entries, so the number of line breaks in the output matches
            // the input.
            string[] lines = pStr.Split(new string[] { StringDecoder.Decode("ᑳ"), StringDecoder.Decode("ᑶᑳ") }, StringSplitOptions.None);
            string retVal = "";
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                var correctedLine = RemoveRLE(line);
                // Checks the original line, before RemoveRLE strips its RLE marks, to decide
                // whether to wrap the corrected line.
                if (ContainsRLE(line))
                    retVal = retVal + StringDecoder.Decode("㒔") + correctedLine + StringDecoder.Decode("㒕");
                else
                    retVal += correctedLine;
                // Lines are joined again with Environment.NewLine whatever break separated them in
                // the input.
                if (lines.Length > 1 && i < lines.Length - 1) retVal = retVal + Environment.NewLine;
            }
            return retVal;
        }

        /// <summary>
        /// PELRETO 06.09.2012 V1.4.0.1 This function handles nested immediate use of REs and PDFs
        /// Moves PDF to correct location in string e.g. "מדד ת"א 100 RLE - ALLSHR PDF" -> "מדד ת"א 100 - ALLSHR PDF"
        /// </summary>
        public static string RemoveRLE(string pStr)
        {
            if (string.IsNullOrEmpty(pStr)) return pStr;
            var retVal = string.Empty;
            // RLEcount is the current embedding depth, and the stack holds the depths at which an
            // RLE was opened.
            var RLEcount = 0;
            Stack<int> RLECounts = new Stack<int>();

            for (int i = 0; i < pStr.Length; i++)
            {
                char c = pStr[i];
                switch (c)
                {
                    case '\u202B':
                        RLEcount++;
                        RLECounts.Push(RLEcount);
                        break; //don't add RLE to new string

                    case '\u202C':
                        // A PDF that closes an RLE level is dropped together with its RLE; PDFs
                        // closing other embeddings are kept. For example, RLE LRE x PDF PDF keeps
                        // "LRE x PDF".
                        if ((RLECounts.Count > 0) && (RLEcount == RLECounts.Peek()))
                            RLECounts.Pop();
                        else retVal += c;
                        // Decremented even for a PDF with nothing to close, so the depth can go
                        // below zero.
                        RLEcount--;
                        break;

                    // LRE, RLO and LRO raise the depth so their PDF is not mistaken for the one
                    // closing an RLE.
                    case '\u202A':
                    case '\u202E':
                    case '\u202D':
                        RLEcount++;
                        retVal += c;
                        break; //add char new string

                    default:
                        retVal += c;
                        break; //add char new string
                }
            }
            return retVal;
        }
        #region Drawing

        public static void DrawText(UIElementDrawParams drawParams, string text, Boolean pOffset)
        {
            DrawText(drawParams, text, RightToLeft.No, false, pOffset);
        }

        public static void DrawText(UIElementDrawParams drawParams, string text, Boolean pOffset, RightToLeft pRightToLeft)
        {
            // This one passes pOffset through and keeps ClearType off.
            DrawText(drawParams, text, pRightToLeft, false, pOffset); // Some controls have right to left property
        }

        public static void DrawText(UIElementDrawParams drawParams, string text, RightToLeft pRightToLeft)
        {
            DrawText(drawParams, text, pRightToLeft, false, false);
        }

        private static void DrawText(UIElementDrawParams drawParams, string text, RightToLeft pRightToLeft, bool applyClearTypeSetting, Boolean pOffset)
        {
            // Correct for bidi chars.
            //
            text = CorrectForBiDirectionalCharacters(text);

            // Clip the corrected border rect before drawing string. Otherwise there
            // can be situations where text shows up in other adjacient areas due to
            // bidi setting. Hebrew text with FAV indicator is a good example.
            //
            Rectangle rectToDrawText = drawParams.Element.RectInsideBorders;

            // With an offset the text moves one pixel right and down while keeping its size, so
            // the right and bottom edges also shift by one.
            rectToDrawText.Location = new Point(rectToDrawText.Left + (pOffset ? 1 : 0), rectToDrawText.Top + (pOffset ? 1 : 0));

            // The previous clip is saved because the Graphics is shared with the rest of the
            // element painting.
            RectangleF oldClipRect = drawParams.Graphics.ClipBounds;
            drawParams.Graphics.SetClip(rectToDrawText);

            StringFormat stringFormat = GetStringFormat(drawParams.AppearanceData, pRightToLeft, applyClearTypeSetting);
            drawParams.Graphics.DrawString(text, drawParams.Font, drawParams.TextBrush, rectToDrawText, stringFormat);
            // Disposed before the clip is restored; if DrawString throws, neither step runs.
            stringFormat.Dispose();

            // We need to restore the original clipping value.
            //
            drawParams.Graphics.SetClip(oldClipRect);
        }

        /// <summary>
        /// Returns a standard stringformat to be used in Report Card
        /// </summary>        
        public static StringFormat GetStringFormat(AppearanceData appearanceData, RightToLeft rightToLeft)
        {
            return GetStringFormat(appearanceData, rightToLeft, false);
        }

        public static StringFormat GetStringFormat(AppearanceData appearanceData, RightToLeft rightToLeft, bool applyClearTypeSetting)
        {
            // Clones are taken because the Generic formats are shared instances that must not be
            // changed.
            StringFormat stringFormat = applyClearTypeSetting
                ? (StringFormat)StringFormat.GenericTypographic.Clone()
                : (StringFormat)StringFormat.GenericDefault.Clone();

            // Remove the standard hot key handling and set the 'no wrapping of the text' flags
            //
            stringFormat.FormatFlags |=
                StringFormatFlags.FitBlackBox
                // PELRETO Changed from StringFormatFlags.NoClip to StringFormatFlags.NoWrap
                // as we dont want to wrap text to the next line when the cell size is insufficient with
                // proper right justification
                | StringFormatFlags.NoWrap;

            // Correct for bidi chars.
            //
            if (rightToLeft == RightToLeft.Yes)
                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

            // The hotkey prefix is hidden, so an ampersand does not show up as an underline.
            stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;

            // Get the other StringFormat flags from the appearance trimming
            //
            switch (appearanceData.TextTrimming)
            {
                case TextTrimming.Character:
                    stringFormat.Trimming = StringTrimming.Character;
                    break;
                case TextTrimming.EllipsisCharacter:
                    stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    break;
                case TextTrimming.EllipsisPath:
                    stringFormat.Trimming = StringTrimming.EllipsisPath;
                    break;
                case TextTrimming.EllipsisWord:
                    stringFormat.Trimming = StringTrimming.EllipsisWord;
                    break;
                case TextTrimming.Word:
                    stringFormat.Trimming = StringTrimming.Word;
                    break;
                case TextTrimming.None:
                    stringFormat.Trimming = StringTrimming.None;
                    break;
            }

            // Set the text h-align
            //
            switch (appearanceData.TextHAlign)
            {
                case HAlign.Left:
                    stringFormat.Alignment = StringAlignment.Near;
                    break;
                case HAlign.Center:
                    stringFormat.Alignment = StringAlignment.Center;
                    break;
                case HAlign.Right:
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
            }

            // Set the text v-align
            //
            switch (appearanceData.TextVAlign)
            {
                case VAlign.Top:
                    stringFormat.LineAlignment = StringAlignment.Near;
                    break;
                case VAlign.Bottom:
                    stringFormat.LineAlignment = StringAlignment.Far;
                    break;
                // Middle and any unset vertical alignment both centre the text.
                default:
                    stringFormat.LineAlignment = StringAlignment.Center;
                    break;
            }
            return stringFormat;
        }
        #endregion

        public static bool ContainsRLE(string pText)
        {
            // Only RLE counts here; other bidi embedding marks do not make this true.
            return !string.IsNullOrEmpty(pText) && pText.IndexOf('\u202B') != -1;
        }
    }
}
