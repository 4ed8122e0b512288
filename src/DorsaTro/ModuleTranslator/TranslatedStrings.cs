/*
 * Base store for one module's translations: a dictionary from integer id to TranslatedString, plus
 * the version, description and RTL/oversize flags that go with it. Every write goes through
 * SetTranslation, which cleans the text and removes the id when the cleaned text is empty, so
 * stored entries are never empty. Readers get either the TranslatedString, the text with a
 * fallback, or a copied dictionary of texts.
 */
using System.Collections.Generic;
using System.Linq;
using DorsaTro.Common.Utils;

namespace DorsaTro.ModuleTranslator
{
    public abstract class TranslatedStrings
    {
        private readonly ResourceVersion version;
        private bool isRTL;
        private bool containsOversizeStrings;
        private string strDescription;
        /// <summary>
        /// This field is protected so that subclasses can enumerate and serialise the entries
        /// directly, bypassing the getters.
        /// </summary>
        protected Dictionary<int, TranslatedString> translations = new Dictionary<int, TranslatedString>();

        protected TranslatedStrings(ResourceVersion version, string description)
        {
            this.version = version;
            Description = description;
        }

        public TranslatedString this[int id]
        {
            get { return GetTranslation(id); }
            set { SetTranslation(id, value); }
        }

        public int Count
        {
            get { return translations.Count; }
        }

        public ResourceVersion Version
        {
            get { return version; }
        }

        public bool IsRTL
        {
            get { return isRTL; }
            set { isRTL = value; }
        }

        public bool ContainsOversizeStrings
        {
            get { return containsOversizeStrings; }
            set { containsOversizeStrings = value; }
        }

        public void Clear()
        {
            translations.Clear();
        }

        /// <summary>
        /// ToDictionary copies the current texts, so later changes to this object do not show in
        /// the returned dictionary.
        /// </summary>
        public IDictionary<int, string> Dictionary()
        {
            return new ReadonlyDictionary<int, string>(translations.ToDictionary(c => c.Key, c => c.Value.Translation));
        }

        public string Description
        {
            get
            {
                return strDescription;
            }
            // A null description is stored as string.Empty, so Description never returns null.
            set
            {
                if (value == null)
                    value = string.Empty;
                strDescription = value;
            }
        }

        /// <summary>
        /// Unlike GetTranslation, an unknown id gives LocalizedStrings.L() rather than null.
        /// </summary>
        public string GetTranslatedString(int id)
        {
            var ret = GetTranslation(id);
            if (ret == null)
            {
                return LocalizedStrings.L();
            }
            return ret.Translation;
        }

        public TranslatedString GetTranslation(int id)
        {
            TranslatedString ret = null;
            TranslatedString translation;
            if (translations.TryGetValue(id, out translation))
            {
                ret = translation;
            }
            return ret;
        }

        protected void SetTranslation(int id, TranslatedString translation)
        {
            SetTranslation(id, translation.ResourceSetName, translation.Name, translation.Translation);
        }

        /// <summary>
        /// The result is the set of distinct characters across all translation texts and the
        /// Description; HashSet gives no defined order.
        /// </summary>
        public char[] GetUniqueCharacters()
        {
            var chars = new HashSet<char>();
            foreach (TranslatedString languageString in translations.Values)
            {
                string s = languageString.Translation;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];

                    chars.Add(c);
                }
            }
            if (strDescription != null)
            {
                string s = strDescription;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];

                    chars.Add(c);
                }
            }



            return chars.ToArray();
        }


        /// <summary>
        /// Cleaning runs before the emptiness test, so text that becomes empty after replacement
        /// removes the id instead of being stored.
        /// </summary>
        protected void SetTranslation(int id, string resourceSetName, string name, string translation)
        {
            translation = CleanTranslation(translation);
            if (string.IsNullOrEmpty(translation))
            {
                translations.Remove(id);
                return;
            }
            translations[id] = new TranslatedString(resourceSetName, name, translation);
        }


        /// <summary>
        /// A null translation makes Replace throw a NullReferenceException, so callers must pass a
        /// string.
        /// </summary>
        public static string CleanTranslation(string translation)
        {
            translation = translation.Replace(LocalizedStrings.cs(), LocalizedStrings.L());
            translation = translation.Replace(LocalizedStrings.cT(), LocalizedStrings.L());
            return translation;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Version is not compared. Each key from either side is checked with GetTranslatedString,
        /// so a key missing on one side is compared against that side's fallback value.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TranslatedStrings;
            if (o == null)
            {
                return false;
            }
            if (o.Description != Description)
                return false;
            if (o.IsRTL != IsRTL)
                return false;
            if (o.ContainsOversizeStrings != ContainsOversizeStrings)
                return false;
            foreach (var translation in translations)
            {
                if (GetTranslatedString(translation.Key) != o.GetTranslatedString(translation.Key))
                {
                    return false;
                }
            }
            foreach (var translation in o.translations)
            {
                if (GetTranslatedString(translation.Key) != o.GetTranslatedString(translation.Key))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
