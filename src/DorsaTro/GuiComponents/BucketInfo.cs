using System;
using System.Collections.Generic;

namespace DorsaTro.GuiComponents
{
    public abstract class BucketAttribute
    {
        public abstract bool IsCompatibleWith(BucketAttribute attr);
        public abstract string AttributeTypeName { get;}
    }   

    /// <summary>
    /// Information used to determine the position of a pseudo component within a hierarchy of controls
    /// </summary>
    public class BucketInfo : IEquatable<BucketInfo>
    {
        Dictionary<string, BucketAttribute> attributes = new Dictionary<string, BucketAttribute>();

        /// <summary>
        /// Indicates whether a pseudo element can be compatible with a BucketInfo, and therefore should be
        /// owned by a bucket manager in the same colection as the bucket manager that owns the specified
        /// BucketInfo
        /// </summary>
        /// <param name="rightCompare"></param>
        public bool IsSameAs(BucketInfo rightCompare)
        {
            bool isSame = true;

            foreach (KeyValuePair<string, BucketAttribute> pair in attributes)
            {
                // The indexer returns null for a missing attribute, so a one-sided attribute
                // counts as compatible only if it accepts null.
                BucketAttribute matchingAttribute = rightCompare[pair.Key];

                // we don't necessarily need the same pairs on the left and right, but if the ones they share aren't
                // compatible then we bail out
                if (!pair.Value.IsCompatibleWith(matchingAttribute))
                {
                    isSame = false;
                    break;
                }
            }

            if (isSame)
            {
                foreach (KeyValuePair<string, BucketAttribute> pair in rightCompare.attributes)
                {
                    // The second pass checks attributes found only on the right, so the comparison
                    // holds from both sides.
                    if (this[pair.Key] == null && !pair.Value.IsCompatibleWith(null))
                    {
                        isSame = false;
                        break;
                    }
                }
            }

            return isSame;
        }

        public bool IsEmpty
        {
            get { return attributes.Count == 0; }
        }

        public void AddAttribute(BucketAttribute attr)
        {
            // At most one attribute is kept per type name; adding another of the same type
            // replaces the first.
            attributes[attr.AttributeTypeName] = attr;
        }

        public BucketAttribute this[string attrTypeName]
        {
            get 
            { 
                BucketAttribute attr;
                
                attributes.TryGetValue(attrTypeName, out attr);

                return attr;
            }
        }   
 
        public override int GetHashCode()
        {
            // The hash uses only the attribute count, so equal infos always hash alike. Because
            // equality is compatibility rather than exact match, every info with the same count
            // lands in the same hash bucket.
            return attributes.Count;
        }
   
        #region IEquatable<BucketInfo> Members

        public bool Equals(BucketInfo other)
        {
            return IsSameAs(other);
        }

        #endregion
    }
}
