/*
 * Holds a dictionary's header values: a type number, a major and minor version, a description, a
 * right-to-left flag and an oversize-strings flag. ReadXml fills every property from attributes of
 * an XML element and falls back to fixed defaults. WriteXml puts them back through
 * DictionaryUtilities.AddXmlAttribute. CopyFrom copies them from another instance.
 */
using System.Xml.Linq;

namespace DorsaTro.Common.Dictionary
{
    /// <summary>
    /// DictionaryAttributes
    /// </summary>
    public class DictionaryAttributes
    {
        public int DictionaryType
        {
            get
            {
                return _dictionaryType;
            }
            set
            {
                _dictionaryType = value;
            }
        }

        public int MajorVersion
        {
            get
            {
                return _majorVersion;
            }
            set
            {
                _majorVersion = value;
            }
        }

        public int MinorVersion
        {
            get
            {
                return _minorVersion;
            }
            set
            {
                _minorVersion = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public bool IsRTL
        {
            get
            {
                return _isRtl;
            }
            set
            {
                _isRtl = value;
            }
        }

        public bool ContainsOversizeStrings
        {
            get
            {
                return _containsOversizeStrings;
            }
            set
            {
                _containsOversizeStrings = value;
            }
        }

        #region Functions (3)

        /// <summary>
        /// Casting an XAttribute to a nullable type yields null when the attribute is absent, so
        /// each ?? supplies that attribute's default. An attribute that is present but cannot be
        /// parsed throws FormatException. For example, an element that carries only a major version
        /// of "2" reads as type 101, version 2.0, an empty description and both flags false.
        /// </summary>
        internal void ReadXml(XElement dictElement)
        {
            DictionaryType = (int?)dictElement.Attribute(Constants.Xml_Dictionary_Type) ?? 101;
            MajorVersion = (int?)dictElement.Attribute(Constants.LC_MajorVersion) ?? 1;
            MinorVersion = (int?)dictElement.Attribute(Constants.Lc_MinorVersion) ?? 0;
            Description = (string)dictElement.Attribute(Constants.Xml_Dictionary_Description) ?? string.Empty;
            IsRTL = (bool?)dictElement.Attribute(Constants.Xml_Dictionary_IsRTL) ?? false;
            ContainsOversizeStrings = (bool?)dictElement.Attribute(Constants.Xml_Dictionary_ContainsOversizeStrings) ?? false;
        }

        /// <summary>
        /// The int and bool values are boxed and never null, so their attributes are always
        /// written. Description is skipped only when it is null, which is its state on a new
        /// instance before ReadXml or a setter runs. Bools are written as "true" or "false", which
        /// the bool? casts in ReadXml accept.
        /// </summary>
        internal void WriteXml(XElement dictElement)
        {
            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.Xml_Dictionary_Type, DictionaryType);
            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.LC_MajorVersion, MajorVersion);
            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.Lc_MinorVersion, MinorVersion);

            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.Xml_Dictionary_Description, Description);
            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.Xml_Dictionary_IsRTL, IsRTL);
            DictionaryUtilities.AddXmlAttribute(dictElement, Constants.Xml_Dictionary_ContainsOversizeStrings,
                                                ContainsOversizeStrings);
        }

        internal void CopyFrom(DictionaryAttributes dictionaryAttributes)
        {
            // A null source leaves every current value unchanged.
            if (dictionaryAttributes != null)
            {
                DictionaryType = dictionaryAttributes.DictionaryType;
                MajorVersion = dictionaryAttributes.MajorVersion;
                MinorVersion = dictionaryAttributes.MinorVersion;
                Description = dictionaryAttributes.Description;

                IsRTL = dictionaryAttributes.IsRTL;
                ContainsOversizeStrings = dictionaryAttributes.ContainsOversizeStrings;
            }
        }

        #endregion Functions

        #region Fields (6)

        private int _dictionaryType;
        private int _majorVersion;
        private int _minorVersion;
        /// <summary>
        /// Starts as null, unlike ReadXml, which never leaves it null.
        /// </summary>
        private string _description;
        private bool _isRtl;
        private bool _containsOversizeStrings;

        #endregion Fields
    }
}
