/*
 * Holds a dictionary's header attributes and its string-keyed entries, and saves the entries as
 * XML under a cultureDictionary root. Both collections are created with the object and exposed
 * through getters only, so callers fill these same instances in place. SaveAs sorts the entries,
 * turns each non-image entry into one element, and writes the document to disk.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DorsaTro.Common.Dictionary
{
    public class CultureDictionary
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public CultureDictionary()
        {
        }

        public DictionaryAttributes Attributes
        {
            get { return _attributes; }
        }

        public Dictionary<string, DSEDictionaryEntry> Dict
        {
            get { return _dict; }
        }

        public void SaveAs(string cultureName, string fileName)
        {
            // For the "invariant" culture, entries are sorted by resource set name and then by
            // name; for any other culture they are sorted by the entry's own Key property.
            Dictionary<string, DSEDictionaryEntry> xx = cultureName == "invariant" ?
                Dict.OrderBy(fs => fs.Value.ResourceSetName).ThenBy(fs => fs.Value.Name).
                 ToDictionary(fs => fs.Key, fs => fs.Value) :
                Dict.OrderBy(f => f.Value.Key).ToDictionary(f => f.Key, f => f.Value);

            XDocument doc = new XDocument(new XDeclaration("1.0", "uft-8", "yes"),
                new XElement("cultureDictionary"));

            foreach (KeyValuePair<string, DSEDictionaryEntry> dictionaryEntry in xx)
            {
                // Image entries are left out of the saved file.
                if (!dictionaryEntry.Value.IsImage)
                {
                    XElement element = new XElement(Constants.XmlDictionaryEntry);
                    // Each entry writes its own attributes for the given culture onto the new
                    // element.
                    dictionaryEntry.Value.WriteAllAttributes(cultureName, element);
                    doc.Root.Add(element);
                }
            }

            doc.Save(fileName);
        }

        #region Fields (2)

        private DictionaryAttributes _attributes = new DictionaryAttributes();
        private Dictionary<string, DSEDictionaryEntry> _dict = new Dictionary<string, DSEDictionaryEntry>();

        #endregion Fields
    }
}
