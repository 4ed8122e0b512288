using System;
using System.Drawing;
using DorsaTro.PELRETOInfragisticsControls;
using Infragistics.Win;

namespace DorsaTro.CommonGui
{
    public static class AutoSizer
    {

        public static int CalculateRequiredWidth(PELRETOUltraTextEditor editor, string text)
        {
            //  At the time if writing, Infragistics:
            //  v14 (full version AND NuGet packages):
            //      Fails to live update the MaxWidth depending on the content of the text.
            //      Will use the MinWidth to size the control width once layout is called.
            //  v15:
            //      Will Layout the child elements during the GetPreferredSize call
            //      If the TextTrimming is not None, then the layout will trim the content, which throws off the size calculation
            //      If we were to set the TextTrimming to None, then the Layout would still include any margins in the control (ex:  borders, padding)
            //      Also, in v15, if you are in edit mode, the UltraTextEditor UIElement will have a child element EditorWithTextUIElement,
            //      which will have an Editor as a child of the EditorWithTextUIElement.  The width of the Editor as what we actually
            //      use for the TextUIElement.  This line here is to throw an exception if the TextTrimming is not None so that we can
            //      continue to review this
            editor.UIElement.VerifyChildElements();
            // A trimmed layout would measure the clipped text rather than its full width.
            if (editor.Appearance.TextTrimming != TextTrimming.None)
            {
                throw new Exceptions.DSEException("The text trimming of the editor must be None to calculate the required width");
            }
            
            // Get the text width for the width of the control
            int textWidth = CommonGui.Utils.TextMeasure.TextWidth(text, editor.Font);

            // Account for the margin between the control width for the text
            int margin = 3;

            // Now account for any child elements that are larger than the text so we can set the control width appropriately.
            // For example, the clear button or the ellipsis button (which were DropDown buttons).  Of if the control has borders or a border style
            Size clientSize = editor.ClientSize;
            // Starting from the client width, each area found below can only make this narrower,
            // never wider.
            int maxChildElementWidth = clientSize.Width;

            // Find the TextUIElement:  Max width should be the width ofall TextUIElements
            TextUIElement textUIElem = editor.UIElement.GetDescendant(typeof(TextUIElement)) as TextUIElement;
            if (textUIElem != null)
            {
                // Could have multiple TextUIElements, but they should all have the same width
                maxChildElementWidth = Math.Min(maxChildElementWidth, textUIElem.RectInsideBorders.Width);
            }

            // In v15, if in edit mode, the UIElements are different, so we want to see if the EditorWithTextUIElement is a child of the UIElement
            EditorWithTextUIElement editorWithTextUIElem = editor.UIElement.GetDescendant(typeof(EditorWithTextUIElement)) as EditorWithTextUIElement;
            if (editorWithTextUIElem != null)
            {
                // Could have multiple TextUIElements, but they should all have the same width
                maxChildElementWidth = Math.Min(maxChildElementWidth, editorWithTextUIElem.RectInsideBorders.Width);

                // Only PhysicalUnit editor will be in edit mode in a hard-code signal table or in a Setpoint Table
                // In which case, we want to base the size on the text editor because that editor will have an extra margin for when its not in edit mode.
                if(editor.IsInEditMode)
                {
                    EditorWithText inEditModeEditor = editorWithTextUIElem.Editor as EditorWithText;
                    if (inEditModeEditor != null)
                    {
                        // In edit mode the inner text box is the area the text really uses.
                        maxChildElementWidth = Math.Min(maxChildElementWidth, inEditModeEditor.TextBox.Width);
                        // We need to extend the margin since the EditorWithText doesn't have that margin,
                        // but when exiting edit mode, our width calculation will add that margin again
                        margin = 0;
                    }
                }
            }

            // Take the control width minus the child element width
            int remainder = editor.Width - maxChildElementWidth;

            // Width includes: text width, added width of other content, and margin
            int requiredWidth = textWidth + remainder + margin;

            return requiredWidth;
        }

        public static int CalculateRequiredWidth(PELRETOUltraTextEditor editor)
        {
            return CalculateRequiredWidth(editor, editor.Text);
        }
        
        public static void Size(PELRETOUltraTextEditor editor)
        {
            // Sizes the editor to fit the text it already shows.
            editor.Width = CalculateRequiredWidth(editor);
        }
    }
}
