using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using DorsaTro.CommonGui;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.Common.Persistence
{
    /// <summary>
    /// One named value of an AttributeList; Persist tells whether it is written back to XML.
    /// </summary>
    public class Attr
    {
        public Attr(string name, string value, bool persist)
        {
            Name = name;
            Value = value;
            Persist = persist;
        }

        public string Name { get; private set; }

        public string Value { get; set; }

        public bool Persist { get; set; }
    }

    /// <summary>
    /// The named string values an object persists as the attributes of its XML element, in the
    /// order they were read.
    /// </summary>
    public class AttributeList : IEnumerable<Attr>
    {
        private readonly List<Attr> _attributes = new List<Attr>();

        public AttributeList()
        {
        }

        /// <summary>
        /// Reads the attributes of the node; a node without attributes gives an empty list.
        /// </summary>
        public AttributeList(XmlNode node)
        {
            if (node.Attributes != null)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    Add(attribute.Name, attribute.Value);
                }
            }
        }

        /// <summary>
        /// Reads the attributes of the element.
        /// </summary>
        public AttributeList(XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                Add(attribute.Name.LocalName, attribute.Value);
            }
        }

        public int Count
        {
            get { return _attributes.Count; }
        }

        /// <summary>
        /// The value of the named attribute; a missing name throws KeyNotFoundException.
        /// </summary>
        public string this[string name]
        {
            get { return GetAttributeValue(name, true); }
        }

        public void Add(string name, string value)
        {
            Add(name, value, true);
        }

        /// <summary>
        /// Adds the value, or replaces the value and flag of an attribute of the same name, as an
        /// XML element holds each attribute name once.
        /// </summary>
        public void Add(string name, string value, bool persist)
        {
            Attr existing;
            if (TryGetAttribute(name, out existing))
            {
                existing.Value = value;
                existing.Persist = persist;
            }
            else
            {
                _attributes.Add(new Attr(name, value, persist));
            }
        }

        public bool Remove(string name)
        {
            return _attributes.RemoveAll(a => a.Name == name) > 0;
        }

        public bool TryGetAttribute(string name, out Attr attr)
        {
            attr = _attributes.Find(a => a.Name == name);
            return attr != null;
        }

        /// <summary>
        /// The value of the named attribute; a missing one throws when mustExist is set and gives
        /// null otherwise.
        /// </summary>
        public string GetAttributeValue(string name, bool mustExist)
        {
            Attr attr;
            if (TryGetAttribute(name, out attr))
            {
                return attr.Value;
            }
            if (mustExist)
            {
                throw new KeyNotFoundException(name);
            }
            return null;
        }

        public string GetAttributeValueDefault(string name, string defaultValue)
        {
            Attr attr;
            return TryGetAttribute(name, out attr) ? attr.Value : defaultValue;
        }

        public bool GetAttributeValueDefault(string name, bool defaultValue)
        {
            Attr attr;
            return TryGetAttribute(name, out attr) ? bool.Parse(attr.Value) : defaultValue;
        }

        public T GetEnumAttributeValueDefault<T>(string name, T defaultValue) where T : struct
        {
            Attr attr;
            return TryGetAttribute(name, out attr) ? (T)Enum.Parse(typeof(T), attr.Value) : defaultValue;
        }

        /// <summary>
        /// The stored value is the key of a network string; the text is its translation.
        /// </summary>
        public TranslatableString GetTranslatableAttributeValueDefault(string name, string defaultKey)
        {
            string key = GetAttributeValueDefault(name, defaultKey);
            return new TranslatableString(key, PELRETOResources.NetworkResources.GetString(key));
        }

        /// <summary>
        /// True when both hold the same names with the same values; order and persist flags do not
        /// count.
        /// </summary>
        public static bool AreIdentical(AttributeList first, AttributeList second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            if (first.Count != second.Count)
            {
                return false;
            }
            foreach (Attr attr in first)
            {
                Attr other;
                if (!second.TryGetAttribute(attr.Name, out other) || other.Value != attr.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each persisted value as an attribute of the element, replacing one of the same name.
        /// </summary>
        public void Save(XmlElement element)
        {
            foreach (Attr attribute in _attributes)
            {
                if (attribute.Persist)
                {
                    element.SetAttribute(attribute.Name, attribute.Value);
                }
            }
        }

        public IEnumerator<Attr> GetEnumerator()
        {
            return _attributes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
