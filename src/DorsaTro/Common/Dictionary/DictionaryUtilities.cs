using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DorsaTro.Common.Dictionary
{
    /// <summary>
    /// Provides helper methods.
    /// </summary>
    public static class DictionaryUtilities
    {
        /// <summary>
        /// Add an attribute/value to an element if the value is not null
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="attributeName">AttribueName</param>
        /// <param name="attributeValue">AttributeValue</param>
        public static void AddXmlAttribute(XElement element, string attributeName, object attributeValue)
        {
            if (attributeValue != null)
            {
                element.Add(new XAttribute(attributeName, attributeValue));
            }
        }

        /// <summary>
        /// Check if the supplied value is valid when replacing the debug value
        /// </summary>
        /// <param name="strValue">Value</param>
        /// <returns>true if value is valid to replace the debug value</returns>
        public static bool IsValidDictionaryValue(string strValue)
        {
            // Throws on null input, because Trim is called before any check. The checks below run
            // on the trimmed text.
            strValue = strValue.Trim();

            // A text is worth translating only if it has a letter and is none of these: an "LS_"
            // key, yes or no in any case, a number, an arrow sign, or a text wrapped in
            // ampersands.
            return !string.IsNullOrEmpty(strValue) &&
              !strValue.StartsWith("LS_") &&
              ValueContainsLetter(strValue) &&
              (strValue.ToLower() != "yes") &&
              (strValue.ToLower() != "no") &&
              !IsNumeric(strValue) &&
              !IsArrowKey(strValue) &&
              !IsOneLetter(strValue);
        }

        public static bool IsDefaultPropertyValue(Control control, string propertyValue)
        {
            // A property value equal to the control's own Name is treated as the default value.
            return control.Name == propertyValue;
        }

        private static bool IsArrowKey(string strValue)
        {
            return (strValue == "↑" || strValue == "↓");
        }

        private static bool ValueContainsLetter(string strValue)
        {
            bool bResult = false;

            foreach (char c in strValue)
            {
                if (char.IsLetter(c))
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        private static bool IsNumeric(string strValue)
        {
            // The pattern is anchored only at the start, so any text that begins with a number
            // counts as numeric. Example: "12 items" is rejected.
            return !string.IsNullOrEmpty(strValue) && Regex.IsMatch(strValue, @"^[-+]?([0-9]+[\.[0-9]*]?|\.[0-9]+)");
        }

        private static bool IsOneLetter(string strValue)
        {
            // A lone "&" both starts and ends with "&", so it matches here as well.
            return strValue.StartsWith("&") && strValue.EndsWith("&");
        }
    }
}
