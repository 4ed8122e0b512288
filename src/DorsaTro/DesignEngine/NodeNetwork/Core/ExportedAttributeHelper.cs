/*
 * Tracks which attributes are exported as a comma-separated list of attribute names held in one
 * private string. SetAttributes loads that list from a persisted attribute list, and
 * FetchEditableAttributes writes it back only when it is non-empty. SortOutAtributeFlags applies
 * the list by setting IsSelected on attributes with matching names, which FetchExportedAttributes
 * then uses to filter. ExtractExportedAttributes goes the other way and rebuilds the list from the
 * current IsSelected flags. ExportedAttribute is a plain read-only record pairing a node, an
 * original name and an attribute.
 */
using System;
using System.Collections.Generic;
using DorsaTro.CommonGui;
using System.Text;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class ExportedAttribute
    {
        public readonly Node Node;
        public readonly String OriginalName;
        public readonly AttributeBase Attribute;

        public ExportedAttribute(  Node pNode, String pOriginalName, AttributeBase pAttribute )
        {
            Node = pNode;
            OriginalName = pOriginalName;
            Attribute = pAttribute;
        }
    }

    public partial class ExportedAttributeHelper
    {
        #region Persistence methods.

        /// <summary>
        /// Keeps the current list as the default when the persisted list has no such entry, and
        /// returns true only if the resulting list is non-empty.
        /// </summary>
        public virtual bool SetAttributes( Common.Persistence.AttributeList pAttribtutes )
        {
            //FTO-527 Store the attributes that needs to be exported.
            m_ExportedAttributes = pAttribtutes.GetAttributeValueDefault(ExportedAttributeAttributeName, m_ExportedAttributes);
            return !String.IsNullOrEmpty(m_ExportedAttributes);
        }

        public IList<AttributeBase> FetchExportedAttributes(IList<AttributeBase> pAllAttributes)
        {
            List<AttributeBase> lExportedAttributes = new List<AttributeBase>();
            if (pAllAttributes != null)
            {
                // Flags are only ever set to true, never cleared, so an attribute selected earlier
                // stays selected even if its name is not in the stored list.
                SortOutAtributeFlags(pAllAttributes);

                foreach (AttributeBase tAttribute in pAllAttributes)
                {
                    if (tAttribute.IsSelected)
                    {
                        lExportedAttributes.Add(tAttribute);
                    }
                }
            }

            return lExportedAttributes;
        }

        public void SortOutAtributeFlags(IList<AttributeBase> pAllAttributes)
        {
            if (pAllAttributes != null)
            {
                Dictionary<String, AttributeBase> lAttributes = new Dictionary<string, AttributeBase>();
                foreach (AttributeBase tAttr in pAllAttributes)
                {
                    // With duplicate names the last attribute wins, so only that one can be
                    // flagged.
                    lAttributes[tAttr.AttributeName] = tAttr;
                }

                foreach (String tName in m_ExportedAttributes.Split(','))
                {
                    AttributeBase lTemp;
                    // Skipping empty names drops the leading empty piece produced by the leading
                    // comma that ExtractExportedAttributes writes, and names without a matching
                    // attribute are ignored.
                    if (!String.IsNullOrEmpty(tName) && lAttributes.TryGetValue(tName, out lTemp))
                    {
                        lTemp.IsSelected = true;
                    }
                }
            }
        }

        public void FetchEditableAttributes(Common.Persistence.AttributeList rAttributes)
        {
            // An empty list produces no entry at all, which SetAttributes later treats as nothing
            // exported.
            if (!String.IsNullOrEmpty(m_ExportedAttributes))
            {
                rAttributes.Add( ExportedAttributeAttributeName, m_ExportedAttributes );
            }
        }

        public void ExtractExportedAttributes(IList<AttributeBase> pAllAttributes)
        {
            StringBuilder lBuilder = new StringBuilder();
            foreach (AttributeBase tAttr in pAllAttributes)
            {
                if (tAttr.IsSelected)
                {
                    // Each name gets a leading comma, so selected A and B give ",A,B", which
                    // splits into "", "A" and "B".
                    lBuilder.AppendFormat(",{0}", tAttr.AttributeName);
                }
            }

            // When nothing is selected the list becomes empty, replacing whatever was loaded
            // before.
            m_ExportedAttributes = lBuilder.ToString();
        }
        #endregion Persistence methods.

        #region Private fields.

        private String m_ExportedAttributes = String.Empty;

        #endregion Private fields.
    }
}
