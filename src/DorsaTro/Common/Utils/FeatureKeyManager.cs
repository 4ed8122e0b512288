using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// The feature keys installed for the current user, read once when the manager is built. A
    /// feature whose key is not installed stays locked.
    /// </summary>
    public class FeatureKeyManager
    {
        private const string KeyPath = @"Software\DorsaTro\shared settings";
        private const string KeyValue = "FeatureKeys";

        /// <summary>
        /// Names of the installed features, compared without regard to case.
        /// </summary>
        private readonly HashSet<string> installed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the FeatureKeys string value, a list of feature names separated by commas or
        /// semicolons. A missing key or value leaves no feature installed.
        /// </summary>
        public FeatureKeyManager()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
                {
                    string keys = (key == null) ? null : key.GetValue(KeyValue) as string;
                    if (!string.IsNullOrEmpty(keys))
                    {
                        foreach (string name in keys.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            installed.Add(name.Trim());
                        }
                    }
                }
            }
            catch (Exception)
            {
                installed.Clear();
            }
        }

        /// <summary>
        /// True when the key for the feature is installed.
        /// </summary>
        public bool Contains(FeatureKey.FeatureCode feature)
        {
            return installed.Contains(feature.ToString());
        }

        /// <summary>
        /// Evaluates a feature expression against the installed keys: feature names joined with
        /// '&amp;' (and), '|' (or) and '!' (not), with brackets for grouping, e.g.
        /// "GenCoreAutoTuneConfiguration &amp; !X". A malformed expression is not satisfied.
        /// </summary>
        public bool IsValid(string featureExpression)
        {
            int position = 0;
            bool result;
            try
            {
                result = ParseOr(featureExpression, ref position);
                SkipSpaces(featureExpression, ref position);
                result &= (position == featureExpression.Length);
            }
            catch (FormatException)
            {
                result = false;
            }
            return result;
        }

        private bool ParseOr(string text, ref int position)
        {
            bool result = ParseAnd(text, ref position);
            while (Next(text, ref position, '|'))
            {
                result |= ParseAnd(text, ref position);
            }
            return result;
        }

        private bool ParseAnd(string text, ref int position)
        {
            bool result = ParseTerm(text, ref position);
            while (Next(text, ref position, '&'))
            {
                result &= ParseTerm(text, ref position);
            }
            return result;
        }

        private bool ParseTerm(string text, ref int position)
        {
            if (Next(text, ref position, '!'))
            {
                return !ParseTerm(text, ref position);
            }

            if (Next(text, ref position, '('))
            {
                bool result = ParseOr(text, ref position);
                if (!Next(text, ref position, ')'))
                {
                    throw new FormatException();
                }
                return result;
            }

            int start = position;
            while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_'))
            {
                position++;
            }
            if (position == start)
            {
                throw new FormatException();
            }
            return installed.Contains(text.Substring(start, position - start));
        }

        /// <summary>
        /// Consumes the given operator, with any doubled form such as "&amp;&amp;", when it comes
        /// next.
        /// </summary>
        private static bool Next(string text, ref int position, char wanted)
        {
            SkipSpaces(text, ref position);
            bool found = position < text.Length && text[position] == wanted;
            if (found)
            {
                position++;
                if ((wanted == '&' || wanted == '|') && position < text.Length && text[position] == wanted)
                {
                    position++;
                }
            }
            return found;
        }

        private static void SkipSpaces(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
        }
    }
}
