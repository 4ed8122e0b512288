using System.Collections.Generic;
using System.Xml;

namespace DorsaTro.Common.Persistence
{
    /// <summary>
    /// The named string values an object persists as the attributes of its XML element, in the
    /// order they were read.
    /// </summary>
    public class AttributeList
    {
        private readonly List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Reads the attributes of the node; a node without attributes gives an empty list.
        /// </summary>
        public AttributeList(XmlNode node)
        {
            if (node.Attributes != null)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    _attributes.Add(new KeyValuePair<string, string>(attribute.Name, attribute.Value));
                }
            }
        }

        /// <summary>
        /// Writes each value as an attribute of the element, replacing one of the same name.
        /// </summary>
        public void Save(XmlElement element)
        {
            foreach (KeyValuePair<string, string> attribute in _attributes)
            {
                element.SetAttribute(attribute.Key, attribute.Value);
            }
        }
    }
}
