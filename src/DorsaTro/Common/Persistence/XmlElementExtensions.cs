using System.Xml;

namespace DorsaTro.Common.Persistence
{
    /// <summary>
    /// Helpers for building persisted XML.
    /// </summary>
    public static class XmlElementExtensions
    {
        /// <summary>
        /// Returns the first child element with the name, appending a new one when there is none.
        /// </summary>
        public static XmlElement FindOrCreateElement(this XmlElement parent, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    return (XmlElement)child;
                }
            }

            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }
    }
}
