/*
 * Bucket-name attribute that Aligner seeds into each element's BucketInfo, so elements whose
 * bucket names differ never share one computed left position and width.
 */
using System;

namespace DorsaTro.GuiComponents
{
    sealed class BucketNameAttribute : BucketAttribute
    {
        private readonly string name;

        public BucketNameAttribute(string name)
        {
            this.name = name;
        }        

        public override bool IsCompatibleWith(BucketAttribute attr)
        {
            bool compatible = false;

            // A missing counterpart matches only an empty name, and any other attribute type never
            // matches.
            if (attr == null)
            {
                compatible = String.IsNullOrEmpty(name);
            }
            else
            {
                BucketNameAttribute check = attr as BucketNameAttribute;
                compatible = check != null && check.name == name;
            }

            return compatible;
        }

        /// <summary>
        /// BucketInfo keys its attributes by this name, so each BucketInfo holds at most one bucket
        /// name.
        /// </summary>
        public override string AttributeTypeName
        {
	        get { return "name"; }
        }
    }
}
