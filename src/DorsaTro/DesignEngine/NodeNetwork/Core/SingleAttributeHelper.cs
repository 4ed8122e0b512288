/*
 * Builds a full AttributeList from a node's editable attributes with one named value replaced,
 * keeping each attribute's persist flag. It throws DSEException when no attribute has the
 * requested name.
 */
using System.Collections.Generic;
using DorsaTro.Common.Persistence;
using DorsaTro.Exceptions;
using DorsaTro.CommonGui;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public static class SingleAttributeHelper
    {
        public static AttributeList Prepare(IList<AttributeBase> editableAttributes, string userAttributeName, string newValue)
        {
            AttributeList att = new AttributeList();
            bool hasBrought = false;
            foreach(var attr in editableAttributes)
            {
                string value = attr.AttributeValue;
                // Names are matched with exact string equality. Every attribute with that name is
                // replaced, and hasBrought only records that at least one was found.
                if(attr.AttributeName == userAttributeName)
                {
                    value = newValue;
                    hasBrought = true;
                }

                att.Add(attr.AttributeName, value, attr.PersistToXML);
            }

            if(!hasBrought)
            {
                throw new DSEException("Trying to set a setting that doesn't exist");
            }

            return att;
        }
    }
}
